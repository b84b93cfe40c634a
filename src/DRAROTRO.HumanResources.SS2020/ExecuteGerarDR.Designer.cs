namespace DRAROTRO.HumanResources.SS2020
{
    partial class ExecuteGerarDR
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteGerarDR));
            this.btnActualiza = new System.Windows.Forms.Button();
            this.btnGerarDR = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.chkManterComReducao = new System.Windows.Forms.CheckBox();
            this.chkAppendFile = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.chkReporApenasRetoma = new System.Windows.Forms.CheckBox();
            this.panel1 = new DRAROTRO.HumanResources.SS2020.XtraGrid();
            this.SuspendLayout();
            // 
            // btnActualiza
            // 
            this.btnActualiza.Location = new System.Drawing.Point(12, 8);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new System.Drawing.Size(261, 23);
            this.btnActualiza.TabIndex = 0;
            this.btnActualiza.Text = "Carregar lista de movimentos";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new System.EventHandler(this.btnActualiza_Click);
            // 
            // btnGerarDR
            // 
            this.btnGerarDR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGerarDR.Location = new System.Drawing.Point(468, 312);
            this.btnGerarDR.Name = "btnGerarDR";
            this.btnGerarDR.Size = new System.Drawing.Size(179, 23);
            this.btnGerarDR.TabIndex = 5;
            this.btnGerarDR.Text = "Gerar ficheiro DRi";
            this.btnGerarDR.UseVisualStyleBackColor = true;
            this.btnGerarDR.Click += new System.EventHandler(this.btnAtualizaProcessamento_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(653, 312);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "&Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // chkManterComReducao
            // 
            this.chkManterComReducao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkManterComReducao.AutoSize = true;
            this.chkManterComReducao.Checked = true;
            this.chkManterComReducao.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkManterComReducao.Location = new System.Drawing.Point(12, 295);
            this.chkManterComReducao.Name = "chkManterComReducao";
            this.chkManterComReducao.Size = new System.Drawing.Size(286, 17);
            this.chkManterComReducao.TabIndex = 3;
            this.chkManterComReducao.Text = "Manter TSU reduzida/com isenção no Proc. Seg. Social";
            this.chkManterComReducao.UseVisualStyleBackColor = true;
            // 
            // chkAppendFile
            // 
            this.chkAppendFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkAppendFile.AutoSize = true;
            this.chkAppendFile.Location = new System.Drawing.Point(12, 316);
            this.chkAppendFile.Name = "chkAppendFile";
            this.chkAppendFile.Size = new System.Drawing.Size(242, 17);
            this.chkAppendFile.TabIndex = 4;
            this.chkAppendFile.Text = "Gerar ficheiro único (com múltiplas empresas)";
            this.chkAppendFile.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(562, 275);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(166, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Exportar lista para Excel";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // chkReporApenasRetoma
            // 
            this.chkReporApenasRetoma.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkReporApenasRetoma.AutoSize = true;
            this.chkReporApenasRetoma.Checked = true;
            this.chkReporApenasRetoma.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkReporApenasRetoma.Location = new System.Drawing.Point(12, 275);
            this.chkReporApenasRetoma.Name = "chkReporApenasRetoma";
            this.chkReporApenasRetoma.Size = new System.Drawing.Size(549, 17);
            this.chkReporApenasRetoma.TabIndex = 7;
            this.chkReporApenasRetoma.Text = "Repor taxa nas linhas de Apoio à Retoma (®) e comp. adicional do complemento do A" +
    "poio à Família 100% (¶)";
            this.chkReporApenasRetoma.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(13, 37);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(715, 232);
            this.panel1.TabIndex = 1;
            // 
            // ExecuteGerarDR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(740, 344);
            this.Controls.Add(this.chkReporApenasRetoma);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.chkAppendFile);
            this.Controls.Add(this.chkManterComReducao);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnGerarDR);
            this.Controls.Add(this.btnActualiza);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(743, 200);
            this.Name = "ExecuteGerarDR";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gerar Ficheiro DRi com Taxa Normal";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btnActualiza;
        private System.Windows.Forms.Button btnGerarDR;
        private System.Windows.Forms.Button btnClose;
        private XtraGrid panel1;
        private System.Windows.Forms.CheckBox chkManterComReducao;
        private System.Windows.Forms.CheckBox chkAppendFile;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox chkReporApenasRetoma;
    }
}

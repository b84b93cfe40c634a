namespace DRAROTRO.HumanResources.SS2020
{
    partial class ExecuteApoioRetoma
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteApoioRetoma));
            this.label1 = new System.Windows.Forms.Label();
            this.btnActualiza = new System.Windows.Forms.Button();
            this.btnAtualizaProcessamento = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cmbReducaoSSEP = new System.Windows.Forms.ComboBox();
            this.chkPropIRTComp = new System.Windows.Forms.CheckBox();
            this.chkParciaisProp30 = new System.Windows.Forms.CheckBox();
            this.lblQuebraFaturacao = new System.Windows.Forms.Label();
            this.cmbQuebraFaturacao = new System.Windows.Forms.ComboBox();
            this.cmbFiltroAusencias = new DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox();
            this.panel1 = new XtraGrid();
            this.chkFixFev28 = new System.Windows.Forms.CheckBox();
            this.lblInfoPercentagem = new System.Windows.Forms.Label();
            this.chkTurismo = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selecione a(s) ausência(s):";
            // 
            // btnActualiza
            // 
            this.btnActualiza.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnActualiza.Location = new System.Drawing.Point(558, 105);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new System.Drawing.Size(157, 23);
            this.btnActualiza.TabIndex = 6;
            this.btnActualiza.Text = "Carregar lista de movimentos";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new System.EventHandler(this.btnActualiza_Click);
            // 
            // btnAtualizaProcessamento
            // 
            this.btnAtualizaProcessamento.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAtualizaProcessamento.Location = new System.Drawing.Point(485, 377);
            this.btnAtualizaProcessamento.Name = "btnAtualizaProcessamento";
            this.btnAtualizaProcessamento.Size = new System.Drawing.Size(148, 23);
            this.btnAtualizaProcessamento.TabIndex = 9;
            this.btnAtualizaProcessamento.Text = "Atualizar Processamento";
            this.btnAtualizaProcessamento.UseVisualStyleBackColor = true;
            this.btnAtualizaProcessamento.Click += new System.EventHandler(this.btnAtualizaProcessamento_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(638, 377);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(77, 23);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "&Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // cmbReducaoSSEP
            // 
            this.cmbReducaoSSEP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbReducaoSSEP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbReducaoSSEP.FormattingEnabled = true;
            this.cmbReducaoSSEP.Items.AddRange(new object[] {
            "Micro e PME",
            "Grandes Empresas"});
            this.cmbReducaoSSEP.Location = new System.Drawing.Point(12, 377);
            this.cmbReducaoSSEP.Name = "cmbReducaoSSEP";
            this.cmbReducaoSSEP.Size = new System.Drawing.Size(228, 21);
            this.cmbReducaoSSEP.TabIndex = 8;
            this.cmbReducaoSSEP.SelectedIndexChanged += new System.EventHandler(this.cmbReducaoSSEP_SelectedIndexChanged);
            // 
            // chkPropIRTComp
            // 
            this.chkPropIRTComp.AutoSize = true;
            this.chkPropIRTComp.Enabled = false;
            this.chkPropIRTComp.Location = new System.Drawing.Point(12, 60);
            this.chkPropIRTComp.Name = "chkPropIRTComp";
            this.chkPropIRTComp.Size = new System.Drawing.Size(518, 17);
            this.chkPropIRTComp.TabIndex = 3;
            this.chkPropIRTComp.Text = "Considerar para o cálculo de limites em tempo completo proporcionalidade entre horas do horário e IRT";
            this.chkPropIRTComp.UseVisualStyleBackColor = true;
            this.chkPropIRTComp.CheckedChanged += new System.EventHandler(this.chkPropIRTComp_CheckedChanged);
            // 
            // chkParciaisProp30
            // 
            this.chkParciaisProp30.AutoSize = true;
            this.chkParciaisProp30.Checked = true;
            this.chkParciaisProp30.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkParciaisProp30.Location = new System.Drawing.Point(12, 37);
            this.chkParciaisProp30.Name = "chkParciaisProp30";
            this.chkParciaisProp30.Size = new System.Drawing.Size(522, 17);
            this.chkParciaisProp30.TabIndex = 2;
            this.chkParciaisProp30.Text = "Cálculo em função de 30 dias sem proporção de horário no limite mínimo em funcionários a tempo parcial";
            this.chkParciaisProp30.UseVisualStyleBackColor = true;
            this.chkParciaisProp30.CheckedChanged += new System.EventHandler(this.chkParciaisProp30_CheckedChanged);
            // 
            // lblQuebraFaturacao
            // 
            this.lblQuebraFaturacao.AutoSize = true;
            this.lblQuebraFaturacao.Location = new System.Drawing.Point(9, 109);
            this.lblQuebraFaturacao.Name = "lblQuebraFaturacao";
            this.lblQuebraFaturacao.Size = new System.Drawing.Size(114, 13);
            this.lblQuebraFaturacao.TabIndex = 4;
            this.lblQuebraFaturacao.Text = "Quebra de Faturação:";
            // 
            // cmbQuebraFaturacao
            // 
            this.cmbQuebraFaturacao.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbQuebraFaturacao.FormattingEnabled = true;
            this.cmbQuebraFaturacao.Items.AddRange(new object[] {
            "Igual ou superior a 25 %",
            "Igual ou superior a 40 %",
            "Igual ou superior a 60 %",
            "Igual ou superior a 75 %"});
            this.cmbQuebraFaturacao.Location = new System.Drawing.Point(151, 106);
            this.cmbQuebraFaturacao.Name = "cmbQuebraFaturacao";
            this.cmbQuebraFaturacao.Size = new System.Drawing.Size(401, 21);
            this.cmbQuebraFaturacao.TabIndex = 5;
            // 
            // cmbFiltroAusencias
            // 
            this.cmbFiltroAusencias.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFiltroAusencias.CheckOnClick = true;
            this.cmbFiltroAusencias.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbFiltroAusencias.DropDownHeight = 1;
            this.cmbFiltroAusencias.FormattingEnabled = true;
            this.cmbFiltroAusencias.IntegralHeight = false;
            this.cmbFiltroAusencias.Location = new System.Drawing.Point(151, 9);
            this.cmbFiltroAusencias.Name = "cmbFiltroAusencias";
            this.cmbFiltroAusencias.Size = new System.Drawing.Size(401, 22);
            this.cmbFiltroAusencias.TabIndex = 1;
            this.cmbFiltroAusencias.ValueSeparator = ", ";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(13, 133);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(702, 238);
            this.panel1.TabIndex = 7;
            // 
            // chkFixFev28
            // 
            this.chkFixFev28.AutoSize = true;
            this.chkFixFev28.Location = new System.Drawing.Point(12, 83);
            this.chkFixFev28.Name = "chkFixFev28";
            this.chkFixFev28.Size = new System.Drawing.Size(287, 17);
            this.chkFixFev28.TabIndex = 19;
            this.chkFixFev28.Text = "Considerar 3 dias em 28 de Fevereiro (Reg. Completo)";
            this.chkFixFev28.UseVisualStyleBackColor = true;
            this.chkFixFev28.CheckedChanged += new System.EventHandler(this.chkFixFev28_CheckedChanged);
            // 
            // lblInfoPercentagem
            // 
            this.lblInfoPercentagem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblInfoPercentagem.AutoSize = true;
            this.lblInfoPercentagem.ForeColor = System.Drawing.Color.Gray;
            this.lblInfoPercentagem.Location = new System.Drawing.Point(12, 401);
            this.lblInfoPercentagem.Name = "lblInfoPercentagem";
            this.lblInfoPercentagem.Size = new System.Drawing.Size(100, 13);
            this.lblInfoPercentagem.TabIndex = 20;
            this.lblInfoPercentagem.Text = "lblInfoPercentagem";
            // 
            // chkTurismo
            // 
            this.chkTurismo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkTurismo.AutoSize = true;
            this.chkTurismo.Location = new System.Drawing.Point(247, 379);
            this.chkTurismo.Name = "chkTurismo";
            this.chkTurismo.Size = new System.Drawing.Size(131, 17);
            this.chkTurismo.TabIndex = 21;
            this.chkTurismo.Text = "Setor Turismo/Cultura";
            this.chkTurismo.UseVisualStyleBackColor = true;
            this.chkTurismo.CheckedChanged += new System.EventHandler(this.chkTurismo_CheckedChanged);
            // 
            // ExecuteApoioRetoma
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(727, 423);
            this.Controls.Add(this.chkTurismo);
            this.Controls.Add(this.lblInfoPercentagem);
            this.Controls.Add(this.chkFixFev28);
            this.Controls.Add(this.cmbQuebraFaturacao);
            this.Controls.Add(this.lblQuebraFaturacao);
            this.Controls.Add(this.cmbFiltroAusencias);
            this.Controls.Add(this.chkParciaisProp30);
            this.Controls.Add(this.chkPropIRTComp);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmbReducaoSSEP);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnAtualizaProcessamento);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnActualiza);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(743, 412);
            this.Name = "ExecuteApoioRetoma";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Apoio à Retoma Progressiva - Acerto de Compensação Retributiva";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnActualiza;
        private System.Windows.Forms.Button btnAtualizaProcessamento;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ComboBox cmbReducaoSSEP;
        private XtraGrid panel1;
        private System.Windows.Forms.CheckBox chkPropIRTComp;
        private System.Windows.Forms.CheckBox chkParciaisProp30;
        private DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox cmbFiltroAusencias;
        private System.Windows.Forms.Label lblQuebraFaturacao;
        private System.Windows.Forms.ComboBox cmbQuebraFaturacao;
        private System.Windows.Forms.CheckBox chkFixFev28;
        private System.Windows.Forms.Label lblInfoPercentagem;
        private System.Windows.Forms.CheckBox chkTurismo;
    }
}

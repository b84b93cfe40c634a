namespace DRAROTRO.HumanResources.SS2020
{
    partial class ExecuteAusencias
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteAusencias));
            this.label1 = new System.Windows.Forms.Label();
            this.cmbTipoAusencia = new System.Windows.Forms.ComboBox();
            this.btnActualiza = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.dtInicio = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.dtFim = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbEstado = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.dtDataEstado = new System.Windows.Forms.DateTimePicker();
            this.chkPermiteProcessamentos = new System.Windows.Forms.CheckBox();
            this.chkLayoff = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.nudPercentagemLayOff = new System.Windows.Forms.NumericUpDown();
            this.chkLayoffTurnoProporcional = new System.Windows.Forms.CheckBox();
            this.chkLayoffAlimentacaoProporcional = new System.Windows.Forms.CheckBox();
            this.chkFixFev28 = new System.Windows.Forms.CheckBox();
            this.panel1 = new DRAROTRO.HumanResources.SS2020.XtraGrid();
            this.btnCriarAusencias = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudPercentagemLayOff)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Tipo de ausência:";
            // 
            // cmbTipoAusencia
            // 
            this.cmbTipoAusencia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTipoAusencia.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTipoAusencia.FormattingEnabled = true;
            this.cmbTipoAusencia.Location = new System.Drawing.Point(110, 12);
            this.cmbTipoAusencia.Name = "cmbTipoAusencia";
            this.cmbTipoAusencia.Size = new System.Drawing.Size(420, 21);
            this.cmbTipoAusencia.TabIndex = 1;
            this.cmbTipoAusencia.SelectedIndexChanged += new System.EventHandler(this.Parametros_Changed);
            // 
            // btnActualiza
            // 
            this.btnActualiza.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnActualiza.Location = new System.Drawing.Point(540, 10);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new System.Drawing.Size(175, 23);
            this.btnActualiza.TabIndex = 2;
            this.btnActualiza.Text = "Carregar lista de funcionários";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new System.EventHandler(this.btnActualiza_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Data início:";
            // 
            // dtInicio
            // 
            this.dtInicio.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtInicio.Location = new System.Drawing.Point(110, 39);
            this.dtInicio.Name = "dtInicio";
            this.dtInicio.Size = new System.Drawing.Size(100, 21);
            this.dtInicio.TabIndex = 4;
            this.dtInicio.ValueChanged += new System.EventHandler(this.Parametros_Changed);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(226, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Data fim:";
            // 
            // dtFim
            // 
            this.dtFim.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtFim.Location = new System.Drawing.Point(310, 39);
            this.dtFim.Name = "dtFim";
            this.dtFim.Size = new System.Drawing.Size(100, 21);
            this.dtFim.TabIndex = 6;
            this.dtFim.ValueChanged += new System.EventHandler(this.Parametros_Changed);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 69);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Estado:";
            // 
            // cmbEstado
            // 
            this.cmbEstado.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEstado.FormattingEnabled = true;
            this.cmbEstado.Items.AddRange(new object[] {
            "Introduzida",
            "Em aceitação",
            "Terminada"});
            this.cmbEstado.Location = new System.Drawing.Point(110, 66);
            this.cmbEstado.Name = "cmbEstado";
            this.cmbEstado.Size = new System.Drawing.Size(100, 21);
            this.cmbEstado.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(226, 69);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(82, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Data do estado:";
            // 
            // dtDataEstado
            // 
            this.dtDataEstado.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtDataEstado.Location = new System.Drawing.Point(310, 66);
            this.dtDataEstado.Name = "dtDataEstado";
            this.dtDataEstado.Size = new System.Drawing.Size(100, 21);
            this.dtDataEstado.TabIndex = 10;
            // 
            // chkPermiteProcessamentos
            // 
            this.chkPermiteProcessamentos.AutoSize = true;
            this.chkPermiteProcessamentos.Location = new System.Drawing.Point(428, 68);
            this.chkPermiteProcessamentos.Name = "chkPermiteProcessamentos";
            this.chkPermiteProcessamentos.Size = new System.Drawing.Size(237, 17);
            this.chkPermiteProcessamentos.TabIndex = 11;
            this.chkPermiteProcessamentos.Text = "Permitir com processamentos no período";
            this.chkPermiteProcessamentos.UseVisualStyleBackColor = true;
            // 
            // chkLayoff
            // 
            this.chkLayoff.AutoSize = true;
            this.chkLayoff.Location = new System.Drawing.Point(12, 95);
            this.chkLayoff.Name = "chkLayoff";
            this.chkLayoff.Size = new System.Drawing.Size(59, 17);
            this.chkLayoff.TabIndex = 12;
            this.chkLayoff.Text = "Lay-off";
            this.chkLayoff.UseVisualStyleBackColor = true;
            this.chkLayoff.CheckedChanged += new System.EventHandler(this.chkLayoff_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(107, 96);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(111, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Percentagem Lay-off:";
            // 
            // nudPercentagemLayOff
            // 
            this.nudPercentagemLayOff.DecimalPlaces = 2;
            this.nudPercentagemLayOff.Enabled = false;
            this.nudPercentagemLayOff.Location = new System.Drawing.Point(224, 93);
            this.nudPercentagemLayOff.Name = "nudPercentagemLayOff";
            this.nudPercentagemLayOff.Size = new System.Drawing.Size(70, 21);
            this.nudPercentagemLayOff.TabIndex = 14;
            this.nudPercentagemLayOff.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // chkLayoffTurnoProporcional
            // 
            this.chkLayoffTurnoProporcional.AutoSize = true;
            this.chkLayoffTurnoProporcional.Enabled = false;
            this.chkLayoffTurnoProporcional.Location = new System.Drawing.Point(310, 95);
            this.chkLayoffTurnoProporcional.Name = "chkLayoffTurnoProporcional";
            this.chkLayoffTurnoProporcional.Size = new System.Drawing.Size(181, 17);
            this.chkLayoffTurnoProporcional.TabIndex = 15;
            this.chkLayoffTurnoProporcional.Text = "Subsídio de turno proporcional";
            this.chkLayoffTurnoProporcional.UseVisualStyleBackColor = true;
            // 
            // chkLayoffAlimentacaoProporcional
            // 
            this.chkLayoffAlimentacaoProporcional.AutoSize = true;
            this.chkLayoffAlimentacaoProporcional.Enabled = false;
            this.chkLayoffAlimentacaoProporcional.Location = new System.Drawing.Point(497, 95);
            this.chkLayoffAlimentacaoProporcional.Name = "chkLayoffAlimentacaoProporcional";
            this.chkLayoffAlimentacaoProporcional.Size = new System.Drawing.Size(212, 17);
            this.chkLayoffAlimentacaoProporcional.TabIndex = 16;
            this.chkLayoffAlimentacaoProporcional.Text = "Subsídio de alimentação proporcional";
            this.chkLayoffAlimentacaoProporcional.UseVisualStyleBackColor = true;
            // 
            // chkFixFev28
            // 
            this.chkFixFev28.AutoSize = true;
            this.chkFixFev28.Location = new System.Drawing.Point(12, 118);
            this.chkFixFev28.Name = "chkFixFev28";
            this.chkFixFev28.Size = new System.Drawing.Size(287, 17);
            this.chkFixFev28.TabIndex = 17;
            this.chkFixFev28.Text = "Considerar 3 dias em 28 de Fevereiro (Reg. Completo)";
            this.chkFixFev28.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(12, 141);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(703, 230);
            this.panel1.TabIndex = 18;
            // 
            // btnCriarAusencias
            // 
            this.btnCriarAusencias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCriarAusencias.Location = new System.Drawing.Point(519, 377);
            this.btnCriarAusencias.Name = "btnCriarAusencias";
            this.btnCriarAusencias.Size = new System.Drawing.Size(115, 23);
            this.btnCriarAusencias.TabIndex = 19;
            this.btnCriarAusencias.Text = "Criar ausências";
            this.btnCriarAusencias.UseVisualStyleBackColor = true;
            this.btnCriarAusencias.Click += new System.EventHandler(this.btnCriarAusencias_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(640, 377);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 20;
            this.btnClose.Text = "&Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // ExecuteAusencias
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(727, 412);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnCriarAusencias);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.chkFixFev28);
            this.Controls.Add(this.chkLayoffAlimentacaoProporcional);
            this.Controls.Add(this.chkLayoffTurnoProporcional);
            this.Controls.Add(this.nudPercentagemLayOff);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.chkLayoff);
            this.Controls.Add(this.chkPermiteProcessamentos);
            this.Controls.Add(this.dtDataEstado);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbEstado);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.dtFim);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dtInicio);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnActualiza);
            this.Controls.Add(this.cmbTipoAusencia);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(743, 300);
            this.Name = "ExecuteAusencias";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Marcação de Ausências em Lote";
            ((System.ComponentModel.ISupportInitialize)(this.nudPercentagemLayOff)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbTipoAusencia;
        private System.Windows.Forms.Button btnActualiza;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dtInicio;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker dtFim;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbEstado;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker dtDataEstado;
        private System.Windows.Forms.CheckBox chkPermiteProcessamentos;
        private System.Windows.Forms.CheckBox chkLayoff;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown nudPercentagemLayOff;
        private System.Windows.Forms.CheckBox chkLayoffTurnoProporcional;
        private System.Windows.Forms.CheckBox chkLayoffAlimentacaoProporcional;
        private System.Windows.Forms.CheckBox chkFixFev28;
        private XtraGrid panel1;
        private System.Windows.Forms.Button btnCriarAusencias;
        private System.Windows.Forms.Button btnClose;
    }
}

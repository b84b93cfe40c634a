namespace DRAROTRO.HumanResources.SS2020
{
    partial class ExecuteProcAF2021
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteProcAF2021));
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.todosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nenhumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inverterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnActualiza = new System.Windows.Forms.Button();
            this.btnAtualizaProcessamento = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cmbReducaoSSEP = new System.Windows.Forms.ComboBox();
            this.chkMonoAlter = new System.Windows.Forms.CheckBox();
            this.cmbFiltroAusencias = new DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox();
            this.panel1 = new XtraGrid();
            this.chkFixFev28 = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1.SuspendLayout();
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
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.todosToolStripMenuItem,
            this.nenhumToolStripMenuItem,
            this.inverterToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(122, 70);
            // 
            // todosToolStripMenuItem
            // 
            this.todosToolStripMenuItem.Name = "todosToolStripMenuItem";
            this.todosToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.todosToolStripMenuItem.Text = "Todos";
            this.todosToolStripMenuItem.Click += new System.EventHandler(this.todosToolStripMenuItem_Click);
            // 
            // nenhumToolStripMenuItem
            // 
            this.nenhumToolStripMenuItem.Name = "nenhumToolStripMenuItem";
            this.nenhumToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.nenhumToolStripMenuItem.Text = "Nenhum";
            this.nenhumToolStripMenuItem.Click += new System.EventHandler(this.nenhumToolStripMenuItem_Click);
            // 
            // inverterToolStripMenuItem
            // 
            this.inverterToolStripMenuItem.Name = "inverterToolStripMenuItem";
            this.inverterToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.inverterToolStripMenuItem.Text = "Inverter";
            this.inverterToolStripMenuItem.Click += new System.EventHandler(this.inverterToolStripMenuItem_Click);
            // 
            // btnActualiza
            // 
            this.btnActualiza.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnActualiza.Location = new System.Drawing.Point(558, 8);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new System.Drawing.Size(157, 23);
            this.btnActualiza.TabIndex = 4;
            this.btnActualiza.Text = "Carregar lista de movimentos";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new System.EventHandler(this.btnActualiza_Click);
            // 
            // btnAtualizaProcessamento
            // 
            this.btnAtualizaProcessamento.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnAtualizaProcessamento.Location = new System.Drawing.Point(485, 339);
            this.btnAtualizaProcessamento.Name = "btnAtualizaProcessamento";
            this.btnAtualizaProcessamento.Size = new System.Drawing.Size(148, 23);
            this.btnAtualizaProcessamento.TabIndex = 7;
            this.btnAtualizaProcessamento.Text = "Atualizar Processamento";
            this.btnAtualizaProcessamento.UseVisualStyleBackColor = true;
            this.btnAtualizaProcessamento.Click += new System.EventHandler(this.btnAtualizaProcessamento_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(640, 339);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "&Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // cmbReducaoSSEP
            // 
            this.cmbReducaoSSEP.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmbReducaoSSEP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbReducaoSSEP.FormattingEnabled = true;
            this.cmbReducaoSSEP.Items.AddRange(new object[] {
            "Reduzir contribuição Seg. Social da Ent. Patronal 50% - Art. 23 nº 5 de DL 10-A/2020",
            "Sem redução Seg. Social Ent. Patronal"});
            this.cmbReducaoSSEP.Location = new System.Drawing.Point(12, 340);
            this.cmbReducaoSSEP.Name = "cmbReducaoSSEP";
            this.cmbReducaoSSEP.Size = new System.Drawing.Size(467, 21);
            this.cmbReducaoSSEP.TabIndex = 6;
            // 
            // chkMonoAlter
            // 
            this.chkMonoAlter.AutoSize = true;
            this.chkMonoAlter.Location = new System.Drawing.Point(306, 37);
            this.chkMonoAlter.Name = "chkMonoAlter";
            this.chkMonoAlter.Size = new System.Drawing.Size(181, 17);
            this.chkMonoAlter.TabIndex = 11;
            this.chkMonoAlter.Text = "Regime Monoparental/Alternado";
            this.chkMonoAlter.UseVisualStyleBackColor = true;
            this.chkMonoAlter.Visible = false;
            this.chkMonoAlter.CheckedChanged += new System.EventHandler(this.chkMonoAlter_CheckedChanged);
            // 
            // cmbFiltroAusencias
            // 
            this.cmbFiltroAusencias.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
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
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel1.ContextMenuStrip = this.contextMenuStrip1;
            this.panel1.Location = new System.Drawing.Point(13, 60);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(702, 274);
            this.panel1.TabIndex = 5;
            // 
            // chkFixFev28
            // 
            this.chkFixFev28.AutoSize = true;
            this.chkFixFev28.Location = new System.Drawing.Point(13, 37);
            this.chkFixFev28.Name = "chkFixFev28";
            this.chkFixFev28.Size = new System.Drawing.Size(287, 17);
            this.chkFixFev28.TabIndex = 20;
            this.chkFixFev28.Text = "Considerar 3 dias em 28 de Fevereiro (Reg. Completo)";
            this.chkFixFev28.UseVisualStyleBackColor = true;
            this.chkFixFev28.CheckedChanged += new System.EventHandler(this.chkFixFev28_CheckedChanged);
            // 
            // ExecuteProcAF2021
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(727, 374);
            this.Controls.Add(this.chkFixFev28);
            this.Controls.Add(this.chkMonoAlter);
            this.Controls.Add(this.cmbFiltroAusencias);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmbReducaoSSEP);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnAtualizaProcessamento);
            this.Controls.Add(this.btnActualiza);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(743, 412);
            this.Name = "ExecuteProcAF2021";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Execução cálculo Apoio à Familía";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnActualiza;
        private System.Windows.Forms.Button btnAtualizaProcessamento;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem todosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nenhumToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inverterToolStripMenuItem;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ComboBox cmbReducaoSSEP;
        private XtraGrid panel1;
        private DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox cmbFiltroAusencias;
        private System.Windows.Forms.CheckBox chkMonoAlter;
        private System.Windows.Forms.CheckBox chkFixFev28;
    }
}

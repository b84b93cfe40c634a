/*
 * Lets the user pick absence codes and calculation options, loads layoff processing lines from the
 * engine for the context's selected companies, year and month, and writes the selected lines back
 * with a Social Security reduction setting. Absence codes are read when the form is first shown,
 * and loading fills both the grid and `dados`. Updating needs a loaded list with at least one
 * selected line, and it reloads the list afterwards. Changing any calculation option clears the
 * grid and `dados`, so the list must be reloaded before updating. Engine calls run inside a modal
 * ProgressForm, and a failure is rethrown from the handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRAROTRO.HumanResources.SS2020.Entities;
using BasBE100;
using ErpBS100;
using StdBE100;

namespace DRAROTRO.HumanResources.SS2020
{
    public class ExecuteLayoff : Form
    {
        /// <summary>
        /// The currently loaded lines, the same list object bound to the grid. Null means nothing
        /// is loaded or the options changed since the last load; the selection menu and the update
        /// step check for this.
        /// </summary>
        IList<LinhaProcLayoff> dados;
        /// <summary>
        /// Supplies the engine, selected companies, year and month. Only the Context constructor
        /// sets it.
        /// </summary>
        Context _context;

        private System.ComponentModel.IContainer components = null;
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
        private System.Windows.Forms.CheckBox chkPropIRTComp;
        private System.Windows.Forms.CheckBox chkParciaisProp30;
        private DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox cmbFiltroAusencias;
        private System.Windows.Forms.CheckBox chkLayOffCodTrab;
        private System.Windows.Forms.CheckBox chkFixFev28;

        public ExecuteLayoff()
        {
            InitializeComponent();
        }
        public ExecuteLayoff(Context context)
            : this()
        {
            _context = context;
            this.Text = "Acerto de compensação e apoio de encargos Seg. Social para Lay-Off parcial";
        }
        /// <summary>
        /// Each engine call runs inside a modal ProgressForm. Any result other than OK rethrows the
        /// exception that form captured, so the form never finishes showing with partial data.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            List<ParCodigoDescricao> remuns = null;
            using (ProgressForm progressForm = new ProgressForm((p, a) =>
            {
                remuns = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);
            }))
            {
                if (progressForm.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    throw progressForm.ex;
            }
            List<ParCodigoDescricao> ausencias = null;
            using (ProgressForm progressForm = new ProgressForm((p, a) =>
            {
                ausencias = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);
                this.SuspendLayout();
                try
                {
                    // The combo holds ParCodigoDescricao objects, which the load handler later
                    // reads back by Codigo.
                    ausencias.ForEach(i => cmbFiltroAusencias.Items.Add(i));
                }
                finally
                {
                    this.ResumeLayout();
                }
            }))
            {
                if (progressForm.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    throw progressForm.ex;
            }
            // Index 0 means a 100% reduction with limits applied, as the switch in the update
            // handler maps it.
            cmbReducaoSSEP.SelectedIndex = 0;
        }
        private void btnActualiza_Click(object sender, EventArgs e)
        {
            // Loading with no absence checked is refused before any engine call is made.
            if (cmbFiltroAusencias.CheckedItems.Count == 0)
                throw new Exception("Deve indicar as ausências.");
            BindingList<LinhaProcLayoff> procs = null;
            string avisos = null;
            using (ProgressForm progressForm = new ProgressForm((p, a) =>
            {
                // Passes the checked absence codes and the four checkbox states. Warnings come
                // back through avisos and are shown after the grid is filled.
                procs = new BindingList<LinhaProcLayoff>(_context.Engine.GetLayoffProcessings(_context.SelectedCompanies, _context.Ano, _context.Mes,
                    cmbFiltroAusencias.CheckedItems.OfType<ParCodigoDescricao>().Select(k => k.Codigo).ToList(),
                    chkPropIRTComp.Checked, chkParciaisProp30.Checked, chkLayOffCodTrab.Checked, chkFixFev28.Checked, 
                    p, a, out avisos));
            }))
            {
                if (progressForm.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    throw progressForm.ex;
            }
            // Every freshly loaded line starts out selected.
            foreach (var p in procs)
                p.Selected = true;
            panel1.DataSource = procs;
            dados = procs;
            if (!string.IsNullOrWhiteSpace(avisos))
            {
                MessageBox.Show(this, avisos, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        private void todosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ToList only takes a snapshot to iterate; the Selected flag is set on the shared line
            // objects themselves.
            if (dados != null)
                dados.ToList().ForEach(p => { p.Selected = true; });
        }

        private void nenhumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dados != null)
                dados.ToList().ForEach(p => { p.Selected = false; });
        }

        private void inverterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dados != null)
                dados.ToList().ForEach(p => { p.Selected = !p.Selected; });
        }
        private void btnAtualizaProcessamento_Click(object sender, EventArgs e)
        {
            // Both a loaded list and at least one selected line are required.
            if (dados == null || !dados.Any(p => p.Selected))
                throw new Exception("Selecione movimentos para atualizar.");
            var aplicaLimites = true;
            decimal percSS = 0;
            // The cases follow the order of the combo items in InitializeComponent: 0 gives 100%
            // with limits, 1 gives 100% without limits, 2 gives 0% with limits. Any other index
            // leaves 0% with limits.
            switch (cmbReducaoSSEP.SelectedIndex)
            {
                case 0:
                    percSS = 100;
                    break;
                case 1:
                    percSS = 100;
                    aplicaLimites = false;
                    break;
                case 2:
                    percSS = 0;
                    break;
            }
            using (ProgressForm progressForm = new ProgressForm((p, a) =>
            {
                // Only the selected lines are sent to the engine.
                _context.Engine.AtualizaProcessamento(dados.Where(d => d.Selected).ToList(), aplicaLimites, percSS, p, a);
            }))
            {
                if (progressForm.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    throw progressForm.ex;
            }
            // Reloads through the load handler, so the grid shows the updated values, all lines
            // are selected again, and the current options are used. This also throws if no absence
            // is still checked.
            btnActualiza_Click(btnActualiza, new EventArgs());

        }

        private void cmbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing both the grid and `dados` forces a reload before the next update.
            panel1.DataSource = null;
            dados = null;
        }

        private void chkParciaisProp30_CheckedChanged(object sender, EventArgs e)
        {
            // The two options are exclusive. Checking this one unchecks and disables the IRT
            // proportionality option, which matches the designer's starting state of this box
            // checked and that one disabled.
            if(((CheckBox)sender).Checked)
            {
                chkPropIRTComp.Checked = false;
                chkPropIRTComp.Enabled = false;
            }
            else
            {
                chkPropIRTComp.Enabled = true;
            }
            panel1.DataSource = null; // força novo calculo
            dados = null;
        }

        private void chkPropIRTComp_CheckedChanged(object sender, EventArgs e)
        {
            panel1.DataSource = null; // força novo calculo
            dados = null;
        }

        private void chkLayOffCodTrab_CheckedChanged(object sender, EventArgs e)
        {
            panel1.DataSource = null; // força novo calculo
            dados = null;
        }
        private void chkFixFev28_CheckedChanged(object sender, EventArgs e)
        {
            panel1.DataSource = null; // força novo calculo
            dados = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The reduction combo's item order must match the switch cases in the update handler.
        /// btnClose has no Click handler and closes the form only through its Cancel DialogResult.
        /// The grid's context menu drives the select-all, select-none and invert handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteLayoff));
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.todosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nenhumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inverterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnActualiza = new System.Windows.Forms.Button();
            this.btnAtualizaProcessamento = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cmbReducaoSSEP = new System.Windows.Forms.ComboBox();
            this.panel1 = new XtraGrid();
            this.chkPropIRTComp = new System.Windows.Forms.CheckBox();
            this.chkParciaisProp30 = new System.Windows.Forms.CheckBox();
            this.cmbFiltroAusencias = new DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox();
            this.chkLayOffCodTrab = new System.Windows.Forms.CheckBox();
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
            this.btnActualiza.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnActualiza.Location = new System.Drawing.Point(558, 79);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new System.Drawing.Size(157, 23);
            this.btnActualiza.TabIndex = 4;
            this.btnActualiza.Text = "Carregar lista de movimentos";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new System.EventHandler(this.btnActualiza_Click);
            // 
            // btnAtualizaProcessamento
            // 
            this.btnAtualizaProcessamento.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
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
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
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
            this.cmbReducaoSSEP.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbReducaoSSEP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbReducaoSSEP.FormattingEnabled = true;
            this.cmbReducaoSSEP.Items.AddRange(new object[] {
            "Reduzir contribuição Seg. Social da Ent. Patronal 100%(Lay-off parcial)",
            "Reduzir contribuição Seg. Social da Ent. Patronal 100%(Lay-off parcial) sem aplicação limites MOE (até 24 março 2021)",
            "Sem redução"});
            this.cmbReducaoSSEP.Location = new System.Drawing.Point(12, 340);
            this.cmbReducaoSSEP.Name = "cmbReducaoSSEP";
            this.cmbReducaoSSEP.Size = new System.Drawing.Size(467, 21);
            this.cmbReducaoSSEP.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.ContextMenuStrip = this.contextMenuStrip1;
            this.panel1.Location = new System.Drawing.Point(12, 106);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(703, 228);
            this.panel1.TabIndex = 5;
            // 
            // chkPropIRTComp
            // 
            this.chkPropIRTComp.AutoSize = true;
            this.chkPropIRTComp.Enabled = false;
            this.chkPropIRTComp.Location = new System.Drawing.Point(12, 37);
            this.chkPropIRTComp.Name = "chkPropIRTComp";
            this.chkPropIRTComp.Size = new System.Drawing.Size(518, 17);
            this.chkPropIRTComp.TabIndex = 2;
            this.chkPropIRTComp.Text = "Considerar para o cálculo de limites em tempo completo proporcionalidade entre horas do horário e IRT";
            this.chkPropIRTComp.UseVisualStyleBackColor = true;
            this.chkPropIRTComp.CheckedChanged += new System.EventHandler(this.chkPropIRTComp_CheckedChanged);
            // 
            // chkParciaisProp30
            // 
            this.chkParciaisProp30.AutoSize = true;
            this.chkParciaisProp30.Checked = true;
            this.chkParciaisProp30.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkParciaisProp30.Location = new System.Drawing.Point(12, 60);
            this.chkParciaisProp30.Name = "chkParciaisProp30";
            this.chkParciaisProp30.Size = new System.Drawing.Size(386, 17);
            this.chkParciaisProp30.TabIndex = 3;
            this.chkParciaisProp30.Text = "Aplicar regras de reembolso da Seg. Social nos funcionários a tempo parcial";
            this.chkParciaisProp30.UseVisualStyleBackColor = true;
            this.chkParciaisProp30.CheckedChanged += new System.EventHandler(this.chkParciaisProp30_CheckedChanged);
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
            // chkLayOffCodTrab
            // 
            this.chkLayOffCodTrab.AutoSize = true;
            this.chkLayOffCodTrab.Location = new System.Drawing.Point(12, 83);
            this.chkLayOffCodTrab.Name = "chkLayOffCodTrab";
            this.chkLayOffCodTrab.Size = new System.Drawing.Size(335, 17);
            this.chkLayOffCodTrab.TabIndex = 10;
            this.chkLayOffCodTrab.Text = "Usar regras do Código de Trabalho (sem compensação adicional)";
            this.chkLayOffCodTrab.UseVisualStyleBackColor = true;
            this.chkLayOffCodTrab.CheckedChanged += new System.EventHandler(this.chkLayOffCodTrab_CheckedChanged);
            // 
            // chkFixFev28
            // 
            this.chkFixFev28.AutoSize = true;
            this.chkFixFev28.Location = new System.Drawing.Point(428, 60);
            this.chkFixFev28.Name = "chkFixFev28";
            this.chkFixFev28.Size = new System.Drawing.Size(287, 17);
            this.chkFixFev28.TabIndex = 20;
            this.chkFixFev28.Text = "Considerar 3 dias em 28 de Fevereiro (Reg. Completo)";
            this.chkFixFev28.UseVisualStyleBackColor = true;
            this.chkFixFev28.CheckedChanged += new System.EventHandler(this.chkFixFev28_CheckedChanged);
            // 
            // ExecuteLayoff
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(727, 374);
            this.Controls.Add(this.chkFixFev28);
            this.Controls.Add(this.chkLayOffCodTrab);
            this.Controls.Add(this.cmbFiltroAusencias);
            this.Controls.Add(this.chkParciaisProp30);
            this.Controls.Add(this.chkPropIRTComp);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmbReducaoSSEP);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnAtualizaProcessamento);
            this.Controls.Add(this.btnActualiza);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(743, 412);
            this.Name = "ExecuteLayoff";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Execução de acertos";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}

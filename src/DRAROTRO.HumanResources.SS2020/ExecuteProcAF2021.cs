/*
 * Loads family-support processing rows for the context's companies, year and month, filtered by
 * the absence codes the user checks, and shows them in the grid with every row selected. The
 * selected rows are then sent back to the engine to update the processing. The loaded list is kept
 * in dados, which the select-all, none and invert menu items and the update button all act on.
 * Each engine call runs inside a ProgressForm, and any result other than OK rethrows the exception
 * the dialog captured.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DRAROTRO.HumanResources.SS2020.CheckComboBox;
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;

#pragma warning disable CA1416

namespace DRAROTRO.HumanResources.SS2020
{
    /// <summary>
    /// Formulário de execução do cálculo do apoio à família.
    /// </summary>
    public partial class ExecuteProcAF2021 : Form
    {
        #region Variáveis

        private Context _context;

        /// <summary>
        /// Set only for periods from February 2021 on; it gates the effect of chkMonoAlter and
        /// whether the CompensacaoRetribAdicional column is shown.
        /// </summary>
        private bool monoparental202103;

        #endregion Variáveis

        #region Construtor

        public ExecuteProcAF2021()
        {
            InitializeComponent();
        }

        public ExecuteProcAF2021(Context context) : this()
        {
            _context = context;

            //Regime monoparental/alternado a partir de 2021-02
            if (new DateTime(_context.Ano, _context.Mes, 1) >= new DateTime(2021, 02, 01))
            {
                // For Ano 2021 and Mes 1 the first day, 2021-01-01, is before 2021-02-01, so the
                // flag stays false and the checkbox stays hidden.
                monoparental202103 = true;

                //Mostra apenas a partir de 2021-02
                chkMonoAlter.Visible = true;

                panel1.Location = new System.Drawing.Point(13, 60);
                panel1.Size = new Size(702, 274);                
            }
        }

        #endregion Construtor

        #region Overrides

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            List<ParCodigoDescricao> remuns = null;
            using (ProgressForm f = new ProgressForm((p, a) =>
            {
                remuns = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);
            }))
            {
                if (f.ShowDialog(this) != DialogResult.OK) throw f.ex;
            }

            //Tabela de ausências
            List<ParCodigoDescricao> ausencias = null;
            using (ProgressForm f = new ProgressForm((p, a) =>
            {
                ausencias = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);

                // Adicionar itens ao filtro
                SuspendLayout();
                try
                {
                    // Each ParCodigoDescricao is added as is; btnActualiza_Click later reads
                    // Codigo from the checked items.
                    ausencias.ForEach(i => cmbFiltroAusencias.Items.Add(i));
                }
                finally
                {
                    ResumeLayout();
                }
            }))
            {
                if (f.ShowDialog(this) != DialogResult.OK) throw f.ex;
            }

            // On a public product line or in the public sector, index 1 (no reduction) is forced
            // and locked; otherwise index 0, the 50% reduction, is the default.
            if (_context.SelectedProduct.LinhaProduto == Enums.LinhaProdutos.lpPublic || _context.Engine.IsPublicSector())
            {
                cmbReducaoSSEP.SelectedIndex = 1;
                cmbReducaoSSEP.Enabled = false;
            }
            else cmbReducaoSSEP.SelectedIndex = 0;

        }

        #endregion Overrides

        #region Eventos

        private void btnActualiza_Click(object sender, EventArgs e)
        {
            // Without at least one checked absence code there is nothing to filter by, so loading
            // stops here.
            if (cmbFiltroAusencias.CheckedItems.Count == 0) throw new Exception("Deve indicar as ausências.");

            BindingList<Processamento> procs = null;
            var avisos = string.Empty;
            using (ProgressForm f = new ProgressForm((p, a) =>
            {
                // The monoparental option is passed only when the period allows it and the box is
                // checked. The engine fills avisos, which is shown once the dialog closes.
                procs = new BindingList<Processamento>(_context.Engine.GetProcAF2021(_context.SelectedCompanies, _context.Ano, _context.Mes,
                    monoparental202103 && chkMonoAlter.Checked, chkFixFev28.Checked,
                    cmbFiltroAusencias.CheckedItems.OfType<ParCodigoDescricao>().Select(k => k.Codigo).ToList(), out avisos, p, a));
            }))
            {
                if (f.ShowDialog(this) != DialogResult.OK) throw f.ex;
            }
            if (!string.IsNullOrWhiteSpace(avisos)) MessageBox.Show(this, avisos, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            // Every row starts selected, so updating straight after a load sends all rows.
            foreach (var proc in procs)
            {
                proc.Selected = true;
            }

            panel1.DataSource = procs;
            panel1.AddColumnsByFieldName("RetribNormalDezAnoAnt", "Retrib. Referência");            
            if (!monoparental202103) panel1.HideColumnsByFieldName("CompensacaoRetribAdicional");
            // dados is the same BindingList the grid shows, so the menu toggles change the bound
            // rows directly.
            dados = procs;
        }

        private void todosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Does nothing before the first load, when dados is null.
            dados?.ToList().ForEach(p => { p.Selected = true; });
        }

        private void nenhumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dados?.ToList().ForEach(p => { p.Selected = false; });
        }

        private void inverterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dados?.ToList().ForEach(p => { p.Selected = !p.Selected; });
        }

        private void btnAtualizaProcessamento_Click(object sender, EventArgs e)
        {
            if (dados == null || !dados.Any(p => p.Selected)) throw new Exception("Selecione movimentos para atualizar.");

            var aplicaLimites = true;
            var percSS = 50.0M;
            // Index 0 keeps 50; index 1 gives 0, so no employer reduction is applied.
            if (cmbReducaoSSEP.SelectedIndex == 1) percSS = 0;

            using (ProgressForm f = new ProgressForm((p, a) =>
            {
                _context.Engine.AtualizaProcessamento(dados.Where(d => d.Selected).ToList(), aplicaLimites, percSS, p, a);
            }))
            {
                if (f.ShowDialog(this) != DialogResult.OK) throw f.ex;
            }

            // Reloads with the current filter so the grid shows the rows as they are after the
            // update.
            btnActualiza_Click(btnActualiza, new EventArgs());
        }

        private void cmbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            panel1.DataSource = null;
            dados = null;
        }

        private IList<Processamento> dados;

        private void chkMonoAlter_CheckedChanged(object sender, EventArgs e)
        {
            // The option is an argument to GetProcAF2021, so the shown rows no longer match it;
            // clearing them forces a new load.
            panel1.DataSource = null;
            dados = null;
        }

        private void chkFixFev28_CheckedChanged(object sender, EventArgs e)
        {
            panel1.DataSource = null;
            dados = null;
        }

        #endregion Eventos
    }
}

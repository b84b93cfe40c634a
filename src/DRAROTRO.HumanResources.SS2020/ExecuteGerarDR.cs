/*
 * Loads the period's DR lines for the context's selected companies into the grid, lets the user
 * tick which ones to use, and then has the engine write the DRi file or files. Loading fills both
 * the grid and dados, and generation refuses to run until that list exists and has a ticked line.
 * Both engine calls run inside a ProgressForm, and any failure is rethrown to the caller. Clearing
 * the period empties the list, so the lines must be loaded again.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    public partial class ExecuteGerarDR : Form
    {
        /// <summary>
        /// Supplies the engine, selected companies, year and month that both handlers read.
        /// </summary>
        private Entities.Context _context;
        /// <summary>
        /// The same list object that is bound to the grid, so ticks made in the grid are the
        /// Selected flags that generation reads; null until loaded.
        /// </summary>
        private IList<LinhaGerarDR> dados = null;

        public ExecuteGerarDR()
        {
            InitializeComponent();
        }

        public ExecuteGerarDR(Entities.Context context)
        {
            InitializeComponent();
            _context = context;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        private void btnActualiza_Click(object sender, EventArgs e)
        {
            BindingList<LinhaGerarDR> procs = null;
            string avisos = null;

            // The lambda runs under the progress dialog and fills procs and avisos through the
            // closure; any result other than OK rethrows the exception the dialog captured.
            using (ProgressForm pf = new ProgressForm((p, a) =>
            {
                GetLinhasGerarDR parametros = new GetLinhasGerarDR()
                {
                    Companies = _context.SelectedCompanies,
                    Ano = _context.Ano,
                    Mes = _context.Mes
                };

                procs = new BindingList<LinhaGerarDR>(_context.Engine.GetLinhasGerarDR(parametros, out avisos, p, a));
            }))
            {
                if (pf.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    throw pf.ex;
            }

            // Lines with reduced rows start ticked; for example, NumLinhasReduzidas = 0 leaves a
            // line unticked.
            foreach (LinhaGerarDR item in procs)
                item.Selected = item.NumLinhasReduzidas > 0;

            panel1.DataSource = procs;
            this.dados = procs;
            panel1.HighLightColumn("TotalReduzido");

            if (!string.IsNullOrWhiteSpace(avisos))
                MessageBox.Show(this, avisos, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void btnAtualizaProcessamento_Click(object sender, EventArgs e)
        {
            if (dados == null || !this.dados.Any(p => p.Selected))
                throw new Exception("Selecione movimentos para proceder à geração da declaração.");

            // Unticking the keep-reduction box means the engine commits the normal rate to the
            // ERP, so ask first; Cancel is the default button.
            if (chkManterComReducao.Checked == false && MessageBox.Show(this, $"Com a opção '{chkManterComReducao.Text}' desativada, a declaração processada no ERP será atualizada para a taxa normal no Apoio à Retoma e no Apoio à família, perdendo-se a referência ao valor e taxa reduzidos.", "Aviso", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                return;

            string avisos = string.Empty;

            // Movimentos is a lazy Where, so ticks are read when the engine enumerates it; Commit
            // is true only when the keep-reduction box is unticked.
            GerarDRParameters parametros = new GerarDRParameters()
            {
                Movimentos = this.dados.Where(l => l.Selected),
                Ano = _context.Ano,
                Mes = _context.Mes,
                Commit = chkManterComReducao.Checked == false,
                ReporApenasRetoma = chkReporApenasRetoma.Checked,
                FileOptions = new DRFileParameters() { SingleFile = chkAppendFile.Checked, Generate = true }
            };

            // FolderOrFileName holds a file path in single-file mode and a folder otherwise;
            // cancelling either dialog returns before the engine is called.
            if (chkAppendFile.Checked)
            {
                using (SaveFileDialog dlg = new SaveFileDialog { AddExtension = true, DefaultExt = "txt", Filter = "Ficheiros de Texto|*.txt", Title = "Selecione o nome e localização do ficheiro" })
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;

                    parametros.FileOptions.FolderOrFileName = dlg.FileName;
                }
            }
            else
            {
                using (FolderBrowserDialog fbd = new FolderBrowserDialog { Description = "Selecione a pasta para os ficheiros" })
                {
                    if (fbd.ShowDialog(this) != DialogResult.OK)
                        return;

                    parametros.FileOptions.FolderOrFileName = fbd.SelectedPath;
                }
            }

            using (ProgressForm pf = new ProgressForm((p, a) =>
            {
                _context.Engine.GerarDR(parametros, p, a, out avisos);
            }))
            {
                if (pf.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    throw pf.ex;
            }

            if (!string.IsNullOrWhiteSpace(avisos))
                FormMostraNotas.MostraNotas(this, MessageBoxIcon.Warning, "Aviso", avisos);

            // Opens the generated file or the output folder with the shell.
            Process.Start(parametros.FileOptions.FolderOrFileName);
        }

        /// <summary>
        /// Clears the grid and list so lines from another period cannot be used.
        /// </summary>
        private void cmbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            panel1.DataSource = null;
            this.dados = null;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            panel1.ExportExcel();
        }
    }
}

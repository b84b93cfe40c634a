/*
 * Loads the absence codes into a checked combo, builds apoio-retoma lines from the chosen options
 * through _context.Engine.GetLinhasApoioRetoma, shows them in the grid, and sends the selected
 * lines back through AtualizaProcessamento with a reduction percentage picked per reference month.
 * The field dados and the grid's data source share one list between loading and updating. A load
 * must come before an update, and changing any of the three calculation checkboxes drops the
 * loaded list so it has to be rebuilt. Engine failures reach the caller as the exception held by
 * ProgressForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Properties;

namespace DRAROTRO.HumanResources.SS2020
{
    public partial class ExecuteApoioRetoma : Form
    {
        private Context _context;
        /// <summary>
        /// Lines from the last load. Null means nothing is loaded, and
        /// btnAtualizaProcessamento_Click rejects that state.
        /// </summary>
        private IList<LinhaProcApoioRetoma> dados;

        #region Constructor
        public ExecuteApoioRetoma()
        {
            InitializeComponent();
        }

        public ExecuteApoioRetoma(Context context)
        {
            InitializeComponent();

            _context = context;

            // The tourism/culture option only appears for processing months from March 2021 on.
            // For example, Ano 2021 with Mes 2 hides it and Mes 3 shows it.
            chkTurismo.Visible = new DateTime(_context.Ano, _context.Mes, 1) >= new DateTime(2021, 3, 1);
            // The index is later cast by position to PercentagemQuebraFaturacaoEnumeration, so 0
            // is the first enum value.
            cmbQuebraFaturacao.SelectedIndex = 0;

            //Por defeito, está selecionada Micro e PME.
            cmbReducaoSSEP.SelectedIndex = 0;
        }
        #endregion

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            //Preenche os registos das ausências.
            List<ParCodigoDescricao> remuns = null;
            using (ProgressForm pfRemuns = new ProgressForm((p, a) => remuns = this._context.Engine.GetAusencias(this._context.SelectedCompanies, p, a)))
                if (pfRemuns.ShowDialog(this) != DialogResult.OK)
                    throw pfRemuns.ex;

            List<ParCodigoDescricao> ausencias = null;
            // Fills the absence filter inside the progress callback. An empty result leaves the
            // combo empty, and btnActualiza_Click then refuses to load.
            using (ProgressForm pf1 = new ProgressForm((p, a) =>
                {
                    ausencias = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);

                    // The layout suspension is undone in finally, so the form resumes layout even
                    // if adding an item throws.
                    this.SuspendLayout();
                    try
                    {
                        ausencias.ForEach(i => this.cmbFiltroAusencias.Items.Add(i));
                    }
                    finally
                    {
                        this.ResumeLayout();
                    }
                }))
            {
                // A result other than OK means the callback failed, and the exception ProgressForm
                // captured is rethrown here.
                if (pf1.ShowDialog(this) != DialogResult.OK) throw pf1.ex;
            }

            //Por defeito, está selecionada Micro e PME.
            cmbReducaoSSEP.SelectedIndex = 0;
        }

        #region Events

        private void btnActualiza_Click(object sender, EventArgs e)
        {
            //Valida seleção de ausências.
            if (cmbFiltroAusencias.CheckedItems.Count == 0)
                throw new Exception("Deve indicar as ausências.");

            //Atualiza.
            BindingList<LinhaProcApoioRetoma> procs = null;
            String avisos = null;
            using (ProgressForm pf = new ProgressForm((p, a) =>
            {
                // The break-in-billing enum comes straight from the combo index, so the order of
                // the combo's items must match the order of the enum's values.
                var param = new GetLinhasApoioRetomaParameters()
                {
                    Companies = _context.SelectedCompanies,
                    Ausencias = cmbFiltroAusencias.CheckedItems.OfType<ParCodigoDescricao>().Select(k => k.Codigo).ToList(),
                    Ano = _context.Ano,
                    Mes = _context.Mes,
                    PropLimHorasCompleto = this.chkPropIRTComp.Checked,
                    ParciaisUsaRegraSS = this.chkParciaisProp30.Checked,
                    PercentagemQuebraFaturacao = (PercentagemQuebraFaturacaoEnumeration)Enum.ToObject(typeof(PercentagemQuebraFaturacaoEnumeration), cmbQuebraFaturacao.SelectedIndex),
                    FixFev28 = this.chkFixFev28.Checked
                };
                // Warnings produced while building the lines come back through avisos and are
                // shown after the grid is bound.
                procs = new BindingList<LinhaProcApoioRetoma>(_context.Engine.GetLinhasApoioRetoma(param, p, a, out avisos));
            }))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }

            // Every loaded line starts selected, so an update right after a load applies to all of
            // them.
            foreach (var mov in procs)
            {
                mov.Selected = true;
            }

            // The grid and dados share the same BindingList, so changes to Selected made through
            // the grid are the ones the update reads.
            panel1.DataSource = procs;
            dados = procs;

            if (!String.IsNullOrWhiteSpace(avisos))
            {
                FormMostraNotas.MostraNotas(this, MessageBoxIcon.Warning, "Aviso", avisos);
            }

            //Verifica percentagem de corte de PNT nos MOE relativo aos restantes trabalhadores.
            //Caso existam valores de PNT superiores ao maior valor de PNT dos MOE, deve saltar um aviso.
            if (_context.Ano >= 2021)
            {
                // With one company a plain warning is shown. With several, each company is checked
                // on its own, and Cancel stops checking the rest.
                if (_context.SelectedCompanies.Count == 1 && dados.Count > 0)
                {
                    var dadosMOE = dados.Where(l => l.MOE).ToList();
                    if (dadosMOE.Count > 0)
                    {
                        // A warning needs a positive MOE maximum and a non-MOE line below it. For
                        // example, MOE at 40 and another worker at 20 warn, while MOE all at 0
                        // never warn.
                        double maxRedPNT = dadosMOE.Max(l => l.PercLayoff);
                        if (maxRedPNT > 0 && dados.Any(l => !l.MOE && l.PercLayoff < maxRedPNT))
                        {
                            MessageBox.Show(this, "Existem MOE com percentagem de redução de PNT superior à de outros trabalhadores.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }
                else
                {
                    var empresas = dados.GroupBy(l => l.Empresa);
                    foreach (var dadosEmpresa in empresas)
                    {
                        if (dadosEmpresa.Where(l => l.MOE).ToList().Count > 0)
                        {
                            double maxRedPNT = dadosEmpresa.Where(l => l.MOE).Max(l => l.PercLayoff);
                            if (maxRedPNT > 0 && dadosEmpresa.Any(l => !l.MOE && l.PercLayoff < maxRedPNT))
                            {
                                if (MessageBox.Show(this, $"Na empresa {dadosEmpresa.Key} existem MOE com percentagem de redução de PNT superior à de outros trabalhadores.", "Aviso", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                                    return;
                            }
                        }
                    }
                }
            }
        }

        //Reduzir Redução das Contribuições de Empresa
        private void btnAtualizaProcessamento_Click(object sender, EventArgs e)
        {
            // Requires a prior load with at least one line still selected.
            if (dados == null || !dados.Any(p => p.Selected))
                throw new Exception("Selecione movimentos para atualizar.");

            // Index 0 is "Micro e PME" and index 1 is "Grandes Empresas".
            bool MicroPME = cmbReducaoSSEP.SelectedIndex == 0;
            bool empresaTurismoCultura = chkTurismo.Checked; 
            //Quebra Faturação
            bool quebraFaturacaoIgualSup75 = (cmbQuebraFaturacao.SelectedIndex == (int)PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior75);

            //Atualiza
            using (ProgressForm pf = new ProgressForm((p, a) =>
            {
                if (empresaTurismoCultura)
                {
                    // AnoRef * 100 + PeriodoRef forms a yyyymm key. For example, 2021 and 4 give
                    // 202104, which falls inside the 202103–202105 window.
                    var lstUpdateMarAbrMai = dados.Where(d => d.Selected && (d.AnoRef * 100 + d.PeriodoRef) >= 202103 && (d.AnoRef * 100 + d.PeriodoRef) <= 202105).ToList();
                    if (lstUpdateMarAbrMai.Count > 0)
                    {
                        // Inside the window the percentage depends only on the billing break: 50
                        // when it is 75% or more, otherwise 100.
                        decimal PercPNT = quebraFaturacaoIgualSup75? 50 : 100;
                        _context.Engine.AtualizaProcessamento(lstUpdateMarAbrMai, true, PercPNT, p, a);
                    }

                    //Reset ProgressBar
                    p.Invoke(this, new ProgressChangedEventArgs(0, string.Empty));

                    // The complement of the window above, so each selected line is sent in exactly
                    // one of the two calls. For example, 202106 gives 50 for Micro/PME and 0
                    // otherwise.
                    var lstUpdateJunhoLimite = dados.Where(d => d.Selected && (((d.AnoRef * 100 + d.PeriodoRef) < 202103) || ((d.AnoRef * 100 + d.PeriodoRef) > 202105))).ToList();
                    if (lstUpdateJunhoLimite.Count > 0)
                    {
                        decimal PercPNT = MicroPME ? 50 : 0;
                        _context.Engine.AtualizaProcessamento(lstUpdateJunhoLimite, true, PercPNT, p, a);
                    }
                }
                else
                {
                    // Lines up to and including 202009 get 100 for Micro/PME and 50 otherwise.
                    var lstUpdateSetembro = dados.Where(d => d.Selected && !((d.AnoRef * 100 + d.PeriodoRef) > 202009)).ToList();
                    if (lstUpdateSetembro.Count > 0)
                    {
                        decimal PercPNT = MicroPME ? 100 : 50;
                        _context.Engine.AtualizaProcessamento(lstUpdateSetembro, true, PercPNT, p, a);
                    }

                    //Reset ProgressBar
                    p.Invoke(this, new ProgressChangedEventArgs(0, string.Empty));

                    // Lines from 202010 on get 50 for Micro/PME and 0 otherwise. Together with the
                    // filter above, this covers every selected line once.
                    var lstUpdateOutubro = dados.Where(d => d.Selected && !((d.AnoRef * 100 + d.PeriodoRef) < 202010)).ToList();
                    if (lstUpdateOutubro.Count > 0)
                    {
                        decimal PercPNT = MicroPME ? 50 : 0;
                        _context.Engine.AtualizaProcessamento(lstUpdateOutubro, true, PercPNT, p, a);
                    }
                }
            }))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }

            // Reloads the lines so the grid shows the processing after the update. This also
            // selects every line again and repeats the MOE checks.
            btnActualiza_Click(btnActualiza, new EventArgs());
        }

        /// <summary>
        /// Picks the help text from company size and the tourism flag. An index outside 0–1 leaves
        /// the label unchanged. The constructor's first SelectedIndex assignment triggers this
        /// handler, which gives the label its initial text.
        /// </summary>
        private void cmbReducaoSSEP_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbReducaoSSEP.SelectedIndex == 0 && !chkTurismo.Checked)
                lblInfoPercentagem.Text = "Reduzir contribuição Seg. Social da Ent. Pat.: 100% agosto e setembro 2020; 50% após outubro 2020.";
            else if (cmbReducaoSSEP.SelectedIndex == 1 && !chkTurismo.Checked)
                lblInfoPercentagem.Text = "Reduzir contribuição Seg. Social da Ent. Pat.: 50% agosto e setembro 2020, sem redução após outubro 2020.";
            else if (cmbReducaoSSEP.SelectedIndex == 0 && chkTurismo.Checked)
                lblInfoPercentagem.Text = "Reduzir contribuição Seg.Social da Ent.Pat .: março a maio 2021, 100% c/quebra<75%; 50% c/quebra >=75%, 50% após junho 2021.";
            else if (cmbReducaoSSEP.SelectedIndex == 1 && chkTurismo.Checked)
                lblInfoPercentagem.Text = "Reduzir contribuição Seg.Social da Ent. Pat.: março a maio 2021, 100% c/quebra <75%; 50% c/quebra >=75%, sem redução após junho 2021.";
        }

        /// <summary>
        /// Se a empresa for do setor de Turismo/Cultura o texto do lable é alterado
        /// </summary>
        private void chkTurismo_CheckedChanged(object sender, EventArgs e)
        {
            // Re-runs the label choice so the text follows the tourism flag.
            cmbReducaoSSEP_SelectedIndexChanged(cmbReducaoSSEP, e);
        }

        private void cmbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            panel1.DataSource = null;
            dados = null;
        }

        /// <summary>
        /// While the 30-day rule for part-time workers is on, the IRT-proportion option is forced
        /// off and locked. Unchecking it also runs its own handler.
        /// </summary>
        private void chkParciaisProp30_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                this.chkPropIRTComp.Checked = false;
                this.chkPropIRTComp.Enabled = false;
            }
            else
            {
                this.chkPropIRTComp.Enabled = true;
               
            }
            // The options feed GetLinhasApoioRetoma, so the loaded lines no longer match them and
            // must be reloaded before an update.
            this.panel1.DataSource = null;
            this.dados = null;
        }

        private void chkPropIRTComp_CheckedChanged(object sender, EventArgs e)
        {
            // Clearing dados makes btnAtualizaProcessamento_Click refuse to run until the lines
            // are reloaded with the new option.
            this.panel1.DataSource = null;
            this.dados = null;
        }

        private void chkFixFev28_CheckedChanged(object sender, EventArgs e)
        {
            // Same reset as the other calculation options, because FixFev28 is passed to the line
            // calculation.
            this.panel1.DataSource = null;
            this.dados = null;
        }
        #endregion
    }
}

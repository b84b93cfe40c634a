/*
 * Form that creates one absence type for many employees over a date range. When shown, it loads
 * the absence types of the selected companies; Actualiza lists the employees of the type's
 * associated companies for the dates, and the create button calls the engine once per ticked
 * employee inside a ProgressForm. A failing employee is recorded and skipped, progress is reported
 * after each one, and the collected errors or a success message are shown at the end. Editing any
 * parameter clears the loaded list, so Actualiza must run again before creating.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    public partial class ExecuteAusencias : Form
    {
        private Context _context;
        /// <summary>
        /// Null until Actualiza runs and again after Parametros_Changed, which keeps creation from
        /// using employees loaded for other dates or another type.
        /// </summary>
        private IList<Employee> dados = null;

        public ExecuteAusencias()
        {
            InitializeComponent();
        }

        public ExecuteAusencias(Context context)
        {
            InitializeComponent();
            _context = context;
            dtInicio.Value = new DateTime(_context.Ano, _context.Mes, 1);
            // Last day of the context month: for February 2024, 1 March minus one day gives 29
            // February.
            dtFim.Value = dtInicio.Value.AddMonths(1).AddDays(-1);
            cmbEstado.SelectedIndex = 0;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            List<TipoAusencia> tipos = null;
            using (var pf = new ProgressForm((p, a) => tipos = _context.Engine.GetTiposAusencia(_context.SelectedCompanies, p, a)))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                {
                    //mostrado sem o lançar: em Mono, um erro lançado de OnShown fecharia a janela
                    Application.OnThreadException(pf.ex);
                    return;
                }
            }

            cmbTipoAusencia.DataSource = tipos;
        }

        private void btnActualiza_Click(object sender, EventArgs e)
        {
            var tipo = ValidaParametros();

            BindingList<Employee> funcionarios = null;
            // Employees come from the companies associated with the type, not from the context's
            // selected companies.
            using (var pf = new ProgressForm((p, a) =>
                funcionarios = new BindingList<Employee>(_context.Engine.GetEmployees(tipo.AssociatedCompanies, dtInicio.Value.Date, dtFim.Value.Date, p, a).ToList())))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }

            panel1.DataSource = funcionarios;
            dados = funcionarios;
        }

        private void btnCriarAusencias_Click(object sender, EventArgs e)
        {
            var tipo = ValidaParametros();

            if (dados == null || !dados.Any(f => f.Selected))
                throw new Exception("Selecione os funcionários.");

            // Snapshot taken once so the count used for percentages stays fixed.
            var selecionados = dados.Where(f => f.Selected).ToList();
            var erros = new StringBuilder();

            using (var pf = new ProgressForm((p, a) =>
            {
                int i = 0;
                foreach (var funcionario in selecionados)
                {
                    // Per-employee try: one failure adds a line to erros and the loop goes on with
                    // the next employee.
                    try
                    {
                        // PercentagemLayOff turns a percent into a fraction, 40 becoming 0.4, and
                        // the two proportional options count only while layoff is on, whatever
                        // their own boxes still hold.
                        _context.Engine.CreateAbsenceForEmployee(new CreateAbsencesParameters
                        {
                            Employee = funcionario,
                            TipoAusencia = tipo.Codigo,
                            StartDate = dtInicio.Value.Date,
                            EndDate = dtFim.Value.Date,
                            Estado = cmbEstado.SelectedIndex,
                            DataEstado = dtDataEstado.Value.Date,
                            PermiteCriarComProcessamentosPeriodo = chkPermiteProcessamentos.Checked,
                            Layoff = chkLayoff.Checked,
                            PercentagemLayOff = nudPercentagemLayOff.Value / 100,
                            LayoffTurnoProporcional = chkLayoff.Checked && chkLayoffTurnoProporcional.Checked,
                            LayoffAlimentacaoProporcional = chkLayoff.Checked && chkLayoffAlimentacaoProporcional.Checked,
                            FixFev28 = chkFixFev28.Checked,
                            Window = this
                        });
                    }
                    catch (Exception ex)
                    {
                        erros.AppendLine($"{funcionario.Empresa} - {funcionario.Funcionario} {funcionario.Nome}: {ex.Message}");
                    }
                    i++;
                    // Integer division: after 2 of 3 employees the bar shows 66.
                    p(this, new ProgressChangedEventArgs(i * 100 / selecionados.Count, $"{funcionario.Empresa} - {funcionario.Funcionario}"));
                    // Cancel is checked only between employees; absences already created are not
                    // undone.
                    if (a.Cancel)
                        break;
                }
            }))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }

            if (erros.Length > 0)
                FormMostraNotas.MostraNotas(this, MessageBoxIcon.Warning, "Funcionários com erro", erros.ToString());
            else
                MessageBox.Show(this, "Executado com sucesso.");
        }

        private TipoAusencia ValidaParametros()
        {
            var tipo = cmbTipoAusencia.SelectedItem as TipoAusencia;
            if (tipo == null)
                throw new Exception("Selecione o tipo de ausência.");

            // Dates are compared without time, so equal days are allowed.
            if (dtFim.Value.Date < dtInicio.Value.Date)
                throw new Exception("A data fim não pode ser anterior à data início.");

            return tipo;
        }

        private void Parametros_Changed(object sender, EventArgs e)
        {
            panel1.DataSource = null;
            dados = null;
        }

        private void chkLayoff_CheckedChanged(object sender, EventArgs e)
        {
            nudPercentagemLayOff.Enabled = chkLayoff.Checked;
            chkLayoffTurnoProporcional.Enabled = chkLayoff.Checked;
            chkLayoffAlimentacaoProporcional.Enabled = chkLayoff.Checked;
        }
    }
}

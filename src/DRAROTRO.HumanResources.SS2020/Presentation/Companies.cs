/*
 * Wizard page where the user picks companies and the year and month to work on. ShowPage loads the
 * companies inside a ProgressForm, along with the client lists when the licence allows, then
 * refills the list view while keeping earlier choices by code. CanGoNext copies the ticks into
 * each Company.Selected, requires at least one, and stores the chosen companies, year and month in
 * the shared context. Changing the year rebuilds the month list, and picking a client list
 * replaces the ticks with its members.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020.Pages
{
    public partial class Companies : PageBase
    {
        /// <summary>
        /// Indexed by month minus one.
        /// </summary>
        private static readonly string[] Meses = { "Janeiro", "Fevereiro", "Março", "Abril", "Maio", "Junho",
                                                    "Julho", "Agosto", "Setembro", "Outubro", "Novembro", "Dezembro" };

        private readonly ListViewColumnSorter _sorter = new ListViewColumnSorter();
        private List<Company> _empresas;

        public Companies(Context context) : base(context)
        {
            InitializeComponent();

            lvEmpresas.ListViewItemSorter = _sorter;
            PreencheMeses();
            // PreencheMeses restored index -1 on this first call, so January is chosen here.
            cmbMes.SelectedIndex = 0;
        }

        //overrides
        public override bool CanGoNext()
        {
            // Ticks are copied to the entities first, so the check below and later pages read them
            // from Selected.
            foreach (ListViewItem item in lvEmpresas.Items) {
                ((Company)item.Tag).Selected = item.Checked;
            }

            if (!_empresas.Any(c => c.Selected)) {
                MessageBox.Show(this, "Selecione pelo menos uma empresa.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            LinhaPeriodo periodo = cmbMes.SelectedItem as LinhaPeriodo;

            _context.SelectedCompanies = _empresas.Where(c => c.Selected).ToList();
            _context.Ano = periodo.Ano;
            _context.Mes = periodo.NumPeriodo;

            return true;
        }

        public override void ShowPage()
        {
            bool gabinetes = _context.Engine.TemLicencaGabinetes();
            List<ClientList> listas = null;

            using (var pf = new ProgressForm((p, a) =>
            {
                _empresas = _context.Engine.GetCompanies(p, a).ToList();

                // Without the licence, listas stays null and the client-list controls are hidden
                // below.
                if (gabinetes) {
                    listas = _context.Engine.GetClientLists(_empresas, p, a).ToList();
                }
            }))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }

            //mantém as empresas já escolhidas
            lvEmpresas.BeginUpdate();
            lvEmpresas.Items.Clear();
            foreach (var empresa in _empresas) {
                // Matched by Codigo rather than by reference, so choices survive a reload that
                // returns other Company instances; false while the context holds no selection.
                lvEmpresas.Items.Add(new ListViewItem(new[] { empresa.Codigo, empresa.Descricao, empresa.Categoria }) {
                    Tag = empresa,
                    Checked = _context.SelectedCompanies?.Any(c => c.Codigo == empresa.Codigo) ?? false
                });
            }
            lvEmpresas.EndUpdate();

            lblListaClientes.Visible = gabinetes;
            cmbListaClientes.Visible = gabinetes;
            cmbListaClientes.Items.Clear();
            if (listas != null) {
                cmbListaClientes.Items.AddRange(listas.ToArray());
            }
        }

        public override string TopText()
        {
            return "Empresas e Período";
        }

        private void PreencheMeses()
        {
            // The index is kept because the rebuilt rows carry the new year: with March chosen,
            // moving from 2020 to 2021 reselects index 2, now with Ano 2021.
            int indice = cmbMes.SelectedIndex;

            cmbMes.Items.Clear();
            for (int mes = 1; mes <= 12; mes++) {
                cmbMes.Items.Add(new LinhaPeriodo { Periodo = mes.ToString("00"), Ano = (int)nudAno.Value, NumPeriodo = mes, NomeMes = Meses[mes - 1] });
            }

            cmbMes.SelectedIndex = indice;
        }

        private void nudAno_ValueChanged(object sender, EventArgs e)
        {
            PreencheMeses();
        }

        private void lvEmpresas_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the sorted column again flips the order; another column starts ascending.
            if (e.Column == _sorter.SortColumn) {
                _sorter.Order = (_sorter.Order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            }
            else {
                _sorter.SortColumn = e.Column;
                _sorter.Order = SortOrder.Ascending;
            }

            lvEmpresas.Sort();
        }

        private void cmbListaClientes_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClientList lista = cmbListaClientes.SelectedItem as ClientList;

            if (lista != null) {
                foreach (ListViewItem item in lvEmpresas.Items) {
                    // Companies not in the list are unticked, so the list replaces the current
                    // choice rather than adding to it.
                    item.Checked = lista.Clients.Contains(((Company)item.Tag).Codigo);
                }
            }
        }
    }
}

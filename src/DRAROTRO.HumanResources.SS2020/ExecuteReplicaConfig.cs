/*
 * Form that copies one configuration code from a source company to other selected companies. The
 * index of cmbTipo picks the kind (0 remunerações, 1 faltas, 2 ausências, 3 descontos), and the
 * same index chooses both the engine call that lists codes and the one that replicates. Changing
 * the source or the kind reloads the codes. The destination checks are written into each Company's
 * Selected flag, which also seeds the checks the next time the list is rebuilt.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    public partial class ExecuteReplicaConfig : Form
    {
        private Context _context;

        public ExecuteReplicaConfig()
        {
            InitializeComponent();
        }

        public ExecuteReplicaConfig(Context context)
        {
            InitializeComponent();
            _context = context;
            cmbEmpresaOrigem.Items.AddRange(_context.SelectedCompanies.ToArray());
            // Setting the index before any source is chosen leaves the code list empty, since
            // CarregaCodigos needs a source.
            cmbTipo.SelectedIndex = 0;
        }

        private void cmbEmpresaOrigem_SelectedIndexChanged(object sender, EventArgs e)
        {
            var origem = cmbEmpresaOrigem.SelectedItem as Company;

            lstEmpresasDestino.Items.Clear();
            // The initial check comes from Selected; Companies.CanGoNext left it true for every
            // company in SelectedCompanies, so destinations start ticked unless they were unticked
            // here before.
            foreach (var empresa in _context.SelectedCompanies.Where(c => c != origem))
                lstEmpresasDestino.Items.Add(empresa, empresa.Selected);

            CarregaCodigos();
        }

        private void cmbTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            CarregaCodigos();
        }

        private void CarregaCodigos()
        {
            // Cleared first so the list stays empty when there is no source or the load fails.
            cmbCodigo.DataSource = null;

            var origem = cmbEmpresaOrigem.SelectedItem as Company;
            if (origem == null || cmbTipo.SelectedIndex < 0)
                return;

            List<ParCodigoDescricao> codigos = null;
            using (var pf = new ProgressForm((p, a) =>
            {
                switch (cmbTipo.SelectedIndex)
                {
                    case 0: codigos = _context.Engine.GetRemuneracoes(origem.Codigo); break;
                    case 1: codigos = _context.Engine.GetFaltas(origem.Codigo); break;
                    case 2: codigos = _context.Engine.GetAusencias(origem.Codigo); break;
                    // Descontos are read with the whole Company, the other kinds with its code
                    // only.
                    case 3: codigos = _context.Engine.GetDescontos(origem); break;
                }
            }))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }

            cmbCodigo.DataSource = codigos;
        }

        /// <summary>
        /// ItemCheck fires before the change, so NewValue is the state being set.
        /// </summary>
        private void lstEmpresasDestino_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ((Company)lstEmpresasDestino.Items[e.Index]).Selected = e.NewValue == CheckState.Checked;
        }

        private void btnReplicar_Click(object sender, EventArgs e)
        {
            var origem = cmbEmpresaOrigem.SelectedItem as Company;
            if (origem == null)
                throw new Exception("Selecione a empresa origem.");

            var codigo = cmbCodigo.SelectedItem as ParCodigoDescricao;
            if (codigo == null)
                throw new Exception("Selecione o código a replicar.");

            // Reads the Selected flags kept by ItemCheck rather than the list's checked items.
            var destinos = lstEmpresasDestino.Items.OfType<Company>().Where(c => c.Selected).ToList();
            if (destinos.Count == 0)
                throw new Exception("Selecione as empresas destino.");

            using (var pf = new ProgressForm((p, a) =>
            {
                switch (cmbTipo.SelectedIndex)
                {
                    case 0: _context.Engine.ReplicaRemuneracao(origem, destinos, codigo.Codigo); break;
                    case 1: _context.Engine.ReplicaFalta(origem, destinos, codigo.Codigo); break;
                    case 2: _context.Engine.ReplicaAusencia(origem, destinos, codigo.Codigo); break;
                    case 3: _context.Engine.ReplicaDesconto(origem, destinos, codigo.Codigo); break;
                }
            }))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                {
                    // An AggregateException becomes one message with each inner error on its own
                    // line, keeping the aggregate as the inner exception.
                    if (pf.ex is AggregateException erros)
                        throw new Exception(string.Join(Environment.NewLine, erros.InnerExceptions.Select(i => i.Message)), erros);
                    throw pf.ex;
                }
            }

            MessageBox.Show(this, "Executado com sucesso.");
        }
    }
}

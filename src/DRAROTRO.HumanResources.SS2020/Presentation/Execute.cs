/*
 * Builds the operations page. ShowPage decides which toolbar entries are visible from the product
 * line, the engine's public-sector check, the utilCV flag and the selected year and month. Each
 * click handler then opens a dialog or a progress run for the current context. Most handlers share
 * one shape: a wait cursor shows while the dialog is built, it is reset before the modal
 * ShowDialog, and it is restored in finally so an exception cannot leave it stuck. Three handlers
 * run an engine method through ProgressForm and rethrow its stored exception when the run does not
 * end with OK.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using static DRAROTRO.HumanResources.SS2020.Helpers.Enums;
using System;
using System.Windows.Forms;
using Drarotro.Platform.Utils;

namespace DRAROTRO.HumanResources.SS2020.Pages
{
    public partial class Execute : PageBase
    {
        /// <summary>
        /// When true, ShowPage hides the support-measure groups and the utilities entries, and the
        /// additional operations header takes the "Utilitários" caption.
        /// </summary>
        bool utilCV = false;

        public Execute(Context context) : base(context)
        {
            InitializeComponent();
        }

        public override void ShowPage()
        {
            base.ShowPage();



            // A context counts as public sector when either the product line is public or the
            // engine reports it. The beta case also requires product version 900, and it hides the
            // two later Apoio à Família steps and the monthly-changes adjustment.
            bool isPublicSS = ((_context.SelectedProduct.LinhaProduto == LinhaProdutos.lpPublic) || _context.Engine.IsPublicSector());
            bool isPublicSSBeta = isPublicSS && (_context.SelectedProduct.Versao == 900);
            // Both flags are true only when utilCV is false and the context is not public sector,
            // so the Retoma and Layoff groups show and hide together. visibleUtilCV ignores the
            // sector, which keeps Apoio à Família visible for public-sector contexts.
            bool visibleToAll = !utilCV && !isPublicSS;
            bool visibleRestricted = !utilCV && !isPublicSS;
            bool visibleUtilCV = !utilCV;

            //RETOMA
            lblRetomaMedidasApoio.Visible = visibleToAll;
            lblRetomaApoioRetoma.Visible = visibleToAll;
            btnRetomaAcertoCompRetrib.Visible = visibleToAll;
            btnRetomaAcertoDRI.Visible = visibleToAll;
            btnRetomaGerarDri.Visible = visibleToAll;
            btnRetomaDeclSeguros.Visible = visibleToAll;
            // Besides the group flag, the extraordinary incentive entry needs year 2020, or 2021
            // from March on. Ano 2021 with Mes 2 hides it, Mes 3 shows it, and Ano 2022 hides it.
            // Months of 2020 before August still show it, but the click handler rejects them.
            btnReducaoTxIncExtra.Visible = visibleToAll && ((_context.Ano == 2020) || ((_context.Ano == 2021) && !(_context.Mes < 3)));

            //LAYOFF
            separator1.Visible = visibleRestricted;
            lblLayoff.Visible = visibleRestricted;
            lblLayoffAcertosApoios.Visible = visibleRestricted;
            btnLayoffTotalAcertoCompRetrib.Visible = visibleRestricted;
            btnLayoffParcialAcertoCompRetrib.Visible = visibleRestricted;
            btnLayoffAcertoDRI.Visible = visibleRestricted;
            btnRemoveEncargosEntPat.Visible = visibleRestricted;

            //APOIO FAMILIA
            separator2.Visible = visibleUtilCV;
            lblApoioFamilia.Visible = visibleUtilCV;
            btnApoioFamiliaAcertoCompRetrib.Visible = visibleUtilCV;
            btnApoioFamiliaAcertoDRI.Visible = visibleUtilCV;
            btnApoioFamiliaGerarDri.Visible = visibleUtilCV && !isPublicSSBeta;
            btnApoioFamiliaDeclSeguros.Visible = visibleUtilCV && !isPublicSSBeta;

            //UTILITARIOS
            toolStripLabelUtilitarios.Visible = !utilCV;

            //HORIZONTAL
            separator3.Visible = visibleUtilCV || visibleRestricted || visibleToAll;

            //UTILITARIOS
            btnAgruparMovDRi.Visible = !utilCV;
            btnFixCBL.Visible = !utilCV;
            btnAcertosViaAltMensais.Visible = !utilCV && !isPublicSSBeta;

            //HORIZONTAL
            separator4.Visible = true;

            //OPERACOES ADICIONAIS
            toolStripLabelOperacoesAdicionais.Visible = true;
            // The utilities header is hidden in this mode, so this header takes over its caption.
            if (utilCV)
            {
                toolStripLabelOperacoesAdicionais.Text = "Utilitários";
            }
            btnCriacaoAusencias.Visible = true;
            btnReplicarConfig.Visible = true;
        }
        /// <summary>
        /// Opens ExecuteProc for the total layoff step. The wait cursor covers building the form
        /// and is cleared before the modal dialog takes over.
        /// </summary>
        void LayoffTotal_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                using (var f = new ExecuteProc(_context)) {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Shared by the three "Acerto da Taxa" buttons, and the sender picks the line origin
        /// passed to ExecuteSS. btnRetomaAcertoDRI gives ApoioRetoma and btnApoioFamiliaAcertoDRI
        /// gives ApoioFamilia. btnLayoffAcertoDRI, or any other sender, keeps the LayOffParcial
        /// default.
        /// </summary>
        void AcertoDri_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                OrigemLinha origem = OrigemLinha.LayOffParcial;
                if (sender == btnRetomaAcertoDRI)
                {
                    origem = OrigemLinha.ApoioRetoma;
                }
                else if (sender == btnApoioFamiliaAcertoDRI)
                {
                    origem = OrigemLinha.ApoioFamilia;
                }

                using (var f = new ExecuteSS(_context, origem))
                {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        public override String TopText()
        {
            return "Execução de operações";
        }

        private void btnReplicate_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try {
                using (var f = new ExecuteReplicaConfig(_context)) {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnCriacaoAusencias_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try {
                using (var f = new ExecuteAusencias(_context)) {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally {
                Cursor.Current = Cursors.Default;
            }

        }

        private void LayoffParcial_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                using (var f = new ExecuteLayoff(_context))
                {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnFixCBL_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // ProgressForm calls the lambda with its own two arguments, and the engine works
                // on all selected companies for the context's year and month. Any result other
                // than OK rethrows the exception the form kept. The success box therefore appears
                // only after an OK run, and the finally still resets the cursor.
                using(var f = new ProgressForm(
                    (p, a) => _context.Engine.FixEncargosCBL(_context.SelectedCompanies, _context.Ano, _context.Mes, p, a))) {
                    if (f.ShowDialog(this) != DialogResult.OK) {
                        throw f.ex;
                    }
                    MessageBox.Show(this, "Executado com sucesso.");
                }
            }
            finally {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnRemoveEncargosEntPat_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                using (var f = new ExecuteIsentaSS(_context))
                {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnAcertosViaAltMensais_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                using (var f = new ExecuteAcertosAus(_context))
                {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }

        private void btnAgruparMovDRi_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Same ProgressForm pattern as the accounting adjustment, here grouping DRi lines;
                // the literal true is passed to AgrupaMovimentosDri as it stands.
                using (var f = new ProgressForm(
                    (p, a) => _context.Engine.AgrupaMovimentosDri(_context.SelectedCompanies, _context.Ano, _context.Mes, true, p, a)))
                {
                    if (f.ShowDialog(this) != DialogResult.OK)
                    {
                        throw f.ex;
                    }
                    MessageBox.Show(this, "Executado com sucesso.");
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnIncentivoRetoma_Click(object sender, EventArgs e)
        {
            // The check runs before any cursor change, so a rejected month leaves the cursor
            // alone. For example, Ano 2020 with Mes 7 gives 1 July 2020, which is earlier than 1
            // August, so it throws, while Mes 8 passes. A Mes outside 1 to 12 makes the DateTime
            // constructor itself throw.
            if (new DateTime(_context.Ano, _context.Mes, 1) < new DateTime(2020, 8, 1))
            {
                throw new Exception("Esta operação só está disponível a partir de Agosto (2020).");
            }

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                using (var f = new ExecuteIncExtra(_context))
                {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void ApoioRetoma_Click(object sender, EventArgs e)
        {
            // Same guard with a July 2020 cutoff: Ano 2020 with Mes 6 throws, and Mes 7 passes.
            if (new DateTime(_context.Ano, _context.Mes, 1) < new DateTime(2020, 7, 1))
            {
                throw new Exception("Esta operação só está disponível a partir de Julho (2020).");
            }

            Cursor.Current = Cursors.WaitCursor;

            // The host form stays hidden for the whole dialog. The finally shows it again even if
            // the dialog constructor or ShowDialog throws.
            this.ParentForm.Hide();

            try
            { 
                using (var f = new ExecuteApoioRetoma(_context))
                {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally
            {
                this.ParentForm.Show();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Wired to both "Gerar DRi" buttons, Retoma and Apoio à Família, which open the same
        /// ExecuteGerarDR dialog.
        /// </summary>
        private void btnGerarDriSemReducao_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try {
                using (var f = new ExecuteGerarDR(_context))
                {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Step 1 of Apoio à Família opens ExecuteProcAF2021 with the same cursor handling as the
        /// other dialogs.
        /// </summary>
        private void btnApoioFamilia2021_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                using (var f = new ExecuteProcAF2021(_context))
                {
                    Cursor.Current = Cursors.Default;
                    f.ShowDialog(this);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Wired to both insurance declaration buttons. The prompt warns that after this step the
        /// reduced-rate DRi can no longer be generated, so the engine run happens only when the
        /// user answers OK. Cancel or closing the box returns without running anything.
        /// </summary>
        private void btnFixDeclSeguros_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Depois de executar este passo já não será possível gerar a DRi com taxa reduzida no Regime de Layoff e Apoio à Família.\r\n\r\nDeseja continuar ?",
                    "Confirmação", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {

                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    using (var f = new ProgressForm(
                        (p, a) => _context.Engine.LimpaNomeFuncionariosDRI(_context.SelectedCompanies, _context.Ano, _context.Mes, p, a)))
                    {
                        if (f.ShowDialog(this) != DialogResult.OK)
                        {
                            throw f.ex;
                        }
                        MessageBox.Show(this, "Executado com sucesso.");
                    }
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

    }
}

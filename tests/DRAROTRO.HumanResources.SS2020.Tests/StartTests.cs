/*
 * Drives the Wizard form through its Installation, Companies and Execute pages and checks the page
 * shown, the fields written into Context and the toolbar buttons left visible. Abre calls
 * ErpStandIn.Ativa, builds and shows a Wizard and fills in instance, user and password. Seguinte
 * clicks the next button while a timer closes any dialog that appears. Escolhe checks every listed
 * company and sets year and month. A test can only reach the Companies controls after one
 * successful Seguinte on Installation, and the Execute toolbar only after a second.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAROTRO.HumanResources.SS2020.Entities;
using Xunit;

namespace DRAROTRO.HumanResources.SS2020.Tests
{
    // O arranque: o assistente Installation -> Companies -> Execute sobre o EngineV10 e o stand-in do ERP.
    public class StartTests
    {
        /// <summary>
        /// Controls.Find searches nested containers, and Single throws if the name matches no
        /// control or more than one.
        /// </summary>
        static T Ctl<T>(Control pai, string nome) where T : Control => (T)pai.Controls.Find(nome, true).Single();

        /// <summary>
        /// Reads the name of the first control in pnlPagina, which these tests compare with
        /// "Installation", "Companies" or "Execute".
        /// </summary>
        static string Pagina(Wizard w) => Ctl<Panel>(w, "pnlPagina").Controls[0].Name;

        // Carrega em Seguinte e fecha o aviso que a página abrir; devolve o título do aviso (null se não houve).
        static string Seguinte(Wizard w)
        {
            string aviso = null;
            // A Windows Forms timer ticks through the UI message loop, so it can close a modal
            // dialog that the click opens and that is pumping messages. If several dialogs appear,
            // only the last title is kept.
            using (var timer = new Timer { Interval = 200 }) {
                timer.Tick += (s, e) => {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != w && !(f is ProgressForm));
                    if (box != null) {
                        aviso = box.Text;
                        box.Close();
                    }
                };
                timer.Start();
                // Exceptions from the click handler are not caught here, so they reach the caller;
                // the wrong-password case relies on this.
                Ctl<Button>(w, "btnSeguinte").PerformClick();
            }
            return aviso;
        }

        static Wizard Abre(Context context, string instancia, string password)
        {
            ErpStandIn.Ativa();
            var w = new Wizard(context);
            w.Show();
            Ctl<ComboBox>(w, "cmbInstance").SelectedItem = instancia;
            Ctl<TextBox>(w, "txtUserName").Text = "admin";
            Ctl<TextBox>(w, "txtPassword").Text = password;
            return w;
        }

        static void Escolhe(Wizard w, int ano, int mes)
        {
            foreach (ListViewItem item in Ctl<ListView>(w, "lvEmpresas").Items)
                item.Checked = true;
            Ctl<NumericUpDown>(w, "nudAno").Value = ano;
            // Months 1 to 12 map to indexes 0 to 11, so November (11) selects index 10.
            Ctl<ComboBox>(w, "cmbMes").SelectedIndex = mes - 1;
        }

        [Fact]
        public void Installation_recusa_sem_produto_sem_instancia_e_com_password_errada_e_entra_com_login_valido()
        {
            var context = new Context();
            using (var w = Abre(context, "DEFAULT", "errada")) {
                Ctl<ComboBox>(w, "cmbProduct").SelectedIndex = -1;
                Assert.Equal("Aviso", Seguinte(w));
                Ctl<ComboBox>(w, "cmbProduct").SelectedIndex = 0;
                Ctl<ComboBox>(w, "cmbInstance").SelectedIndex = -1;
                Assert.Equal("Aviso", Seguinte(w));
                Assert.Null(context.Engine);

                Ctl<ComboBox>(w, "cmbInstance").SelectedItem = "DEFAULT";
                // A wrong password throws instead of showing a dialog, and the wizard stays on
                // Installation.
                Assert.Equal("Password inválida.", Assert.Throws<Exception>(() => Seguinte(w)).Message);
                Assert.Equal("Installation", Pagina(w));

                Ctl<TextBox>(w, "txtPassword").Text = "admin";
                Assert.Null(Seguinte(w));
                Assert.Equal("Companies", Pagina(w));
                Assert.NotNull(context.Engine);
                Assert.Equal("admin", context.UserName);
            }
        }

        [Fact]
        public void Empresas_recusa_sem_empresa_e_guarda_as_escolhidas_e_o_periodo()
        {
            var context = new Context();
            using (var w = Abre(context, "DEFAULT", "admin")) {
                // The first Seguinte passes Installation with a valid login. The second, with no
                // company checked, gives the warning and leaves SelectedCompanies null.
                Seguinte(w);
                Assert.Equal("Aviso", Seguinte(w));
                Assert.Null(context.SelectedCompanies);
                Assert.Equal("Companies", Pagina(w));

                Escolhe(w, 2020, 11);
                Assert.Null(Seguinte(w));
                Assert.Equal(new[] { "EMPRESA1", "EMPRESA2" }, context.SelectedCompanies.Select(c => c.Codigo));
                Assert.Equal(2020, context.Ano);
                Assert.Equal(11, context.Mes);
                Assert.Equal("Execute", Pagina(w));
            }
        }

        /// <summary>
        /// Rows: DEFAULT in February shows the private-sector buttons but not btnReducaoTxIncExtra.
        /// DEFAULT in March shows both. PUBLICO in March shows neither, while
        /// btnApoioFamiliaAcertoCompRetrib stays visible in all three.
        /// </summary>
        [Theory]
        [InlineData("DEFAULT", 2, true, false)]
        [InlineData("DEFAULT", 3, true, true)]
        [InlineData("PUBLICO", 3, false, false)]
        public void Execute_mostra_as_operacoes_do_setor_e_do_periodo(string instancia, int mes, bool privado, bool incExtra)
        {
            using (var w = Abre(new Context(), instancia, "admin")) {
                Seguinte(w);
                Escolhe(w, 2021, mes);
                Seguinte(w);

                var itens = Ctl<ToolStrip>(w, "toolStrip1").Items;
                Assert.Equal(privado, itens["btnRetomaAcertoCompRetrib"].Visible);
                Assert.Equal(privado, itens["btnLayoffTotalAcertoCompRetrib"].Visible);
                Assert.Equal(incExtra, itens["btnReducaoTxIncExtra"].Visible);
                Assert.True(itens["btnApoioFamiliaAcertoCompRetrib"].Visible);
            }
        }
    }
}

/*
 * Runs a wizard of three pages that share one Context: the constructor builds them and shows the
 * first. MostraPagina puts the chosen page in the panel, sets the title and buttons, then calls
 * the page's ShowPage. Next moves forward only when the current page's CanGoNext returns true.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Pages;
using System;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    public partial class Wizard : Form
    {
        private readonly PageBase[] _pages;
        private int _atual;

        public Wizard(Context context)
        {
            InitializeComponent();

            _pages = new PageBase[] { new Installation(context), new Companies(context), new Execute(context) };

            MostraPagina(0);
        }

        private void MostraPagina(int indice)
        {
            _atual = indice;
            PageBase page = _pages[indice];

            pnlPagina.Controls.Clear();
            page.Dock = DockStyle.Fill;
            pnlPagina.Controls.Add(page);
            page.Visible = true;

            lblTitulo.Text = page.TopText();
            btnAnterior.Enabled = indice > 0;
            // Previous is disabled on the first page and Next is hidden on the last, so _atual can
            // only move within 0 to _pages.Length - 1.
            btnSeguinte.Visible = indice < _pages.Length - 1;

            page.ShowPage();
        }

        private void btnAnterior_Click(object sender, EventArgs e)
        {
            MostraPagina(_atual - 1);
        }

        private void btnSeguinte_Click(object sender, EventArgs e)
        {
            if (_pages[_atual].CanGoNext()) {
                MostraPagina(_atual + 1);
            }
        }

        private void btnFechar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}

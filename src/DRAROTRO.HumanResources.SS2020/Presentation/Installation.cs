/*
 * Wizard page where the user picks an ERP product and instance and enters credentials for the
 * product's engine to check. Picking a product fills the instance list, and both choices go onto
 * the shared context as they change. CanGoNext validates the choices, creates and initializes the
 * engine from the product's Engine type, and stores the login and password it returns on the
 * context.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020.Pages
{
    public partial class Installation : PageBase
    {
        public Installation(Context context) : base(context)
        {
            InitializeComponent();

            //carrega default
            txtUserName.Text = global::System.Environment.UserName;

            label1.Text = "Selecione a linha do ERP DRAROTRO v10 e a instância a utilizar.";
        }

        //overrides
        public override bool CanGoNext()
        {
            //valida valores
            if (_context.SelectedProduct == null) {
                MessageBox.Show(this, "Selecione o produto.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (String.IsNullOrWhiteSpace(_context.SelectedInstance)) {
                MessageBox.Show(this, "Selecione a instância.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // With Windows authentication the username check is skipped; a password is not
            // required in either case.
            if (!chkWinAuth.Checked && String.IsNullOrWhiteSpace(txtUserName.Text)) {
                MessageBox.Show(this, "Indique o login do utilizador a utilizar.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //inicializa a engine
            _context.Engine = Activator.CreateInstance(_context.SelectedProduct.Engine) as Engines.EngineBase;

            // A new engine is made each time validation reaches here, so the product's type needs
            // a public parameterless constructor. It is bound to line, instance and version before
            // the login is validated.
            _context.Engine.Initialize(_context.SelectedProduct.LinhaProduto,
                                        _context.SelectedInstance,
                                        _context.SelectedProduct.Versao);

            //valida o utilizador
            ErpUser erpUser = _context.Engine.ValidateLogin(txtUserName.Text,
                                                           txtPassword.Text,
                                                           chkWinAuth.Checked);

            // The engine's returned credentials replace what was typed; ShowPage refills the text
            // boxes from these.
            _context.UserName = erpUser.Login;
            _context.Password = erpUser.Pwd;

            return true;
        }

        public override void ShowPage()
        {
            // When the context hides product and instance, the first group is hidden, the
            // credentials fill the page, and no product list is loaded.
            if (_context.ShowTypeAndInstance) {
                cmbProduct.DisplayMember = "DescricaoVersao";
                // Binding the list selects its first entry, which fires
                // cmbProduct_SelectedIndexChanged and loads that product's instances.
                cmbProduct.DataSource = ProductHelper.GetProducts().ToList();
            }
            else {
                groupBox1.Visible = false;
                groupBox2.Dock = DockStyle.Fill;
            }

            // This overwrites the constructor's default username with the context's value, which
            // may be empty.
            txtUserName.Text = _context.UserName;
            txtPassword.Text = _context.Password;
        }
        private void cmbInstance_SelectedIndexChanged(object sender, EventArgs e)
        {
            _context.SelectedInstance = cmbInstance.SelectedItem as string;
        }

        private void cmbProduct_SelectedIndexChanged(object sender, EventArgs e)
        {
            _context.SelectedProduct = cmbProduct.SelectedItem as DtoProduct;

            // Clearing first means no old instance stays listed when the new product yields none,
            // since GetInstances can return null.
            cmbInstance.DataSource = null;
            cmbInstance.SelectedIndex = -1;

            if (_context.SelectedProduct != null) {
                cmbInstance.DataSource = ProductHelper.GetInstances(_context.SelectedProduct.Versao,
                                                                    _context.SelectedProduct.LinhaProduto);
            }
        }

        public override string TopText()
        {

            if (_context.ShowTypeAndInstance) {
                return "Instalação e Utilizador ";
            }
            else {
                return "Utilizador e Password";
            }
        }


        private void chkWinAuth_CheckedChanged(object sender, EventArgs e)
        {
            // Windows authentication forces the current Windows account name and disables both
            // fields; any typed password stays in the box.
            if (chkWinAuth.Checked) {
                txtUserName.Text = global::System.Environment.UserName;
                txtUserName.Enabled = false;
                txtPassword.Enabled = false;
            }
            else {
                txtUserName.Enabled = true;
                txtPassword.Enabled = true;
            }

        }
    }
}

/*
 * A Windows Forms dialog where the user picks absence codes and a 50% or 100% exemption, loads the
 * matching movement lines into a grid, ticks some of them, and has the engine remove that share of
 * Social Security charges for the ticked lines. Every engine call runs inside a ProgressForm
 * dialog; if that dialog does not return OK, the exception it captured is rethrown. The loaded
 * list `dados` is shared by loading, the grid's selection menu and the update. Changing the
 * operation clears it, and a successful update reloads it through the load handler.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    public class ExecuteIncExtra : Form
    {
        private Context _context;
        /// <summary>
        /// Null until a load succeeds and again after any operation change. Both the menu handlers
        /// and the update read it.
        /// </summary>
        private List<LinhaProcIsentarIncExtra> dados;

        private IContainer components;
        private Button btnActualiza;
        private Button btnAtualizaProcessamento;
        private Button btnClose;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem todosToolStripMenuItem;
        private ToolStripMenuItem nenhumToolStripMenuItem;
        private ToolStripMenuItem inverterToolStripMenuItem;
        private XtraGrid grelha;
        private CheckComboBox.CheckedComboBox cmbAusencias;
        private Label lblAusencias;
        private ComboBox cmbOperação;
        private Label lblIsencaoAplicar;
        private CheckBox chkAgrupaSubsidios;
        private CheckBox chkMostraApenasComValorSujeito;
        private CheckBox chkPPAAcertosDRI;

        public ExecuteIncExtra()
        {
            InitializeComponent();
        }

        public ExecuteIncExtra(Context context)
        {
            this.InitializeComponent();
            _context = context;

            // From 2021 on, the operation is fixed at index 0 (50%) and the user cannot change it.
            if (context.Ano >= 2021)
            {
                cmbOperação.SelectedIndex = 0;
                cmbOperação.Enabled = false;
            }
        }

        /// <summary>
        /// Absence codes are fetched only once the form is visible, so the progress dialog has a
        /// shown owner.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            List<ParCodigoDescricao> ausencias = null;
            using (var progressForm = new ProgressForm((p, a) =>
            {
                ausencias = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);
                // Layout is suspended while the items are added, and the finally block resumes it
                // even if an add throws.
                SuspendLayout();
                try
                {
                    ausencias.ForEach(i => cmbAusencias.Items.Add(i));
                } finally
                {
                    ResumeLayout();
                }
            }))
            {

                if (progressForm.ShowDialog(this) != DialogResult.OK)
                {
                    throw progressForm.ex;
                }
            }
            
            // Setting this raises SelectedIndexChanged when the index actually changes, which
            // clears the grid. Nothing is loaded yet, so that costs nothing.
            cmbOperação.SelectedIndex = 0;
        }

        private void btnActualiza_Click(object sender, EventArgs e)
        {
            if (cmbAusencias.CheckedItems.Count == 0)
            {
                throw new Exception("Deve indicar as ausências para filtro.");
            }

            if (cmbOperação.SelectedIndex == -1)
            {
                throw new Exception("Selecione a operação.");
            }

            TipoOperacaoIsentar operacao = cmbOperação.SelectedIndex.EnumFromInt<TipoOperacaoIsentar>();

            using (var progressForm = new ProgressForm((p, a) =>
            {
                // Index 0 maps to a Percentagem of 50 and index 1 to 100. The three checkboxes
                // pass straight through as filters.
                var parameters = new GetLinhasIsentarIncExtraParameters()
                {
                    Companies = _context.SelectedCompanies,
                    Ano = _context.Ano,
                    Mes = _context.Mes,
                    Ausencias = cmbAusencias.CheckedItems.OfType<ParCodigoDescricao>().Select(k => k.Codigo).ToList(),
                    Percentagem = cmbOperação.SelectedIndex == 0 ? 50 : 100,
                    AgruparSubsidios = chkAgrupaSubsidios.Checked,
                    MostrarApenasComValorSujeito = chkMostraApenasComValorSujeito.Checked,
                    PPAAcertos = chkPPAAcertosDRI.Checked
                };

                string avisos;
                dados = _context.Engine.GetLinhasIsentarIncExtra(parameters, out avisos, p, a);
                // Warnings are only shown to the user. Any lines returned are still bound to the
                // grid.
                if (!string.IsNullOrWhiteSpace(avisos))
                {
                    System.Windows.Forms.MessageBox.Show(this, avisos, "Ocorreram erros ao ler dados.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }))
            {
                if (progressForm.ShowDialog(this) != DialogResult.OK)
                {
                    throw progressForm.ex;
                }
            }
            // The BindingList wraps the same line objects held in `dados`, so Selected flags set
            // here or through the menus are what the update reads.
            grelha.DataSource = new BindingList<LinhaProcIsentarIncExtra>(dados);
        }

        private void todosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dados != null)
            {
                // Only the Selected flag of each shared line object is changed. The list itself
                // keeps its contents.
                dados.ToList().ForEach(p => p.Selected = true);
            }
        }

        private void nenhumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dados != null)
            {
                dados.ToList().ForEach(p => p.Selected = false);
            }
        }

        private void inverterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dados != null)
            {
                dados.ToList().ForEach(p => p.Selected = !p.Selected);
            }
        }

        private void btnAtualizaProcessamento_Click(object sender, EventArgs e)
        {
            // The absence check is repeated because the ticked absences may have changed since the
            // last load.
            if ((cmbOperação.SelectedIndex == 1) && (cmbAusencias.CheckedItems.Count == 0))
            {
                throw new Exception("Selecione ausências para determinar o valor proporcional.");
            }
            // When `dados` is null, `selecionados` is null too. The `dados == null` test
            // short-circuits before Any() is called on it.
            var selecionados = dados?.Where(l => l.Selected).ToList();
            if (dados == null || !selecionados.Any())
            {
                throw new Exception("Selecione movimentos para atualizar.");
            }

            string text;

            if (cmbOperação.SelectedIndex == 0)
            {
                text = "Esta atualização remove 50% dos encargos da Segurança Social.\n\n";
            }
            else
            {
                text = "Esta atualização remove o valor da totalidade dos encargos da Segurança Social.\n\n";
            }
            text += "Esta operação deverá ser executada uma vez por funcionário e todas as remunerações após processamento e geração da DRi.\n\nDeseja continuar?";
            if (MessageBox.Show(this, 
                text, 
                "Aviso",
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning) != DialogResult.OK)
            {
                return;
            }

            using (var progressForm = new ProgressForm((p, a) =>
            {
                // Movimentos is a deferred Where over `dados`, so it is evaluated whenever the
                // engine enumerates it. IsV10 is true when the selected product's Linha starts
                // with "100".
                _context.Engine.RemoveEncargosSegSocialIncExtra(
                    new RemoveIsencoesIncExtraParameters()
                    {
                        Movimentos = dados.Where(m => m.Selected),
                        Ano = _context.Ano,
                        Mes = _context.Mes,
                        Percentagem = cmbOperação.SelectedIndex == 0 ? 50 : 100,
                        IsV10 = _context.SelectedProduct.Linha.StartsWith("100")
                    }, p, a);                
            }))
            {
                if (progressForm.ShowDialog(this) != DialogResult.OK)
                {
                    throw progressForm.ex;
                }
            }

            // The list is reloaded with the current filter controls to show the updated values. If
            // every absence has been unticked meanwhile, this reload throws even though the update
            // itself has already succeeded.
            btnActualiza_Click(btnActualiza, new EventArgs());
        }

        private void cmbOperação_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the data stops lines loaded under one percentage from being updated under
            // the other.
            grelha.DataSource = null;
            dados = null;
        }

        /// <summary>
        /// The components container owns the context menu, so it is disposed here along with the
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of the "50%" and "100%" items defines the index-to-percentage mapping used
        /// above. The grid's context menu wires up the select all, none and invert handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteIncExtra));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.todosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nenhumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inverterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnActualiza = new System.Windows.Forms.Button();
            this.btnAtualizaProcessamento = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblAusencias = new System.Windows.Forms.Label();
            this.cmbOperação = new System.Windows.Forms.ComboBox();
            this.lblIsencaoAplicar = new System.Windows.Forms.Label();
            this.chkAgrupaSubsidios = new System.Windows.Forms.CheckBox();
            this.chkMostraApenasComValorSujeito = new System.Windows.Forms.CheckBox();
            this.cmbAusencias = new DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox();
            this.grelha = new DRAROTRO.HumanResources.SS2020.XtraGrid();
            this.chkPPAAcertosDRI = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.todosToolStripMenuItem,
            this.nenhumToolStripMenuItem,
            this.inverterToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(122, 70);
            // 
            // todosToolStripMenuItem
            // 
            this.todosToolStripMenuItem.Name = "todosToolStripMenuItem";
            this.todosToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.todosToolStripMenuItem.Text = "Todos";
            this.todosToolStripMenuItem.Click += new System.EventHandler(this.todosToolStripMenuItem_Click);
            // 
            // nenhumToolStripMenuItem
            // 
            this.nenhumToolStripMenuItem.Name = "nenhumToolStripMenuItem";
            this.nenhumToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.nenhumToolStripMenuItem.Text = "Nenhum";
            this.nenhumToolStripMenuItem.Click += new System.EventHandler(this.nenhumToolStripMenuItem_Click);
            // 
            // inverterToolStripMenuItem
            // 
            this.inverterToolStripMenuItem.Name = "inverterToolStripMenuItem";
            this.inverterToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.inverterToolStripMenuItem.Text = "Inverter";
            this.inverterToolStripMenuItem.Click += new System.EventHandler(this.inverterToolStripMenuItem_Click);
            // 
            // btnActualiza
            // 
            this.btnActualiza.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnActualiza.Location = new System.Drawing.Point(501, 105);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new System.Drawing.Size(196, 23);
            this.btnActualiza.TabIndex = 10;
            this.btnActualiza.Text = "Carregar lista de movimentos";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new System.EventHandler(this.btnActualiza_Click);
            // 
            // btnAtualizaProcessamento
            // 
            this.btnAtualizaProcessamento.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAtualizaProcessamento.Location = new System.Drawing.Point(421, 337);
            this.btnAtualizaProcessamento.Name = "btnAtualizaProcessamento";
            this.btnAtualizaProcessamento.Size = new System.Drawing.Size(195, 23);
            this.btnAtualizaProcessamento.TabIndex = 15;
            this.btnAtualizaProcessamento.Text = "Atualizar Processamento + DRi";
            this.btnAtualizaProcessamento.UseVisualStyleBackColor = true;
            this.btnAtualizaProcessamento.Click += new System.EventHandler(this.btnAtualizaProcessamento_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(622, 337);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 16;
            this.btnClose.Text = "&Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // lblAusencias
            // 
            this.lblAusencias.AutoSize = true;
            this.lblAusencias.Location = new System.Drawing.Point(12, 11);
            this.lblAusencias.Name = "lblAusencias";
            this.lblAusencias.Size = new System.Drawing.Size(136, 13);
            this.lblAusencias.TabIndex = 4;
            this.lblAusencias.Text = "Selecione a(s) ausência(s):";
            // 
            // cmbOperação
            // 
            this.cmbOperação.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOperação.FormattingEnabled = true;
            this.cmbOperação.Items.AddRange(new object[] {
            "50%",
            "100%"});
            this.cmbOperação.Location = new System.Drawing.Point(187, 36);
            this.cmbOperação.Name = "cmbOperação";
            this.cmbOperação.Size = new System.Drawing.Size(154, 21);
            this.cmbOperação.TabIndex = 3;
            this.cmbOperação.SelectedIndexChanged += new System.EventHandler(this.cmbOperação_SelectedIndexChanged);
            // 
            // lblIsencaoAplicar
            // 
            this.lblIsencaoAplicar.AutoSize = true;
            this.lblIsencaoAplicar.Location = new System.Drawing.Point(12, 39);
            this.lblIsencaoAplicar.Name = "lblIsencaoAplicar";
            this.lblIsencaoAplicar.Size = new System.Drawing.Size(92, 13);
            this.lblIsencaoAplicar.TabIndex = 2;
            this.lblIsencaoAplicar.Text = "Isenção a aplicar:";
            // 
            // chkAgrupaSubsidios
            // 
            this.chkAgrupaSubsidios.AutoSize = true;
            this.chkAgrupaSubsidios.Checked = true;
            this.chkAgrupaSubsidios.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAgrupaSubsidios.Location = new System.Drawing.Point(15, 63);
            this.chkAgrupaSubsidios.Name = "chkAgrupaSubsidios";
            this.chkAgrupaSubsidios.Size = new System.Drawing.Size(379, 17);
            this.chkAgrupaSubsidios.TabIndex = 6;
            this.chkAgrupaSubsidios.Text = "Considerar rendimentos de subsídios de natal e férias na mesma natureza";
            this.chkAgrupaSubsidios.UseVisualStyleBackColor = true;
            // 
            // chkMostraApenasComValorSujeito
            // 
            this.chkMostraApenasComValorSujeito.AutoSize = true;
            this.chkMostraApenasComValorSujeito.Checked = true;
            this.chkMostraApenasComValorSujeito.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMostraApenasComValorSujeito.Location = new System.Drawing.Point(15, 86);
            this.chkMostraApenasComValorSujeito.Name = "chkMostraApenasComValorSujeito";
            this.chkMostraApenasComValorSujeito.Size = new System.Drawing.Size(215, 17);
            this.chkMostraApenasComValorSujeito.TabIndex = 9;
            this.chkMostraApenasComValorSujeito.Text = "Mostrar apenas linhas com valor sujeito";
            this.chkMostraApenasComValorSujeito.UseVisualStyleBackColor = true;
            // 
            // cmbAusencias
            // 
            this.cmbAusencias.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbAusencias.CheckOnClick = true;
            this.cmbAusencias.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbAusencias.DropDownHeight = 1;
            this.cmbAusencias.FormattingEnabled = true;
            this.cmbAusencias.IntegralHeight = false;
            this.cmbAusencias.Location = new System.Drawing.Point(187, 8);
            this.cmbAusencias.Name = "cmbAusencias";
            this.cmbAusencias.Size = new System.Drawing.Size(510, 22);
            this.cmbAusencias.TabIndex = 5;
            this.cmbAusencias.ValueSeparator = ", ";
            // 
            // grelha
            // 
            this.grelha.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grelha.ContextMenuStrip = this.contextMenuStrip1;
            this.grelha.Location = new System.Drawing.Point(13, 134);
            this.grelha.Name = "grelha";
            this.grelha.Size = new System.Drawing.Size(684, 197);
            this.grelha.TabIndex = 11;
            // 
            // chkPPAAcertosDRI
            // 
            this.chkPPAAcertosDRI.AutoSize = true;
            this.chkPPAAcertosDRI.Checked = true;
            this.chkPPAAcertosDRI.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPPAAcertosDRI.Location = new System.Drawing.Point(15, 109);
            this.chkPPAAcertosDRI.Name = "chkPPAAcertosDRI";
            this.chkPPAAcertosDRI.Size = new System.Drawing.Size(484, 17);
            this.chkPPAAcertosDRI.TabIndex = 17;
            this.chkPPAAcertosDRI.Text = "Em PPA considerar faltas de períodos anteriores (remunerações negativas) (ver parâmetro DRi)";
            this.chkPPAAcertosDRI.UseVisualStyleBackColor = true;
            // 
            // ExecuteIncExtra
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 370);
            this.Controls.Add(this.chkPPAAcertosDRI);
            this.Controls.Add(this.chkMostraApenasComValorSujeito);
            this.Controls.Add(this.chkAgrupaSubsidios);
            this.Controls.Add(this.lblIsencaoAplicar);
            this.Controls.Add(this.cmbOperação);
            this.Controls.Add(this.cmbAusencias);
            this.Controls.Add(this.lblAusencias);
            this.Controls.Add(this.grelha);
            this.Controls.Add(this.btnActualiza);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnAtualizaProcessamento);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(725, 408);
            this.Name = "ExecuteIncExtra";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Redução da Taxa da Ent. Patronal pelo Incentivo Extraordinário";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

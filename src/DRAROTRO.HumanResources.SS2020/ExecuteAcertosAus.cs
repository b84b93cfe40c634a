/*
 * Implements a dialog for catching up absence adjustments. It loads absences, builds processing
 * lines for one absence in the chosen scenario, lets the user tick rows, and writes a monthly
 * change for each ticked row. Each engine call runs inside a ProgressForm modal, and any result
 * other than OK throws pf.ex, so the handler stops before using partial data. OnShown fills the
 * absence combo. The load button builds the grid and the dados list. The context menu toggles
 * Selected on dados, and the create button reads it. Changing the absence or scenario clears
 * dados, so a reload is needed before creating changes.
 */
using Interop.StdBE100;
using DRAROTRO.HumanResources.SS2020.Entities;
using static DRAROTRO.HumanResources.SS2020.Helpers.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    public class ExecuteAcertosAus : Form
    {
        #region Private Fields

        /// <summary>
        /// Supplies the engine, the selected companies, and the year and month used by every load.
        /// It is null when the form is built with the parameterless constructor.
        /// </summary>
        private Context _context;
        /// <summary>
        /// Holds the rows last loaded by the load button. The selection menu and the create button
        /// work on these rows, and the two combo handlers reset it to null.
        /// </summary>
        private IList<ILinhaProcessamento> dados;

        private IContainer components;
        private Label label1;
        private ComboBox cmbAusencias;
        private Button btnActualiza;
        private Button btnAtualizaProcessamento;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem todosToolStripMenuItem;
        private ToolStripMenuItem nenhumToolStripMenuItem;
        private ToolStripMenuItem inverterToolStripMenuItem;
        private Button btnClose;
        private XtraGrid panel1;
        private CheckBox chkPropIRTComp;
        private CheckBox chkParciaisProp30;
        private ComboBox cmbCenario;
        private Label label2;
        private ComboBox cmbRemuneracoes;
        private NumericUpDown numericUpDownDiferencas;
        private CheckBox chkCheckExists;
        private CheckBox checkBoxComDif;
        private CheckBox chkUsaNovaRem;
        private CheckBox chkLayOffCodTrab;
        private CheckBox chkFixFev28;

        #endregion Private Fields

        #region Constructor

        public ExecuteAcertosAus()
        {
            InitializeComponent();
        }

        public ExecuteAcertosAus(Context context)
        {
            InitializeComponent();
            _context = context;
            // The Social Security partial-time rules option is hidden for the lpPublic product
            // line. Setting SelectedIndex to 0 fires cmbCenario_SelectedIndexChanged, which resets
            // the grid.
            chkParciaisProp30.Visible = _context.SelectedProduct.LinhaProduto != LinhaProdutos.lpPublic;
            cmbCenario.SelectedIndex = 0;
        }

        #endregion Constructor

        #region Protected Methods

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Stays null if the progress form fails, but the throw on the next check prevents it
            // from being bound.
            List<ParCodigoDescricao> ausencias = null;
            using (var pf = new ProgressForm(
                (p, a) =>
                {
                    ausencias = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);
                }))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }
            this.cmbAusencias.DataSource = ausencias;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Loads the lines for the selected absence in the current scenario. It then applies the
        /// difference filter, pre-selects every remaining row, and binds the rows to the grid. With
        /// no absence selected it throws before any engine call.
        /// </summary>
        private void btnActualiza_Click(object sender, EventArgs e)
        {
            if (!(cmbAusencias.SelectedItem is ParCodigoDescricao ausencia))
            {
                throw new Exception("Selecione a ausência.");
            }

            var avisos = string.Empty;
            IEnumerable<ILinhaProcessamento> linhas = null;
            using (var pf = new ProgressForm(
                (p, a) =>
                {
                    // Index 0 ("Lay-off total") uses the general processing lines. Any other index
                    // uses the lay-off lines and keeps only those of type Compensação.
                    if (cmbCenario.SelectedIndex == 0)
                    {
                        linhas = _context.Engine.GetProcessamentos(_context.SelectedCompanies,
                            _context.Ano,
                            _context.Mes,
                            new string[] { ausencia.Codigo },
                            chkPropIRTComp.Checked,
                            chkParciaisProp30.Checked,
                            chkLayOffCodTrab.Checked,
                            chkFixFev28.Checked,
                            out avisos,
                            p,
                            a);
                    }
                    else
                    {
                        linhas = _context.Engine.GetLayoffProcessings(_context.SelectedCompanies,
                            _context.Ano,
                            _context.Mes,
                            new string[] { ausencia.Codigo },
                            chkPropIRTComp.Checked,
                            chkParciaisProp30.Checked,
                            chkLayOffCodTrab.Checked,
                            chkFixFev28.Checked,
                            p,
                            a,
                            out avisos)
                            .Where(l => l.Tipo == LinhaProcLayoff.eTipoRemuneracao.Compensação);
                    }
                }))
            {
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }

            // Warnings returned through the out parameter are shown once, after the progress
            // dialog closes, so they do not interrupt the load.
            if (!string.IsNullOrWhiteSpace(avisos))
            {
                MessageBox.Show(this, avisos, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            //filter diferenças
            if (checkBoxComDif.Checked)
            {
                // The comparison is strict, so a row passes only if the gap between current and
                // new value exceeds the threshold. With the default 1.00, a row moving from 100.00
                // to 100.50 (gap 0.50) is dropped, and so is one moving from 100.00 to 101.00 (gap
                // exactly 1.00). The spinner allows 0 to 1000 with two decimals.
                var diffFilter = Convert.ToDouble(numericUpDownDiferencas.Value);
                linhas = linhas
                    .Where(r => Math.Abs(r.ValorAtual - r.NovoValor) > diffFilter);
            }

            // linhas is a deferred query, so this loop, the grid binding and the dados copy each
            // enumerate it again, re-running the Where filters.
            foreach (var row in linhas)
                row.Selected = true;

            if (cmbCenario.SelectedIndex == 0)
            {
                panel1.DataSource = new BindingList<Processamento>(linhas
                    .Cast<Processamento>()
                    .ToList());
                // The general-processing grid hides the CompensacaoRetribAdicional column. The
                // lay-off branch keeps all of its columns.
                panel1.HideColumnsByFieldName(new string[] { "CompensacaoRetribAdicional" });
            }
            else
            {
                panel1.DataSource = new BindingList<LinhaProcLayoff>(linhas
                    .Cast<LinhaProcLayoff>()
                    .ToList());
            }
            this.dados = linhas.ToList();
        }

        /// <summary>
        /// ToList lets ForEach run over a copy of dados. The three menu handlers do nothing until a
        /// load has filled dados.
        /// </summary>
        private void todosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dados != null)
            {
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

        /// <summary>
        /// Validates the absence, the optional replacement pay code and the row selection, then
        /// asks for confirmation. It creates one monthly change per selected row and finally
        /// reloads the list.
        /// </summary>
        private void btnAtualizaProcessamento_Click(object sender, EventArgs e)
        {
            if (!(cmbAusencias.SelectedItem is ParCodigoDescricao))
            {
                throw new Exception("Selecione a ausência");
            }

            var remuneracao = cmbRemuneracoes.SelectedItem as ParCodigoDescricao;
            // A missing pay code is an error only when the replacement option is ticked. Otherwise
            // each row keeps its own Remuneracao.
            if (remuneracao == null && chkUsaNovaRem.Checked)
            {
                throw new Exception("Selecione a remuneração");
            }

            if (dados == null || !dados.Any(p => p.Selected))
            {
                throw new Exception("Selecione movimentos para atualizar.");
            }

            // This is deferred, so Count here and the grouping below each re-read the Selected
            // flags from dados.
            var selectedItems = dados.Where(l => l.Selected);

            var totalItems = selectedItems.Count();

            if (MessageBox.Show(this, string.Format("Esta opção irá criar registos de remunerações mensais para {0} funcionários.\nDeseja continuar?", totalItems),
                Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;

            using (var pf = new ProgressForm(
                   (p, a) =>
                   {
                       int i = 0;
                       // Rows are grouped by Empresa so each company code is wrapped in a Company
                       // once and reused for all of its rows.
                       foreach (var linhasPorEmpresa in selectedItems.GroupBy(row => row.Empresa))
                       {
                           var empresa = new Company { Codigo = linhasPorEmpresa.Key };
                           foreach (var linha in linhasPorEmpresa)
                           {
                               var par = new CreateMonthlyChangesParameters
                               {
                                   Linha = linha,
                                   Remuneracao = chkUsaNovaRem.Checked ? remuneracao.Codigo : linha.Remuneracao,
                                   UpdateExists = chkCheckExists.Checked
                               };
                               try
                               {
                                   _context.Engine.CreateMonthlyChange(empresa, par);
                               }
                               catch (Exception ex)
                               {
                                   // A failure on one row asks whether to continue. OK skips that
                                   // row and moves on. Cancel throws OperationCanceledException,
                                   // which ends the whole run inside the progress form.
                                   if (MessageBox.Show(this, ex.Message + "\n\nDeseja Continuar?",
                                       string.Format("Erro na empresa {0} e Funcionário {1}", empresa.Codigo, linha.Funcionario),
                                       MessageBoxButtons.OKCancel, MessageBoxIcon.Error) != DialogResult.OK)
                                   {
                                       throw new OperationCanceledException();
                                   }
                               }
                               i++;
                               // Progress is the share of selected rows done so far. For example,
                               // after the 3rd of 4 rows, i = 3 and 3 * 100.0 / 4 gives 75. The
                               // message shows the company and the employee.
                               p(this, new ProgressChangedEventArgs((int)((i * 100.0) / totalItems), string.Format("{0} - {1}", empresa.Codigo, linha.Funcionario)));
                               // A cancel request exits the row loop here and the company loop
                               // below, so rows already written stay written.
                               if (a.Cancel)
                                   break;
                           }
                           if (a.Cancel)
                               break;
                       }
                   }))
            {
                // After a successful run, the load handler is called again so the grid shows
                // values recalculated with the current options.
                if (pf.ShowDialog(this) != DialogResult.OK)
                    throw pf.ex;
            }

            //Refresh
            btnActualiza_Click(btnActualiza, new EventArgs());
        }

        /// <summary>
        /// Clearing the grid and dados forces a reload, so rows loaded for one absence cannot be
        /// sent for another.
        /// </summary>
        private void cmbAusencias_SelectedIndexChanged(object sender, EventArgs e)
        {
            panel1.DataSource = null;
            dados = null;
        }

        private void checkBoxComDif_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownDiferencas.Enabled = ((CheckBox)sender).Checked;
        }

        private void chkUsaNovaRem_CheckedChanged(object sender, EventArgs e)
        {
            cmbRemuneracoes.Enabled = ((CheckBox)sender).Checked;
            // The pay-code list is loaded only the first time the option is ticked. Later toggles
            // reuse the bound list because DataSource is then non-null.
            if (cmbRemuneracoes.Enabled && cmbRemuneracoes.DataSource == null)
            {
                List<ParCodigoDescricao> remuneracoes = null;

                using (var pf = new ProgressForm(
                   (p, a) =>
                   {
                       remuneracoes = _context.Engine.GetRemuneracoes(_context.SelectedCompanies, false, p, a);
                   }))
                {
                    if (pf.ShowDialog(this) != DialogResult.OK)
                        throw pf.ex;
                }

                this.cmbRemuneracoes.DataSource = remuneracoes;
            }
        }

        private void cmbCenario_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The two scenarios bind different row types, so the grid and dados are reset rather
            // than kept.
            panel1.ResetGrid();
            dados = null;
        }

        private void chkParciaisProp30_CheckedChanged(object sender, EventArgs e)
        {
            // The partial-time rules and the IRT proportionality option exclude each other.
            // Ticking the former clears and locks the latter.
            if (((CheckBox)sender).Checked)
            {
                chkPropIRTComp.Checked = false;
                chkPropIRTComp.Enabled = false;
            }
            else
            {
                chkPropIRTComp.Enabled = true;
            }
        }

        /// <summary>
        /// The designer code sets chkParciaisProp30 to checked before attaching its CheckedChanged
        /// handler, so the handler does not run here. chkPropIRTComp starts disabled through its
        /// own Enabled setting. btnClose has DialogResult Cancel, which closes the form when it is
        /// shown modally.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(ExecuteAcertosAus));
            this.label1 = new Label();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.todosToolStripMenuItem = new ToolStripMenuItem();
            this.nenhumToolStripMenuItem = new ToolStripMenuItem();
            this.inverterToolStripMenuItem = new ToolStripMenuItem();
            this.cmbAusencias = new ComboBox();
            this.btnActualiza = new Button();
            this.btnAtualizaProcessamento = new Button();
            this.btnClose = new Button();
            this.chkPropIRTComp = new CheckBox();
            this.chkParciaisProp30 = new CheckBox();
            this.cmbCenario = new ComboBox();
            this.label2 = new Label();
            this.cmbRemuneracoes = new ComboBox();
            this.numericUpDownDiferencas = new NumericUpDown();
            this.chkCheckExists = new CheckBox();
            this.checkBoxComDif = new CheckBox();
            this.chkUsaNovaRem = new CheckBox();
            this.panel1 = new XtraGrid();
            this.chkLayOffCodTrab = new CheckBox();
            this.chkFixFev28 = new CheckBox();
            this.contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownDiferencas).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(182, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selecione a ausência de tratamento:";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.todosToolStripMenuItem,
                this.nenhumToolStripMenuItem,
                this.inverterToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(122, 70);
            // 
            // todosToolStripMenuItem
            // 
            this.todosToolStripMenuItem.Name = "todosToolStripMenuItem";
            this.todosToolStripMenuItem.Size = new Size(121, 22);
            this.todosToolStripMenuItem.Text = "Todos";
            this.todosToolStripMenuItem.Click += new EventHandler(this.todosToolStripMenuItem_Click);
            // 
            // nenhumToolStripMenuItem
            // 
            this.nenhumToolStripMenuItem.Name = "nenhumToolStripMenuItem";
            this.nenhumToolStripMenuItem.Size = new Size(121, 22);
            this.nenhumToolStripMenuItem.Text = "Nenhum";
            this.nenhumToolStripMenuItem.Click += new EventHandler(this.nenhumToolStripMenuItem_Click);
            // 
            // inverterToolStripMenuItem
            // 
            this.inverterToolStripMenuItem.Name = "inverterToolStripMenuItem";
            this.inverterToolStripMenuItem.Size = new Size(121, 22);
            this.inverterToolStripMenuItem.Text = "Inverter";
            this.inverterToolStripMenuItem.Click += new EventHandler(this.inverterToolStripMenuItem_Click);
            // 
            // cmbAusencias
            // 
            this.cmbAusencias.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbAusencias.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAusencias.FormattingEnabled = true;
            this.cmbAusencias.Location = new Point(197, 9);
            this.cmbAusencias.Name = "cmbAusencias";
            this.cmbAusencias.Size = new Size(259, 21);
            this.cmbAusencias.TabIndex = 4;
            this.cmbAusencias.SelectedIndexChanged += new EventHandler(this.cmbAusencias_SelectedIndexChanged);
            // 
            // btnActualiza
            // 
            this.btnActualiza.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnActualiza.Location = new Point(526, 79);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new Size(189, 23);
            this.btnActualiza.TabIndex = 5;
            this.btnActualiza.Text = "Carregar lista de movimentos";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new EventHandler(this.btnActualiza_Click);
            // 
            // btnAtualizaProcessamento
            // 
            this.btnAtualizaProcessamento.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAtualizaProcessamento.Location = new Point(526, 342);
            this.btnAtualizaProcessamento.Name = "btnAtualizaProcessamento";
            this.btnAtualizaProcessamento.Size = new Size(108, 23);
            this.btnAtualizaProcessamento.TabIndex = 10;
            this.btnAtualizaProcessamento.Text = "Criar Alt. Mensais";
            this.btnAtualizaProcessamento.UseVisualStyleBackColor = true;
            this.btnAtualizaProcessamento.Click += new EventHandler(this.btnAtualizaProcessamento_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(640, 342);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 14;
            this.btnClose.Text = "&Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // chkPropIRTComp
            // 
            this.chkPropIRTComp.AutoSize = true;
            this.chkPropIRTComp.Enabled = false;
            this.chkPropIRTComp.Location = new Point(12, 36);
            this.chkPropIRTComp.Name = "chkPropIRTComp";
            this.chkPropIRTComp.Size = new Size(518, 17);
            this.chkPropIRTComp.TabIndex = 17;
            this.chkPropIRTComp.Text = "Considerar para o cálculo de limites em tempo completo proporcionalidade entre horas do horário e IRT";
            this.chkPropIRTComp.UseVisualStyleBackColor = true;
            // 
            // chkParciaisProp30
            // 
            this.chkParciaisProp30.AutoSize = true;
            this.chkParciaisProp30.Checked = true;
            this.chkParciaisProp30.CheckState = CheckState.Checked;
            this.chkParciaisProp30.Location = new Point(12, 59);
            this.chkParciaisProp30.Name = "chkParciaisProp30";
            this.chkParciaisProp30.Size = new Size(386, 17);
            this.chkParciaisProp30.TabIndex = 18;
            this.chkParciaisProp30.Text = "Aplicar regras de reembolso da Seg. Social nos funcionários a tempo parcial";
            this.chkParciaisProp30.UseVisualStyleBackColor = true;
            this.chkParciaisProp30.CheckedChanged += new EventHandler(this.chkParciaisProp30_CheckedChanged);
            // 
            // cmbCenario
            // 
            this.cmbCenario.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbCenario.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCenario.FormattingEnabled = true;
            this.cmbCenario.Items.AddRange(new object[] {
                "Lay-off total",
                "Lay-off parcial"});
            this.cmbCenario.Location = new Point(526, 9);
            this.cmbCenario.Name = "cmbCenario";
            this.cmbCenario.Size = new Size(189, 21);
            this.cmbCenario.TabIndex = 19;
            this.cmbCenario.SelectedIndexChanged += new EventHandler(this.cmbCenario_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(472, 12);
            this.label2.Name = "label2";
            this.label2.Size = new Size(48, 13);
            this.label2.TabIndex = 20;
            this.label2.Text = "Cenário:";
            // 
            // cmbRemuneracoes
            // 
            this.cmbRemuneracoes.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbRemuneracoes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbRemuneracoes.Enabled = false;
            this.cmbRemuneracoes.FormattingEnabled = true;
            this.cmbRemuneracoes.Location = new Point(184, 344);
            this.cmbRemuneracoes.Name = "cmbRemuneracoes";
            this.cmbRemuneracoes.Size = new Size(269, 21);
            this.cmbRemuneracoes.TabIndex = 24;
            // 
            // numericUpDownDiferencas
            // 
            this.numericUpDownDiferencas.DecimalPlaces = 2;
            this.numericUpDownDiferencas.Location = new Point(197, 81);
            this.numericUpDownDiferencas.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownDiferencas.Name = "numericUpDownDiferencas";
            this.numericUpDownDiferencas.Size = new Size(62, 21);
            this.numericUpDownDiferencas.TabIndex = 27;
            this.numericUpDownDiferencas.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownDiferencas.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // chkCheckExists
            // 
            this.chkCheckExists.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkCheckExists.AutoSize = true;
            this.chkCheckExists.Checked = true;
            this.chkCheckExists.CheckState = CheckState.Checked;
            this.chkCheckExists.Location = new Point(12, 323);
            this.chkCheckExists.Name = "chkCheckExists";
            this.chkCheckExists.Size = new Size(247, 17);
            this.chkCheckExists.TabIndex = 28;
            this.chkCheckExists.Text = "Atualiza quando existe e remove se valor nulo";
            this.chkCheckExists.UseVisualStyleBackColor = true;
            // 
            // checkBoxComDif
            // 
            this.checkBoxComDif.AutoSize = true;
            this.checkBoxComDif.Checked = true;
            this.checkBoxComDif.CheckState = CheckState.Checked;
            this.checkBoxComDif.Location = new Point(12, 82);
            this.checkBoxComDif.Name = "checkBoxComDif";
            this.checkBoxComDif.Size = new Size(185, 17);
            this.checkBoxComDif.TabIndex = 29;
            this.checkBoxComDif.Text = "Ignorar diferenças inferiores a €:\r\n";
            this.checkBoxComDif.UseVisualStyleBackColor = true;
            this.checkBoxComDif.CheckedChanged += new EventHandler(this.checkBoxComDif_CheckedChanged);
            // 
            // chkUsaNovaRem
            // 
            this.chkUsaNovaRem.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkUsaNovaRem.AutoSize = true;
            this.chkUsaNovaRem.Location = new Point(12, 346);
            this.chkUsaNovaRem.Name = "chkUsaNovaRem";
            this.chkUsaNovaRem.Size = new Size(148, 17);
            this.chkUsaNovaRem.TabIndex = 30;
            this.chkUsaNovaRem.Text = "Usar nova remuneração :";
            this.chkUsaNovaRem.UseVisualStyleBackColor = true;
            this.chkUsaNovaRem.CheckedChanged += new EventHandler(this.chkUsaNovaRem_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.ContextMenuStrip = this.contextMenuStrip1;
            this.panel1.Location = new Point(13, 129);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(702, 188);
            this.panel1.TabIndex = 16;
            // 
            // chkLayOffCodTrab
            // 
            this.chkLayOffCodTrab.AutoSize = true;
            this.chkLayOffCodTrab.Location = new Point(12, 105);
            this.chkLayOffCodTrab.Name = "chkLayOffCodTrab";
            this.chkLayOffCodTrab.Size = new Size(335, 17);
            this.chkLayOffCodTrab.TabIndex = 31;
            this.chkLayOffCodTrab.Text = "Usar regras do Código de Trabalho (sem compensação adicional)";
            this.chkLayOffCodTrab.UseVisualStyleBackColor = true;
            // 
            // chkFixFev28
            // 
            this.chkFixFev28.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkFixFev28.AutoSize = true;
            this.chkFixFev28.Location = new Point(428, 59);
            this.chkFixFev28.Name = "chkFixFev28";
            this.chkFixFev28.Size = new Size(287, 17);
            this.chkFixFev28.TabIndex = 32;
            this.chkFixFev28.Text = "Considerar 3 dias em 28 de Fevereiro (Reg. Completo)";
            this.chkFixFev28.UseVisualStyleBackColor = true;
            // 
            // ExecuteAcertosAus
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(727, 373);
            this.Controls.Add(this.chkFixFev28);
            this.Controls.Add(this.chkLayOffCodTrab);
            this.Controls.Add(this.chkUsaNovaRem);
            this.Controls.Add(this.checkBoxComDif);
            this.Controls.Add(this.chkCheckExists);
            this.Controls.Add(this.numericUpDownDiferencas);
            this.Controls.Add(this.cmbRemuneracoes);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbCenario);
            this.Controls.Add(this.chkParciaisProp30);
            this.Controls.Add(this.chkPropIRTComp);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnAtualizaProcessamento);
            this.Controls.Add(this.btnActualiza);
            this.Controls.Add(this.cmbAusencias);
            this.Controls.Add(this.label1);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(743, 412);
            this.Name = "ExecuteAcertosAus";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Execução de Acertos para Períodos Anteriores";
            this.contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)this.numericUpDownDiferencas).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods
    }
}

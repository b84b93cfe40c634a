/*
 * A dialog for removing employer Social Security charges from processed pay lines. OnShown fills
 * the remuneration and absence combos from _context.Engine. btnActualiza_Click turns the control
 * values into GetLinhasIsentarParameters and binds the returned lines (kept in dados) to the grid.
 * The grid's context menu toggles Selected on those lines, and btnAtualizaProcessamento_Click
 * sends the selected ones to RemoveEncargosSegSocial and then reloads. Changing the exemption mode
 * clears dados, so lines loaded under one mode can't be updated under another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRAROTRO.HumanResources.SS2020.Entities;

namespace DRAROTRO.HumanResources.SS2020
{
	public class ExecuteIsentaSS : System.Windows.Forms.Form
	{
		/// <summary>
		/// Variável de designer necessária.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Only components registered in the container (here the context menu) are disposed,
			// and only when called with disposing true rather than from a finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Método necessário para suporte do Designer - não modifique 
		/// o conteúdo deste método com o editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteIsentaSS));
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.todosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nenhumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inverterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnActualiza = new System.Windows.Forms.Button();
            this.btnAtualizaProcessamento = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cmbAusencias = new DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbIsencao = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.chkAgrupaSubsidios = new System.Windows.Forms.CheckBox();
            this.chkAgrupaDRi = new System.Windows.Forms.CheckBox();
            this.dtDataDRi = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.chkFiltrar = new System.Windows.Forms.CheckBox();
            this.cmbFiltroAusencias = new DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox();
            this.cmbRemuneracoes = new DRAROTRO.HumanResources.SS2020.CheckComboBox.CheckedComboBox();
            this.grelha = new XtraGrid();
            this.chkMostraApenasComValorSujeito = new System.Windows.Forms.CheckBox();
            this.chkPPAAcertosDRI = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(141, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selecione as remunerações:";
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
            this.btnActualiza.Location = new System.Drawing.Point(518, 112);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new System.Drawing.Size(167, 23);
            this.btnActualiza.TabIndex = 10;
            this.btnActualiza.Text = "Carregar lista de movimentos";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new System.EventHandler(this.btnActualiza_Click);
            // 
            // btnAtualizaProcessamento
            // 
            this.btnAtualizaProcessamento.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAtualizaProcessamento.Location = new System.Drawing.Point(409, 337);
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
            this.btnClose.Location = new System.Drawing.Point(610, 337);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 16;
            this.btnClose.Text = "&Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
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
            this.cmbAusencias.Location = new System.Drawing.Point(518, 36);
            this.cmbAusencias.Name = "cmbAusencias";
            this.cmbAusencias.Size = new System.Drawing.Size(167, 22);
            this.cmbAusencias.TabIndex = 5;
            this.cmbAusencias.ValueSeparator = ", ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(376, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Selecione a(s) ausência(s):";
            // 
            // cmbIsencao
            // 
            this.cmbIsencao.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIsencao.FormattingEnabled = true;
            this.cmbIsencao.Items.AddRange(new object[] {
            "Totalidade da Remuneração",
            "Proporcional ao tempo lay-off",
            "Prop. ao tempo lay-off nos subsídios"});
            this.cmbIsencao.Location = new System.Drawing.Point(159, 36);
            this.cmbIsencao.Name = "cmbIsencao";
            this.cmbIsencao.Size = new System.Drawing.Size(211, 21);
            this.cmbIsencao.TabIndex = 3;
            this.cmbIsencao.SelectedIndexChanged += new System.EventHandler(this.cmbIsencao_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 39);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(92, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Isenção a aplicar:";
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
            // chkAgrupaDRi
            // 
            this.chkAgrupaDRi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkAgrupaDRi.AutoSize = true;
            this.chkAgrupaDRi.Location = new System.Drawing.Point(15, 319);
            this.chkAgrupaDRi.Name = "chkAgrupaDRi";
            this.chkAgrupaDRi.Size = new System.Drawing.Size(281, 17);
            this.chkAgrupaDRi.TabIndex = 12;
            this.chkAgrupaDRi.Text = "Agrupar na DRi pela mesma natureza, taxa e período";
            this.chkAgrupaDRi.UseVisualStyleBackColor = true;
            // 
            // dtDataDRi
            // 
            this.dtDataDRi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dtDataDRi.CustomFormat = "yyyy-MM";
            this.dtDataDRi.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtDataDRi.Location = new System.Drawing.Point(169, 338);
            this.dtDataDRi.Name = "dtDataDRi";
            this.dtDataDRi.Size = new System.Drawing.Size(82, 21);
            this.dtDataDRi.TabIndex = 14;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 342);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(152, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Retificação na DRi do período:";
            // 
            // chkFiltrar
            // 
            this.chkFiltrar.AutoSize = true;
            this.chkFiltrar.Location = new System.Drawing.Point(15, 86);
            this.chkFiltrar.Name = "chkFiltrar";
            this.chkFiltrar.Size = new System.Drawing.Size(333, 17);
            this.chkFiltrar.TabIndex = 7;
            this.chkFiltrar.Text = "Restringir registos de funcionários com as ausências no período:";
            this.chkFiltrar.UseVisualStyleBackColor = true;
            this.chkFiltrar.CheckedChanged += new System.EventHandler(this.chkFiltrar_CheckedChanged);
            // 
            // cmbFiltroAusencias
            // 
            this.cmbFiltroAusencias.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFiltroAusencias.CheckOnClick = true;
            this.cmbFiltroAusencias.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbFiltroAusencias.DropDownHeight = 1;
            this.cmbFiltroAusencias.Enabled = false;
            this.cmbFiltroAusencias.FormattingEnabled = true;
            this.cmbFiltroAusencias.IntegralHeight = false;
            this.cmbFiltroAusencias.Location = new System.Drawing.Point(354, 84);
            this.cmbFiltroAusencias.Name = "cmbFiltroAusencias";
            this.cmbFiltroAusencias.Size = new System.Drawing.Size(331, 22);
            this.cmbFiltroAusencias.TabIndex = 8;
            this.cmbFiltroAusencias.ValueSeparator = ", ";
            this.cmbFiltroAusencias.SelectedIndexChanged += new System.EventHandler(this.cmbFiltroAusencias_SelectedIndexChanged);
            // 
            // cmbRemuneracoes
            // 
            this.cmbRemuneracoes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbRemuneracoes.CheckOnClick = true;
            this.cmbRemuneracoes.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbRemuneracoes.DropDownHeight = 1;
            this.cmbRemuneracoes.FormattingEnabled = true;
            this.cmbRemuneracoes.IntegralHeight = false;
            this.cmbRemuneracoes.Location = new System.Drawing.Point(159, 8);
            this.cmbRemuneracoes.Name = "cmbRemuneracoes";
            this.cmbRemuneracoes.Size = new System.Drawing.Size(526, 22);
            this.cmbRemuneracoes.TabIndex = 1;
            this.cmbRemuneracoes.ValueSeparator = ", ";
            // 
            // grelha
            // 
            this.grelha.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grelha.ContextMenuStrip = this.contextMenuStrip1;
            this.grelha.Location = new System.Drawing.Point(15, 155);
            this.grelha.Name = "grelha";
            this.grelha.Size = new System.Drawing.Size(670, 157);
            this.grelha.TabIndex = 11;
            // 
            // chkMostraApenasComValorSujeito
            // 
            this.chkMostraApenasComValorSujeito.AutoSize = true;
            this.chkMostraApenasComValorSujeito.Checked = true;
            this.chkMostraApenasComValorSujeito.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMostraApenasComValorSujeito.Location = new System.Drawing.Point(15, 132);
            this.chkMostraApenasComValorSujeito.Name = "chkMostraApenasComValorSujeito";
            this.chkMostraApenasComValorSujeito.Size = new System.Drawing.Size(215, 17);
            this.chkMostraApenasComValorSujeito.TabIndex = 9;
            this.chkMostraApenasComValorSujeito.Text = "Mostrar apenas linhas com valor sujeito";
            this.chkMostraApenasComValorSujeito.UseVisualStyleBackColor = true;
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
            this.chkPPAAcertosDRI.Text = "Em PPA considerar faltas de períodos anteriores (remunerações negativas) (ver par" +
    "âmetro DRi)";
            this.chkPPAAcertosDRI.UseVisualStyleBackColor = true;
            // 
            // ExecuteIsentaSS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(697, 370);
            this.Controls.Add(this.chkPPAAcertosDRI);
            this.Controls.Add(this.chkMostraApenasComValorSujeito);
            this.Controls.Add(this.cmbFiltroAusencias);
            this.Controls.Add(this.chkFiltrar);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.dtDataDRi);
            this.Controls.Add(this.chkAgrupaDRi);
            this.Controls.Add(this.chkAgrupaSubsidios);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbIsencao);
            this.Controls.Add(this.cmbRemuneracoes);
            this.Controls.Add(this.cmbAusencias);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.grelha);
            this.Controls.Add(this.btnActualiza);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnAtualizaProcessamento);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(713, 408);
            this.Name = "ExecuteIsentaSS";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Isentar contribuições da Entidade Patronal para a Seg. Social";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Supplies the engine, selected companies, year, month and product. Only the constructor
		/// taking a context sets it, and OnShown dereferences it straight away.
		/// </summary>
		private DRAROTRO.HumanResources.SS2020.Entities.Context _context;
		/// <summary>
		/// Lines from the last load. Null means nothing is loaded; the menu handlers and
		/// btnAtualizaProcessamento_Click check for this before use.
		/// </summary>
		private System.Collections.Generic.List<DRAROTRO.HumanResources.SS2020.Entities.LinhaProcIsentar> dados;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnActualiza;
		private System.Windows.Forms.Button btnAtualizaProcessamento;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem todosToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem nenhumToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem inverterToolStripMenuItem;

        public ExecuteIsentaSS()
        {
            InitializeComponent();
        }

        public ExecuteIsentaSS(DRAROTRO.HumanResources.SS2020.Entities.Context context)
        {
            InitializeComponent();
            _context = context;
        }

		protected override void OnShown(System.EventArgs e)
		{
			base.OnShown(e);

            // The rectification period can't be earlier than the processing month: MinDate and the
            // initial Value are both day 1 of _context.Mes in _context.Ano.
            dtDataDRi.MinDate = new DateTime(_context.Ano, _context.Mes, 1);
            dtDataDRi.Value = new DateTime(_context.Ano, _context.Mes, 1);

            List<ParCodigoDescricao> remuns = null;
			// Each engine call runs inside a ProgressForm callback that receives p and a. If
			// ShowDialog returns anything but OK, the exception stored in formProgresso.ex is
			// rethrown, so a failed load stops OnShown before the later loads and before the mode
			// is selected.
			using (ProgressForm formProgresso = new ProgressForm((p, a) =>
			{
				remuns = _context.Engine.GetRemuneracoesProcessadas(_context.SelectedCompanies, _context.Ano, _context.Mes, p, a);
				SuspendLayout();
				try
				{
					remuns.ForEach(i => cmbRemuneracoes.Items.Add(i));
				}
				finally
				{
					ResumeLayout();
				}
			}))
			{
				if (formProgresso.ShowDialog(this) != DialogResult.OK)
					throw formProgresso.ex;
			}
			List<ParCodigoDescricao> ausencias = null;
			using (ProgressForm formProgresso = new ProgressForm((p, a) =>
			{
				ausencias = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);
				SuspendLayout();
				try
				{
					ausencias.ForEach(i => cmbAusencias.Items.Add(i));
					ausencias.ForEach(i => cmbFiltroAusencias.Items.Add(i));
                    // Filtering starts on with every absence checked, so by default the filter
                    // admits all absences.
                    chkFiltrar.Checked = true;
					//select default all rows
					for (var u = 0; u < cmbFiltroAusencias.Items.Count; u++)
						cmbFiltroAusencias.SetItemChecked(u, true);
				}
				finally
				{
					ResumeLayout();
				}
			}))
			{
				if (formProgresso.ShowDialog(this) != DialogResult.OK)
					throw formProgresso.ex;
			}

			// Setting the index raises cmbIsencao_SelectedIndexChanged, which sets the enabled
			// state of the absence, filter and PPA controls. It runs last, after the combos are
			// filled.
			cmbIsencao.SelectedIndex = 0;
		}

		private void btnActualiza_Click(object sender, EventArgs e)
		{
			// Failed checks throw instead of showing a message. Modes with index 1 or higher need
			// absences to compute the proportion, and filter absences are required only while
			// chkFiltrar is both enabled and checked.
			if (cmbRemuneracoes.CheckedItems.Count == 0)
				throw new Exception("Não foram selecionadas remunerações.");
			if (cmbIsencao.SelectedIndex == -1)
				throw new Exception("Selecione a operação.");
			
			if (cmbIsencao.SelectedIndex >= 1 && cmbAusencias.CheckedItems.Count == 0)
				throw new Exception("Não foi selecionada a ausência.");
            if (chkFiltrar.Enabled && chkFiltrar.Checked && cmbFiltroAusencias.CheckedItems.Count == 0)
                throw new Exception("Deve indicar as ausências para filtro.");

            // EnumFromInt maps the combo index straight to TipoOperacaoIsentar, so the order of
            // cmbIsencao's items must match the enum values.
            var operacao = cmbIsencao.SelectedIndex.EnumFromInt<TipoOperacaoIsentar>();
			using (ProgressForm formProgresso = new ProgressForm((p, a) =>
			{
                // FiltrarAusencias and PPAPerAnteriores count only while their checkboxes are
                // enabled, so mode index 2 always sends false for both.
                GetLinhasIsentarParameters parameters = new GetLinhasIsentarParameters()
                {
                    Companies = _context.SelectedCompanies,
                    Ano = _context.Ano,
                    Mes = _context.Mes,
                    Remuneracoes = (from k in cmbRemuneracoes.CheckedItems.OfType<DRAROTRO.HumanResources.SS2020.Entities.ParCodigoDescricao>() select k.Codigo).ToList(),
                    Ausencias = (from k in cmbAusencias.CheckedItems.OfType<DRAROTRO.HumanResources.SS2020.Entities.ParCodigoDescricao>() select k.Codigo).ToList(),
                    AgruparSubsidios = chkAgrupaSubsidios.Checked,
                    Operacao = operacao,
                    FiltrarAusencias = chkFiltrar.Enabled && chkFiltrar.Checked,
                    FiltroAusencias = (from k in cmbFiltroAusencias.CheckedItems.OfType<DRAROTRO.HumanResources.SS2020.Entities.ParCodigoDescricao>() select k.Codigo).ToList(),
                    MostrarApenasComValorSujeito = chkMostraApenasComValorSujeito.Checked,
                    PPAPerAnteriores = chkPPAAcertosDRI.Enabled && chkPPAAcertosDRI.Checked
                };
                string notas = null;

                // The engine returns the lines and may set notes through the out parameter.
                // Non-blank notes are shown as a warning before the progress dialog closes.
                dados = _context.Engine.GetLinhasIsentar(parameters, out notas, p, a);

                if (!string.IsNullOrWhiteSpace(notas)) 
                {
                    FormMostraNotas.MostraNotas(this, MessageBoxIcon.Exclamation, "Aviso", notas);
                }
			}))
			{
				if (formProgresso.ShowDialog(this) != DialogResult.OK)
					throw formProgresso.ex;
			}
			// The grid binds to a BindingList wrapping the same dados list, so the Selected flags
			// edited in the grid are the ones the update reads.
			grelha.DataSource = new System.ComponentModel.BindingList<DRAROTRO.HumanResources.SS2020.Entities.LinhaProcIsentar>(dados);
            if (operacao == TipoOperacaoIsentar.Totalidade)
            {
                // Columns about the lay-off proportion are hidden in Totalidade mode.
                grelha.HideColumnsByFieldName("DiasPropLayoff", "VencPropLayoff", "ValorDescontado", "ValorSujeitoNovo");
            }
		}

		/// <summary>
		/// ToList copies only the references, so setting Selected changes the same objects that the
		/// grid and dados hold.
		/// </summary>
		private void todosToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (dados != null)
				dados.ToList().ForEach(p => p.Selected = true);
		}

		private void nenhumToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (dados != null)
				dados.ToList().ForEach(p => p.Selected = false);
		}

		private void inverterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (dados != null)
                dados.ToList().ForEach(p => p.Selected = !p.Selected);
		}

		private void btnAtualizaProcessamento_Click(object sender, EventArgs e)
		{
			// Runs the same absence check as loading. dados == null is tested before Any, so an
			// unloaded grid reaches the message rather than a null dereference.
			if (cmbIsencao.SelectedIndex >= 1 && cmbAusencias.CheckedItems.Count == 0)
				throw new Exception("Selecione ausências para determinar o valor proporcional.");
			var regsSelecionados = dados == null ? null : dados.Where(l => l.Selected).ToList();
			if (dados == null || !regsSelecionados.Any())
				throw new Exception("Selecione movimentos para atualizar.");
			string msg = null;
            var operacao = cmbIsencao.SelectedIndex.EnumFromInt<TipoOperacaoIsentar>();
			// Only Proporcional gets the proportional wording; every other mode gets the totality
			// text.
			if (operacao == TipoOperacaoIsentar.Proporcional)
				msg = "Esta atualização remove o valor proporcional ao período de lay-off nos encargos da Segurança Social.\n\n";
			else
				msg = "Esta atualização remove o valor da totalidade dos encargos da Segurança Social.\n\n";
			msg += "Esta operação só deverá ser executada uma vez por funcionário/remuneração e depois de todos os passos de validação.\n\nDeseja continuar?";
			if (MessageBox.Show(this, msg, "Aviso", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
				return;

			using (ProgressForm formProgresso = new ProgressForm((p, a) =>
            {
                // Movimentos is a deferred Where over dados, evaluated when the engine enumerates
                // it. Taxa is fixed at 0, and IsV10 is true when the product's Linha starts with
                // "100".
                UpdateIsencoesParameters parameters = new UpdateIsencoesParameters()
                {
                    Movimentos = dados.Where(m => m.Selected),
                    Ano = _context.Ano,
                    Mes = _context.Mes,
                    Taxa = 0,
                    Operacao = operacao,
                    IsV10 = _context.SelectedProduct.Linha.StartsWith("100"),
                    AgrupaMovDRi = chkAgrupaDRi.Checked,
                    DataDRI = dtDataDRi.Value,
                    PPAPerAnteriores = chkPPAAcertosDRI.Enabled && chkPPAAcertosDRI.Checked
                };
                _context.Engine.RemoveEncargosSegSocial(parameters, p, a);
			}))
			{
				if (formProgresso.ShowDialog(this) != DialogResult.OK)
					throw formProgresso.ex;
			}
			// apenas atualiza grelha, o utilizador pode alterar algo, por exemplo, login sem privilegios de atualização
			this.btnActualiza_Click(this.btnActualiza, new System.EventArgs());
		}

		private void nudMes_ValueChanged(object sender, EventArgs e)
		{
			grelha.DataSource = null;
			dados = null;
		}

		private void cmbRemuneracoes_SelectedIndexChanged(object sender, EventArgs e)
		{
			grelha.DataSource = null;
			dados = null;
		}

		private void cmbIsencao_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 1 or higher enables absence selection. Subsidy grouping is enabled for 0 and
			// 2, and filter and PPA only below 2. For example, index 2 gives absences on, grouping
			// on, filter off and PPA off.
			label2.Enabled = cmbIsencao.SelectedIndex >= 1;
			cmbAusencias.Enabled = cmbIsencao.SelectedIndex >= 1;
			chkAgrupaSubsidios.Enabled = cmbIsencao.SelectedIndex == 0 || cmbIsencao.SelectedIndex == 2;
			if (!cmbAusencias.Enabled)
				cmbAusencias.SelectedIndex = -1;

            chkFiltrar.Enabled = cmbIsencao.SelectedIndex < 2;
            cmbFiltroAusencias.Enabled = chkFiltrar.Enabled;
            chkPPAAcertosDRI.Enabled = cmbIsencao.SelectedIndex < 2;

            // Clearing the grid and dados forces a fresh load, so rows computed under the previous
            // mode can't reach RemoveEncargosSegSocial.
            grelha.ResetGrid();
            dados = null;

			// Mode 2 warns that it only works in the period where the lay-off absence occurred, so
			// every absence must be registered before it runs.
			if (cmbIsencao.SelectedIndex == 2)
                FormMostraNotas.MostraNotas(this, System.Windows.Forms.MessageBoxIcon.Warning, "Aviso", "Esta isenção só pode ser executada no período em que em que a ausência por layoff efetivamente ocorreu, não sendo possível executar posteriormente.\r\n\r\nDeverá assegurar-se de que estão registadas todas as ausências para o período selecionado antes da execução.");
		}

        private void chkFiltrar_CheckedChanged(object sender, EventArgs e)
        {
            cmbFiltroAusencias.Enabled = chkFiltrar.Checked;
        }

        private void cmbFiltroAusencias_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// The grid's context menu, contextMenuStrip1, drives the select all, none and invert
        /// handlers above.
        /// </summary>
        private XtraGrid grelha;
        private CheckComboBox.CheckedComboBox cmbAusencias;
        private System.Windows.Forms.Label label2;
        private CheckComboBox.CheckedComboBox cmbRemuneracoes;
        private System.Windows.Forms.ComboBox cmbIsencao;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkAgrupaSubsidios;
        private System.Windows.Forms.CheckBox chkAgrupaDRi;
        private System.Windows.Forms.DateTimePicker dtDataDRi;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkFiltrar;
        private CheckComboBox.CheckedComboBox cmbFiltroAusencias;
        private System.Windows.Forms.CheckBox chkMostraApenasComValorSujeito;
        private System.Windows.Forms.CheckBox chkPPAAcertosDRI;
    }
}

/*
 * Windows Forms dialog that lets the user pick absence codes, loads social security declaration
 * lines for the context's companies, year and month into a grid, and writes the ticked lines back
 * through the engine. When the form is shown it fills the absence combo. Loading stores the lines
 * in `dados` and binds them to the grid. Updating needs those loaded lines, sends the ticked ones
 * with the check-box options, then reloads. Each engine call runs inside a ProgressForm, and any
 * result other than OK rethrows the dialog's `ex`.
 */
using DevExpress.XtraEditors;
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
    public class ExecuteSS : Form
    {
        Context _context = null;
        /// <summary>
        /// Lines from the last load. It is null until a load and is set back to null by the change
        /// handlers; the update reads its Selected flags.
        /// </summary>
        List<LinhaSS> dados = null;
        /// <summary>
        /// Kept as LayOffTotal when the parameterless constructor is used; it is passed to
        /// AtualizaSS as `origem`.
        /// </summary>
        OrigemLinha origem = OrigemLinha.LayOffTotal;

        private IContainer components = null;
        private Label label1;
        private Button btnActualiza;
        private Button btnAtualizaProcessamento;
        private Button btnClose;
        private XtraGrid grelha;
        private CheckBox chkAtualizaSemLinhaP;
        private CheckBox chkArredondaTx;
        private CheckComboBox.CheckedComboBox cmbAusencias;
        private CheckBox chkLimite30;
        private CheckBox chkAgrupaDRi;
        private CheckBox chkPPAAcertosDRI;

        public ExecuteSS()
        {
            // Builds the controls only: `_context` stays null and `origem` keeps its default.
            this.InitializeComponent();
        }

        public ExecuteSS(Context context, OrigemLinha origem)
        {
            this.InitializeComponent();
            _context = context;
            this.origem = origem;
            // The suffix is appended to the caption set in InitializeComponent; unknown origins
            // leave the caption unchanged.
            switch (this.origem)
            {
                case OrigemLinha.ApoioRetoma:
                    this.Text += " [Apoio à Retoma]";
                    break;
                case OrigemLinha.LayOffTotal:
                    this.Text += " [Layoff]";
                    break;
                case OrigemLinha.LayOffParcial:
                    this.Text += " [Layoff Parcial]";
                    break;
                case OrigemLinha.ApoioFamilia:
                    this.Text += " [Apoio à Família]";
                    break;
                default:
                    break;
            }

            // The grouping box is hidden for the public product line or a public-sector engine at
            // version 900; its Checked value is still sent to AtualizaSS.
            bool ehVersao900 = (_context.SelectedProduct.LinhaProduto == LinhaProdutos.lpPublic || _context.Engine.IsPublicSector()) && _context.SelectedProduct.Versao == 900;
            this.chkAgrupaDRi.Visible = !ehVersao900;
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            List<ParCodigoDescricao> ausencias = null;
            // `ausencias` is assigned inside the lambda the progress dialog runs, so it is filled
            // only when that dialog returns OK.
            using (ProgressForm dlg = new ProgressForm((p, a) =>
            {
                ausencias = _context.Engine.GetAusencias(_context.SelectedCompanies, p, a);
            }))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    throw dlg.ex;
            }

            ausencias.ForEach(i => cmbAusencias.Items.Add(i));
        }
        /// <summary>
        /// Rounds days up to the next half day: 2.3 becomes 4.6 when doubled, then 5 after Ceiling,
        /// then 2.5 after halving; 2.6 gives 5.2, then 6, then 3.
        /// </summary>
        private void btnActualiza_Click(object sender, EventArgs e)
        {
            if (this.cmbAusencias.CheckedItems.Count == 0)
                throw new Exception("Não foram selecionadas ausências.");
            // Deferred query over the checked items; it is enumerated only when the engine reads
            // it.
            IEnumerable<string> ausencias = cmbAusencias.CheckedItems.OfType<ParCodigoDescricao>().Select(p => p.Codigo);
            using (ProgressForm dlg = new ProgressForm((p, a) =>
            {
                dados = _context.Engine.GetLinhasSS(_context.SelectedCompanies, _context.Ano, _context.Mes, ausencias, chkPPAAcertosDRI.Checked, p, a);
            }))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    throw dlg.ex;
            }

            // picar sempre os movimentos semanais para não vir a integrar quando fazemos meio mês
            dados.ForEach(d => d.Dias = Math.Round(Math.Ceiling(d.Dias * 2), MidpointRounding.AwayFromZero)/2);
            // Lines with no DRi match are unticked so the update cannot send them; the other lines
            // keep the Selected value the engine gave them.
            dados.Where(d => !d.ComDRI)
                 .ToList()
                 .ForEach(d => d.Selected = false);  // ao carregar da remuneração coloca o check no card, contrasenso, vamos tirar

            // BindingList wraps the same list, so ticks made in the grid change the `dados` items
            // that the update filters.
            this.grelha.DataSource = new BindingList<LinhaSS>(dados);
        }

        private void btnAtualizaProcessamento_Click(object sender, EventArgs e)
        {
            if (cmbAusencias.CheckedItems.Count == 0)
                throw new Exception("Selecione as ausências e carregue os movimentos.");

            // The null check on `dados` comes first in the next condition, so a null `selection`
            // is never asked for Any.
            List<LinhaSS> selection = dados?.Where(l => l.Selected).ToList();
            if (dados == null || dados.Count == 0 || !selection.Any())
            {
                throw new Exception("Selecione movimentos para atualizar.");
            }

            // Cancel leaves everything unchanged.
            if (MessageBox.Show(this, "A atualização só deverá ser efetuada uma vez por remuneração e funcionário.\n" +
                                      "Na segunda vez, os valores poderão ser erradamente alterados.\n"+
                                      "Deseja continuar?", "Aviso", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                return;

            IEnumerable<string> ausencias = cmbAusencias.CheckedItems.OfType<ParCodigoDescricao>().Select(p => p.Codigo);
            using (ProgressForm dlg = new ProgressForm((p, a) =>
            {
                _context.Engine.AtualizaSS(new UpdateSSParameters() { 
                                                Ano = _context.Ano, 
                                                Mes = _context.Mes, 
                                                linhas = selection, 
                                                Ausencias = ausencias, 
                                                AtualizaDiasRemuneracaoPrincipal = this.chkAtualizaSemLinhaP.Checked, 
                                                ArredondaTaxa = this.chkArredondaTx.Checked,
                                                Limite30 = this.chkLimite30.Checked,
                                                AgrupaMovDRi = this.chkAgrupaDRi.Checked,
                                                origem = origem
                }, p, a);
            }))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    throw dlg.ex;
            }
            // Reruns the load with the current absences, which rebinds the grid and reapplies the
            // DRi untick rule.
            btnActualiza_Click(this.btnActualiza, new EventArgs());
        }
        private void nudMes_ValueChanged(object sender, EventArgs e)
        {
            // Clearing `dados` makes the update refuse to run until the next load.
            grelha.DataSource = null;
            dados = null;
        }
        private void cmbRemuneracoes_SelectedIndexChanged(object sender, EventArgs e)
        {
            grelha.DataSource = null;
            dados = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout defaults: the days, rounding, 30-day and PPA boxes start ticked, and grouping
        /// starts unticked; btnClose's Cancel result closes the form when it is shown modally.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExecuteSS));
            this.label1 = new Label();
            this.btnActualiza = new Button();
            this.btnAtualizaProcessamento = new Button();
            this.btnClose = new Button();
            this.chkAtualizaSemLinhaP = new CheckBox();
            this.chkArredondaTx = new CheckBox();
            this.chkLimite30 = new CheckBox();
            this.chkAgrupaDRi = new CheckBox();
            this.cmbAusencias = new CheckComboBox.CheckedComboBox();
            this.grelha = new XtraGrid();
            this.chkPPAAcertosDRI = new CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(120, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selecione as ausências:";
            // 
            // btnActualiza
            // 
            this.btnActualiza.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnActualiza.Location = new Point(529, 32);
            this.btnActualiza.Name = "btnActualiza";
            this.btnActualiza.Size = new Size(184, 23);
            this.btnActualiza.TabIndex = 2;
            this.btnActualiza.Text = "Carregar lista de movimentos";
            this.btnActualiza.UseVisualStyleBackColor = true;
            this.btnActualiza.Click += new EventHandler(this.btnActualiza_Click);
            // 
            // btnAtualizaProcessamento
            // 
            this.btnAtualizaProcessamento.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAtualizaProcessamento.Location = new Point(339, 338);
            this.btnAtualizaProcessamento.Name = "btnAtualizaProcessamento";
            this.btnAtualizaProcessamento.Size = new Size(293, 23);
            this.btnAtualizaProcessamento.TabIndex = 9;
            this.btnAtualizaProcessamento.Text = "Atualizar Declaração de Remunerações da Seg. Social";
            this.btnAtualizaProcessamento.UseVisualStyleBackColor = true;
            this.btnAtualizaProcessamento.Click += new EventHandler(this.btnAtualizaProcessamento_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(638, 338);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "&Fechar";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // chkAtualizaSemLinhaP
            // 
            this.chkAtualizaSemLinhaP.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkAtualizaSemLinhaP.Checked = true;
            this.chkAtualizaSemLinhaP.CheckState = CheckState.Checked;
            this.chkAtualizaSemLinhaP.Location = new Point(13, 309);
            this.chkAtualizaSemLinhaP.Name = "chkAtualizaSemLinhaP";
            this.chkAtualizaSemLinhaP.Size = new Size(323, 30);
            this.chkAtualizaSemLinhaP.TabIndex = 6;
            this.chkAtualizaSemLinhaP.Text = "Atualizar dias na remuneração principal quando não encontrada linha específica na DRi";
            // 
            // chkArredondaTx
            // 
            this.chkArredondaTx.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkArredondaTx.AutoSize = true;
            this.chkArredondaTx.Checked = true;
            this.chkArredondaTx.CheckState = CheckState.Checked;
            this.chkArredondaTx.Location = new Point(13, 293);
            this.chkArredondaTx.Name = "chkArredondaTx";
            this.chkArredondaTx.Size = new Size(323, 17);
            this.chkArredondaTx.TabIndex = 4;
            this.chkArredondaTx.Text = "Existe redução de contribuição ? (arredonda taxa a 1 decimal)";
            this.chkArredondaTx.UseVisualStyleBackColor = true;
            // 
            // chkLimite30
            // 
            this.chkLimite30.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkLimite30.AutoSize = true;
            this.chkLimite30.Checked = true;
            this.chkLimite30.CheckState = CheckState.Checked;
            this.chkLimite30.Location = new Point(342, 316);
            this.chkLimite30.Name = "chkLimite30";
            this.chkLimite30.Size = new Size(226, 17);
            this.chkLimite30.TabIndex = 7;
            this.chkLimite30.Text = "Limitar dias a 30 por funcionário e período";
            this.chkLimite30.UseVisualStyleBackColor = true;
            // 
            // chkAgrupaDRi
            // 
            this.chkAgrupaDRi.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkAgrupaDRi.AutoSize = true;
            this.chkAgrupaDRi.Location = new Point(13, 339);
            this.chkAgrupaDRi.Name = "chkAgrupaDRi";
            this.chkAgrupaDRi.Size = new Size(281, 17);
            this.chkAgrupaDRi.TabIndex = 8;
            this.chkAgrupaDRi.Text = "Agrupar na DRi pela mesma natureza, taxa e período";
            this.chkAgrupaDRi.UseVisualStyleBackColor = true;
            // 
            // cmbAusencias
            // 
            this.cmbAusencias.CheckOnClick = true;
            this.cmbAusencias.DrawMode = DrawMode.OwnerDrawVariable;
            this.cmbAusencias.DropDownHeight = 1;
            this.cmbAusencias.FormattingEnabled = true;
            this.cmbAusencias.IntegralHeight = false;
            this.cmbAusencias.Location = new Point(135, 8);
            this.cmbAusencias.Name = "cmbAusencias";
            this.cmbAusencias.Size = new Size(360, 22);
            this.cmbAusencias.TabIndex = 1;
            this.cmbAusencias.ValueSeparator = ", ";
            // 
            // grelha
            // 
            this.grelha.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grelha.Location = new Point(13, 61);
            this.grelha.Name = "grelha";
            this.grelha.Size = new Size(700, 226);
            this.grelha.TabIndex = 3;
            // 
            // chkPPAAcertosDRI
            // 
            this.chkPPAAcertosDRI.AutoSize = true;
            this.chkPPAAcertosDRI.Checked = true;
            this.chkPPAAcertosDRI.CheckState = CheckState.Checked;
            this.chkPPAAcertosDRI.Location = new Point(13, 36);
            this.chkPPAAcertosDRI.Name = "chkPPAAcertosDRI";
            this.chkPPAAcertosDRI.Size = new Size(484, 17);
            this.chkPPAAcertosDRI.TabIndex = 11;
            this.chkPPAAcertosDRI.Text = "Em PPA considerar faltas de períodos anteriores (remunerações negativas) (ver parâmetro DRi)";
            this.chkPPAAcertosDRI.UseVisualStyleBackColor = true;
            // 
            // ExecuteSS
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(725, 370);
            this.Controls.Add(this.chkAgrupaDRi);
            this.Controls.Add(this.chkPPAAcertosDRI);
            this.Controls.Add(this.chkLimite30);
            this.Controls.Add(this.cmbAusencias);
            this.Controls.Add(this.chkArredondaTx);
            this.Controls.Add(this.chkAtualizaSemLinhaP);
            this.Controls.Add(this.grelha);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnActualiza);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnAtualizaProcessamento);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(741, 408);
            this.Name = "ExecuteSS";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Acerto da taxa da entidade patronal";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Checks the XtraGrid wrapper, which holds a GridControl that in turn holds a DataGridView, using
 * entity lists bound as DataSource. The tests cover the columns built from entity properties,
 * hiding and adding columns, grouping rows by Empresa, context-menu actions on highlighted rows,
 * checkbox clicks written back to the bound objects, and export to xls/xlsx. Exported files are
 * read back with NPOI. xUnit creates a new instance for each test, so each test gets a fresh shown
 * form and grid, and Dispose releases them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DRAROTRO.HumanResources.SS2020.Entities;
using NPOI.SS.UserModel;
using Xunit;

namespace DRAROTRO.HumanResources.SS2020.Tests
{
    // O XtraGrid dos formulários sobre a grelha que substitui o DevExpress (corre em xvfb-run).
    public class XtraGridTests : IDisposable
    {
        private readonly Form form = new Form();
        private readonly XtraGrid grid = new XtraGrid { Dock = DockStyle.Fill };

        public XtraGridTests()
        {
            form.Controls.Add(grid);
            form.Show();
        }

        public void Dispose() => form.Dispose();

        /// <summary>
        /// Controlo and Grelha assume a fixed nesting: the GridControl is the first child of the
        /// XtraGrid, and the DataGridView is the first child of the GridControl. The casts throw if
        /// that layout changes.
        /// </summary>
        private GridControl Controlo => (GridControl)grid.Controls[0];
        private DataGridView Grelha => (DataGridView)Controlo.Controls[0];

        /// <summary>
        /// Uses the order of the Columns collection and skips hidden columns. The export test uses
        /// it as the expected sheet header.
        /// </summary>
        private string[] Cabecalhos => Grelha.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText).ToArray();

        /// <summary>
        /// Company B comes first in the list, so the grid output shows the grouping reordering the
        /// rows: group A is shown first. Beatriz has 450.5 - 500 = -49.5 as Diferença, and Ana has
        /// 320 as Novo Valor.
        /// </summary>
        private static BindingList<Processamento> Processamentos() => new BindingList<Processamento>
        {
            new Processamento { Empresa = "B", Funcionario = "F2", Nome = "Beatriz", ValorAtual = 500, NovoValor = 450.5, CompensacaoRetribAdicional = 7, RetribNormalDezAnoAnt = 900 },
            new Processamento { Empresa = "A", Funcionario = "F1", Nome = "Ana", ValorAtual = 300, NovoValor = 320, CompensacaoRetribAdicional = 3, RetribNormalDezAnoAnt = 800 },
        };

        // Como um clique no menu: o Mono não passa o PerformClick ao ItemClicked do menu.
        private void Clica(string menu)
        {
            // Single throws if the context menu has no item with that text, or more than one.
            var item = Controlo.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == menu);
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Controlo.ContextMenuStrip, new object[] { new ToolStripItemClickedEventArgs(item) });
        }

        [Fact]
        public void ColunasComoExecuteProcEExecuteProcAF2021()
        {
            grid.DataSource = Processamentos();
            // "NaoExiste" matches no property, and the test expects it to be ignored rather than
            // to throw.
            grid.HideColumnsByFieldName("CompensacaoRetribAdicional", "NaoExiste");
            grid.AddColumnsByFieldName("RetribNormalDezAnoAnt", "Retrib. Referência");

            // Colunas das propriedades visíveis pela ordem, com o DisplayName; Empresa sai para o agrupamento.
            Assert.Equal(new[] { "Selecionado", "Código", "Nome", "Valor Atual", "Valor Parcial 30", "Duração(Dias)", "Lim. Min.", "Lim. Máx.",
                "Novo Valor", "Diferença", "Ano Ref.", "Per. Ref.", "% SS Ent.Pat.", "Reg.Parcial", "MOE", "Notas", "RetribNormal", "Retrib. Referência" }, Cabecalhos);
            var editaveis = Grelha.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && !c.ReadOnly).Select(c => c.HeaderText);
            Assert.Equal(new[] { "Selecionado", "Novo Valor" }, editaveis);

            // Um grupo por empresa, por ordem, com as suas linhas; a coluna acrescentada mostra o valor da propriedade não visível.
            var referencia = Grelha.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Retrib. Referência").Index;
            // Four rows: group A, Ana, group B, Beatriz. Group rows show null in the added column,
            // and Ana and Beatriz show 800 and 900.
            Assert.Equal(4, Grelha.RowCount);
            Assert.Equal(new object[] { null, 800.0, null, 900.0 }, Enumerable.Range(0, 4).Select(r => Grelha[referencia, r].Value));

            // After ResetGrid, the second header list contains no column hidden or added for the
            // first DataSource.
            grid.ResetGrid();
            grid.DataSource = new BindingList<LinhaProcIsentar>();
            grid.HideColumnsByFieldName("DiasPropLayoff", "VencPropLayoff", "ValorDescontado", "ValorSujeitoNovo");
            Assert.Equal(new[] { "Selecionado", "Código", "Nome", "Remuneração", "Per.Ref.", "Vlr. Iliquido", "Vlr.Suj.Ant.",
                "% Encargo", "Vlr.Encargo", "Natureza", "Tipo Proc." }, Cabecalhos);
        }

        [Fact]
        public void MenuAgeNasLinhasRealcadas()
        {
            // Rows 0 and 2 share company A, so one group row stands for two list items that are
            // not next to each other in the list.
            var linhas = new BindingList<LinhaProcIsentar>
            {
                new LinhaProcIsentar { Empresa = "A", Funcionario = "1" },
                new LinhaProcIsentar { Empresa = "B", Funcionario = "2" },
                new LinhaProcIsentar { Empresa = "A", Funcionario = "3" },
            };
            grid.DataSource = linhas;

            // Ctrl+A realça também as linhas de grupo: cada linha conta uma só vez.
            Grelha.SelectAll();
            Clica("Selecionar Todos");
            Assert.All(linhas, l => Assert.True(l.Selected));
            Clica("Inverter Seleção");
            Assert.All(linhas, l => Assert.False(l.Selected));

            Grelha.ClearSelection();
            // The group A row is grid row 0. Inverting from it flips list items 0 and 2 and leaves
            // item 1 (company B) false.
            Grelha.Rows[0].Selected = true; // o grupo A
            Clica("Inverter Seleção");
            Assert.Equal(new[] { true, false, true }, linhas.Select(l => l.Selected));
            Clica("Remover Seleção");
            Assert.All(linhas, l => Assert.False(l.Selected));
        }

        [Fact]
        public void CaixaDeSelecaoGravaLogo()
        {
            var linhas = Processamentos();
            grid.DataSource = linhas;
            // Column 0 of grid row 3 is Beatriz's checkbox, because row 2 is the group B header.
            var celula = Grelha.GetCellDisplayRectangle(0, 3, false); // Beatriz, no grupo B
            var clique = new MouseEventArgs(MouseButtons.Left, 1, celula.X + celula.Width / 2, celula.Y + celula.Height / 2, 0);
            foreach (var evento in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                typeof(DataGridView).GetMethod(evento, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Grelha, new object[] { clique });
            // linhas[0] is Beatriz, and her selection starts true (the export shows Ana's as
            // true). After a single click she reads false on the bound object, with no end-edit
            // step.
            Assert.False(linhas[0].Selected);

            Grelha.CurrentCell = Grelha[0, 0]; // a linha do grupo A não se edita
            // BeginEdit returns false, so a group row's cells cannot enter edit mode.
            Assert.False(Grelha.BeginEdit(false));
        }

        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void ExportaColunasELinhasMostradas(string extensao)
        {
            grid.DataSource = Processamentos();
            grid.HideColumnsByFieldName("CompensacaoRetribAdicional");
            // The file name is fixed per extension in the temp folder, so a later run overwrites
            // the earlier file.
            var ficheiro = Path.Combine(Path.GetTempPath(), "XtraGridTests" + extensao);
            // O ExportExcel pede o ficheiro numa SaveFileDialog e escreve-o com um destes dois.
            if (extensao == ".xls")
                Controlo.ExportToXls(ficheiro);
            else
                Controlo.ExportToXlsx(ficheiro);

            // WorkbookFactory.Create detects the format from the file contents, so one reading
            // path covers both .xls and .xlsx.
            using (var livro = WorkbookFactory.Create(ficheiro))
            {
                var folha = livro.GetSheetAt(0);
                Assert.Equal(Cabecalhos, folha.GetRow(0).Cells.Select(c => c.StringCellValue));
                // Expected sheet layout: row 0 holds the headers, rows 1 and 3 hold "Empresa: A"
                // and "Empresa: B", and rows 2 and 4 hold Ana and Beatriz. LastRowNum is
                // zero-based, so 4 means five rows in total.
                Assert.Equal("Empresa: A", folha.GetRow(1).GetCell(0).StringCellValue);
                var ana = folha.GetRow(2);
                Assert.True(ana.GetCell(0).BooleanCellValue);
                Assert.Equal("Ana", ana.GetCell(2).StringCellValue);
                Assert.Equal(320, ana.GetCell(Array.IndexOf(Cabecalhos, "Novo Valor")).NumericCellValue);
                Assert.Equal("Empresa: B", folha.GetRow(3).GetCell(0).StringCellValue);
                Assert.Equal(-49.5, folha.GetRow(4).GetCell(Array.IndexOf(Cabecalhos, "Diferença")).NumericCellValue);
                Assert.Equal(4, folha.LastRowNum);
            }
        }
    }
}

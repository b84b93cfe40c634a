// Substitui DevExpress.XtraGrid.Views.Base (BaseView, CellToolTipInfo) e DevExpress.XtraGrid.Views.Grid (GridView, GridMultiSelectMode)
// do DevExpress XtraGrid: a vista mostra a lista ligada numa DataGridView em modo virtual, agrupada pela coluna pedida.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using NPOI.SS.UserModel;

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class CellToolTipInfo
    {
        public CellToolTipInfo(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    /// <summary>
    /// Only RowSelect exists here, while the DevExpress enum also has other modes such as
    /// CellSelect.
    /// </summary>
    public enum GridMultiSelectMode { RowSelect }

    // Handles como no DevExpress: >= 0 é a posição do item na lista, -1, -2, ... são as linhas de grupo.
    public class GridView : BaseView
    {
        private GridControl gridControl;
        private IList lista;
        private PropertyDescriptorCollection propriedades;
        // O handle de cada linha da DataGridView, pela ordem mostrada: cada grupo seguido das suas linhas.
        private readonly List<int> linhas = new List<int>();
        private readonly List<IGrouping<object, int>> grupos = new List<IGrouping<object, int>>();

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridControl GridControl
        {
            get { return gridControl; }
            set
            {
                gridControl = value;
                Grelha.CellValueNeeded += Grelha_CellValueNeeded;
                Grelha.CellValuePushed += Grelha_CellValuePushed;
                Grelha.CellBeginEdit += Grelha_CellBeginEdit;
                Grelha.CellContentClick += Grelha_CellContentClick;
                Grelha.RowPrePaint += Grelha_RowPrePaint;
                Grelha.CellMouseEnter += Grelha_CellMouseEnter;
                Grelha.CellMouseLeave += (s, e) => gridControl.ToolTipController?.Esconde(Grelha);
                Grelha.DoubleClick += (s, e) => DoubleClick?.Invoke(this, e);
            }
        }

        public string Name { get; set; }
        // Não há painel de agrupamento: a grelha está sempre agrupada por Empresa.
        public string GroupPanelText { get; set; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridColumnCollection Columns { get; }

        public event EventHandler DoubleClick;

        internal DataGridView Grelha => gridControl.Grelha;
        internal GridColumn ColunaGrupo { get; private set; }

        internal PropertyDescriptor Propriedade(string campo) => propriedades?.Find(campo, false);

        internal void Liga(object fonte)
        {
            // A edição em curso é gravada no item da lista anterior, ou desfeita se o valor não serve.
            if (!Grelha.EndEdit())
                Grelha.CancelEdit();
            if (lista is IBindingList antiga)
                antiga.ListChanged -= Lista_ListChanged;
            lista = fonte as IList;
            if (lista is IBindingList nova)
                nova.ListChanged += Lista_ListChanged;

            if (lista != null)
            {
                propriedades = TypeDescriptor.GetProperties(ListBindingHelper.GetListItemType(lista));
                if (OptionsBehavior.AutoPopulateColumns && Columns.Count == 0)
                    foreach (PropertyDescriptor propriedade in propriedades)
                        if (propriedade.IsBrowsable)
                            Columns.AddField(propriedade.Name);
            }
            // ReadOnly and MultiSelect reach the DataGridView only when a data source is bound.
            // Changing them afterwards has no effect until the next binding, unlike the XtraGrid,
            // which applies option changes at once.
            Grelha.ReadOnly = OptionsBehavior.ReadOnly;
            Grelha.MultiSelect = OptionsSelection.MultiSelect;
            MostraLinhas();
        }

        internal void Agrupa(GridColumn coluna)
        {
            var anterior = ColunaGrupo;
            ColunaGrupo = coluna;
            anterior?.Aplica();
            coluna?.Aplica();
            MostraLinhas();
        }

        private void MostraLinhas()
        {
            Grelha.Rows.Clear();
            linhas.Clear();
            grupos.Clear();
            if (lista != null)
            {
                var indices = Enumerable.Range(0, lista.Count);
                var campo = ColunaGrupo?.Propriedade;
                if (campo == null)
                    linhas.AddRange(indices);
                else
                    foreach (var grupo in indices.GroupBy(i => campo.GetValue(lista[i])).OrderBy(g => g.Key))
                    {
                        grupos.Add(grupo);
                        linhas.Add(-grupos.Count);
                        linhas.AddRange(grupo);
                    }
            }
            if (Grelha.ColumnCount > 0)
                Grelha.RowCount = linhas.Count;
        }

        private string TextoGrupo(int rowHandle) => $"{ColunaGrupo.Caption}: {grupos[-rowHandle - 1].Key}";

        public void ExpandAllGroups()
        {
            // Os grupos estão sempre expandidos.
        }

        public int[] GetSelectedRows()
        {
            return Grelha.SelectedRows.Cast<DataGridViewRow>().Select(r => linhas[r.Index]).ToArray();
        }

        public bool IsGroupRow(int rowHandle) => rowHandle < 0;

        public int GetChildRowCount(int groupRowHandle) => grupos[-groupRowHandle - 1].Count();

        public int GetChildRowHandle(int groupRowHandle, int index) => grupos[-groupRowHandle - 1].ElementAt(index);

        public object GetRow(int rowHandle) => rowHandle >= 0 ? lista[rowHandle] : null;

        public object GetRowCellValue(int rowHandle, GridColumn column) => rowHandle >= 0 ? column.Propriedade?.GetValue(lista[rowHandle]) : null;

        public GridHitInfo CalcHitInfo(Point pt)
        {
            var ponto = Grelha.PointToClient(gridControl.PointToScreen(pt));
            var hit = Grelha.HitTest(ponto.X, ponto.Y);
            // int.MinValue: fora das linhas, como o InvalidRowHandle do DevExpress.
            var linha = hit.RowIndex >= 0 ? linhas[hit.RowIndex] : int.MinValue;
            var celula = hit.Type == DataGridViewHitTestType.Cell && linha >= 0;
            return new GridHitInfo(this, celula, linha, celula ? Coluna(hit.ColumnIndex) : null);
        }

        private GridColumn Coluna(int indice) => (GridColumn)Grelha.Columns[indice].Tag;

        // Escreve as colunas e as linhas mostradas: o cabeçalho, cada grupo e as suas linhas, os números como números.
        internal void Exporta(IWorkbook livro, string caminho)
        {
            var folha = livro.CreateSheet();
            var colunas = Columns.Where(c => c.Coluna.Visible).ToList();
            var cabecalho = folha.CreateRow(0);
            for (int c = 0; c < colunas.Count; c++)
                cabecalho.CreateCell(c).SetCellValue(colunas[c].Caption);

            for (int l = 0; l < linhas.Count; l++)
            {
                var linha = folha.CreateRow(l + 1);
                if (linhas[l] < 0)
                    linha.CreateCell(0).SetCellValue(TextoGrupo(linhas[l]));
                else
                    for (int c = 0; c < colunas.Count; c++)
                    {
                        var valor = GetRowCellValue(linhas[l], colunas[c]);
                        var tipo = valor == null || valor is Enum ? TypeCode.Empty : Type.GetTypeCode(valor.GetType());
                        if (valor is bool b)
                            linha.CreateCell(c).SetCellValue(b);
                        else if (tipo >= TypeCode.SByte && tipo <= TypeCode.Decimal)
                            linha.CreateCell(c).SetCellValue(Convert.ToDouble(valor));
                        else if (valor != null)
                            linha.CreateCell(c).SetCellValue(valor.ToString());
                    }
            }

            using (var ficheiro = File.Create(caminho))
                livro.Write(ficheiro);
        }

        private void Lista_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                var linha = linhas.IndexOf(e.NewIndex);
                if (linha >= 0)
                    Grelha.InvalidateRow(linha);
            }
            else
                MostraLinhas();
        }

        private void Grelha_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            e.Value = GetRowCellValue(linhas[e.RowIndex], Coluna(e.ColumnIndex));
        }

        private void Grelha_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            Coluna(e.ColumnIndex).Propriedade.SetValue(lista[linhas[e.RowIndex]], e.Value);
        }

        private void Grelha_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            e.Cancel = linhas[e.RowIndex] < 0;
        }

        // A caixa de seleção grava logo no item, sem esperar que se saia da célula.
        private void Grelha_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (Grelha.CurrentCell is DataGridViewCheckBoxCell)
                Grelha.EndEdit();
        }

        private void Grelha_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            var linha = linhas[e.RowIndex];
            if (linha >= 0)
                return;
            var selecionada = (e.State & DataGridViewElementStates.Selected) != 0;
            var estilo = Grelha.DefaultCellStyle;
            using (var fundo = new SolidBrush(selecionada ? estilo.SelectionBackColor : SystemColors.Control))
                e.Graphics.FillRectangle(fundo, e.RowBounds);
            TextRenderer.DrawText(e.Graphics, TextoGrupo(linha), Grelha.Font, e.RowBounds,
                selecionada ? estilo.SelectionForeColor : estilo.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.Handled = true;
        }

        private void Grelha_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || linhas[e.RowIndex] < 0 || gridControl.ToolTipController == null)
                return;
            var info = new CellToolTipInfo(linhas[e.RowIndex], Coluna(e.ColumnIndex));
            var texto = Convert.ToString(GetRowCellValue(info.RowHandle, info.Column));
            gridControl.ToolTipController.Mostra(Grelha, new ToolTipControlInfo(new GridToolTipInfo(info), texto));
        }
    }
}

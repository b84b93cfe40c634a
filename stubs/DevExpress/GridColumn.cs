// Substitui DevExpress.XtraGrid.Columns (DevExpress XtraGrid): GridColumn e GridColumnCollection,
// cada coluna sobre uma coluna da DataGridView da grelha.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        private readonly GridView view;
        private string caption;
        private bool visible = true;

        internal GridColumn(GridView view, string fieldName)
        {
            this.view = view;
            FieldName = fieldName;
            Propriedade = view.Propriedade(fieldName);
            Coluna = Propriedade?.PropertyType == typeof(bool) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
            Coluna.Tag = this;
            // Clicking a header does not sort here, unlike the XtraGrid, where columns sort on a
            // header click by default.
            Coluna.SortMode = DataGridViewColumnSortMode.NotSortable;
            Coluna.ValueType = Propriedade?.PropertyType;
            OptionsColumn = new OptionsColumn(this);
            AppearanceCell = new AppearanceObject(this);
            AppearanceHeader = new AppearanceObject(this);
        }

        internal DataGridViewColumn Coluna { get; }
        internal PropertyDescriptor Propriedade { get; }

        public string FieldName { get; }

        public string Caption { get { return caption ?? Propriedade?.DisplayName ?? FieldName; } set { caption = value; Aplica(); } }

        public bool Visible { get { return visible; } set { visible = value; Aplica(); } }

        // Só de leitura quando a propriedade o é ([ReadOnly(true)] ou sem set público).
        public bool ReadOnly => Propriedade?.IsReadOnly != false;

        public OptionsColumn OptionsColumn { get; }
        public AppearanceObject AppearanceCell { get; }
        public AppearanceObject AppearanceHeader { get; }

        public void Group()
        {
            // Here the view groups by one column only, and Group replaces any previous grouping
            // column, whereas the XtraGrid can group by several columns.
            view.Agrupa(this);
        }

        // Passa o estado da coluna para a coluna da DataGridView; a coluna agrupada não aparece, como no DevExpress.
        internal void Aplica()
        {
            Coluna.HeaderText = Caption;
            Coluna.Visible = visible && view.ColunaGrupo != this;
            Coluna.ReadOnly = !OptionsColumn.AllowEdit || ReadOnly;
            Coluna.DefaultCellStyle.Font = AppearanceCell.FontUsada;
            Coluna.HeaderCell.Style.Font = AppearanceHeader.FontUsada;
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly GridView view;
        private readonly List<GridColumn> colunas = new List<GridColumn>();

        internal GridColumnCollection(GridView view)
        {
            this.view = view;
        }

        public int Count => colunas.Count;

        public GridColumn ColumnByFieldName(string fieldName)
        {
            return colunas.FirstOrDefault(c => c.FieldName == fieldName);
        }

        public GridColumn AddField(string fieldName)
        {
            var coluna = new GridColumn(view, fieldName);
            colunas.Add(coluna);
            view.Grelha.Columns.Add(coluna.Coluna);
            coluna.Aplica();
            return coluna;
        }

        public void Clear()
        {
            colunas.Clear();
            view.Grelha.Columns.Clear();
            view.Agrupa(null);
        }

        public IEnumerator<GridColumn> GetEnumerator() => colunas.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

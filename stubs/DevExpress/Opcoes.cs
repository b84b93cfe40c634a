// Substitui as classes de opções, aparência e posição do rato da grelha DevExpress
// (GridOptionsBehavior, GridOptionsSelection, OptionsColumn, AppearanceObject, AppearanceOptions, GridHitInfo).
// Os formulários importam DevExpress.Utils.Drawing, DevExpress.XtraEditors, DevExpress.XtraEditors.Repository
// e DevExpress.XtraEditors.Controls sem usar nada delas; um assembly só leva um namespace que tenha um tipo,
// por isso estas classes, que o XtraGrid só alcança através de membros, ficam nesses namespaces.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors
{
    public class GridOptionsBehavior
    {
        public bool ReadOnly { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
        // A grelha nunca acrescenta nem apaga linhas (o XtraGrid pede False).
        public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowDeleteRows { get; set; } = DefaultBoolean.Default;
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        // A seleção é sempre de linhas inteiras.
        public GridMultiSelectMode MultiSelectMode { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class OptionsColumn
    {
        private readonly GridColumn coluna;
        private bool allowEdit = true;

        internal OptionsColumn(GridColumn coluna)
        {
            this.coluna = coluna;
        }

        public bool AllowEdit { get { return allowEdit; } set { allowEdit = value; coluna.Aplica(); } }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class GridHitInfo
    {
        internal GridHitInfo(GridView view, bool inRowCell, int rowHandle, GridColumn column)
        {
            View = view;
            InRowCell = inRowCell;
            RowHandle = rowHandle;
            Column = column;
        }

        public GridView View { get; }
        public bool InRowCell { get; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
    }
}

namespace DevExpress.Utils.Drawing
{
    // Sem Font atribuída devolve a letra da grelha; com Options.UseFont a letra passa para as células ou o cabeçalho da coluna.
    public class AppearanceObject
    {
        private readonly GridColumn coluna;
        private Font font;

        internal AppearanceObject(GridColumn coluna)
        {
            this.coluna = coluna;
            Options = new AppearanceOptions(coluna);
        }

        public Font Font { get { return font ?? coluna.Coluna.DataGridView.Font; } set { font = value; coluna.Aplica(); } }

        public AppearanceOptions Options { get; }

        internal Font FontUsada => Options.UseFont ? font : null;
    }

    public class AppearanceOptions
    {
        private readonly GridColumn coluna;
        private bool useFont;

        internal AppearanceOptions(GridColumn coluna)
        {
            this.coluna = coluna;
        }

        public bool UseFont { get { return useFont; } set { useFont = value; coluna.Aplica(); } }
    }
}

/*
 * Provides a grid control that fills its host, builds its columns from whatever object is assigned
 * as its data source, and groups rows by an "Empresa" column when one exists. Hovering a cell
 * whose value is non-blank text shows that text as a tooltip, and double-clicking a non-blank
 * "Notas" cell opens it in a dialog. A context menu built in InitializeComponent sets, clears or
 * inverts the Selected flag of the bound ISelectable items behind the selected rows, expanding
 * group rows into their data rows, or exports the grid to Excel. Callers assign DataSource and can
 * then hide, add or highlight columns by field name or append their own menu items.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    class XtraGrid : UserControl
    {
        private readonly DevExpress.XtraGrid.GridControl gridControl1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem todosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nenhumToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inverterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportarExcelToolStripMenuItem;
        private readonly DevExpress.XtraGrid.Views.Grid.GridView gridView1;

        public XtraGrid()
        {
            // InitializeComponent must run first because it creates contextMenuStrip1 and
            // components, which later lines attach to the grid and use as the tooltip controller's
            // container.
            InitializeComponent();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();

            ((System.ComponentModel.ISupportInitialize)this.gridControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.gridView1).BeginInit();
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(664, 295);
            this.gridControl1.TabIndex = 16;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridView1 });
            this.gridControl1.Dock = DockStyle.Fill;

            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.ReadOnly = false;
            
            this.Controls.Add(this.gridControl1);

            ((System.ComponentModel.ISupportInitialize)this.gridControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.gridView1).EndInit();
            this.gridView1.GroupPanelText = "Arraste para aqui o cabeçalho da coluna para agrupar por ela";
            this.gridView1.DoubleClick += GridView1_DoubleClick;
            this.gridView1.OptionsBehavior.AutoPopulateColumns = true;
            this.gridView1.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView1.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            // Row multi-selection lets group rows be selected as well, and GetSelectables expands
            // those into their data rows.
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
            this.gridControl1.ContextMenuStrip = contextMenuStrip1;
            this.gridControl1.ToolTipController = new DevExpress.Utils.ToolTipController(components);
            // The delay is in milliseconds, so a tooltip stays up for 20 seconds, long enough to
            // read a long note.
            this.gridControl1.ToolTipController.AutoPopDelay = 20000;
            this.gridControl1.ToolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;
        }

        private void GridView1_DoubleClick(object sender, EventArgs e)
        {
            // MousePosition is in screen coordinates, so it is converted to the grid's client
            // space before CalcHitInfo can find the cell under the pointer.
            var pg = this.gridControl1.PointToClient(MousePosition);
            var hi = this.gridView1.CalcHitInfo(pg);
            // Headers, group rows, other columns and blank or non-string notes fall through
            // without opening the dialog.
            if (hi.InRowCell && hi.Column.FieldName == "Notas" && !string.IsNullOrWhiteSpace(hi.View.GetRowCellValue(hi.RowHandle, hi.Column) as string))
            {
                FormMostraNotas.MostraNotas(this, MessageBoxIcon.Asterisk, "Notas", (string)hi.View.GetRowCellValue(hi.RowHandle, hi.Column));
            }
        }

        private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Only cell tooltips are handled; a non-string cell value becomes null through the as
            // cast and leaves the default tooltip text unchanged.
            if (e.Info != null && e.Info.Object is GridToolTipInfo toolTip && toolTip.Object is CellToolTipInfo info)
            {
                var note = this.gridView1.GetRowCellValue(info.RowHandle, info.Column) as string;
                if (!string.IsNullOrWhiteSpace(note))
                {
                    e.Info.Text = note;
                };
            }
        }
        
        /// <summary>
        /// Assigning the source lets AutoPopulateColumns build the columns. The follow-up runs only
        /// when columns exist, so a source that produces none skips grouping. Cells are editable
        /// only in columns that are not read-only, and groups are expanded so that grouped data
        /// rows stay visible.
        /// </summary>
        public object DataSource { set {
                gridControl1.DataSource = value;
                if (gridView1.Columns.Count > 0)
                {
                    gridView1.Columns.ColumnByFieldName("Empresa")?.Group();
                    gridView1.Columns.ToList().ForEach(c => c.OptionsColumn.AllowEdit = !c.ReadOnly);
                    gridView1.ExpandAllGroups();
                }
            } }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.todosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nenhumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inverterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportarExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();

            // 
            // todosToolStripMenuItem
            // 
            this.todosToolStripMenuItem.Name = "todosToolStripMenuItem";
            this.todosToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.todosToolStripMenuItem.Text = "Selecionar Todos";
            // 
            // nenhumToolStripMenuItem
            // 
            this.nenhumToolStripMenuItem.Name = "nenhumToolStripMenuItem";
            this.nenhumToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.nenhumToolStripMenuItem.Text = "Remover Seleção";
            // 
            // inverterToolStripMenuItem
            // 
            this.inverterToolStripMenuItem.Name = "inverterToolStripMenuItem";
            this.inverterToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.inverterToolStripMenuItem.Text = "Inverter Seleção";
            // 
            // exportarExcelToolStripMenuItem
            // 
            this.exportarExcelToolStripMenuItem.Name = "exportarExcelToolStripMenuItem";
            this.exportarExcelToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.exportarExcelToolStripMenuItem.Text = "Exportar Excel";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.todosToolStripMenuItem,
            this.nenhumToolStripMenuItem,
            this.inverterToolStripMenuItem,
            this.exportarExcelToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(181, 92);
            this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            // 
            // XtraGrid
            // 
            this.Name = "XtraGrid";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items are matched by reference. Items added through AddCustomContextMenuItem match
            // none of these branches, so only their own click handler runs.
            if (e.ClickedItem == this.todosToolStripMenuItem)
            {
                this.GetSelectables().ForEach(s => s.Selected = true);
            } else
            if (e.ClickedItem == this.nenhumToolStripMenuItem)
            {
                this.GetSelectables().ForEach(s => s.Selected = false);
            }
            else
            if (e.ClickedItem == this.inverterToolStripMenuItem)
            {
                this.GetSelectables().ForEach(s => s.Selected = !s.Selected);
            }
            else
            if (e.ClickedItem == this.exportarExcelToolStripMenuItem)
            {
                ExportExcel();
            }
        }

        private List<ISelectable> GetSelectables()
        {
            var res = new List<ISelectable>();

            var rows = this.gridView1.GetSelectedRows();
            foreach (var row in rows)
            {
                res.AddRange(this.GetRows(row));
            }

            // Distinct matters for inversion: if a group row and one of its children are both
            // selected, the collected list is, for example, [A, B, A]. Toggling A twice would
            // leave it unchanged, while [A, B] flips each item exactly once.
            return res.Distinct().ToList();
        }

        /// <summary>
        /// Recurses through nested groups down to data rows; data rows whose bound object is not
        /// ISelectable add nothing.
        /// </summary>
        private List<ISelectable> GetRows(int rowHandle)
        {
            var res = new List<ISelectable>();

            if (gridView1.IsGroupRow(rowHandle))
            {
                var childs = this.gridView1.GetChildRowCount(rowHandle);
                for (int i = 0; i < childs; i++)
                {
                    res.AddRange(this.GetRows(this.gridView1.GetChildRowHandle(rowHandle, i)));
                }
            }
            else
            {
                if (this.gridView1.GetRow(rowHandle) is ISelectable select)
                {
                    res.Add(select);
                }
            }

            return res;
        }

        public void ResetGrid()
        {
            // Columns are cleared first, so the DataSource setter sees zero columns and skips
            // grouping; the next assignment rebuilds the columns from the new source.
            this.gridView1.Columns.Clear();
            this.DataSource = null;
        }

        /// <summary>
        /// Field names with no matching column are ignored.
        /// </summary>
        public void HideColumnsByFieldName(params string[] fieldNames)
        {
            foreach (var fieldName in fieldNames)
            {
                var column = this.gridView1.Columns.ColumnByFieldName(fieldName);
                if (column != null)
                {
                    column.Visible = false;
                }
            }
        }

        public void HighLightColumn(string fieldName)
        {
            var column = this.gridView1.Columns.ColumnByFieldName(fieldName);

            // New bold fonts are derived from the current ones, keeping family and size, and
            // UseFont makes the column's appearance override the view's default.
            column.AppearanceCell.Font = new System.Drawing.Font(column.AppearanceCell.Font, System.Drawing.FontStyle.Bold);
            column.AppearanceCell.Options.UseFont = true;
            column.AppearanceHeader.Font = new System.Drawing.Font(column.AppearanceHeader.Font, System.Drawing.FontStyle.Bold);
            column.AppearanceHeader.Options.UseFont = true;
        }

        public void AddColumnsByFieldName(string fieldName, string caption)
        {
            // The column is added only when the field is absent, so repeated calls create no
            // duplicates and leave an existing column's caption as it is.
            if (this.gridView1.Columns.ColumnByFieldName(fieldName) == null)
            {
                var column = this.gridView1.Columns.AddField(fieldName);
                column.Visible = true;
                column.Caption = caption;
            }
        }

        public void ExportExcel()
        {
            using (SaveFileDialog saveFile = new SaveFileDialog())
            {
                saveFile.Title = "Indique o nome do ficheiro";
                saveFile.Filter = "Ficheiros Excel|*.xlsx|Ficheiros Excel|*.xls";
                saveFile.FilterIndex = 0;

                if (saveFile.ShowDialog(this) == DialogResult.OK)
                {
                    // FilterIndex is 1-based, so 2 means the second filter entry (*.xls); any
                    // other choice exports .xlsx.
                    if (saveFile.FilterIndex == 2)
                        this.gridControl1.ExportToXls(saveFile.FileName);
                    else
                        this.gridControl1.ExportToXlsx(saveFile.FileName);
                }
            }
        }

        /// <summary>
        /// The new item is appended after the four built-in entries, and the given handler alone
        /// reacts to its click.
        /// </summary>
        public void AddCustomContextMenuItem(string caption, EventHandler clickHandler)
        {
            this.contextMenuStrip1.Items.Add(caption, null, clickHandler);

        }
    }
}

// Substitui DevExpress.XtraGrid (DevExpress XtraGrid): GridControl, a sua ViewCollection e GridToolTipInfo.
// O GridControl é um controlo com uma DataGridView a toda a área; a vista principal (GridView) decide o que ela mostra.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        internal readonly DataGridView Grelha = new GrelhaDados
        {
            Dock = DockStyle.Fill,
            VirtualMode = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            ShowCellToolTips = false,
        };

        public GridControl()
        {
            Controls.Add(Grelha);
        }

        public BaseView MainView { get; set; }

        public ViewCollection ViewCollection { get; } = new ViewCollection();

        public ToolTipController ToolTipController { get; set; }

        public object DataSource { set { ((GridView)MainView).Liga(value); } }

        // O menu aparece sobre as linhas, que estão na DataGridView.
        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            Grelha.ContextMenuStrip = ContextMenuStrip;
            base.OnContextMenuStripChanged(e);
        }

        public void ExportToXls(string filePath)
        {
            ((GridView)MainView).Exporta(new HSSFWorkbook(), filePath);
        }

        public void ExportToXlsx(string filePath)
        {
            ((GridView)MainView).Exporta(new XSSFWorkbook(), filePath);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    // DataGridView em que o botão direito não muda a seleção: o menu de contexto age sobre as linhas realçadas.
    internal class GrelhaDados : DataGridView
    {
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                base.OnMouseDown(e);
        }
    }

    public class ViewCollection : List<BaseView>
    {
    }

    public class GridToolTipInfo
    {
        public GridToolTipInfo(object obj)
        {
            Object = obj;
        }

        public object Object { get; }
    }
}

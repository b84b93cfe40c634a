// Substitui os membros de DevExpress.Utils (DevExpress Utils) que o XtraGrid usa:
// DefaultBoolean, ToolTipController e os argumentos do seu evento GetActiveObjectInfo.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>
    /// Only Info is carried here, unlike DevExpress, whose arguments also give the hovered control
    /// and the mouse position.
    /// </summary>
    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        internal ToolTipControllerGetActiveObjectInfoEventArgs(ToolTipControlInfo info)
        {
            Info = info;
        }

        public ToolTipControlInfo Info { get; set; }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }

        public object Object { get; }
        public string Text { get; set; }
    }

    // Dica mostrada sobre uma célula: pergunta o texto a quem trata GetActiveObjectInfo e mostra-o durante AutoPopDelay ms.
    public class ToolTipController : Component
    {
        private readonly ToolTip dica = new ToolTip();

        /// <summary>
        /// DevExpress also offers a parameterless constructor; this stub has none.
        /// </summary>
        public ToolTipController(IContainer container)
        {
            container.Add(this);
        }

        public int AutoPopDelay { get; set; } = 5000;

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        internal void Mostra(Control controlo, ToolTipControlInfo info)
        {
            var e = new ToolTipControllerGetActiveObjectInfoEventArgs(info);
            GetActiveObjectInfo?.Invoke(this, e);
            if (!string.IsNullOrEmpty(e.Info?.Text))
            {
                var ponto = controlo.PointToClient(Control.MousePosition);
                dica.Show(e.Info.Text, controlo, new Point(ponto.X, ponto.Y + 20), AutoPopDelay);
            }
        }

        internal void Esconde(Control controlo)
        {
            dica.Hide(controlo);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                dica.Dispose();
            base.Dispose(disposing);
        }
    }
}

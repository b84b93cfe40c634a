/*
 * Modal, read-only text dialog built entirely in code: MostraNotas creates it, shows it over the
 * owner and disposes it on close. The text box grows with the window. The single OK button is both
 * accept and cancel, so Enter, Escape and the button all close the dialog with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    // Mostra textos longos (avisos, notas) numa caixa com deslocamento, com o ícone indicado.
    public class FormMostraNotas : Form
    {
        private PictureBox picIcone;
        private TextBox txtNotas;
        private Button btnOK;

        private FormMostraNotas(MessageBoxIcon icon, string caption, string text)
        {
            // DaIcone returns null for icons it does not map, leaving the picture empty.
            picIcone = new PictureBox { Location = new Point(12, 12), Size = new Size(32, 32), Image = DaIcone(icon)?.ToBitmap() };
            txtNotas = new TextBox
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(56, 12),
                Size = new Size(456, 260),
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                WordWrap = true,
                Text = text
            };
            btnOK = new Button
            {
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                DialogResult = DialogResult.OK,
                Location = new Point(437, 284),
                Size = new Size(75, 23),
                Text = "OK"
            };

            ClientSize = new Size(524, 319);
            Controls.AddRange(new Control[] { picIcone, txtNotas, btnOK });
            ActiveControl = btnOK;
            AcceptButton = btnOK;
            CancelButton = btnOK;
            // Set after the controls are added; they take this font unless they set their own.
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = caption;
        }

        public static void MostraNotas(IWin32Window owner, MessageBoxIcon icon, string caption, string text)
        {
            using (var f = new FormMostraNotas(icon, caption, text))
                f.ShowDialog(owner);
        }

        private static Icon DaIcone(MessageBoxIcon icon)
        {
            // Warning, Error and Information are aliases of Exclamation, Hand and Asterisk in
            // MessageBoxIcon, so they take these cases; None falls through to null.
            switch (icon)
            {
                case MessageBoxIcon.Hand: return SystemIcons.Hand;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                case MessageBoxIcon.Exclamation: return SystemIcons.Exclamation;
                case MessageBoxIcon.Asterisk: return SystemIcons.Asterisk;
                default: return null;
            }
        }
    }
}

/*
 * OnShown calls the caller's delegate with Progresso as the progress handler and the form's single
 * CancelEventArgs, which the Cancel button sets and the job reads. Setting DialogResult in OnShown
 * is what closes the form when it was opened with ShowDialog, so the caller reads the outcome from
 * DialogResult and ex.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    // Executa um trabalho do motor mostrando o progresso; fecha com OK quando termina,
    // senão ex fica com a exceção (OperationCanceledException quando o utilizador cancela).
    public class ProgressForm : Form
    {
        public Exception ex = null;

        private readonly Action<ProgressChangedEventHandler, CancelEventArgs> _trabalho;
        private readonly CancelEventArgs _cancelArgs = new CancelEventArgs();
        private ProgressBar progressBar1;
        private Label lblEstado;
        private Button btnCancelar;

        public ProgressForm(Action<ProgressChangedEventHandler, CancelEventArgs> trabalho)
        {
            _trabalho = trabalho;

            progressBar1 = new ProgressBar { Location = new Point(12, 12), Size = new Size(360, 20), Minimum = 0, Maximum = 100 };
            lblEstado = new Label { Location = new Point(12, 40), Size = new Size(360, 16), AutoEllipsis = true };
            btnCancelar = new Button { Location = new Point(297, 64), Size = new Size(75, 23), Text = "Cancelar" };
            btnCancelar.Click += btnCancelar_Click;

            Controls.AddRange(new Control[] { progressBar1, lblEstado, btnCancelar });
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            ClientSize = new Size(384, 99);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // There is no close box, so the dialog ends only when the job returns or throws.
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "A processar...";
        }

        // O trabalho corre no thread da interface (mexe em controlos e abre diálogos);
        // o progresso processa as mensagens pendentes para o botão Cancelar responder.
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            try
            {
                _trabalho(Progresso, _cancelArgs);

                // A job that sees the flag may simply return, and this turns that return into the
                // same outcome as a job that throws on cancellation.
                if (_cancelArgs.Cancel)
                    throw new OperationCanceledException();

                DialogResult = DialogResult.OK;
            }
            catch (Exception erro)
            {
                ex = erro;
                DialogResult = DialogResult.Cancel;
            }
        }

        private void Progresso(object sender, ProgressChangedEventArgs e)
        {
            // ProgressBar.Value throws outside Minimum to Maximum, so the value is clamped: 130
            // becomes 100 and -5 becomes 0.
            progressBar1.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            lblEstado.Text = e.UserState?.ToString();
            Application.DoEvents();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            _cancelArgs.Cancel = true;
            // Cancelling only sets the flag, and the job stops when it next checks it; disabling
            // the button makes further clicks do nothing.
            btnCancelar.Enabled = false;
        }
    }
}

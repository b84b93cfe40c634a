/*
 * Starts the wizard on a new Context. Exceptions that reach the UI message loop are caught instead
 * of ending the process: cancellations are ignored and any other exception shows its message in an
 * error box.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Threading;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //os formulários indicam os erros do utilizador lançando uma exceção com a mensagem
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += Application_ThreadException;

            Application.Run(new Wizard(new Context()));
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            //o utilizador desistiu da operação
            if (e.Exception is OperationCanceledException) {
                return;
            }

            // Only the message is shown, and because of CatchException the message loop keeps
            // running, so the wizard stays open.
            MessageBox.Show(e.Exception.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

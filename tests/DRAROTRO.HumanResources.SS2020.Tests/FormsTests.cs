/*
 * Drives the Windows Forms layer on top of EngineV10 and the ERP data. It checks that ProgressForm
 * runs a job modally and reports errors or cancellation, and that CheckedComboBox keeps checked
 * items and text in step. It also checks that each operation form opens and that changing an
 * option discards loaded rows. Private handlers and fields are reached by reflection, so
 * exceptions from invoked handlers arrive wrapped in TargetInvocationException. Where a form opens
 * note windows, a timer closes them so the test does not wait on a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRAROTRO.HumanResources.SS2020.CheckComboBox;
using DRAROTRO.HumanResources.SS2020.Entities;
using Xunit;

namespace DRAROTRO.HumanResources.SS2020.Tests
{
    // ProgressForm, CheckedComboBox e os formulários das operações a abrir sobre o EngineV10 e o stand-in do ERP (corre em xvfb-run).
    public class FormsTests
    {
        /// <summary>
        /// Shows a visible owner first so the progress form opens as its modal child; ShowDialog
        /// returns when the form closes, and f.ex is read before disposal and handed back.
        /// </summary>
        static DialogResult Executa(Action<ProgressChangedEventHandler, CancelEventArgs> trabalho, out Exception ex)
        {
            using (var owner = new Form())
            using (var f = new ProgressForm(trabalho))
            {
                owner.Show();
                var resultado = f.ShowDialog(owner);
                ex = f.ex;
                return resultado;
            }
        }

        [Fact]
        public void ProgressForm_corre_o_trabalho_no_thread_da_interface_e_fecha_com_OK()
        {
            // The job asserts it runs on the test thread, which is why it can add an item to a
            // control it did not create.
            var thread = Thread.CurrentThread.ManagedThreadId;
            var combo = new CheckedComboBox();
            var resultado = Executa((p, a) => {
                Assert.Equal(thread, Thread.CurrentThread.ManagedThreadId);
                combo.Items.Add(new ParCodigoDescricao { Codigo = "LO" });
                // percentagens fora de 0..100 (divisões inteiras, recomeço por empresa) e estado nulo
                p(this, new ProgressChangedEventArgs(-10, null));
                p(this, new ProgressChangedEventArgs(150, new Company { Codigo = "E1" }));
            }, out var ex);

            // Neither out-of-range percentages nor a null state may fail the job: the form still
            // closes with OK and no error, and the item added inside the job stays.
            Assert.Equal(DialogResult.OK, resultado);
            Assert.Null(ex);
            Assert.Equal(1, combo.Items.Count);
        }

        [Fact]
        public void ProgressForm_sem_OK_deixa_em_ex_o_erro_do_trabalho_ou_o_cancelamento()
        {
            var erro = new InvalidOperationException("falhou");
            // An exception thrown by the job must not escape ShowDialog; the same instance must
            // come back in ex.
            Assert.NotEqual(DialogResult.OK, Executa((p, a) => throw erro, out var ex));
            Assert.Same(erro, ex);

            // Cancelar a meio: o motor sai do ciclo sem lançar (como GetAusencias) e o resultado não pode ser OK.
            Assert.NotEqual(DialogResult.OK, Executa((p, a) => {
                p(this, new ProgressChangedEventArgs(10, "E1"));
                // Clicks the form's single button, and the job must then find a.Cancel set after
                // its next progress report.
                Application.OpenForms.OfType<ProgressForm>().Single().Controls.OfType<Button>().Single().PerformClick();
                p(this, new ProgressChangedEventArgs(20, "E2"));
                Assert.True(a.Cancel);
            }, out ex));
            // Although the job returned normally, the form must report the cancellation as
            // OperationCanceledException.
            Assert.IsType<OperationCanceledException>(ex);
        }

        [Fact]
        public void CheckedComboBox_CheckedItems_e_texto_seguem_SetItemChecked()
        {
            using (var combo = new CheckedComboBox { CheckOnClick = true, ValueSeparator = ", " })
            {
                foreach (var c in new[] { "A", "B", "C" })
                    combo.Items.Add(new ParCodigoDescricao { Codigo = c, Descricao = "Aus. " + c });

                // Items are checked out of order and one is added after others are checked;
                // CheckedItems must come back in list order, A then D, with C unchecked again.
                combo.SetItemChecked(2, true);
                combo.SetItemChecked(0, true);
                combo.Items.Add(new ParCodigoDescricao { Codigo = "D", Descricao = "Aus. D" });
                combo.SetItemChecked(3, true);
                combo.SetItemChecked(2, false);

                Assert.Equal(new[] { "A", "D" }, combo.CheckedItems.OfType<ParCodigoDescricao>().Select(k => k.Codigo));
                // The text joins each checked item as code, dash and description, separated by
                // ValueSeparator.
                Assert.Equal("A - Aus. A, D - Aus. D", combo.Text);
            }
        }

        [Theory]
        [InlineData(typeof(ExecuteProc))]
        [InlineData(typeof(ExecuteLayoff))]
        [InlineData(typeof(ExecuteApoioRetoma))]
        [InlineData(typeof(ExecuteProcAF2021))]
        [InlineData(typeof(ExecuteSS))]
        [InlineData(typeof(ExecuteIncExtra))]
        [InlineData(typeof(ExecuteGerarDR))]
        [InlineData(typeof(ExecuteAcertosAus))]
        public void Formulario_da_operacao_abre(Type tipo)
        {
            var context = ErpStandIn.Entra();
            // ExecuteSS also needs the line origin, so it gets LayOffParcial as a second
            // constructor argument.
            var args = tipo == typeof(ExecuteSS) ? new object[] { context, OrigemLinha.LayOffParcial } : new object[] { context };
            using (var f = (Form)Activator.CreateInstance(tipo, args))
            {
                f.Show();
                // DoEvents processes pending window messages so the form finishes showing before
                // visibility is checked.
                Application.DoEvents();
                Assert.True(f.Visible);
                f.Close();
            }
        }

        // Mudar uma opção do cálculo depois de carregar esquece as linhas já calculadas: o botão de atualizar não aplica as da opção anterior.
        [Theory]
        [InlineData(typeof(ExecuteProc), "chkPropIRTComp")]
        [InlineData(typeof(ExecuteLayoff), "chkLayOffCodTrab")]
        [InlineData(typeof(ExecuteApoioRetoma), "chkParciaisProp30")]
        [InlineData(typeof(ExecuteAcertosAus), "cmbCenario")]
        [InlineData(typeof(ExecuteIsentaSS), "cmbIsencao")]
        public void Mudar_a_opcao_depois_de_carregar_esquece_as_linhas(Type tipo, string opcao)
        {
            using (var f = (Form)Activator.CreateInstance(tipo, ErpStandIn.Entra()))
            {
                // Each of these forms keeps its loaded rows in a private generic field named
                // dados; the test puts an empty list of the same element type there so the form
                // has rows loaded.
                var dados = tipo.GetField("dados", BindingFlags.NonPublic | BindingFlags.Instance);
                dados.SetValue(f, Activator.CreateInstance(typeof(List<>).MakeGenericType(dados.FieldType.GetGenericArguments())));
                var controlo = f.Controls.Find(opcao, true).Single();
                // A checkbox option is flipped and a combo option moves to index 1; either change
                // must set dados back to null.
                if (controlo is CheckBox chk)
                    chk.Checked = !chk.Checked;
                else
                    ((ComboBox)controlo).SelectedIndex = 1;
                Assert.Null(dados.GetValue(f));
            }
        }

        // A isenção proporcional nos subsídios também precisa das ausências de lay-off: sem elas não chega a consultar.
        [Fact]
        public void ExecuteIsentaSS_nos_subsidios_pede_a_ausencia()
        {
            using (var f = new ExecuteIsentaSS(ErpStandIn.Entra()))
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // Closes any open FormMostraNotas every 100 ms so that a note window opened during
                // the click cannot block the test.
                timer.Tick += (s, e) => Application.OpenForms.OfType<FormMostraNotas>().ToList().ForEach(n => n.Close());
                timer.Start();
                var remuneracoes = (CheckedComboBox)f.Controls.Find("cmbRemuneracoes", true).Single();
                remuneracoes.Items.Add(new ParCodigoDescricao { Codigo = "R01" });
                remuneracoes.SetItemChecked(0, true);
                ((ComboBox)f.Controls.Find("cmbIsencao", true).Single()).SelectedIndex = 2;
                // The handler is invoked by reflection, so its exception is taken from
                // InnerException before the message is compared.
                var ex = Assert.Throws<TargetInvocationException>(() => typeof(ExecuteIsentaSS).GetMethod("btnActualiza_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, EventArgs.Empty }));
                Assert.Equal("Não foi selecionada a ausência.", ex.InnerException.Message);
            }
        }

        // As remunerações processadas vêm de GetData, que usa a ligação SQL: sem servidor, o erro chega a quem abre o formulário.
        [Fact]
        public void ExecuteIsentaSS_abre_e_passa_o_erro_da_ligacao_SQL()
        {
            using (var f = new ExecuteIsentaSS(ErpStandIn.Entra()))
            {
                Assert.ThrowsAny<SqlException>(() => f.Show());
                // Close runs after the failed Show so the form is closed before the using block
                // disposes it.
                f.Close();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAROTRO.HumanResources.SS2020.Entities;
using ErpBS100;
using RhpBE100;
using StdBE100;
using Xunit;

namespace DRAROTRO.HumanResources.SS2020.Tests
{
    // ExecuteReplicaConfig e ExecuteAusencias: os botões dos formulários, pelo seu próprio código, sobre EngineV10 e o stand-in do ERP.
    public class OperacoesLoteTests
    {
        /// <summary>
        /// Each call opens a new ErpBS on the given company, with the login and instance taken from
        /// the context.
        /// </summary>
        private static ErpBS Abre(Context context, string empresa)
        {
            var motor = new ErpBS();
            motor.AbreEmpresaTrabalho(StdBETipos.EnumTipoPlataforma.tpProfissional, empresa, context.UserName, context.Password, null, context.SelectedInstance, true);
            return motor;
        }

        /// <summary>
        /// Searches child controls recursively. Single throws if the name is missing or repeated.
        /// </summary>
        private static T Controlo<T>(Form form, string nome) where T : Control => (T)form.Controls.Find(nome, true).Single();

        // Carrega no botão pelo handler do formulário; os diálogos que abre (sucesso, erros) são fechados e devolvidos os seus textos.
        private static List<string> Clica(Form form, string handler)
        {
            var textos = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Any open form other than the one under test and ProgressForm counts as a
                    // dialog raised by the click.
                    foreach (var dialogo in Application.OpenForms.Cast<Form>().Where(f => f != form && !(f is ProgressForm)).ToList())
                    {
                        // A dialog's text is its title followed by the texts of its direct child
                        // controls, one per line. Tests match against it with Contains.
                        textos.Add(string.Join("\n", new[] { dialogo.Text }.Concat(dialogo.Controls.Cast<Control>().Select(c => c.Text))));
                        dialogo.Close();
                    }
                };
                timer.Start();
                try
                {
                    // The handler is invoked directly with a null sender and empty args.
                    form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                }
                catch (TargetInvocationException ex)
                {
                    // Rethrows the handler's own exception so that Assert.Throws<Exception> sees
                    // it unwrapped. Its original stack trace is lost here.
                    throw ex.InnerException;
                }
            }
            return textos;
        }

        [Fact]
        public void ReplicaAusenciaSoParaAsEmpresasQueNaoATem()
        {
            var context = ErpStandIn.Entra();
            // EMPRESA3 (sem RH, mas acessível ao admin) faz de segunda empresa destino.
            context.SelectedCompanies.Add(new Company { Codigo = "EMPRESA3" });
            var origem = Abre(context, "EMPRESA1");
            origem.RecursosHumanos.AusenciasProlongadas.Actualiza(new RhpBEAusenciaProlongada { Ausencia = "REPL", Falta = "F50" });
            origem.RecursosHumanos.AusenciasProFaltas.Actualiza(new RhpBEAusenciaProFalta { Ausencia = "REPL", Falta = "F50" });
            // EMPRESA2 already has REPL with a different falta. The final assertions check that
            // replication leaves it untouched.
            Abre(context, "EMPRESA2").RecursosHumanos.AusenciasProlongadas.Actualiza(new RhpBEAusenciaProlongada { Ausencia = "REPL", Falta = "F99" });

            using (var form = new ExecuteReplicaConfig(context))
            {
                // Clicked before any origin company is chosen: the handler refuses with this
                // message and nothing is replicated.
                Assert.Equal("Selecione a empresa origem.", Assert.Throws<Exception>(() => Clica(form, "btnReplicar_Click")).Message);

                Controlo<ComboBox>(form, "cmbTipo").SelectedIndex = 2;
                Controlo<ComboBox>(form, "cmbEmpresaOrigem").SelectedItem = context.SelectedCompanies.First(c => c.Codigo == "EMPRESA1");
                // a lista de códigos vem de uma consulta SQL, que aqui não devolve registos: o código é o que ela daria
                Controlo<ComboBox>(form, "cmbCodigo").DataSource = new List<ParCodigoDescricao> { new ParCodigoDescricao { Codigo = "REPL" } };
                var destinos = Controlo<CheckedListBox>(form, "lstEmpresasDestino");
                for (int i = 0; i < destinos.Items.Count; i++)
                    destinos.SetItemChecked(i, true);

                Clica(form, "btnReplicar_Click");
            }

            // EMPRESA2 keeps F99: an absence that already exists in a destination is not
            // overwritten.
            Assert.Equal("F99", Abre(context, "EMPRESA2").RecursosHumanos.AusenciasProlongadas.Edita("REPL").Falta);
            var copia = Abre(context, "EMPRESA3").RecursosHumanos;
            Assert.Equal("F50", copia.AusenciasProlongadas.Edita("REPL").Falta);
            // The absence's falta link is copied along with the absence itself.
            Assert.Equal("F50", copia.AusenciasProFaltas.ListaFaltasAusencia("REPL").Single().Falta);
        }

        [Fact]
        public void MarcaAusenciaDoFuncionarioSelecionadoERelataOsQueFalham()
        {
            var context = ErpStandIn.Entra();
            // um tipo de férias: o motor não procura férias marcadas no período, que viriam de SQL
            Abre(context, "EMPRESA1").RecursosHumanos.AusenciasProlongadas.Actualiza(new RhpBEAusenciaProlongada { Ausencia = "LOTE", TipoAusencia = RhpBETipos.EnuTipoAusenciaProlongada.eGozoFerias });

            using (var form = new ExecuteAusencias(context))
            {
                // os tipos e os funcionários vêm de SQL, que aqui não responde: ficam os que as consultas dariam
                Controlo<ComboBox>(form, "cmbTipoAusencia").DataSource = new List<TipoAusencia> { new TipoAusencia { Codigo = "LOTE", AssociatedCompanies = context.SelectedCompanies } };
                // The type is linked to every selected company.
                Controlo<DateTimePicker>(form, "dtInicio").Value = new DateTime(2021, 3, 8);
                // dtFim is earlier than dtInicio, so the click is rejected before anything is
                // written.
                Controlo<DateTimePicker>(form, "dtFim").Value = new DateTime(2021, 3, 1);
                Assert.Equal("A data fim não pode ser anterior à data início.", Assert.Throws<Exception>(() => Clica(form, "btnCriarAusencias_Click")).Message);

                Controlo<DateTimePicker>(form, "dtFim").Value = new DateTime(2021, 3, 19);
                Controlo<ComboBox>(form, "cmbEstado").SelectedIndex = 2;
                Controlo<DateTimePicker>(form, "dtDataEstado").Value = new DateTime(2021, 3, 20);
                // as opções proporcionais ficam marcadas, mas sem Lay-off não seguem com a ausência
                Controlo<CheckBox>(form, "chkLayoff").Checked = true;
                Controlo<CheckBox>(form, "chkLayoffTurnoProporcional").Checked = true;
                Controlo<CheckBox>(form, "chkLayoffAlimentacaoProporcional").Checked = true;
                // Lay-off is unchecked after the proportional options were checked. The final
                // assertions check that neither flag reached the saved absence.
                Controlo<CheckBox>(form, "chkLayoff").Checked = false;
                // mudar o tipo ou as datas limpa a lista: fica por último
                typeof(ExecuteAusencias).GetField("dados", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new BindingList<Employee>
                {
                    new Employee { Empresa = "EMPRESA1", Funcionario = "F001" },
                    new Employee { Empresa = "EMPRESA1", Funcionario = "F002", Selected = false }
                });
                // F002 has Selected = false, so only F001 is created, and no dialog from this
                // first run mentions F001.
                Assert.DoesNotContain(Clica(form, "btnCriarAusencias_Click"), t => t.Contains("F001"));
                // outra vez: o motor recusa a ausência que já existe e o formulário mostra o funcionário com a mensagem
                Assert.Contains(Clica(form, "btnCriarAusencias_Click"), t => t.Contains("EMPRESA1 - F001") && t.Contains("Este utilitário não permite a atualização de ausências."));
            }

            // The company is reopened so the assertions read what was actually written.
            var rh = Abre(context, "EMPRESA1").RecursosHumanos;
            var ausencia = rh.AusenciasProFunc.Edita("F001", "LOTE", new DateTime(2021, 3, 8));
            Assert.Equal(new DateTime(2021, 3, 19), ausencia.DataFinal);
            Assert.Equal(TipoEstadoAusencia.Terminada, ausencia.EstadoAusencia);
            Assert.Equal(new DateTime(2021, 3, 20), ausencia.DataTermino);
            Assert.False(ausencia.SubTurnoProporcional || ausencia.SubAlimProporcional);
            // Edita returns null for F002: unselected employees get no absence.
            Assert.Null(rh.AusenciasProFunc.Edita("F002", "LOTE", new DateTime(2021, 3, 8)));
        }
    }
}

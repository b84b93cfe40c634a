/*
 * Exercises EngineV10 end to end against the ERP data folder that ErpStandIn points to. It covers
 * product discovery, login, the company list, public-sector detection, monthly changes, Social
 * Security updates, prolonged absences and remuneration replication. Engines are built the way the
 * product list describes them, through Motor or ErpStandIn.Entra. Checks that need saved data
 * reopen a company with AbreEmpresa and read back what the engine wrote. Some tests reach private
 * members by reflection, so renaming InsereFaltasAusenciaProlongada, the ErpBS field dados or its
 * Tabela method breaks them at run time rather than at compile time.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using DRAROTRO.HumanResources.SS2020.Engines;
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;
using ErpBS100;
using RhpBE100;
using StdBE100;
using Xunit;

namespace DRAROTRO.HumanResources.SS2020.Tests
{
    public class EngineV10Tests
    {
        // O motor como a página Installation o cria: pelo produto Professional que o EngineV10 declara.
        private static EngineBase Motor(string instancia = "DEFAULT")
        {
            // Ativa must run first, because GetProducts returns nothing while PERCURSOSGP100 is
            // unset, as the first test shows.
            ErpStandIn.Ativa();
            // Single fails the test if the data folder yields zero Professional products or more
            // than one, whereas Entra takes the first.
            var produto = ProductHelper.GetProducts().Single(p => p.LinhaProduto == Enums.LinhaProdutos.lpProfissional);
            // Each call builds a new engine of the type the product names, so no login or instance
            // state carries over between tests.
            var motor = (EngineBase)Activator.CreateInstance(produto.Engine);
            motor.Initialize(produto.LinhaProduto, instancia, produto.Versao);
            return motor;
        }

        /// <summary>
        /// Opens a company as admin on the DEFAULT instance through a separate ErpBS. Tests use it
        /// to seed data before calling the engine and to reopen the company afterwards to read what
        /// was saved.
        /// </summary>
        internal static ErpBS AbreEmpresa(string empresa)
        {
            var motor = new ErpBS();
            motor.AbreEmpresaTrabalho(StdBETipos.EnumTipoPlataforma.tpProfissional, empresa, "admin", "admin", null, "DEFAULT", true);
            return motor;
        }

        [Fact]
        public void ProdutosEInstanciasVemDaPastaDoErp()
        {
            // Clearing the variable shows that product discovery depends on PERCURSOSGP100: with
            // it unset, the list is empty.
            Environment.SetEnvironmentVariable("PERCURSOSGP100", null);
            Assert.Empty(ProductHelper.GetProducts());

            ErpStandIn.Ativa();
            var produto = Assert.Single(ProductHelper.GetProducts());
            Assert.Equal("Drarotro Professional 10.10", produto.DescricaoVersao);
            Assert.Equal(typeof(EngineV10), produto.Engine);
            // The instance names come from the same folder, expected in this order.
            Assert.Equal(new[] { "DEFAULT", "PUBLICO" }, ProductHelper.GetInstances(produto.Versao, produto.LinhaProduto));
        }

        [Theory]
        [InlineData("admin", "admin", false, "admin", "admin")]
        [InlineData("ESCRITORIO\\maria", "", true, "maria", "maria")]
        public void ValidateLoginDevolveOUtilizadorDrarotro(string utilizador, string password, bool windows, string login, string pwd)
        {
            // The second case passes a domain-qualified Windows account with an empty password.
            // The expected login and password are those of the ERP user linked to that account,
            // not the Windows credentials.
            var erpUser = Motor().ValidateLogin(utilizador, password, windows);

            Assert.Equal(login, erpUser.Login);
            Assert.Equal(pwd, erpUser.Pwd);
        }

        [Theory]
        [InlineData("admin", "errada", false, "Password inválida.")]
        [InlineData("antigo", "antigo", false, "Utilizador desativado.")]
        [InlineData("ninguem", "admin", false, "Utilizador inexistente.")]
        [InlineData("ESCRITORIO\\outro", "", true, "Não existe utilizador DRAROTRO associado ao utilizador atual.")]
        public void ValidateLoginRecusa(string utilizador, string password, bool windows, string mensagem)
        {
            // Assert.Throws requires exactly System.Exception, so a derived exception type fails
            // these cases just as a different message would.
            Assert.Equal(mensagem, Assert.Throws<Exception>(() => Motor().ValidateLogin(utilizador, password, windows)).Message);
        }

        [Fact]
        public void GetCompaniesDaAsEmpresasDoUtilizadorComRecursosHumanos()
        {
            var context = ErpStandIn.Entra();

            // Exactly two companies are expected, in this order, each formatted as code,
            // description and category joined by bars.
            Assert.Equal(new[] { "EMPRESA1|Têxteis do Ave, Lda.|Comércio", "EMPRESA2|Contabilidade Silva & Filhos, Lda.|Serviços" },
                         context.SelectedCompanies.Select(c => c.Codigo + "|" + c.Descricao + "|" + c.Categoria));
            Assert.False(context.Engine.TemLicencaGabinetes());
        }

        [Theory]
        [InlineData("DEFAULT", false)]
        [InlineData("PUBLICO", true)]
        public void IsPublicSectorPeloTipoDeAmbienteDaInstancia(string instancia, bool publico)
        {
            var motor = Motor(instancia);
            // The login comes before IsPublicSector; the expected result follows only the instance
            // name, DEFAULT or PUBLICO.
            motor.ValidateLogin("admin", "admin", false);

            Assert.Equal(publico, motor.IsPublicSector());
        }

        [Theory]
        [InlineData("R01", true)]
        [InlineData("R02", true)]
        [InlineData("R20", true)]
        [InlineData("R21", true)]
        [InlineData("R22", true)]
        [InlineData("r05", true)]
        [InlineData("R10", false)]
        public void CreateMonthlyChangeRecusaAsRemuneracoesDosParametros(string remuneracao, bool recusa)
        {
            var context = ErpStandIn.Entra();
            var parametros = new CreateMonthlyChangesParameters
            {
                Linha = new Processamento { Empresa = "EMPRESA1", Funcionario = "F001", AnoRef = 2021, PeriodoRef = 2, ValorAtual = 100, NovoValor = 80 },
                Remuneracao = remuneracao
            };
            // The same action runs either inside Assert.Throws or directly, so an accepted code
            // passes only if CreateMonthlyChange completes without throwing.
            Action cria = () => context.Engine.CreateMonthlyChange(context.SelectedCompanies[0], parametros);

            // The lowercase r05 is refused with the same message as the uppercase codes, so the
            // check ignores case; R10 must be accepted.
            if (recusa)
                Assert.Equal("A remuneração é inválida para utilização nas alterações mensais.", Assert.Throws<InvalidOperationException>(cria).Message);
            else
                cria();
        }

        /// <summary>
        /// In the first case nothing is exempt and the new employer contribution is 119 on a
        /// remuneration of 1000, so the expected rate is 11.9, which is 119 as a percentage of
        /// 1000. In the second case the whole 1000 is exempt and the new contribution is 0, so
        /// rate, contribution and remuneration are all expected at zero.
        /// </summary>
        [Theory]
        [InlineData(0, 119, 11.9, 119.0, 1000.0)]
        [InlineData(1000, 0, 0.0, 0.0, 0.0)]
        public void AtualizaSSGravaATaxaDaEntidadePatronalDaNovaContribuicao(double isento, double contrEPNovo, double taxa, double contribuicao, double valorRem)
        {
            var context = ErpStandIn.Entra();
            var registo = new RhpBECadastroSegSocial
            {
                EstadoRegisto = StdBETipos.EnumEstadoRegisto.erInserido, MesMapa = "202103", DataRemuneracao = "202103", Nome = "Rui", Natureza = "P",
                DiasTrabalho = 30, ValorRem = 1000, TaxaEmpresa = 23.75, TaxaFuncionario = 11, ValorContribEmpresa = 237.5
            };
            // The record is saved through its own ErpBS so that it gets a Chave, which the LinhaSS
            // below uses to point at it.
            AbreEmpresa("EMPRESA2").RecursosHumanos.CadastroSegSocial.Actualiza(registo);
            var linha = new LinhaSS { Empresa = "EMPRESA2", Funcionario = "F010", Chave = registo.Chave, DataRem = "202103", Valor = 1000, Dias = 30, ContrEP = 237.5, ContrEPNovo = contrEPNovo, ValorIsEP = isento };

            // Com as opções do ExecuteSS como abre: taxa arredondada à décima, limite de 30 dias, dias na remuneração principal.
            context.Engine.AtualizaSS(new UpdateSSParameters
            {
                Ano = 2021, Mes = 3, linhas = new[] { linha }, Ausencias = new[] { "LAY" }, AtualizaDiasRemuneracaoPrincipal = true, ArredondaTaxa = true, Limite30 = true, origem = OrigemLinha.LayOffTotal
            }, (s, e) => { }, new System.ComponentModel.CancelEventArgs());

            // Reopening the company reads the stored row, so the assertion checks what AtualizaSS
            // actually saved, including 30 days and the Editado flag.
            var gravado = AbreEmpresa("EMPRESA2").RecursosHumanos.CadastroSegSocial.Edita(registo.Chave);
            Assert.Equal((taxa, contribuicao, valorRem, 30f, true), (gravado.TaxaEmpresa, gravado.ValorContribEmpresa, gravado.ValorRem, gravado.DiasTrabalho, gravado.Editado));
        }

        [Fact]
        public void InsereFaltasAusenciaProlongadaDaACadaFaltaOsSeusDias()
        {
            ErpStandIn.Ativa();
            var erp = AbreEmpresa("EMPRESA1");
            var faltas = new RhpBEAusenciaProFaltas { new RhpBEAusenciaProFalta { Falta = "FA", NumeroDias = 5 }, new RhpBEAusenciaProFalta { Falta = "FB", NumeroDias = 30 } };
            var ausencia = new RhpBEAusenciaProFunc { Funcionario = "F020", DataInicial = new DateTime(2021, 3, 1), DataFinal = new DateTime(2021, 3, 31) };
            // The private method is called by reflection with ten arguments in its declared order,
            // so a change to its signature fails only at run time.
            typeof(EngineV10).GetMethod("InsereFaltasAusenciaProlongada", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new EngineV10(), new object[] {
                erp, ausencia, faltas, new RhpBEAusenciaProlongada { TipoAusencia = RhpBETipos.EnuTipoAusenciaProlongada.Doenca }, "", default(DateTime), false, 1m, false, false });

            // Dias úteis de março de 2021: os 5 da primeira falta e os restantes 18 da segunda.
            var dados = typeof(ErpBS).GetField("dados", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(erp);
            // Reads the in-memory CadastroFaltas table behind the ERP object. Its keys begin with
            // the employee and the absence code separated by bars, so counting key prefixes counts
            // the rows each absence received.
            var cadastro = (IDictionary)dados.GetType().GetMethod("Tabela", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dados, new object[] { "CadastroFaltas" });
            // March 2021 has 23 weekdays, so the second absence, which asks for 30 days, is cut to
            // the 18 left after the first takes 5.
            Assert.Equal(new[] { 5, 18 }, new[] { "FA", "FB" }.Select(f => cadastro.Keys.Cast<string>().Count(k => k.StartsWith("F020|" + f + "|"))));
        }

        [Fact]
        public void ReplicaRemuneracaoCopiaARemuneracaoComOsDescontos()
        {
            var context = ErpStandIn.Entra();
            var origem = AbreEmpresa("EMPRESA1");
            string mensagem = null;
            // Seeds R30, with a single discount D30, in the first company; the replication below
            // reads both from there.
            origem.RecursosHumanos.Remuneracoes.Actualiza(new RhpBERemuneracao { Remuneracao = "R30" }, ref mensagem);
            origem.RecursosHumanos.DescontosRem.Actualiza(new RhpBEDescontoRem { Remuneracao = "R30", Desconto = "D30" });

            // Skip(1) makes every selected company except the first a target.
            context.Engine.ReplicaRemuneracao(context.SelectedCompanies[0], context.SelectedCompanies.Skip(1), "R30");
            // A code missing from the source must throw ArgumentOutOfRangeException and must not
            // appear in the target, as checked below.
            Assert.Throws<ArgumentOutOfRangeException>(() => context.Engine.ReplicaRemuneracao(context.SelectedCompanies[0], context.SelectedCompanies.Skip(1), "R31"));

            var destino = AbreEmpresa("EMPRESA2");
            Assert.True(destino.RecursosHumanos.Remuneracoes.Existe("R30"));
            Assert.False(destino.RecursosHumanos.Remuneracoes.Existe("R31"));
            Assert.Equal("D30", Assert.Single(destino.RecursosHumanos.DescontosRem.ListaDescontosRemuneracao("R30")).Desconto);
        }
    }
}

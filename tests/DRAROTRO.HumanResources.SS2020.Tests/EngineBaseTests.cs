/*
 * Tests the engine's calculation and write rules without a database. MotorDeTeste, a subclass of
 * EngineV10, answers each GetData from a lambda the test supplies. It records every UpdateData and
 * UpdateDataEx as "company: SQL" instead of running it. Most tests build rows with Tabela, run one
 * engine operation, and check the returned lines, the warnings or the recorded SQL. Tests that
 * must read back what the engine saved through the ERP objects create the engine with Ligado. They
 * then reopen the company with EngineV10Tests.AbreEmpresa.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAROTRO.HumanResources.SS2020.Engines;
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;
using RhpBE100;
using StdBE100;
using Xunit;

namespace DRAROTRO.HumanResources.SS2020.Tests
{
    // Regras em C# do EngineBase sobre as linhas que as suas consultas devolvem: o GetData responde com tabelas feitas aqui.
    public class EngineBaseTests
    {
        /// <summary>
        /// Reads come from Dados and writes go to Gravados. A test may replace Dados between calls
        /// to change what later queries return, and Gravados keeps growing until a test clears it.
        /// </summary>
        private class MotorDeTeste : EngineV10
        {
            public Func<string, string, DataTable> Dados;
            public readonly List<string> Gravados = new List<string>();
            /// <summary>
            /// Only Ligado sets this. Engines made with new MotorDeTeste() therefore never touch
            /// the ERP in GetData and need no installation.
            /// </summary>
            private bool ligado;

            // Ligado ao stand-in do ERP como a página Installation deixa o motor (admin em DEFAULT); o GetData abre então a empresa, como o do EngineV10.
            public static MotorDeTeste Ligado(Func<string, string, DataTable> dados)
            {
                ErpStandIn.Ativa();
                // Single() makes the test fail if ProductHelper reports no product or more than
                // one.
                var produto = ProductHelper.GetProducts().Single();
                var motor = new MotorDeTeste { Dados = dados, ligado = true };
                motor.Initialize(produto.LinhaProduto, "DEFAULT", produto.Versao);
                motor.ValidateLogin("admin", "admin", false);
                return motor;
            }

            public override DataTable GetData(string company, string query)
            {
                // MotorLE is non-public, so it is reached by reflection with the company code as
                // its only argument. Its result is discarded, and the table still comes from
                // Dados.
                if (ligado)
                    typeof(EngineV10).GetMethod("MotorLE", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { company });
                return Dados(company, query);
            }
            /// <summary>
            /// Both write paths only record. UpdateDataEx then reports 0 to its caller.
            /// </summary>
            public override void UpdateData(Company company, string query) => Gravados.Add(company.Codigo + ": " + query);
            public override int UpdateDataEx(Company company, string query) { Gravados.Add(company.Codigo + ": " + query); return 0; }
            /// <summary>
            /// Gives the tests a public way to call DaRmmg.
            /// </summary>
            public double Rmmg(int ano, int domicilioFiscal) => DaRmmg(ano, domicilioFiscal);
        }

        // Tabela com as colunas indicadas ("A B C") e o tipo de cada uma tirado da primeira linha.
        private static DataTable Tabela(string colunas, params object[][] linhas)
        {
            var t = new DataTable();
            var nomes = colunas.Split(' ');
            for (int i = 0; i < nomes.Length; i++)
                t.Columns.Add(nomes[i], linhas[0][i].GetType());
            foreach (var l in linhas)
                t.Rows.Add(l);
            return t;
        }

        /// <summary>
        /// Shared by several tests with the single company E1; none of them modifies the list.
        /// </summary>
        private static readonly List<Company> Empresas = new List<Company> { new Company { Codigo = "E1" } };
        private static readonly ProgressChangedEventHandler Progresso = (s, e) => { };

        [Fact]
        public void DaRmmgPorAnoERegiao()
        {
            // DaRmmg reads no data, so a plain engine is enough. For 2021 the second argument
            // changes the result: 698.25 for 1, 665 for 3. A year before 2020 throws
            // ArgumentOutOfRangeException.
            var motor = new MotorDeTeste();
            Assert.Equal(635, motor.Rmmg(2020, 0));
            Assert.Equal(698.25, motor.Rmmg(2021, 1));
            Assert.Equal(723, motor.Rmmg(2022, 2));
            Assert.Equal(785, motor.Rmmg(2023, 2));
            Assert.Equal(850, motor.Rmmg(2024, 2));
            Assert.Equal(665, motor.Rmmg(2021, 3));
            Assert.Throws<ArgumentOutOfRangeException>(() => motor.Rmmg(2019, 0));
        }

        /// <summary>
        /// Twenty names whose order must match the positions Movimento fills.
        /// </summary>
        private const string ColunasIsentar = "Funcionario Nome NumProc IdLinha CodMov ValorIliquido ValorSujeitoSegSocial Natureza PercentagemEmpresa Chave AnoReferencia MesFiscalReferencia TipoVenc ValorSegSocialEntPatronal TemDesconto ValorDescontado ValorPago DuracaoTrabLayoff CalculoDiferidoActivo Origem";

        /// <summary>
        /// sujeito fills both ValorIliquido and ValorSujeitoSegSocial, and the employer charge is
        /// sujeito × 0.2375 (500 gives 118.75). ValorDescontado is fixed at 100, and the reference
        /// period is 2021/2 with nature "P".
        /// </summary>
        private static object[] Movimento(string func, double sujeito, bool desconto, double pago, double diasTrab) =>
            new object[] { func, "Nome " + func, 5, (short)1, "R1", sujeito, sujeito, "P", 23.75, 0, (short)2021, (short)2, (short)1, sujeito * 0.2375, desconto, 100.0, pago, diasTrab, false, 1 };

        [Fact]
        public void GetLinhasIsentarProporcionalETotalidade()
        {
            // F1 and F2 both have a discount: F1 paid 600.004 over 10.3 days, F2 paid 100 with 0
            // days. F3 has no discount.
            var motor = new MotorDeTeste
            {
                Dados = (c, q) => Tabela(ColunasIsentar, Movimento("F1", 500, true, 600.004, 10.3), Movimento("F2", 500, true, 100, 0), Movimento("F3", 800, false, 0, 0))
            };
            var parametros = new GetLinhasIsentarParameters
            {
                Companies = Empresas, Ano = 2021, Mes = 3, Remuneracoes = new[] { "R1" }, Ausencias = new[] { "LAY" }, Operacao = TipoOperacaoIsentar.Proporcional
            };

            // Proporcional: só as linhas com desconto; valor pago limitado ao sujeito sem PPA; dias ao meio dia acima.
            var linhas = motor.GetLinhasIsentar(parametros, out var avisos, Progresso, new CancelEventArgs());
            // For F1, the 600.004 paid comes back as 500 and 10.3 days as 10.5. Its nature "P"
            // comes back as "6", and the line is selected. F2 is returned but left unselected.
            Assert.Equal(new[] { "F1", "F2" }, linhas.Select(l => l.Funcionario));
            Assert.Equal((500.0, 10.5, "6", true), (linhas[0].VencPropLayoff, linhas[0].DiasPropLayoff, linhas[0].Natureza, linhas[0].Selected));
            Assert.False(linhas[1].Selected);

            parametros.PPAPerAnteriores = true;
            // With PPAPerAnteriores the value is no longer capped at 500, and the 600.004 paid
            // comes back as exactly 600.
            Assert.Equal(600, motor.GetLinhasIsentar(parametros, out avisos, Progresso, new CancelEventArgs())[0].VencPropLayoff);

            // Totalidade (índice 0 do formulário): só as linhas sem desconto.
            parametros.Operacao = 0.EnumFromInt<TipoOperacaoIsentar>();
            // F3 is the only row without a discount, so it is the only line returned.
            Assert.Equal("F3", motor.GetLinhasIsentar(parametros, out avisos, Progresso, new CancelEventArgs()).Single().Funcionario);

            // Um erro numa empresa fica nos avisos.
            motor.Dados = (c, q) => throw new InvalidOperationException("sem ligação");
            // The error is caught per company. The call still returns, with no lines, and the
            // warning reads "E1: " followed by the exception message.
            Assert.Empty(motor.GetLinhasIsentar(parametros, out avisos, Progresso, new CancelEventArgs()));
            Assert.Contains("E1: sem ligação", avisos);
        }

        [Fact]
        public void GetLinhasIsentarProporcionalSubsidios()
        {
            const string colunas = "Funcionario Nome NumProc IdLinha CodMov ValorIliquido ValorSujeitoSegSocial ValorSegSocialEntPatronal PercentagemEmpresa Natureza Chave AnoReferencia MesFiscalReferencia TipoVenc DuracaoLayOff PercAus";
            // Two F1 rows share IdLinha 1: 10 days at 50% and 6 days at 100%. F2 has 31 days at
            // 100%.
            Func<string, double, double, double, double, object[]> linha = (func, sujeito, encargo, duracao, percAus) =>
                new object[] { func, "N", 5, (short)1, "SF", sujeito, sujeito, encargo, 23.75, "F", 0, (short)2021, (short)3, (short)2, duracao, percAus };
            var motor = new MotorDeTeste
            {
                Dados = (c, q) => Tabela(colunas, linha("F1", 600, 142.5, 10, 50), linha("F1", 600, 142.5, 6, 100), linha("F2", 300, 35, 31, 100))
            };

            var linhas = motor.GetLinhasIsentar(new GetLinhasIsentarParameters
            {
                Companies = Empresas, Ano = 2021, Mes = 3, Remuneracoes = new[] { "SF" }, Ausencias = new[] { "LAY" }, Operacao = TipoOperacaoIsentar.ProporcionalSubsidios
            }, out var avisos, Progresso, new CancelEventArgs());

            // Dias em lay-off * % da ausência; a mesma linha soma as ausências; o mês inteiro isenta o valor todo.
            Assert.Equal(2, linhas.Count);
            // F1 gets 10 × 50% + 6 × 100% = 11 days, and 220 equals 600 × 11 / 30.
            Assert.Equal((220.0, 11.0, true), (linhas[0].VencPropLayoff, linhas[0].DiasPropLayoff, linhas[0].Selected));
            // F2's 31 days come back as 30 with the whole 300 exempted. That line is unselected,
            // and a warning names the employee.
            Assert.Equal((300.0, 30.0, false), (linhas[1].VencPropLayoff, linhas[1].DiasPropLayoff, linhas[1].Selected));
            Assert.Contains("funcionário F2", avisos);
        }

        [Fact]
        public void RemoveEncargosSegSocialMoveParaTaxaIsenta()
        {
            // pt-PT uses a comma as decimal separator. The asserts below thus check that numbers
            // such as 142.5 and 23.75 reach the SQL with a point. The finally block restores the
            // previous culture even when an assert fails.
            var cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-PT");
            try
            {
                // Register rows for March 2021: key 7, nature P, 1000 over 30 days; key 8, nature
                // "2", 200.
                var motor = new MotorDeTeste
                {
                    Dados = (c, q) => Tabela("Chave DataRemuneracao DiasTrabalho Natureza ValorRem TaxaEmpresa ValorContribEmpresa SinalDias TaxaFuncionario ValorIsentoSubsAlim",
                        new object[] { 7, "202103", 30.0, "P", 1000.0, 23.75m, 237.5, "0", 11m, 0.0 },
                        new object[] { 8, "202103", 0.0, "2", 200.0, 23.75m, 47.5, "0", 11m, 0.0 })
                };
                var movimentos = new[]
                {
                    new LinhaProcIsentar { Empresa = "E1", Funcionario = "F1", NumProc = 5, IdLinha = 2, AnoRef = 2021, MesRef = 3, Natureza = "P", PercEncargo = 23.75m, TemDesconto = true, ValorSujeito = 1000, VencPropLayoff = 400, DiasPropLayoff = 12 },
                    new LinhaProcIsentar { Empresa = "E1", Funcionario = "F1", NumProc = 5, IdLinha = 3, AnoRef = 2021, MesRef = 3, Natureza = "2", PercEncargo = 23.75m, ValorSujeito = 200 },
                };

                motor.RemoveEncargosSegSocial(new UpdateIsencoesParameters { Movimentos = movimentos, Ano = 2021, Mes = 3, Taxa = 0, DataDRI = new DateTime(2021, 3, 1) }, Progresso, new CancelEventArgs());

                var sql = motor.Gravados[0];
                Assert.Contains("UPDATE MovimentosFuncionarios SET ValorSegSocialEntPatronal = 142.5 WHERE NumProc = 5 AND IdLinha = 2;", sql);
                Assert.Contains("UPDATE MovimentosFuncionarios SET ValorSegSocialEntPatronal = 0 WHERE NumProc = 5 AND IdLinha = 3;", sql);
                // The existing P register row shrinks to 1000 − 400 = 600 and 30 − 12 = 18 days.
                // Its contribution is written as an SQL expression, not as a computed number.
                Assert.Contains("TaxaEmpresa = 23.75, TaxaFuncionario = 11, ValorRem = 600, ", sql);
                Assert.Contains("DiasTrabalho = 18, SinalDias = '0', ValorContribEmpresa = 600 * 23.75 / 100", sql);
                // New register rows take the exempt amounts at the Taxa rate (0): 400 for P and
                // the whole 200 for nature "2". The employee rate 11 is kept.
                Assert.Contains("'202103', 'P', 0, 11, 400, ", sql);
                Assert.Contains("'202103', '2', 0, 11, 200, ", sql);
                // Everything checked above sits in the first recorded write; exactly one more
                // write follows it.
                Assert.Equal(2, motor.Gravados.Count);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void RemoveEncargosSegSocialIncExtraCriaALinhaReduzidaAntesDeApagarAOrigem()
        {
            var motor = new MotorDeTeste
            {
                Dados = (c, q) => Tabela("Chave DataRemuneracao DiasTrabalho Natureza ValorRem TaxaEmpresa ValorContribEmpresa SinalDias TaxaFuncionario ValorIsentoSubsAlim",
                    new object[] { 7, "202103", 30.0, "P", 1000.0, 23.75m, 237.5, "0", 11m, 0.0 })
            };
            // Fraction 1 over the whole of March, current rate 23.75, reduced rate 11.9 and new
            // total charge 119.
            var movimento = new LinhaProcIsentarIncExtra
            {
                Empresa = "E1", Funcionario = "F1", Remuneracao = "R1", NumProc = 5, IdLinha = 1, AnoRef = 2021, MesRef = 3, Natureza = "P", Valor = 1000, ValorSujeito = 1000,
                Fracao = 1, DataInicial = new DateTime(2021, 3, 1), DataFinal = new DateTime(2021, 3, 31), PercEncargoAtual = 23.75m, PercEncargoReduz = 11.9m, NovoEncargoTotal = 119m
            };

            // Como o ExecuteIncExtra chama: o mês inteiro da linha P passa para a taxa reduzida e a linha de origem fica vazia.
            motor.RemoveEncargosSegSocialIncExtra(new RemoveIsencoesIncExtraParameters { Movimentos = new[] { movimento }, Ano = 2021, Mes = 3, Percentagem = 50 }, Progresso, new CancelEventArgs());

            var sql = motor.Gravados[0];
            // The movement's charge becomes NovoEncargoTotal. Unlike RemoveEncargosSegSocial, the
            // update is also keyed by the remuneration code.
            Assert.Contains("UPDATE MovimentosFuncionarios SET ValorSegSocialEntPatronal = 119 WHERE NumProc = 5 AND IdLinha = 1 AND CodMov = 'R1'", sql);
            // IndexOf gives the positions in the batch: the reduced row must be inserted before
            // the source row with key 7 is deleted. apaga > insere also fails if the DELETE is
            // absent, and the assertion message shows the whole SQL.
            int insere = sql.IndexOf("INSERT INTO CadastroSegSocial"), apaga = sql.IndexOf("DELETE FROM CadastroSegSocial WHERE Chave = 7 AND MesMapa = '202103';");
            Assert.True(insere >= 0 && apaga > insere, sql);
            // The new row uses PercEncargoReduz as the employer rate, keeps the employee rate 11,
            // and carries the whole 1000 because Fracao is 1.
            Assert.Contains("'202103', 'P', 11.9, 11, 1000, ", sql);
            Assert.Equal(2, motor.Gravados.Count);
        }

        [Fact]
        public void CancelarNaPrimeiraEmpresaChegaAQuemChama()
        {
            var motor = new MotorDeTeste { Dados = (c, q) => Tabela(ColunasIsentar, Movimento("F1", 500, true, 600, 10)) };
            var empresas = new List<Company> { new Company { Codigo = "E1" }, new Company { Codigo = "E2" } };
            // Cancel is already true before the first call, so each operation meets it while
            // handling its first company.
            var cancelado = new CancelEventArgs { Cancel = true };

            // Com o cancelamento pedido, cada operação pára na primeira empresa e lança o cancelamento, que o ProgressForm e o Program esperam.
            Assert.Throws<OperationCanceledException>(() => motor.GetLinhasIsentar(new GetLinhasIsentarParameters
            {
                Companies = empresas, Ano = 2021, Mes = 3, Remuneracoes = new[] { "R1" }, Ausencias = new[] { "LAY" }, Operacao = TipoOperacaoIsentar.Proporcional
            }, out var avisos, Progresso, cancelado));

            // Empty tables suffice here: these checks only look at which companies received
            // writes.
            motor.Dados = (c, q) => new DataTable();
            var movimentos = empresas.Select(e => new LinhaProcIsentar { Empresa = e.Codigo, Funcionario = "F1", NumProc = 5, IdLinha = 1, AnoRef = 2021, MesRef = 3, Natureza = "P" }).ToArray();
            Assert.Throws<OperationCanceledException>(() => motor.RemoveEncargosSegSocial(new UpdateIsencoesParameters { Movimentos = movimentos, Ano = 2021, Mes = 3, DataDRI = new DateTime(2021, 3, 1) }, Progresso, cancelado));
            // At least one write for E1 is recorded before the cancellation is thrown, and none
            // for E2. The company code is the text before the first colon of each entry.
            Assert.Equal(new[] { "E1" }, motor.Gravados.Select(g => g.Split(':')[0]).Distinct());

            // Cleared so that the next check sees only the writes of
            // RemoveEncargosSegSocialIncExtra.
            motor.Gravados.Clear();
            var incExtra = empresas.Select(e => new LinhaProcIsentarIncExtra { Empresa = e.Codigo, Funcionario = "F1", Remuneracao = "R1", NumProc = 5, IdLinha = 1, AnoRef = 2021, MesRef = 3, Natureza = "P", Valor = 1000, ValorSujeito = 1000, Fracao = 1, DataInicial = new DateTime(2021, 3, 1), DataFinal = new DateTime(2021, 3, 31) }).ToArray();
            Assert.Throws<OperationCanceledException>(() => motor.RemoveEncargosSegSocialIncExtra(new RemoveIsencoesIncExtraParameters { Movimentos = incExtra, Ano = 2021, Mes = 3 }, Progresso, cancelado));
            Assert.Equal(new[] { "E1" }, motor.Gravados.Select(g => g.Split(':')[0]).Distinct());
        }

        [Fact]
        public void GetLinhasIsentarIncExtraReduzAFracaoDoPeriodo()
        {
            const string colunas = "Funcionario CodMov Nome Inicio Fim Valor ValorSujeitoSegSocial PercentagemEmpresa ValorSegSocialEntPatronal NumProc IdLinha Natureza AnoReferencia MesFiscalReferencia TipoVenc Origem";
            // F1 covers 1–15 February with 1000 subject to contributions. F2 has 0 subject, so
            // MostrarApenasComValorSujeito leaves it out.
            var motor = new MotorDeTeste
            {
                Dados = (c, q) => Tabela(colunas,
                    new object[] { "F1", "R1", "N", new DateTime(2021, 2, 1), new DateTime(2021, 2, 15), 1000.0, 1000.0, 23.75, 237.5, 5, 1, "P", 2021, 2, (short)1, 2 },
                    new object[] { "F2", "R1", "N", new DateTime(2021, 3, 1), new DateTime(2021, 3, 31), 500.0, 0.0, 23.75, 0.0, 6, 1, "P", 2021, 3, (short)1, 1 })
            };

            var linhas = motor.GetLinhasIsentarIncExtra(new GetLinhasIsentarIncExtraParameters
            {
                Companies = Empresas, Ano = 2021, Mes = 3, Ausencias = new[] { "LAY" }, Percentagem = 50, MostrarApenasComValorSujeito = true
            }, out var avisos, Progresso, new CancelEventArgs());

            var l = linhas.Single();
            // 0.5 is 15 days over 30, not over February's 28, and 500 is 1000 × 0.5. 11.9 matches
            // 23.75 × 50% rounded to one decimal.
            Assert.Equal((15, 0.5m, 500m, 11.9m), (l.Duracao, l.Fracao, l.ValorSujeitoReducao, l.PercEncargoReduz));
            // 59.5 = 500 × 11.9% and 118.75 = 500 × 23.75%, and their sum gives 178.25.
            Assert.Equal((59.5m, 118.75m, 178.25m, "6"), (l.ValorEncargoReduz, l.ValorEncargoNormal, l.NovoEncargoTotal, l.Natureza));
        }

        /// <summary>
        /// Twenty-four names whose order must match the positions LinhaLayoff fills.
        /// </summary>
        private const string ColunasLayoff = "Funcionario Nome Valor NumProc TxSS IdLinha AnoReferencia PeriodoReferencia RegimeParcial Situacao Tipo PertenceOrgaosSoc DomicilioFiscal Dias PercLayoff DiasProcessamentoFixo30 CodMov TipoRem HorasHorario HorasIRT DataInicial DataFinal Ausencia RetribuicaoNormal";

        /// <summary>
        /// percLayoff is a percentage here (40), unlike the fractions used in the retoma test.
        /// Every row has 30 days, 40 IRT hours, dates from the 1st to the 28th and the absence code
        /// LAY.
        /// </summary>
        private static object[] LinhaLayoff(string func, int ano, int mes, int parcial, double percLayoff, int tipoRem, double horario, double retrib) =>
            new object[] { func, "N", 0.0, 5, 23.75, 1, ano, mes, parcial, "A", 0, false, 0, 30.0, percLayoff, 30.0, "R1", tipoRem, horario, 40.0, new DateTime(ano, mes, 1), new DateTime(ano, mes, 28), "LAY", retrib };

        [Fact]
        public void GetLayoffProcessingsCompensacoes()
        {
            // Queries are told apart by their text. The one containing "DECLARE @Ano" gets the
            // month's hours, 120 in the month and 60 missed; any other query gets the three
            // lay-off rows.
            var motor = new MotorDeTeste
            {
                Dados = (c, q) => q.Contains("DECLARE @Ano")
                    ? Tabela("HorasMes HorasFalta", new object[] { 120.0, 60.0 })
                    : Tabela(ColunasLayoff, LinhaLayoff("F1", 2021, 3, 0, 40, 0, 40, 1000), LinhaLayoff("F2", 2021, 3, 0, 40, 1, 40, 1000), LinhaLayoff("F3", 2021, 3, 1, 40, 0, 20, 500))
            };

            var linhas = motor.GetLayoffProcessings(Empresas, 2021, 3, new[] { "LAY" }, false, false, false, false, Progresso, new CancelEventArgs(), out var avisos);

            // Tempo completo: mínimo de 2/3 e RMMG, mais a compensação adicional até à retribuição normal (2021).
            Assert.Equal((666.67, 400.0), (Math.Round(linhas[0].RetribMin, 2), linhas[0].NovoValor));
            // 666.67 = 1000 × 2/3, and the additional 333.33 fills the gap up to the normal
            // retribution of 1000.
            Assert.Equal(333.33, linhas[0].CompensacaoRetribAdicional, 2);
            // Remuneração de vencimento: sem compensação.
            Assert.Equal(("(Vencimento Período)", 0.0), (linhas[1].Notas, linhas[1].NovoValor));
            // Parcial: horas do horário sobre as do IRT e dias pelas horas do mês; a nota do coeficiente fica.
            Assert.Equal((0.5, 20.0, 10.0, 100.0), (linhas[2].PercHorario, linhas[2].DiasPeriodo, linhas[2].Duracao, linhas[2].NovoValor));
            // F3 works 20 of 40 hours, giving 0.5. Its duration of 10 is half its 20 period days,
            // as the 60 missed hours are half of the 120 in the month.
            Assert.StartsWith("Coeficiente horário parcial", linhas[2].Notas);
            Assert.Contains("Retribuição normal dia/período", linhas[2].Notas);
        }

        [Fact]
        public void GetLinhasApoioRetomaCompensacoes()
        {
            const string colunas = "Funcionario Nome Valor NumProc TxSS IdLinha AnoReferencia PeriodoReferencia RegimeParcial Situacao Tipo PertenceOrgaosSoc DomicilioFiscal Dias PercLayoff DiasProcessamentoFixo30 CodMov RetribuicaoNormal HorasHorario HorasIRT";
            Func<string, int, int, double, double, object[]> linha = (func, ano, mes, perc, retrib) =>
                new object[] { func, "N", 0.0, 5, 23.75, 1, ano, mes, 0, "A", 0, false, 0, 30.0, perc, 30.0, "R1", retrib, 40.0, 40.0 };
            // Reduction fractions are 0.5, 0.7 and 0.6 across March 2021, October 2020 and
            // September 2020. The compensations trace as 1000 × 0.5 × 4/5 = 400, 1000 × 0.7 × 4/5
            // = 560 and 900 × 0.6 × 2/3 = 360.
            var motor = new MotorDeTeste
            {
                Dados = (c, q) => Tabela(colunas, linha("F1", 2021, 3, 0.5, 1000), linha("F2", 2020, 10, 0.7, 1000), linha("F3", 2020, 9, 0.6, 900))
            };

            var linhas = motor.GetLinhasApoioRetoma(new GetLinhasApoioRetomaParameters
            {
                Companies = Empresas, Ausencias = new[] { "RET" }, Ano = 2021, Mes = 3, PercentagemQuebraFaturacao = PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior75
            }, Progresso, new CancelEventArgs(), out var avisos);

            // 2021: 4/5 das horas não trabalhadas e adicional até à retribuição normal.
            Assert.Equal((665.0, 400.0, 100.0, 500.0), (Math.Round(linhas[0].LimiteMin, 2), Math.Round(linhas[0].CompensacaoRetributiva, 2), linhas[0].CompensacaoRetribAdicional, linhas[0].NovoValor));
            // 2020 com quebra >= 75% e redução > 60%: adicional até 88% do vencimento.
            Assert.Equal((560.0, 20.0, 580.0), (Math.Round(linhas[1].CompensacaoRetributiva, 2), linhas[1].CompensacaoRetribAdicional, linhas[1].NovoValor));
            // Até setembro de 2020: 2/3, e a quebra indicada só vale a partir de outubro.
            Assert.Equal((360.0, 0.0, 360.0), (Math.Round(linhas[2].CompensacaoRetributiva, 2), linhas[2].CompensacaoRetribAdicional, linhas[2].NovoValor));
            Assert.Contains("a partir de Outubro", avisos);
        }

        [Fact]
        public void GetLinhasGerarDRUmaLinhaPorEmpresa()
        {
            // Company E2's query throws, so only E1 yields a row.
            var motor = new MotorDeTeste
            {
                Dados = (c, q) => c == "E2" ? throw new InvalidOperationException("falhou")
                    : Tabela("Funcionario TotalRem EncargoReduzido EncargoNormal TotalReduzido TotalNormal LinhasReduzidas", new object[] { 110.0, 1000.0, 120.0, 237.5, 230.0, 347.5, 2 })
            };

            var linhas = motor.GetLinhasGerarDR(new GetLinhasGerarDR
            {
                Companies = new[] { new Company { Codigo = "E1" }, new Company { Codigo = "E2" } }, Ano = 2021, Mes = 3
            }, out var avisos, Progresso, new CancelEventArgs());

            var l = linhas.Single();
            // The E1 row's values pass through unchanged, with LinhasReduzidas ending up in
            // NumLinhasReduzidas.
            Assert.Equal(("E1", 110.0, 230.0, 347.5, 2), (l.Empresa, l.Funcionario, l.TotalReduzido, l.TotalNormal, l.NumLinhasReduzidas));
            // This warning is prefixed "empresa " plus the code, unlike GetLinhasIsentar's plain
            // "E1: ".
            Assert.Contains("empresa E2: falhou", avisos);
        }

        // Um processamento guardado no stand-in, com uma linha de remuneração.
        private static void GuardaProcessamento(int numProc, string remuneracao, params string[] camposUtil)
        {
            var linha = new RhpBEProcRemuneracao { IDLinha = 1, Remuneracao = remuneracao, AnoReferencia = 2021, PeriodoReferencia = 3, Valor = 1000, ValorIliquido = 1000 };
            foreach (var campo in camposUtil)
                typeof(StdBECampos).GetMethod("Adiciona", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(linha.CamposUtil, new object[] { campo, 0.0 });
            var processamento = new RhpBEProcessamento { NumProc = numProc, Ano = 2021, NumPeriodoProcessado = 3 };
            processamento.Remuneracoes.Add(linha);
            // Saved in EMPRESA1 under the given number, which is where LinhaGuardada later reads
            // it back.
            EngineV10Tests.AbreEmpresa("EMPRESA1").RecursosHumanos.Processamento.Actualiza(processamento);
        }

        /// <summary>
        /// Single() also checks that the saved processing still has exactly one remuneration line.
        /// </summary>
        private static RhpBEProcRemuneracao LinhaGuardada(int numProc) =>
            EngineV10Tests.AbreEmpresa("EMPRESA1").RecursosHumanos.Processamento.EditaProcessamento(numProc, true).Remuneracoes.Single();

        [Fact]
        public void AtualizaProcessamentoLayoffTotalGravaONovoValorEOsDias()
        {
            var motor = MotorDeTeste.Ligado((c, q) => new DataTable());
            GuardaProcessamento(41, "LAY");
            // Current value 1000, new value 665 and duration 20 for the line saved just above.
            var linha = new Processamento { Empresa = "EMPRESA1", Funcionario = "F001", NumProc = 41, Remuneracao = "LAY", IdLinha = 1, AnoRef = 2021, PeriodoRef = 3, ValorAtual = 1000, NovoValor = 665, Duracao = 20, Selected = true };

            // Como o ExecuteProc chama com "Aplicar limites": percentagem 0.
            motor.AtualizaProcessamento(new List<Processamento> { linha }, true, 0, Progresso, new CancelEventArgs());

            var gravada = LinhaGuardada(41);
            // Valor and ValorIliquido both take NovoValor, and Unidades takes Duracao as a float.
            // AlteradoVBA is set as well.
            Assert.Equal((665.0, 665.0, 20f, true), (gravada.Valor, gravada.ValorIliquido, gravada.Unidades, gravada.AlteradoVBA));
        }

        [Fact]
        public void ApoioFamiliaCalculaACompensacaoEGravaOAdicional()
        {
            const string colunas = "Funcionario Nome Valor Dias NumProc DomicilioFiscal TxSS IdLinha AnoReferencia PeriodoReferencia RegimeParcial Situacao Tipo PertenceOrgaosSoc DiasProcessamentoFixo30 CodMov RetribuicaoNormal RetribuicaoNormalDez2020 HorasHorario HorasIRT";
            // Only the query naming RetribuicaoNormalDez2020 gets a row: 20 days, retribution
            // 1000, December 2020 retribution 900, processing 42. Every other query gets an empty
            // table.
            var motor = MotorDeTeste.Ligado((c, q) => q.Contains("RetribuicaoNormalDez2020")
                ? Tabela(colunas, new object[] { "F001", "N", 1000.0, 20.0, 42, 0, 23.75, 1, 2021, 3, 0, "A", 0, false, 30, "AF", 1000.0, 900.0, 40.0, 40.0 })
                : new DataTable());
            // The user field gives the update somewhere to store the additional amount.
            GuardaProcessamento(42, "AF", "CDU_ValorISSEPAF");

            // Como o ExecuteProcAF2021: monoparental, sem acerto de fevereiro; depois atualiza com 50% de redução.
            var linhas = motor.GetProcAF2021(new List<Company> { new Company { Codigo = "EMPRESA1" } }, 2021, 3, true, false, new[] { "AF" }, out var avisos, Progresso, new CancelEventArgs());

            // 2/3 de 20 dias a 900/30 fica abaixo do mínimo (RMMG por dia); o adicional leva-o à retribuição de referência.
            var l = linhas.Single();
            // 900 / 30 × 20 × 2/3 = 400 is below LimMin 443.33, which matches 665 / 30 × 20. The
            // additional 156.67 = 600 − 443.33, where 600 = 900 / 30 × 20.
            Assert.Equal((OrigemLinha.ApoioFamilia, 443.33, 156.67, 600.0), (l.OrigemLinha, Math.Round(l.LimMin, 2), Math.Round(l.CompensacaoRetribAdicional, 2), l.NovoValor));

            motor.AtualizaProcessamento(linhas, true, 50, Progresso, new CancelEventArgs());
            var gravada = LinhaGuardada(42);
            // The saved line takes NovoValor and the 20 days. The additional amount goes to
            // CDU_ValorISSEPAF and is compared to two decimals.
            Assert.Equal((600.0, 20f), (gravada.Valor, gravada.Unidades));
            Assert.Equal(156.67, (double)gravada.CamposUtil["CDU_ValorISSEPAF"].Valor, 2);
        }

        [Fact]
        public void ApoioFamiliaParcialNaoPassaDe30DiasNoPeriodo()
        {
            const string colunas = "Funcionario Nome Valor Dias NumProc DomicilioFiscal TxSS IdLinha AnoReferencia PeriodoReferencia RegimeParcial Situacao Tipo PertenceOrgaosSoc DiasProcessamentoFixo30 CodMov RetribuicaoNormal RetribuicaoNormalDez2020 HorasHorario HorasIRT FaltaInicial FaltaFinal DataAusIniEfetiva DataAusFimEfetiva";
            // Each line is partial time (20 of 40 hours), lasts 20 days, and differs only in
            // IdLinha.
            Func<int, object[]> linha = id => new object[] { "F1", "N", 500.0, 20.0, 5, 0, 23.75, id, 2021, 3, 1, "A", 0, false, 30, "AF", 1000.0, 900.0, 20.0, 40.0,
                new DateTime(2021, 3, 2), new DateTime(2021, 3, 21), new DateTime(2021, 3, 1), new DateTime(2021, 3, 31) };
            var motor = new MotorDeTeste { Dados = (c, q) => Tabela(colunas, linha(1), linha(2), linha(3)) };

            // Três linhas parciais de 20 dias do mesmo funcionário e período: o que passa de 30 dias tira-se uma só vez.
            var linhas = motor.GetProcAF2021(Empresas, 2021, 3, false, false, new[] { "AF" }, out var avisos, Progresso, new CancelEventArgs());
            // Lines are capped in order. The first keeps 20 days, the second gets the remaining 10
            // (221.67, half of 443.33), and the third gets 0 days and 0 value.
            Assert.Equal(new[] { (20.0, 443.33), (10.0, 221.67), (0.0, 0.0) }, linhas.Select(l => (l.Duracao, Math.Round(l.NovoValor, 2))));
        }

        [Fact]
        public void GerarDREscreveOFicheiroDaEmpresaNaPastaEscolhida()
        {
            var motor = MotorDeTeste.Ligado((c, q) => new DataTable());
            // One register row for April 2021, inserted through the ERP objects so that GerarDR
            // finds it there.
            EngineV10Tests.AbreEmpresa("EMPRESA1").RecursosHumanos.CadastroSegSocial.Actualiza(new RhpBECadastroSegSocial
            {
                EstadoRegisto = StdBETipos.EnumEstadoRegisto.erInserido, MesMapa = "202104", DataRemuneracao = "202104", Nome = "Ana", Natureza = "P", DiasTrabalho = 30, ValorRem = 1000, TaxaEmpresa = 23.75, TaxaFuncionario = 11
            });
            // A fresh folder under the temp path, so the file checked is the one this run writes.
            var pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(pasta);

            // Como o ExecuteGerarDR como abre ("Manter com redução" e "Repor apenas retoma" marcados), um ficheiro por empresa.
            motor.GerarDR(new GerarDRParameters
            {
                Movimentos = new[] { new LinhaGerarDR { Company = new Company { Codigo = "EMPRESA1" }, Selected = true } }, Ano = 2021, Mes = 4, Commit = false, ReporApenasRetoma = true,
                FileOptions = new DRFileParameters { SingleFile = false, Generate = true, FolderOrFileName = pasta }
            }, Progresso, new CancelEventArgs(), out var avisos);

            // One line per register row, with semicolon-separated fields and the amount written
            // with two decimals and a point.
            Assert.Equal(new[] { "Ana;202104;P;30;1000.00;23.75;11" }, File.ReadAllLines(Path.Combine(pasta, "50123456004.TXT")));
            // The negative lookahead fails any recorded write whose MesMapa is other than 202104.
            Assert.All(motor.Gravados, g => Assert.DoesNotMatch("MesMapa = '(?!202104)", g));
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void OperacoesDaPaginaEscrevemEmCadaEmpresaNoPeriodoEscolhido()
        {
            var motor = new MotorDeTeste();
            var empresas = new List<Company> { new Company { Codigo = "E1" }, new Company { Codigo = "E2" } };
            // Preparar Declaração de Seguros, Agrupar na DRi e Acerto de Encargos para Contabilidade, como a página as chama.
            var operacoes = new (Action, string)[]
            {
                (() => motor.LimpaNomeFuncionariosDRI(empresas, 2021, 3, Progresso, new CancelEventArgs()), "MesMapa = '202103'"),
                (() => motor.AgrupaMovimentosDri(empresas, 2021, 3, true, Progresso, new CancelEventArgs()), "MesMapa = '202103'"),
                (() => motor.FixEncargosCBL(empresas, 2021, 3, Progresso, new CancelEventArgs()), "AND M.Ano = 2021 AND M.MesFiscal = 3")
            };

            // Writes are cleared before each operation so that each is checked alone. Both
            // companies must appear, and every write must name the chosen period; no MesMapa other
            // than 202103 may appear.
            foreach (var (operacao, periodo) in operacoes)
            {
                motor.Gravados.Clear();
                operacao();
                Assert.Equal(new[] { "E1", "E2" }, motor.Gravados.Select(g => g.Split(':')[0]).Distinct());
                Assert.All(motor.Gravados, g => { Assert.Contains(periodo, g); Assert.DoesNotMatch("MesMapa = '(?!202103)", g); });
            }
        }
    }
}

/*
 * Pins down the arithmetic and mapping rules of the entity classes and extension methods. These
 * cover rounding, 30-day period lengths, the February adjustment, culture-independent dates, enum
 * mapping from list indexes and computed line properties. They also cover how
 * LinhaCadastroSegSocial moves value to a reduced-rate row and turns row states into SQL. The
 * MoveValorParaTaxaReduzida calls are chained on one list, so each assertion depends on the state
 * the earlier calls left. Tests that depend on formatting set the thread culture and restore it in
 * finally, which relies on tests not running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using DRAROTRO.HumanResources.SS2020.Entities;
using Xunit;

namespace DRAROTRO.HumanResources.SS2020.Tests
{
    // Regras das entidades e das extensões em que as operações assentam.
    public class EntidadesTests
    {
        [Fact]
        public void ExtensoesArredondaDuracoesEEnumerados()
        {
            // Arredondamento comercial, também onde o double fica abaixo da metade.
            Assert.Equal(2.68, 2.675.Arredonda(2));
            // Negative halves round away from zero, so -1.005 goes to -1.01, and NaN passes
            // through unchanged.
            Assert.Equal(-1.01, (-1.005).Arredonda(2));
            Assert.True(double.IsNaN(double.NaN.Arredonda(2)));

            // Mês completo conta 30 dias; o dia 31 não conta.
            Assert.Equal(30, Extensions.FixDuracao(2021, 3, 31));
            Assert.Equal(30, Extensions.FixDuracao(2021, 2, 28));
            // A day before the end of the month counts as its own number, so 29 March gives 29.
            Assert.Equal(29, Extensions.FixDuracao(2021, 3, 29));
            Assert.Equal(30, new DateTime(2021, 1, 1).DaDuracaoPeriodo30(new DateTime(2021, 1, 31)));
            // 30 January to 2 February gives 3 days: 30 January, 1 February and 2 February, with
            // 31 January not counted.
            Assert.Equal(3, new DateTime(2021, 1, 30).DaDuracaoPeriodo30(new DateTime(2021, 2, 2)));

            // Fevereiro: 2 dias extra com 28 de fevereiro (1 em 2024); sem datas não mexe.
            Assert.Equal(30, Extensions.FixDuracaoFev(new DateTime(2021, 2, 1), new DateTime(2021, 2, 28), 28, out var nota));
            Assert.NotNull(nota);
            Assert.Equal(30, Extensions.FixDuracaoFev(new DateTime(2024, 2, 1), new DateTime(2024, 2, 29), 29, out nota));
            // Whenever February is adjusted a non-null note is expected. With DBNull dates, the
            // duration passed in, 20, comes back as it is and the note is null.
            Assert.Equal(20, Extensions.FixDuracaoFev(DBNull.Value, DBNull.Value, 20, out nota));
            Assert.Null(nota);

            // As datas para as consultas levam sempre barras, também numa cultura que separa com pontos.
            var cultura = Thread.CurrentThread.CurrentCulture;
            // de-DE would put the day first and separate with dots; the expected 03/15/2021 puts
            // the month first whatever the culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal("03/15/2021", new DateTime(2021, 3, 15).ToSql()); }
            finally { Thread.CurrentThread.CurrentCulture = cultura; }

            // Índices das listas dos formulários: 0 é "Totalidade", que o motor trata como Manter.
            Assert.Equal(TipoOperacaoIsentar.Manter, 0.EnumFromInt<TipoOperacaoIsentar>());
            // Both assertions can hold only if Manter and Totalidade share the underlying value 0.
            Assert.Equal(TipoOperacaoIsentar.Totalidade, 0.EnumFromInt<TipoOperacaoIsentar>());
            Assert.Equal(TipoOperacaoIsentar.ProporcionalSubsidios, 2.EnumFromInt<TipoOperacaoIsentar>());
            Assert.Equal(PercentagemQuebraFaturacaoEnumeration.IgualOuSuperior75, 3.EnumFromInt<PercentagemQuebraFaturacaoEnumeration>());
        }

        [Fact]
        public void ValoresCalculadosDasLinhas()
        {
            // NovoValor comes back rounded, 450.555 as 450.56. Diferenca must equal 50.56 to six
            // places, which is the rounded value, not the raw 50.555.
            var proc = new Processamento { ValorAtual = 400, NovoValor = 450.555, Duracao = 12 };
            Assert.Equal(450.56, proc.NovoValor);
            Assert.Equal(50.56, proc.Diferenca, 6);
            Assert.Equal(12, proc.DuracaoSegSocial);

            // ValorSujeitoNovo is the subject amount minus the lay-off proportional pay, 1000 -
            // 400 = 600. Periodo does not zero-pad the month.
            var isentar = new LinhaProcIsentar { ValorSujeito = 1000, VencPropLayoff = 400, AnoRef = 2021, MesRef = 3, TipoVencimento = 2 };
            Assert.Equal(600, isentar.ValorSujeitoNovo);
            Assert.Equal("2021-3", isentar.Periodo);
            Assert.Equal("Sub.Férias", isentar.TpVenc);
            // The label follows TipoVencimento: 2 is Sub.Férias and 4 is Vencimento on this line
            // type, while LinhaProcIsentarIncExtra maps 4 to Extraordinário.
            isentar.TipoVencimento = 4;
            Assert.Equal("Vencimento", isentar.TpVenc);
            Assert.Equal("Extraordinário", new LinhaProcIsentarIncExtra { TipoVencimento = 4 }.TpVenc);

            Assert.Equal("E1", new LinhaGerarDR { Company = new Company { Codigo = "E1" } }.Empresa);
            // A line carrying a key reports ComDRI as true.
            Assert.True(new LinhaSS { Chave = 5 }.ComDRI);
            // A linha partida pelo período anterior leva os valores isentos da original.
            Assert.Equal(15, new LinhaSS { ValorIsEP = 10, ValorIsEPAF = 5 }.Clone().ValorISEPTotal);

            // A compensação adicional da retoma vai para o campo do Apoio à Retoma (OrigemLinha TrabNormal).
            ILinhaProcessamento retoma = new LinhaProcApoioRetoma { Duracao = 15, NovoValor = 10.005 };
            Assert.Equal(OrigemLinha.TrabNormal, retoma.OrigemLinha);
            Assert.Equal(15, retoma.DuracaoSegSocial);
            // 10.005 rounds up to 10.01 here as well, and DuracaoSegSocial mirrors Duracao for
            // both line types.
            Assert.Equal(10.01, retoma.NovoValor);
            ILinhaProcessamento layoff = new LinhaProcLayoff { Duracao = 20 };
            Assert.Equal(OrigemLinha.LayOffParcial, layoff.OrigemLinha);
            Assert.Equal(20, layoff.DuracaoSegSocial);

            // The fraction prints as numerator/denominator and converts to the plain double
            // division 2.0 / 3.0.
            var doisTercos = new Fraction(2, 3);
            Assert.Equal("2/3", doisTercos.ToString());
            Assert.Equal(2.0 / 3.0, doisTercos.ToDouble());
        }

        /// <summary>
        /// Builds a row as if read from the database, in the Unchanged state, for period 202103
        /// with an employee rate of 11 and no meal-allowance exemption.
        /// </summary>
        private static LinhaCadastroSegSocial Lida(int chave, string natureza, decimal taxa, double valor, double dias) => new LinhaCadastroSegSocial
        {
            Chave = chave, DataRemuneracao = "202103", ValorRem = valor, ValorIsentoSubsAlim = 0, Natureza = natureza, Taxa = taxa, DiasTrabalho = dias, TaxaFuncionario = 11
        };

        [Fact]
        public void MoveValorParaTaxaReduzida()
        {
            var linhas = new List<LinhaCadastroSegSocial> { Lida(7, "P", 23.75m, 1000, 30) };
            Assert.Equal(DataRowState.Unchanged, linhas[0].State);

            // Passa para uma linha nova com a taxa reduzida e os restantes campos da origem.
            LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhas, "202103", "P", 23.75m, 0m, 400, 12, false);
            // The original keeps 1000 - 400 = 600 and 30 - 12 = 18 days and becomes Modified; the
            // new row is Added and copies the employee rate of 11.
            Assert.Equal(2, linhas.Count);
            Assert.Equal(DataRowState.Modified, linhas[0].State);
            Assert.Equal(600, linhas[0].ValorRem);
            Assert.Equal(18, linhas[0].DiasTrabalho);
            var reduzida = linhas[1];
            Assert.Equal((DataRowState.Added, "202103", "P", 0m, 400.0, 12.0, 11m),
                (reduzida.State, reduzida.DataRemuneracao, reduzida.Natureza, reduzida.Taxa, reduzida.ValorRem, reduzida.DiasTrabalho, reduzida.TaxaFuncionario));

            // Sem PPA a origem não fica negativa; com PPA sim; a linha reduzida é a mesma.
            LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhas, "202103", "P", 23.75m, 0m, 700, 20, false);
            // Moving 700 and 20 days out of 600 and 18 without the flag stops the original at 0
            // and moves only what it had. The reduced row then reaches 400 + 600 = 1000 and 12 +
            // 18 = 30.
            Assert.Equal((0.0, 0.0, 1000.0, 30.0), (linhas[0].ValorRem, linhas[0].DiasTrabalho, reduzida.ValorRem, reduzida.DiasTrabalho));
            LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhas, "202103", "P", 23.75m, 0m, 50, 0, true);
            // With the last flag set, the full 50 moves: the original drops to -50 and the reduced
            // row grows to 1050. No third row is made because the reduced row already exists.
            Assert.Equal((-50.0, 1050.0, 2), (linhas[0].ValorRem, reduzida.ValorRem, linhas.Count));

            // Outra natureza sem linha: só com PPA nasce uma linha negativa na taxa de origem.
            LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhas, "202102", "2", 23.75m, 0m, 80, 0, false);
            // Without the flag, nothing is added when no row exists for that period and nature.
            Assert.Equal(2, linhas.Count);
            LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhas, "202102", "2", 23.75m, 0m, 80, 0, true);
            // With the flag, two rows appear for 202102: -80 at the original rate and 80 at the
            // reduced one.
            Assert.Equal(new[] { -80.0, 80.0 }, linhas.Where(l => l.DataRemuneracao == "202102").Select(l => l.ValorRem));
        }

        [Fact]
        public void GetListUpdateGravaAlteradasNovasEApagadas()
        {
            var cultura = Thread.CurrentThread.CurrentCulture;
            // pt-PT writes decimals with a comma, so the expected 23.75 and 11.9 in the SQL show
            // that GetListUpdate formats numbers independently of the culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-PT");
            try
            {
                var linhas = new List<LinhaCadastroSegSocial> { Lida(7, "P", 23.75m, 1000, 30), Lida(8, "2", 23.75m, 50, 0), Lida(9, "6", 23.75m, 10, 0) };
                // On row 7, 1000 - 400.004 leaves 599.996, written as 600, and 30 - 31 days leaves
                // -1, written as DiasTrabalho 1 with SinalDias '-'. The new reduced row takes the
                // rate 11.9.
                LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhas, "202103", "P", 23.75m, 11.9m, 400.004, 31, true);
                // Row 8 is marked deleted; row 9 stays Unchanged and so produces no statement.
                linhas[1].SetDeleted();
                LinhaCadastroSegSocial.MoveValorParaTaxaReduzida(linhas, "202101", "2", 23.75m, 0m, 5, 0, true);
                // The two rows created for 202101 are deleted right after being added; the count
                // of three statements shows they produce no SQL.
                linhas.Where(l => l.DataRemuneracao == "202101").ToList().ForEach(l => l.SetDeleted());

                var sql = LinhaCadastroSegSocial.GetListUpdate(linhas, "202103", false).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                Assert.Equal(3, sql.Length);
                Assert.StartsWith("UPDATE CadastroSegSocial SET DataRemuneracao = '202103', Natureza = 'P', TaxaEmpresa = 23.75, TaxaFuncionario = 11, ValorRem = 600, ", sql[0]);
                Assert.Contains("SinalRem = '0', DiasTrabalho = 1, SinalDias = '-', ValorContribEmpresa = 600 * 23.75 / 100, ValorContribFuncionario = 600 * 11 / 100, Editado = 1 WHERE Chave = 7 AND MesMapa = '202103';", sql[0]);
                // The reduced row is inserted by copying the source row with Chave 7, taking
                // MAX(Chave) + 1 as its key.
                Assert.StartsWith("INSERT INTO CadastroSegSocial (SegSocial, ", sql[1]);
                Assert.Contains(", Chave, MesMapa, ", sql[1]);
                Assert.Contains("SELECT SegSocial, ", sql[1]);
                Assert.Contains("'202103', 'P', 11.9, 11, 400, ", sql[1]);
                Assert.EndsWith(", (SELECT MAX(Chave) + 1 FROM CadastroSegSocial), '202103', 0, 0, 0, 0, 0 FROM CadastroSegSocial WHERE Chave = 7;", sql[1]);
                // As apagadas vão no fim, depois das novas que copiam delas.
                Assert.Equal("DELETE FROM CadastroSegSocial WHERE Chave = 8 AND MesMapa = '202103';", sql[2]);

                // With the last argument true, the insert must not compute its key from
                // MAX(Chave).
                Assert.DoesNotContain("MAX(Chave)", LinhaCadastroSegSocial.GetListUpdate(linhas, "202103", true));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }
    }
}

/*
 * Tracks edits to a set of social-security declaration lines and turns them into one SQL script.
 * Every property write goes through Altera, which records the first write of each property as the
 * load and flags the line Modified on any later change of value. MoveValorParaTaxaReduzida edits a
 * list of these lines in place and creates Added lines through NovaLinha, each remembering the key
 * of a stored row to copy from. GetListUpdate then reads each line's State to emit an UPDATE, an
 * INSERT ... SELECT from that stored row, or a DELETE. Lines must be loaded before they are
 * edited, or the edits count as the load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    /// <summary>
    /// Linha da declaração de remunerações (tabela CadastroSegSocial).
    /// A primeira atribuição de cada valor corresponde à leitura da linha; as seguintes, quando mudam o valor, tornam a linha alterada.
    /// </summary>
    public class LinhaCadastroSegSocial
    {
        /// <summary>
        /// Names of properties already assigned. Altera tests membership here to tell a load from
        /// an edit, and nothing ever clears it.
        /// </summary>
        private readonly HashSet<string> _lidos = new HashSet<string>();
        private int _chave;
        private string _dataRemuneracao;
        private double _valorRem;
        private double _valorIsentoSubsAlim;
        private string _natureza;
        private decimal _taxa;
        private double _diasTrabalho;
        private decimal _taxaFuncionario;
        /// <summary>
        /// Key of the stored row whose other columns an Added line copies in GetListUpdate. It is 0
        /// when no model line was found.
        /// </summary>
        private int _chaveModelo;

        /// <summary>
        /// Only Altera, SetDeleted and NovaLinha change this value.
        /// </summary>
        public DataRowState State { get; private set; } = DataRowState.Unchanged;

        public int Chave { get { return _chave; } set { Altera(ref _chave, value, nameof(Chave)); } }
        public string DataRemuneracao { get { return _dataRemuneracao; } set { Altera(ref _dataRemuneracao, value, nameof(DataRemuneracao)); } }
        public double ValorRem { get { return _valorRem; } set { Altera(ref _valorRem, value, nameof(ValorRem)); } }
        public double ValorIsentoSubsAlim { get { return _valorIsentoSubsAlim; } set { Altera(ref _valorIsentoSubsAlim, value, nameof(ValorIsentoSubsAlim)); } }
        public string Natureza { get { return _natureza; } set { Altera(ref _natureza, value, nameof(Natureza)); } }
        public decimal Taxa { get { return _taxa; } set { Altera(ref _taxa, value, nameof(Taxa)); } }
        public double DiasTrabalho { get { return _diasTrabalho; } set { Altera(ref _diasTrabalho, value, nameof(DiasTrabalho)); } }
        public decimal TaxaFuncionario { get { return _taxaFuncionario; } set { Altera(ref _taxaFuncionario, value, nameof(TaxaFuncionario)); } }

        /// <summary>
        /// Example: ValorRem = 10 on a fresh line only stores 10. A second assignment of 10 changes
        /// nothing, while 12 sets Modified. Only an Unchanged line moves to Modified, so Added and
        /// Deleted lines keep their state when edited.
        /// </summary>
        private void Altera<T>(ref T campo, T valor, string nome)
        {
            if (_lidos.Add(nome))
            {
                campo = valor;
                return;
            }
            if (!Equals(campo, valor) && State == DataRowState.Unchanged)
                State = DataRowState.Modified;
            campo = valor;
        }

        public void SetDeleted()
        {
            // An Added line was never written, so it becomes Detached and produces no SQL. Any
            // other state, Modified included, becomes Deleted.
            State = State == DataRowState.Added ? DataRowState.Detached : DataRowState.Deleted;
        }

        /// <summary>
        /// Passa o valor e os dias da linha com a taxa de origem para a linha com a taxa de destino (mesma data de remuneração e natureza),
        /// criando as linhas que não existam. Sem PPA de períodos anteriores a linha de origem não fica negativa.
        /// </summary>
        public static void MoveValorParaTaxaReduzida(List<LinhaCadastroSegSocial> linhas, string dataRemuneracao, string natureza, decimal taxaOrigem, decimal taxaDestino, double valor, double dias, bool ppaPerAnteriores)
        {
            if (taxaOrigem == taxaDestino)
                return;

            var origem = linhas.FirstOrDefault(l => l.DataRemuneracao == dataRemuneracao && l.Natureza == natureza && l.Taxa == taxaOrigem);

            // Example: with origin ValorRem 50 and DiasTrabalho 10, a request of 80 and 12 is cut
            // to 50 and 10. With a missing or negative origin both values become 0, and the method
            // returns at the next check.
            if (!ppaPerAnteriores)
            {
                valor = Math.Min(valor, Math.Max(origem?.ValorRem ?? 0, 0));
                dias = Math.Min(dias, Math.Max(origem?.DiasTrabalho ?? 0, 0));
            }

            if (valor == 0 && dias == 0)
                return;

            // The model is the origin, or else the first stored line (Chave not 0). It can be
            // null, and then new lines get TaxaFuncionario 0 and _chaveModelo 0.
            var modelo = origem ?? linhas.FirstOrDefault(l => l.Chave != 0);

            // This is reached with a missing origin only when ppaPerAnteriores is true, so the new
            // origin line starts at 0 and goes negative.
            if (origem == null)
                linhas.Add(origem = NovaLinha(modelo, dataRemuneracao, natureza, taxaOrigem));

            var destino = linhas.FirstOrDefault(l => l.DataRemuneracao == dataRemuneracao && l.Natureza == natureza && l.Taxa == taxaDestino);
            if (destino == null)
                linhas.Add(destino = NovaLinha(modelo, dataRemuneracao, natureza, taxaDestino));

            // These writes go through the property setters, so a loaded line whose amounts change
            // becomes Modified.
            origem.ValorRem -= valor;
            origem.DiasTrabalho -= dias;
            destino.ValorRem += valor;
            destino.DiasTrabalho += dias;
        }

        private static LinhaCadastroSegSocial NovaLinha(LinhaCadastroSegSocial modelo, string dataRemuneracao, string natureza, decimal taxa)
        {
            // In the initializer the property assignments are the first writes of those names, so
            // they never flag Modified. State is then set to Added. A model that is itself new
            // passes on its own model key.
            return new LinhaCadastroSegSocial()
            {
                DataRemuneracao = dataRemuneracao,
                Natureza = natureza,
                Taxa = taxa,
                TaxaFuncionario = modelo?.TaxaFuncionario ?? 0,
                ValorRem = 0,
                DiasTrabalho = 0,
                ValorIsentoSubsAlim = 0,
                State = DataRowState.Added,
                _chaveModelo = modelo == null ? 0 : (modelo.Chave != 0 ? modelo.Chave : modelo._chaveModelo)
            };
        }

        /// <summary>
        /// Instruções SQL que gravam as linhas alteradas, novas (copiando os restantes campos da linha que lhes deu origem) e, por último, as apagadas.
        /// Na V10 a chave das linhas novas é gerada pela base de dados.
        /// </summary>
        public static string GetListUpdate(List<LinhaCadastroSegSocial> linhas, string mesMapa, bool isV10)
        {
            var sb = new StringBuilder();

            // Ordering by the bool puts false first and is stable, so deletes come last and the
            // other lines keep their list order.
            foreach (var l in linhas.OrderBy(l => l.State == DataRowState.Deleted))
            {
                double valor = l.ValorRem.Arredonda(2);
                var campos = new[]
                {
                    new[] { "DataRemuneracao", $"'{l.DataRemuneracao?.Replace("'", "''")}'" },
                    new[] { "Natureza", $"'{l.Natureza?.Replace("'", "''")}'" },
                    new[] { "TaxaEmpresa", l.Taxa.ToString(CultureInfo.InvariantCulture) },
                    new[] { "TaxaFuncionario", l.TaxaFuncionario.ToString(CultureInfo.InvariantCulture) },
                    new[] { "ValorRem", valor.ToString(CultureInfo.InvariantCulture) },
                    new[] { "ValorRemTxt", string.Format(CultureInfo.InvariantCulture, "CASE WHEN {0} < 0 THEN '-' ELSE '' END + REPLACE(STR(ABS({0}) * 100, 9, 0),' ','0')", valor) },
                    new[] { "SinalRem", valor < 0 ? "'-'" : "'0'" },
                    new[] { "DiasTrabalho", Math.Min(30, Math.Abs(l.DiasTrabalho)).ToString(CultureInfo.InvariantCulture) },
                    new[] { "SinalDias", l.DiasTrabalho < 0 ? "'-'" : "'0'" },
                    new[] { "ValorContribEmpresa", string.Format(CultureInfo.InvariantCulture, "{0} * {1} / 100", valor, l.Taxa) },
                    new[] { "ValorContribFuncionario", string.Format(CultureInfo.InvariantCulture, "{0} * {1} / 100", valor, l.TaxaFuncionario) },
                    new[] { "Editado", "1" }
                };

                // Unchanged and Detached lines match no case and produce no statement.
                switch (l.State)
                {
                    case DataRowState.Modified:
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "UPDATE CadastroSegSocial SET {0} WHERE Chave = {1} AND MesMapa = '{2}';",
                            string.Join(", ", campos.Select(c => c[0] + " = " + c[1])), l.Chave, mesMapa));
                        break;
                    // UPDATE and DELETE match on both Chave and MesMapa, while the INSERT source
                    // row is matched on Chave alone.
                    case DataRowState.Deleted:
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "DELETE FROM CadastroSegSocial WHERE Chave = {0} AND MesMapa = '{1}';", l.Chave, mesMapa));
                        break;
                    case DataRowState.Added:
                        string copiados = "SegSocial, TiposProcessamento, Estabelecimento, NumContribuinteEstab, Funcionario, Nome, DataNascimento, TipoBeneficiario, NumBeneficiario, Ano, DescargaCC, CodEstabSS, CodigoTaxaSS, IDApolice, Profissao";
                        // Listed columns are copied from the model row, campos supply the new
                        // values, MesMapa is set, and the exemption and insurance columns are set
                        // to 0. Outside V10 the key is computed as MAX(Chave) + 1 inside the same
                        // statement.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
                            "INSERT INTO CadastroSegSocial ({0}, {1}{2}, MesMapa, NumDiasIsento, ValorIsentoSubsAlim, ValorSeguros, DiasIsencao, ValorIsentoSubsidio) "
                            + "SELECT {0}, {3}{4}, '{5}', 0, 0, 0, 0, 0 FROM CadastroSegSocial WHERE Chave = {6};",
                            copiados, string.Join(", ", campos.Select(c => c[0])), isV10 ? "" : ", Chave",
                            string.Join(", ", campos.Select(c => c[1])), isV10 ? "" : ", (SELECT MAX(Chave) + 1 FROM CadastroSegSocial)", mesMapa, l._chaveModelo));
                        break;
                }
            }

            return sb.ToString();
        }
    }
}

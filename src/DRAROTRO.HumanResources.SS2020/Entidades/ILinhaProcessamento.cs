/*
 * Read view shared by the layoff and ApoioRetoma processing rows, so code can handle either kind
 * through one type; each implementation returns a fixed OrigemLinha and maps DuracaoSegSocial to
 * its Duracao.
 */
namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public interface ILinhaProcessamento : ISelectable
    {
        string Empresa { get; }
        string Funcionario { get; }
        string Remuneracao { get; }
        int NumProc { get; }
        int IdLinha { get; }
        int AnoRef { get; }
        int PeriodoRef { get; }
        double ValorAtual { get; }
        double NovoValor { get; }
        double DuracaoSegSocial { get; }
        double CompensacaoRetribAdicional { get; }
        OrigemLinha OrigemLinha { get; }
        string Situacao { get; }
        int TipoSituacao { get; }
    }
}

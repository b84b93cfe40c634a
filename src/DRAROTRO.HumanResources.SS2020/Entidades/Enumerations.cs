/*
 * Enumerations for the origin of a processing line, the exemption operation and the turnover-drop
 * bracket.
 */
namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public enum OrigemLinha
    {
        LayOffTotal,
        LayOffParcial,
        ApoioRetoma,
        ApoioFamilia,
        TrabNormal
    }

    public enum TipoOperacaoIsentar
    {
        Totalidade = 0,
        /// <summary>
        /// Shares 0 with Totalidade, so the two values cannot be told apart.
        /// </summary>
        Manter = 0,
        Proporcional = 1,
        ProporcionalSubsidios = 2
    }

    public enum PercentagemQuebraFaturacaoEnumeration
    {
        Indiferente = 0,
        IgualOuSuperior40 = 1,
        IgualOuSuperior60 = 2,
        IgualOuSuperior75 = 3
    }

    public static class EnumerationData
    {
    }
}

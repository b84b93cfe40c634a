/*
 * Adds an integer Tipo to a code and description pair, inheriting its display text and company
 * list.
 */
namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class TipoAusencia : ParCodigoDescricao
    {
        public int Tipo { get; set; }
    }
}

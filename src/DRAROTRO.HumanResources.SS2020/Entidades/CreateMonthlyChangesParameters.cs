/*
 * Bundles an ILinhaProcessamento, a Remuneracao string and an UpdateExists flag into one object.
 */
namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class CreateMonthlyChangesParameters
    {
        public ILinhaProcessamento Linha { get; set; }
        public string Remuneracao { get; set; }
        public bool UpdateExists { get; set; }
    }
}

/*
 * Represents a period entry and formats it for lists as Periodo, a colon, then NomeMes and Ano
 * separated by a slash.
 */
namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class LinhaPeriodo
    {
        public string Periodo { get; set; }
        public int Ano { get; set; }
        public int NumPeriodo { get; set; }
        public string NomeMes { get; set; }

        public override string ToString()
        {
            return $"{Periodo}: {NomeMes}/{Ano}";
        }
    }
}

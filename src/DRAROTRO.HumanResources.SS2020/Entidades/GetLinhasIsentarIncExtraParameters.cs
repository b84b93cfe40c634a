/*
 * Input bag for fetching the lines to exempt: the companies and the year and month to read, the
 * Ausencias strings, Percentagem and three option flags.
 */
using System.Collections.Generic;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class GetLinhasIsentarIncExtraParameters
    {
        public IEnumerable<Company> Companies { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
        public IEnumerable<string> Ausencias { get; set; }
        public decimal Percentagem { get; set; }
        public bool AgruparSubsidios { get; set; }
        public bool MostrarApenasComValorSujeito { get; set; }
        public bool PPAAcertos { get; set; }
    }
}

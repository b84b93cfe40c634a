/*
 * Carries the LinhaSS rows, absence codes and option flags for a contribution update.
 * AgrupaMovDRi, Ano, Mes and origem can only be assigned within this assembly, so outside callers
 * leave them at their type defaults.
 */
using System.Collections.Generic;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class UpdateSSParameters
    {
        public IEnumerable<LinhaSS> linhas { get; set; }
        public IEnumerable<string> Ausencias { get; set; }
        public bool AtualizaDiasRemuneracaoPrincipal { get; set; }
        public bool ArredondaTaxa { get; set; }
        public bool Limite30 { get; set; }
        public bool AgrupaMovDRi { get; internal set; }
        public int Ano { get; internal set; }
        public int Mes { get; internal set; }
        public OrigemLinha origem { get; internal set; }
    }
}

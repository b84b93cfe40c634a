/*
 * Pairs a code with a description for pick lists, with an optional list of associated companies.
 */
using System.Collections.Generic;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class ParCodigoDescricao
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public override string ToString()
        {
            // Both null gives "(Nenhum)", and a null code shows only Descricao. A null Descricao
            // with a code still ends in " - ", because concatenation treats null as empty.
            if (Codigo == null && Descricao == null)
                return "(Nenhum)";

            if (Codigo == null)
                return Descricao;

            return Codigo + " - " + Descricao;
        }

        public List<Company> AssociatedCompanies { get; set; }
    }
}

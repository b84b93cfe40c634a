/*
 * Holds a coded, named list of client identifiers tied to a company. Its text form joins the code,
 * the name and the company code, and is empty when there is no company.
 */
using DRAROTRO.HumanResources.SS2020.Engines;
using DRAROTRO.HumanResources.SS2020.Helpers;
using System.Collections.Generic;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class ClientList
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public Company Company { get; set; }
        public List<string> Clients { get; set; }
        public override string ToString()
        {
            if (Company==null) {
                return string.Empty;
            }
            return string.Format("{0}, {1} ({2})",Codigo,Nome,Company.Codigo);
        }

    }

}

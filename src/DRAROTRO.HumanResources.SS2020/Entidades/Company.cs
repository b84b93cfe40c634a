/*
 * Holds a company's code and description, derives a database name from the code, and formats both
 * for display in lists.
 */
namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class Company
    {

        public bool Selected { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public override string ToString()
        {
            // Joins with four spaces, so Codigo "01" and Descricao "Alfa" read "01    Alfa".
            return Codigo + "    " + Descricao;
        }

        public string DBName
        {
            // Prefixes the fixed text "PRI", so Codigo "01" gives "PRI01".
            get { return "PRI" + Codigo; }
        }

        public string Categoria { get; set; }
    }
}

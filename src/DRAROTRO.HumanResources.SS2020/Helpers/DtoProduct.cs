/*
 * Plain data carriers: a product entry pairs a line, a version and display text with the engine
 * type to create, and a user pairs a login with a password.
 */
using DRAROTRO.HumanResources.SS2020.Engines;
using DRAROTRO.HumanResources.SS2020.Entities;
using System;

namespace DRAROTRO.HumanResources.SS2020.Helpers
{
    public class DtoProduct
    {
        public string Linha { get; set; }
        public int Versao { get; set; }
        public string DescricaoVersao { get; set; }
        public Enums.LinhaProdutos LinhaProduto { get; set; }
        public Type Engine { get; set; }
    }

    public class ErpUser
    {
        public string Login { get; set; }
        public string Pwd { get; set; }
    }
}

/*
 * Carries the session-wide choices as one mutable object: product, instance, credentials, year and
 * month, chosen companies and engine.
 */
using System.Collections.Generic;
using DRAROTRO.HumanResources.SS2020.Helpers;
using DRAROTRO.HumanResources.SS2020.Engines;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class Context
    {
        public Context()
        {
            // ShowTypeAndInstance starts true, and every other member keeps its type default.
            ShowTypeAndInstance = true;
        }

        public DtoProduct SelectedProduct { get; set; }

        public string SelectedInstance { get; set; }

        public string UserName { get; set; }
        public string Password { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }

        /// <summary>
        /// Public field with no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<Company> SelectedCompanies;

        /// <summary>
        /// Also a public field left null until assigned.
        /// </summary>
        public EngineBase Engine;

        public bool ShowTypeAndInstance { get; set; }
    }
}

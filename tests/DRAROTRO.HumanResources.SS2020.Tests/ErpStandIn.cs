/*
 * Points the product code at the ERP data folder stubs/Erp/Dados through the PERCURSOSGP100
 * variable, and builds a logged-in Context the way the application pages do. That variable and the
 * thread culture are process-wide, so the assembly turns off xUnit test parallelization to keep
 * tests from seeing each other's settings.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DRAROTRO.HumanResources.SS2020.Engines;
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRAROTRO.HumanResources.SS2020.Tests
{
    // Liga os testes aos dados do stand-in do ERP (stubs/Erp/Dados), como o comando de arranque do README.
    internal static class ErpStandIn
    {
        public static string Pasta
        {
            get {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // Walks up from the test binaries' folder until some ancestor holds
                // stubs/Erp/Dados; if none does, dir becomes null past the root and the next check
                // throws.
                while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "Erp", "Dados")))
                    dir = dir.Parent;
                return Path.Combine(dir.FullName, "stubs", "Erp", "Dados");
            }
        }

        public static void Ativa()
        {
            // ProductHelper finds products and instances through this variable, so every helper
            // here calls Ativa first.
            Environment.SetEnvironmentVariable("PERCURSOSGP100", Pasta);
        }

        // Produto, instância e login como a página Installation os faz; empresas e período como a página de empresas.
        public static Context Entra(string instancia = "DEFAULT", string utilizador = "admin", string password = "admin")
        {
            Ativa();
            // First takes the first Professional product, whereas Motor in the engine tests
            // demands exactly one.
            var produto = ProductHelper.GetProducts().First(p => p.LinhaProduto == Enums.LinhaProdutos.lpProfissional);
            var context = new Context { SelectedProduct = produto, SelectedInstance = instancia };
            context.Engine = (EngineBase)Activator.CreateInstance(produto.Engine);
            context.Engine.Initialize(produto.LinhaProduto, instancia, produto.Versao);
            // Logs in without Windows authentication; the context keeps the ERP user's login and
            // password from the result, not the arguments.
            var erpUser = context.Engine.ValidateLogin(utilizador, password, false);
            context.UserName = erpUser.Login;
            context.Password = erpUser.Pwd;
            // GetCompanies gets a no-op progress handler and an uncancelled CancelEventArgs; its
            // result becomes the selection every operation works on.
            context.SelectedCompanies = context.Engine.GetCompanies((s, e) => { }, new CancelEventArgs()).ToList();
            // The working period is fixed to March 2021, the month the tests seed as 202103.
            context.Ano = 2021;
            context.Mes = 3;
            return context;
        }
    }
}

/*
 * Connects the human resources application to the ERP platform. It adds an assembly resolver so
 * platform DLLs load from the ERP install folder, logs the user in, lists the companies the user
 * may open that also have the "RHP" module, and reads client lists from the "GAB" company
 * databases. Initialize must run first, because it sets ErpInstallPath, which the resolver depends
 * on. ValidateLogin must then succeed before the other instance members are used, because it
 * creates Plataforma and fixes UserName and Password. MotorLE keeps a single ErpBS open on one
 * company and switches companies on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using AdmBE100;
using AdmEngine100;
using ErpBS100;
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;
using StdBE100;
using StdPlatBS100;
using System.IO;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public partial class EngineV10 : EngineBase
    {
        public EngineV10()
        {
            // Registered at construction so that every failed assembly load in the app domain goes
            // through AssemblyResolveHandler, from the first platform type touched onward.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveHandler);
        }

        public override bool Initialize(Enums.LinhaProdutos line, String instance, Int32 version)
        {
            base.Initialize(line, instance, version);
           
            // For version 101 the resolver is removed and ErpInstallPath is not set, so the
            // runtime's normal probing applies. Every other version gets the install folder the
            // resolver searches.
            if (version == 101)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(AssemblyResolveHandler);
            }
            else
                ErpInstallPath = ProductHelper.GetErpInstallFolder(version, line, instance);

            return true;
        }

        /// <summary>
        /// Looks for "&lt;Name&gt;.dll" in ErpInstallPath. If it is not there and the request names
        /// a culture, the code looks in a culture subfolder instead. For example, "X.resources,
        /// Culture=pt-PT" has the parent culture "pt", so the path tried is
        /// ErpInstallPath\pt\X.resources.dll. A neutral culture such as "pt" has an empty parent
        /// name, so its own name is used.
        /// </summary>
        private Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            // Loads required PMOE DLLs from DRAROTRO Installation folder
            AssemblyName requestedAssembly = new AssemblyName(args.Name);
            String assemblyFilename;

            assemblyFilename = Path.Combine(ErpInstallPath, requestedAssembly.Name + ".dll");
            Trace.TraceInformation("Attempting to load " + requestedAssembly + " from  " + ErpInstallPath + "...");
            if (File.Exists(assemblyFilename))
            {
                // Try in the same folder
                return Assembly.LoadFrom(assemblyFilename);
            }
            else if (!String.IsNullOrWhiteSpace(requestedAssembly.CultureName))
            {
                // If it's a resource package, check in the appropriate subfolder
                assemblyFilename = Path.Combine(ErpInstallPath, String.IsNullOrEmpty(requestedAssembly.CultureInfo?.Parent?.Name) ? requestedAssembly.CultureInfo.Name : requestedAssembly.CultureInfo.Parent.Name, requestedAssembly.Name + ".dll");
                if (File.Exists(assemblyFilename))
                {
                    return Assembly.LoadFrom(assemblyFilename);
                }
                else
                    Trace.TraceWarning("Could not find assembly " + requestedAssembly + ".");
            }
            else
                Trace.TraceWarning("Could not find assembly " + requestedAssembly + ".");

            // Returning null lets the runtime go on and report the load failure to the caller.
            return null;
        }

        #region Static

        /// <summary>
        /// This is an iterator, so the registry is only read when the result is enumerated. Each
        /// product line is yielded only when the registry reports instances for it, and both use
        /// version 101 and this engine type.
        /// </summary>
        public static IEnumerable<DtoProduct> GetSupportedProducts()
        {
            // Executive
            if (RegistryHelper.DrarotroInstancesV1010(Enums.LinhaProdutos.lpEmpresarial) != null)
                yield return new DtoProduct { Linha = "10.1", Versao = 101, DescricaoVersao = "Drarotro Executive 10.10", LinhaProduto = Enums.LinhaProdutos.lpEmpresarial, Engine = typeof(EngineV10) };

            // Professional
            if (RegistryHelper.DrarotroInstancesV1010(Enums.LinhaProdutos.lpProfissional) != null)
                yield return new DtoProduct { Linha = "10.1", Versao = 101, DescricaoVersao = "Drarotro Professional 10.10", LinhaProduto = Enums.LinhaProdutos.lpProfissional, Engine = typeof(EngineV10) };
        }

        public override ErpUser ValidateLogin(string user, string pwd, bool WinAuth)
        {
            // Stored before the platform opens. After a successful login they are overwritten with
            // the resolved credentials, which MotorLE later uses.
            UserName = user;
            Password = pwd;

            Plataforma = new StdPlatBS();

            StdBETransaccao myTrans = new StdBETransaccao();

            StdBSConfApl AplInf = new StdBSConfApl();

            AplInf.AbvtApl = "RHP";
            AplInf.NomeAplicacao = "Human Resources";
            AplInf.Utilizador = user;
            AplInf.PwdUtilizador = pwd;
            AplInf.Instancia = Instance;
            AplInf.AutenticacaoWindows = WinAuth;

            try
            {
                Trace.TraceInformation("A aceder à plataforma...");
                // Line is mapped to an integer by Enums.ToIntPlatformType and then cast to the
                // platform's own enum.
                StdBETipos.EnumTipoPlataforma tipoPlataforma = (StdBETipos.EnumTipoPlataforma)Enums.ToIntPlatformType(Line);
                Plataforma.AbrePlataforma(tipoPlataforma, AplInf);

                // Opening the platform can leave it uninitialised without throwing, so that state
                // is turned into an exception here.
                if (!Plataforma.Inicializada)
                    throw new Exception("Plataforma não inicializada.");

                Trace.TraceInformation("Tipo de Ambiente = {0}", Plataforma.Contexto.TipoAmbiente);
                Trace.TraceInformation("Plataforma OK.");

                #region Utilizador

                Trace.TraceInformation("Verificação de utilizador.");

                StdBELoginDrarotro loginDrarotro;

                // With Windows authentication, the given user is mapped to a platform login and
                // the supplied password is ignored. The stored password is passed through
                // Descripta with 20 before use.
                if (WinAuth)
                {
                    // Obtenção de utilizador DRAROTRO
                    loginDrarotro = Plataforma.Administrador.NovoMotorAdm.Utilizadores.DaLoginDrarotro(user);

                    if (loginDrarotro == null)
                        throw new Exception("Não existe utilizador DRAROTRO associado ao utilizador atual.");

                    user = loginDrarotro.Utilizador;
                    pwd = loginDrarotro.Password;
                    pwd = Plataforma.Criptografia.Descripta(pwd, 20);
                }

                clsUtilizadores.EnumLogin loginEnum = Plataforma.Administrador.MotorAdm.Utilizadores.Login(user, pwd, false);

                // Only ValidoV9 is accepted. Any enum value not tested below is reported as a
                // nonexistent user.
                if (loginEnum == clsUtilizadores.EnumLogin.ValidoV9)
                {
                    UserName = user;
                    Password = pwd;

                    var dtoUser = new ErpUser
                    {
                        Login = user,
                        Pwd = pwd
                    };

                    return dtoUser;
                }
                else if (loginEnum == clsUtilizadores.EnumLogin.Desativado)
                {
                    throw new Exception("Utilizador desativado.");
                }
                else if (loginEnum == clsUtilizadores.EnumLogin.LoginInvalido)
                {
                    throw new Exception("Password inválida.");
                }
                else
                {
                    throw new Exception("Utilizador inexistente.");
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Every failure, including the explicit ones above, is logged and then rethrown to
                // the caller.
                Trace.TraceError("Erro ao ligar ao ERP DRAROTRO: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Keeps the user's companies whose Identificador also appears among the "RHP" module
        /// companies. The progress handler is invoked directly, so it must not be null. Progress is
        /// reported at 0, 20 and 30, then as 30 + countP*70/count with integer division. With count
        /// 4, the first step gives 30 + 70/4 = 47, and the last gives 100.
        /// </summary>
        public override IEnumerable<Company> GetCompanies(ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            Dictionary<String, String> categorias = new Dictionary<String, String>();
            List<Company> companies = new List<Company>();

            try
            {
                progress(this, new ProgressChangedEventArgs(0, "A enumerar empresas do utilizador."));
                var empUtilizador = Plataforma.Administrador.NovoMotorAdm.Empresas.ListaEmpresasUtilizador(UserName, false).Cast<AdmBEEmpresa>();
                if (cancelArgs.Cancel)
                    throw new OperationCanceledException();

                progress(this, new ProgressChangedEventArgs(20, "A enumerar empresas com módulo de Recursos Humanos."));
                var empModulo = Plataforma.Administrador.NovoMotorAdm.Empresas.ListaEmpresasAplicacao("RHP", false).Cast<AdmBEEmpresa>();

                progress(this, new ProgressChangedEventArgs(30, "A construir lista de empresas."));
                if (cancelArgs.Cancel)
                    throw new OperationCanceledException();

                // When count is zero the loop body never runs, so the division below is never
                // reached.
                Int32 count = empUtilizador.Count();
                Int32 countP = 0;

                foreach (var item in empUtilizador)
                {
                    // empModulo is a lazy cast over the module list, so this scans the whole list
                    // once for each user company.
                    var exists = empModulo.Any(i => i.Identificador == item.Identificador);

                    if (exists)
                    {
                        String nomeCategoria = String.Empty;

                        // Category descriptions are cached so each code is edited once. A failed
                        // TryGetValue sets nomeCategoria to null. If Edita also returns null,
                        // Categoria ends up null and nothing is cached, so the same code is looked
                        // up again for the next company.
                        if (!String.IsNullOrWhiteSpace(item.Categoria) && !categorias.TryGetValue(item.Categoria, out nomeCategoria))
                        {
                            var categoria = Plataforma.Administrador.NovoMotorAdm.CategoriasEmpresas.Edita(item.Categoria);
                            if (categoria != null)
                            {
                                nomeCategoria = categoria.Descricao;
                                categorias.Add(item.Categoria, nomeCategoria);
                            }
                        }

                        var company = new Company() { Codigo = item.Identificador, Descricao = item.IDNome, Categoria = nomeCategoria };

                        companies.Add(company);
                    }

                    ++countP;
                    progress(this, new ProgressChangedEventArgs(30 + (countP * 70) / count, "A construir lista de empresas."));
                    if (cancelArgs.Cancel)
                        throw new OperationCanceledException();
                }

                return companies;
            }
            catch (OperationCanceledException)
            {
                return companies;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Erro ao carregar empresas: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// True when the licence reports the "SPR.BAS" submodule.
        /// </summary>
        public override Boolean TemLicencaGabinetes() => Plataforma.Contexto.Licenca.Submodulos("SPR.BAS") != null;

        /// <summary>
        /// For each "GAB" company whose code matches one in companies, the code queries its
        /// database for client lists. Failures for one company are logged and that company is
        /// skipped. Progress is i*100/Count truncated, so with 3 companies it reports 33, 66 and
        /// 100. On cancellation the loop breaks and the partial list is returned.
        /// </summary>
        public override IEnumerable<ClientList> GetClientLists(IEnumerable<Company> companies, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            try
            {
                var list = new List<ClientList>();

                var empresasContab = Plataforma.Administrador.MotorAdm.ListaEmpresas(Plataforma.Contexto.TipoAmbiente, "GAB", true);

                Int32 i = 0;

                foreach (clsFichaEmpresa empresa in empresasContab)
                {
                    Company company = companies.FirstOrDefault(c => c.Codigo == empresa.Codigo);

                    if (company != null)
                    {
                        try
                        {
                            // Any "]" in DBName is doubled so the name stays inside the bracketed
                            // identifier. Only clients whose "PRI" + code database exists are
                            // returned.
                            var consulta = Plataforma.Administrador.Consulta(String.Format(@"SELECT L.Lista, L.Descricao, Empresa = COALESCE(C.CodPRIEMPRE, LC.CodPRIEMPRE)
FROM [{0}]..ListaClientes L (NOLOCK)
	 INNER JOIN [{0}]..ListaClientesClientes LC (NOLOCK) ON L.Lista = LC.Lista
	 INNER JOIN [{0}]..Clientes C ON LC.Cliente = C.Cliente 
WHERE DB_ID('PRI' + COALESCE(C.CodPRIEMPRE, LC.CodPRIEMPRE)) > 0 
ORDER BY L.Lista, LC.Cliente", company.DBName.Replace("]", "]]")));

                            ClientList cl = null;

                            while (!consulta.NoFim())
                            {

                                // Rows are ordered by Lista, so a new ClientList starts only when
                                // the list code changes. Every row then adds its client company
                                // code to the current list.
                                if (cl == null || cl.Codigo != Convert.ToString(consulta.Valor("Lista")))
                                {
                                    cl = new ClientList { Company = company, Codigo = Convert.ToString(consulta.Valor("Lista")), Nome = Convert.ToString(consulta.Valor("Descricao")) };
                                    cl.Clients = new List<string>();
                                    list.Add(cl);
                                }

                                cl.Clients.Add(Convert.ToString(consulta.Valor("Empresa")));

                                consulta.Seguinte();
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError("Erro ao ler listas de clientes da empresa " + empresa.Codigo + ": " + ex.Message);
                        }
                    }

                    i++;

                    progress(this, new ProgressChangedEventArgs((Int32)(i * 100.0 / empresasContab.Count), "Ler listas de clientes da empresa " + empresa.Codigo));

                    if (cancelArgs.Cancel)
                        break;
                }

                return list;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Erro ao carregar empresas: " + ex.Message);
                throw ex;
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Motor is the single cached business engine with at most one company open. Plataforma is
        /// created by ValidateLogin.
        /// </summary>
        private ErpBS100.ErpBS Motor;
        private StdPlatBS100.StdPlatBS Plataforma;

        /// <summary>
        /// Reuses Motor when it already has the requested company open. Otherwise it closes the
        /// open company, or creates the engine on first use, and then opens the requested company
        /// with the stored UserName, Password and Instance.
        /// </summary>
        private ErpBS MotorLE(String empresa)
        {
            if (Motor != null)
            {
                if (Motor.Contexto.CodEmp == empresa && Motor.Contexto.EmpresaAberta)
                    return Motor;

                Motor.FechaEmpresaTrabalho();
            }
            else
                Motor = new ErpBS();

            Motor.AbreEmpresaTrabalho((StdBETipos.EnumTipoPlataforma)Enums.ToIntPlatformType(Line), empresa, UserName, Password, null, Instance, true);

            return Motor;
        }
        #endregion

    }
}

/*
 * Locates installed ERP products and instances in HKLM under SOFTWARE\DRAROTRO, or its Wow6432Node
 * path on 64-bit Windows. Product keys join a prefix from GetProduct with the version, e.g.
 * lpProfissional and 100 give SGP100. Instances are subkeys of that key, and an ADM subkey holds
 * the install path. Version 900 uses a fixed folder instead. DrarotroInstancesV1010 reads
 * instances from the runtime configuration after routing assembly loading to a folder named by an
 * environment variable.
 */
using Microsoft.Win32;
using Drarotro.Platform.Runtime;
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace DRAROTRO.HumanResources.SS2020.Helpers
{
  internal static class RegistryHelper
  {
    /// <summary>
    /// Registry.GetValue gives null for a missing key and defaultValue for a missing value, so both
    /// end as defaultValue; the cast throws when the stored type isn't T.
    /// </summary>
    public static T GetValue<T>(string registryKeyPath, string value, T defaultValue = default(T))
    {
        return (T)(Registry.GetValue(registryKeyPath, value, defaultValue) ?? defaultValue);
    }

    public static RegistryKey DrarotroBaseKey()
    {
        RegistryKey _localMachine = Registry.LocalMachine;
        string _key = string.Empty;
        if (Environment.Is64BitOperatingSystem)
            _key = @"SOFTWARE\Wow6432Node\DRAROTRO\";
        else
            _key = @"SOFTWARE\DRAROTRO\";

        return _localMachine.OpenSubKey(_key);
    }

    public static RegistryKey DrarotroKey(int ErpVersion,
                                            Enums.LinhaProdutos linha = Enums.LinhaProdutos.lpProfissional)
    {

        RegistryKey _localMachine = Registry.LocalMachine;
        string _key = string.Empty;

        string pr = string.Empty;
        pr = GetProduct(linha);
        //ver a chave a procurar
        if (Environment.Is64BitOperatingSystem)
            _key = @"SOFTWARE\Wow6432Node\DRAROTRO\{0}{1}\";
        else
            _key = @"SOFTWARE\DRAROTRO\{0}{1}\";

        // E.g. lpEasy and 100 open SOFTWARE\DRAROTRO\SGEZ100\, giving null when that key is
        // absent.
        return _localMachine.OpenSubKey(string.Format(_key, pr, ErpVersion));
    }

    public static RegistryKey DrarotroInstanceKey(int ErpVersion, 
                                                    Enums.LinhaProdutos linha = Enums.LinhaProdutos.lpProfissional,
                                                    string instancia = "DEFAULT")
    {
        // A missing product key yields null instead of throwing; the instance is a direct subkey,
        // e.g. SGP100\DEFAULT\.
        return DrarotroKey(ErpVersion, linha)?.OpenSubKey(string.Format(@"{0}\", instancia));
    }

    public static string GetEngineInstallPath(int erpVersion, Enums.LinhaProdutos linha = Enums.LinhaProdutos.lpProfissional, string instancia = "DEFAULT")
    {
        // Version 900 ignores the line and instance and returns the SG900 folder under Common
        // Files, the x86 one on 64-bit Windows.
        if (erpVersion == 900) {
            return Path.Combine(Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.CommonProgramFilesX86 : Environment.SpecialFolder.CommonProgramFiles), "DRAROTRO", "SG900");
        }
        else {
            var _key = DrarotroInstanceKey(erpVersion, linha, instancia)?.OpenSubKey("ADM"); // sempre procura a ADM
            // Null when the instance key, its ADM subkey or the PERCURSOAPL value is missing.
            return _key?.GetValue("PERCURSOAPL")?.ToString();
        }
    }

    /// <summary>
    /// Builds the ADM key path as text, without a hive, for versions 900 and 100 on the Empresarial
    /// and Profissional lines. E.g. 100, lpProfissional and DEFAULT end in SGP100\DEFAULT\ADM\;
    /// other combinations give an empty string.
    /// </summary>
    private static string GetRegistryKey(int version, Enums.LinhaProdutos platformType, string instance)
    {

        string _key = string.Empty;
        if (Environment.Is64BitOperatingSystem)
            _key = @"SOFTWARE\Wow6432Node\DRAROTRO\";
        else
            _key = @"SOFTWARE\DRAROTRO\";


        if (version == 900) {
            switch (platformType) {
            case Enums.LinhaProdutos.lpEmpresarial:
                return _key + @"SGE900\" + instance + @"\ADM\";
            case Enums.LinhaProdutos.lpProfissional:
                return _key + @"SGP900\" + instance + @"\ADM\";
            }
        }

        if (version == 100) {
            switch (platformType) {
            case Enums.LinhaProdutos.lpEmpresarial:
                return _key + @"SGE100\" + instance + @"\ADM\";
            case Enums.LinhaProdutos.lpProfissional:
                return _key + @"SGP100\" + instance + @"\ADM\";
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// lpPublic shares the SGE prefix with lpEmpresarial; a value outside the enum gives an empty
    /// prefix.
    /// </summary>
    public static string GetProduct(Enums.LinhaProdutos linha)
    {
        string result = string.Empty;

        switch (linha)
        {
            case Enums.LinhaProdutos.lpEmpresarial:
            case Enums.LinhaProdutos.lpPublic:
                result = "SGE";
                break;
            case Enums.LinhaProdutos.lpProfissional:
                result = "SGP";
                break;
            case Enums.LinhaProdutos.lpStarter:
                result = "SGS";
                break;
            case Enums.LinhaProdutos.lpEasy:
                result = "SGEZ";
                break;
            case Enums.LinhaProdutos.lpExpress:
                result = "SGEX";
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// Returns a product's instance subkey names. It returns null when the key is missing, a
    /// registry call throws, or Default\ADM's TipoAmbiente doesn't fit the line: lpPublic needs at
    /// least 1, other lines at most 1.
    /// </summary>
    public static string[] DrarotroInstances(int erpVersion, 
                                                Enums.LinhaProdutos linha = Enums.LinhaProdutos.lpProfissional)
    {
        try
        {
            //ver a chave a procurar
            var _key = DrarotroKey(erpVersion, linha);

            if (_key == null)
                return null;

            var _adm = _key.OpenSubKey(@"Default\ADM");
            if (_adm != null)
            {
                // A missing value converts to 0, and a non-numeric one is caught and leaves 0, so
                // both pass for ordinary lines and fail for lpPublic. Without Default\ADM, no
                // check applies.
                int _tipo = 0;
                try
                {
                    _tipo = Convert.ToInt32(_adm.GetValue("TipoAmbiente"));
                }
                catch
                {
                }
            
                if (linha == Enums.LinhaProdutos.lpPublic)
                {
                    if (_tipo < 1)
                        return null;
                }
                else
                {
                    if (_tipo > 1)
                        return null;
                }
            }

            return _key.GetSubKeyNames();
        }
        catch { }

        return null;
    }

    /// <summary>
    /// The runtime configuration library needs assemblies from the installed ERP, so an
    /// AssemblyResolve handler loading from the PERCURSOSGE100 or PERCURSOSGP100 folder is attached
    /// first. It stays attached after return, and each call adds one more.
    /// </summary>
    public static string[] DrarotroInstancesV1010(Enums.LinhaProdutos linha)
    {
        var installPath = GetPath(linha);
        // Other lines, or an unset or blank variable, return null before any handler is attached.
        if (string.IsNullOrWhiteSpace(installPath))
            return null;

        AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
        {
            var a = new System.Reflection.AssemblyName(args.Name);
            var dllToLoad = Path.Combine(installPath, a.Name + ".dll");
            Trace.TraceInformation($"Attempting to load {a} from  {installPath}...");
            if (File.Exists(dllToLoad)) {
                return System.Reflection.Assembly.LoadFrom(dllToLoad);
            }
            else if (a.Name.StartsWith("DevExpress")) {
                // DevExpress version tokens are wildcarded: a request for DevExpress.Data.v19.2
                // searches DevExpress.Data.v??.?.dll, and the name that sorts last, e.g. v20.1
                // over v19.2, is loaded.
                Match dx = Regex.Match(a.Name, @"v[0-9][0-9]\.[0-9]");
                if (dx.Success) {
                    var searchPattern = a.Name.Replace(dx.Value, "v??.?") + ".dll";
                    dllToLoad = Directory.GetFiles(installPath, searchPattern)
                                        .OrderByDescending(f => f)
                                        .FirstOrDefault();

                    // File.Exists(null) is false, so finding no match falls through to a null
                    // return and the load fails.
                    if (File.Exists(dllToLoad)) {
                        return System.Reflection.Assembly.LoadFrom(dllToLoad);
                    }

                }
                Trace.TraceInformation($"Attempting to load {a} from  {installPath}...");

            }
            else {
                Trace.TraceWarning($"Could not find assembly {a}.");
            }
            return null;
        };
        //temos de mudar a Fusion para resolver as DLlS
        return DrarotroInstancesV1010Internal(linha);
    }

    /// <summary>
    /// Only Profissional and Empresarial map to runtime platform types; any other line returns
    /// null.
    /// </summary>
    private static string[] DrarotroInstancesV1010Internal(Enums.LinhaProdutos linha)
    {
        if (linha == Enums.LinhaProdutos.lpProfissional)
            return RuntimeConfiguration.Platform(RuntimeConfiguration.EnumPlatformType.Professional)
                                        .Instances
                                        .Select(l => l.Name)
                                        .ToArray();
        else if (linha == Enums.LinhaProdutos.lpEmpresarial)
            return RuntimeConfiguration.Platform(RuntimeConfiguration.EnumPlatformType.Enterprise)
                                        .Instances
                                        .Select(l => l.Name)
                                        .ToArray();
        return null;

    }


    /// <summary>
    /// Points the runtime configuration at the given folder and prints the DEFAULT instance's ADM
    /// module paths to the console.
    /// </summary>
    private static void AccessRuntimeConfig(string percursoDRAROTRO, 
                                            RuntimeConfiguration.EnumPlatformType platformType)
    {
        RuntimeConfiguration.ConfigurationFolder = percursoDRAROTRO;
        Module _module;

        _module = RuntimeConfiguration.Platform(platformType)
                                        .Instance("DEFAULT")
                                        .Module("ADM");

        Console.WriteLine(_module.Abbreviation);
        Console.WriteLine(_module.DataPath);
        Console.WriteLine(_module.ApplicationPath);
        Console.WriteLine(_module.LoginPath);

    }

    /// <summary>
    /// Enterprise wins when PERCURSOSGE100 names an existing folder. Professional needs only a
    /// non-blank PERCURSOSGP100, with no folder check; otherwise the result is null.
    /// </summary>
    private static RuntimeConfiguration.EnumPlatformType? GetPlatformType()
    {
        string env;

        env = System.Environment.GetEnvironmentVariable("PERCURSOSGE100");
        if (!string.IsNullOrWhiteSpace(env) && Directory.Exists(env))
            return RuntimeConfiguration.EnumPlatformType.Enterprise;
        
        env = System.Environment.GetEnvironmentVariable("PERCURSOSGP100");
        if (!string.IsNullOrWhiteSpace(env))
            return RuntimeConfiguration.EnumPlatformType.Professional;
        
        return null;
    }

    private static string GetPath(Enums.LinhaProdutos platformType)
    {
        switch (platformType) {
        case Enums.LinhaProdutos.lpEmpresarial:
            return System.Environment.GetEnvironmentVariable("PERCURSOSGE100");
        case Enums.LinhaProdutos.lpProfissional:
            return System.Environment.GetEnvironmentVariable("PERCURSOSGP100");
        }

        return null;
    }
  }

}

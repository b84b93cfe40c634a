/*
 * Finds the supported ERP products and where they are installed. Products come from each
 * EngineBase subclass in this assembly that has a public static GetSupportedProducts method.
 * Instances come from the runtime configuration for version 101 and from registry subkeys for
 * every other version.
 */
using DRAROTRO.HumanResources.SS2020.Engines;
using DRAROTRO.HumanResources.SS2020.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DRAROTRO.HumanResources.SS2020.Helpers
{
    internal class ProductHelper
    {
        public static IEnumerable<DtoProduct> GetProducts() 
        {
            foreach (var _type in Assembly.GetExecutingAssembly().GetTypes()) {
                if (_type.IsSubclassOf(typeof(EngineBase))) {
                    // Types without that method, or whose result isn't an IEnumerable<DtoProduct>,
                    // are skipped without error.
                    var _getVersions = _type.GetMethod("GetSupportedProducts", BindingFlags.Static | BindingFlags.Public);

                    if (_getVersions != null) {
                        var _versions = _getVersions.Invoke(null, null) as IEnumerable<DtoProduct>;

                        if (_versions != null) {
                            foreach (var _v in _versions) {
                                // The scan is lazy and runs only as the caller enumerates, so
                                // callers that need a list call ToList.
                                yield return _v;
                            }
                        }
                    }
                }
            }
        }

        public static  List<string> GetInstances(int versao, Enums.LinhaProdutos linha)
        {

          // Other versions list subkeys under the line's key, with an empty instance name passed.
          // Names containing SETUP in any case are dropped, and a missing key gives null.
          if (versao == 101)
            return RegistryHelper.DrarotroInstancesV1010(linha).ToList();
          //ir buscar as instancias ao registo
          return RegistryHelper.DrarotroInstanceKey(versao,
                                                      linha,
                                                      string.Empty)
                                    ?.GetSubKeyNames()
                                    .Where(s => !s.ToUpper().Contains("SETUP"))
                                    .ToList();

        }

        public static string GetErpInstallFolder(int version, Enums.LinhaProdutos platformType, string instance)
        {

            return RegistryHelper.GetEngineInstallPath(version, platformType, instance);
        }
    }


}

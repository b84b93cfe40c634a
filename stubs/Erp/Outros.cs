// Stand-in for the DRAROTRO ERP platform (UpgradeHelpers.DB and the namespaces the code only imports: BasBE100,
// Interop.StdBE100, Drarotro.Platform.Utils, Drarotro.Platform.Database.Access, UtilsAPL).
using System.Data.Common;

namespace UpgradeHelpers.DB
{
    public static class DbConnectionHelper
    {
        // O tempo por omissão do ADO.NET.
        public static void ResetCommandTimeOut(DbCommand command) => command.CommandTimeout = 30;
    }

    public static class TransactionManager
    {
        // As transacções do motor são em memória: não há transacção SQL a juntar ao comando.
        public static void SetCommandTransaction(DbCommand command)
        {
        }
    }
}

namespace BasBE100
{
    public static class BasBETipos
    {
    }
}

namespace Interop.StdBE100
{
    public static class StdBETiposInterop
    {
    }
}

namespace Drarotro.Platform.Utils
{
    public static class PlatformUtils
    {
    }
}

namespace Drarotro.Platform.Database.Access
{
    public static class DatabaseAccess
    {
    }
}

namespace UtilsAPL
{
    public static class Functions
    {
    }
}

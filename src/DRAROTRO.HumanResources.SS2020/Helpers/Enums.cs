/*
 * Defines the ERP product lines and how each maps to an integer platform type.
 */
namespace DRAROTRO.HumanResources.SS2020.Helpers
{
    public static class Enums
    {
        public enum LinhaProdutos
        {
            lpEmpresarial = 0,
            lpProfissional = 1,
            lpStarter = 2,
            lpEasy = 3,
            lpExpress = 4,
            lpPublic = 5
        }

        public static int ToIntPlatformType(this LinhaProdutos linha)
        {
          // lpPublic shares 0 with lpEmpresarial; every other line keeps its own value, e.g.
          // lpExpress gives 4.
          if (linha == LinhaProdutos.lpPublic)
            return 0;

          return (int)linha;
        }
    }
}

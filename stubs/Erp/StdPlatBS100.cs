// Stand-in for the DRAROTRO ERP platform (StdPlatBS100): a plataforma aberta numa instância dos dados da instalação,
// com o administrador, a licença (que recusa sempre) e a cifra das passwords.
using System;
using System.Data;
using System.Globalization;
using System.Text;
using AdmEngine100;
using Drarotro.Erp.Stub;
using StdBE100;

namespace StdPlatBS100
{
    public class StdPlatBS
    {
        public bool Inicializada { get; private set; }

        public StdBSContextoPlataforma Contexto { get; } = new StdBSContextoPlataforma();

        public StdBSAdministrador Administrador { get; private set; }

        public StdBSCriptografia Criptografia { get; } = new StdBSCriptografia();

        public StdBSUtils Utils { get; } = new StdBSUtils();

        public void AbrePlataforma(StdBETipos.EnumTipoPlataforma tipo, StdBSConfApl confApl)
        {
            Instalacao instalacao = Instalacao.Le(tipo == StdBETipos.EnumTipoPlataforma.tpEmpresarial);
            var instancia = instalacao.Instancia(confApl.Instancia) ?? throw new Exception("A instância " + confApl.Instancia + " não existe.");

            Contexto.TipoAmbiente = (StdBETipos.EnumTipoAmbiente)Enum.Parse(typeof(StdBETipos.EnumTipoAmbiente), (string)instancia.Attribute("TipoAmbiente"));
            Administrador = new StdBSAdministrador(instalacao);
            Inicializada = true;
        }
    }

    public class StdBSConfApl
    {
        public string AbvtApl { get; set; }

        public string NomeAplicacao { get; set; }

        public string Utilizador { get; set; }

        public string PwdUtilizador { get; set; }

        public string Instancia { get; set; }

        public bool AutenticacaoWindows { get; set; }
    }

    public class StdBSContextoPlataforma
    {
        public StdBETipos.EnumTipoAmbiente TipoAmbiente { get; internal set; }

        public StdBSLicenca Licenca { get; } = new StdBSLicenca();
    }

    public class StdBSLicenca
    {
        // Não há licença de submódulos na instalação de substituição: recusa sempre.
        public object Submodulos(string submodulo) => null;
    }

    public class StdBSAdministrador
    {
        internal StdBSAdministrador(Instalacao instalacao)
        {
            MotorAdm = new clsMotorAdm(instalacao);
            NovoMotorAdm = new AdmBSMotor(instalacao);
        }

        public clsMotorAdm MotorAdm { get; }

        public AdmBSMotor NovoMotorAdm { get; }

        // Não há SQL Server: a consulta não devolve registos.
        public StdBELista Consulta(string sql) => new StdBELista(new DataTable());
    }

    // Cifra reversível das passwords guardadas: cada carácter XOR com a chave, em hexadecimal.
    public class StdBSCriptografia
    {
        public string Descripta(string texto, int chave)
        {
            var resultado = new StringBuilder();
            for (int i = 0; i + 1 < texto.Length; i += 2)
                resultado.Append((char)(int.Parse(texto.Substring(i, 2), NumberStyles.HexNumber) ^ chave));
            return resultado.ToString();
        }
    }

    public class StdBSUtils
    {
        public double FDbl(object valor) => valor == null || valor is DBNull ? 0 : Convert.ToDouble(valor);
    }
}

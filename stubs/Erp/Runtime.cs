// Stand-in for the DRAROTRO ERP platform (Drarotro.Platform.Runtime): a configuração das plataformas instaladas,
// lida dos dados da instalação na pasta de PERCURSOSGP100 (Professional) ou PERCURSOSGE100 (Enterprise).
using System.Collections.Generic;
using System.Linq;
using Drarotro.Erp.Stub;

namespace Drarotro.Platform.Runtime
{
    public static class RuntimeConfiguration
    {
        public enum EnumPlatformType { Professional, Enterprise }

        // Quando definida, substitui a pasta dada pela variável da plataforma.
        public static string ConfigurationFolder { get; set; }

        public static PlatformConfiguration Platform(EnumPlatformType platformType)
        {
            return new PlatformConfiguration(ConfigurationFolder == null ? Instalacao.Le(platformType == EnumPlatformType.Enterprise) : Instalacao.Le(ConfigurationFolder));
        }
    }

    public class PlatformConfiguration
    {
        private readonly Instalacao instalacao;

        internal PlatformConfiguration(Instalacao instalacao)
        {
            this.instalacao = instalacao;
        }

        public IEnumerable<InstanceConfiguration> Instances => instalacao.Instancias.Select(i => new InstanceConfiguration(instalacao, (string)i.Attribute("Nome")));

        public InstanceConfiguration Instance(string name) => Instances.FirstOrDefault(i => i.Name == name);
    }

    public class InstanceConfiguration
    {
        private readonly Instalacao instalacao;

        internal InstanceConfiguration(Instalacao instalacao, string name)
        {
            this.instalacao = instalacao;
            Name = name;
        }

        public string Name { get; }

        // Todos os módulos estão instalados na pasta da instalação.
        public Module Module(string abbreviation) => new Module { Abbreviation = abbreviation, DataPath = instalacao.Pasta, ApplicationPath = instalacao.Pasta, LoginPath = instalacao.Pasta };
    }

    public class Module
    {
        public string Abbreviation { get; internal set; }

        public string DataPath { get; internal set; }

        public string ApplicationPath { get; internal set; }

        public string LoginPath { get; internal set; }
    }
}

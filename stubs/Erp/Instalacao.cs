// Stand-in for the DRAROTRO ERP platform (stubs/Erp): a instalação lida de Dados/Drarotro.xml, na pasta indicada por
// PERCURSOSGP100 (Professional) ou PERCURSOSGE100 (Executive), e os registos de cada empresa guardados em memória.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AdmEngine100;
using RhpBE100;
using StdPlatBS100;

namespace Drarotro.Erp.Stub
{
    internal class Instalacao
    {
        private readonly XElement dados;

        private Instalacao(XElement dados)
        {
            this.dados = dados;
        }

        internal string Pasta { get; private set; }

        internal static Instalacao Le(bool empresarial)
        {
            return Le(Environment.GetEnvironmentVariable(empresarial ? "PERCURSOSGE100" : "PERCURSOSGP100"));
        }

        internal static Instalacao Le(string pasta)
        {
            string ficheiro = Path.Combine(pasta ?? string.Empty, "Drarotro.xml");
            if (string.IsNullOrWhiteSpace(pasta) || !File.Exists(ficheiro))
                throw new Exception("A plataforma DRAROTRO não está instalada (" + ficheiro + ").");

            return new Instalacao(XElement.Load(ficheiro)) { Pasta = pasta };
        }

        internal IEnumerable<XElement> Instancias => dados.Element("Instancias").Elements("Instancia");

        internal IEnumerable<XElement> Utilizadores => dados.Element("Utilizadores").Elements("Utilizador");

        internal IEnumerable<XElement> Empresas => dados.Element("Empresas").Elements("Empresa");

        internal XElement Instancia(string nome) => Procura(Instancias, "Nome", nome);

        internal XElement Utilizador(string codigo) => Procura(Utilizadores, "Codigo", codigo);

        internal XElement Empresa(string codigo) => Procura(Empresas, "Codigo", codigo);

        internal XElement Categoria(string codigo) => Procura(dados.Element("Categorias").Elements("Categoria"), "Codigo", codigo);

        internal static bool Lista(XElement elemento, string atributo, string valor)
        {
            return ((string)elemento.Attribute(atributo) ?? string.Empty).Split(' ').Contains(valor, StringComparer.OrdinalIgnoreCase);
        }

        internal clsUtilizadores.EnumLogin Login(string utilizador, string password)
        {
            XElement registo = Utilizador(utilizador);

            if (registo == null)
                return clsUtilizadores.EnumLogin.Inexistente;
            if (!(bool)registo.Attribute("Ativo"))
                return clsUtilizadores.EnumLogin.Desativado;
            if (new StdBSCriptografia().Descripta((string)registo.Attribute("Password"), 20) != password)
                return clsUtilizadores.EnumLogin.LoginInvalido;

            return clsUtilizadores.EnumLogin.ValidoV9;
        }

        private static XElement Procura(IEnumerable<XElement> elementos, string atributo, string valor)
        {
            return elementos.FirstOrDefault(e => string.Equals((string)e.Attribute(atributo), valor, StringComparison.OrdinalIgnoreCase));
        }
    }

    // As tabelas de uma empresa (instância + empresa), partilhadas por todos os motores abertos nela no processo.
    internal class DadosEmpresa
    {
        private static readonly Dictionary<string, DadosEmpresa> empresas = new Dictionary<string, DadosEmpresa>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, Dictionary<string, RhpBERegisto>> tabelas = new Dictionary<string, Dictionary<string, RhpBERegisto>>();

        internal static DadosEmpresa De(string instancia, string empresa)
        {
            string chave = instancia + "|" + empresa;
            if (!empresas.TryGetValue(chave, out DadosEmpresa dados))
                empresas.Add(chave, dados = new DadosEmpresa());
            return dados;
        }

        internal Dictionary<string, RhpBERegisto> Tabela(string nome)
        {
            if (!tabelas.TryGetValue(nome, out Dictionary<string, RhpBERegisto> tabela))
                tabelas.Add(nome, tabela = new Dictionary<string, RhpBERegisto>(StringComparer.OrdinalIgnoreCase));
            return tabela;
        }

        internal Dictionary<string, Dictionary<string, RhpBERegisto>> Copia()
        {
            return tabelas.ToDictionary(t => t.Key, t => new Dictionary<string, RhpBERegisto>(t.Value, StringComparer.OrdinalIgnoreCase));
        }

        // Repõe as tabelas na cópia, mantendo os mesmos dicionários (os serviços abertos guardam-nos).
        internal void Repoe(Dictionary<string, Dictionary<string, RhpBERegisto>> copia)
        {
            foreach (var tabela in tabelas)
            {
                tabela.Value.Clear();
                if (copia.TryGetValue(tabela.Key, out Dictionary<string, RhpBERegisto> registos))
                    foreach (var registo in registos)
                        tabela.Value.Add(registo.Key, registo.Value);
            }
        }
    }
}

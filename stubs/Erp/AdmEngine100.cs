// Stand-in for the DRAROTRO ERP platform (AdmEngine100, AdmBE100): administração da instalação, com os utilizadores,
// as empresas e as categorias lidos dos dados da instalação.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using AdmBE100;
using Drarotro.Erp.Stub;
using StdBE100;

namespace AdmEngine100
{
    public class clsMotorAdm
    {
        private readonly Instalacao instalacao;

        internal clsMotorAdm(Instalacao instalacao)
        {
            this.instalacao = instalacao;
            Utilizadores = new clsUtilizadores(instalacao);
        }

        public clsUtilizadores Utilizadores { get; }

        /// <summary>
        /// tipoAmbiente and todas are ignored here; each company whose Modulos list holds abvtApl
        /// is returned, with only Codigo filled.
        /// </summary>
        public List<clsFichaEmpresa> ListaEmpresas(StdBETipos.EnumTipoAmbiente tipoAmbiente, string abvtApl, bool todas)
        {
            return instalacao.Empresas.Where(e => Instalacao.Lista(e, "Modulos", abvtApl))
                                      .Select(e => new clsFichaEmpresa { Codigo = (string)e.Attribute("Codigo") })
                                      .ToList();
        }
    }

    public class clsUtilizadores
    {
        public enum EnumLogin { ValidoV9, LoginInvalido, Desativado, Inexistente }

        private readonly Instalacao instalacao;

        internal clsUtilizadores(Instalacao instalacao)
        {
            this.instalacao = instalacao;
        }

        /// <summary>
        /// autenticacaoWindows is ignored here: the user and password are checked against the
        /// installation data either way.
        /// </summary>
        public EnumLogin Login(string utilizador, string password, bool autenticacaoWindows) => instalacao.Login(utilizador, password);
    }

    public class clsFichaEmpresa
    {
        public string Codigo { get; set; }
    }

    public class AdmBSMotor
    {
        internal AdmBSMotor(Instalacao instalacao)
        {
            Utilizadores = new AdmBSUtilizadores(instalacao);
            Empresas = new AdmBSEmpresas(instalacao);
            CategoriasEmpresas = new AdmBSCategoriasEmpresas(instalacao);
        }

        public AdmBSUtilizadores Utilizadores { get; }

        public AdmBSEmpresas Empresas { get; }

        public AdmBSCategoriasEmpresas CategoriasEmpresas { get; }
    }

    public class AdmBSUtilizadores
    {
        private readonly Instalacao instalacao;

        internal AdmBSUtilizadores(Instalacao instalacao)
        {
            this.instalacao = instalacao;
        }

        // O utilizador DRAROTRO associado ao utilizador Windows, com a password cifrada como está guardada.
        public StdBELoginDrarotro DaLoginDrarotro(string utilizadorWindows)
        {
            XElement registo = instalacao.Utilizadores.FirstOrDefault(u => string.Equals((string)u.Attribute("UtilizadorWindows"), utilizadorWindows, StringComparison.OrdinalIgnoreCase));

            return registo == null ? null : new StdBELoginDrarotro { Utilizador = (string)registo.Attribute("Codigo"), Password = (string)registo.Attribute("Password") };
        }
    }

    public class AdmBSEmpresas
    {
        private readonly Instalacao instalacao;

        internal AdmBSEmpresas(Instalacao instalacao)
        {
            this.instalacao = instalacao;
        }

        /// <summary>
        /// todas is ignored here in both lists.
        /// </summary>
        public IEnumerable ListaEmpresasUtilizador(string utilizador, bool todas) => Lista(e => Instalacao.Lista(e, "Utilizadores", utilizador));

        public IEnumerable ListaEmpresasAplicacao(string abvtApl, bool todas) => Lista(e => Instalacao.Lista(e, "Modulos", abvtApl));

        private IEnumerable Lista(Func<XElement, bool> filtro)
        {
            return instalacao.Empresas.Where(filtro)
                                      .Select(e => new AdmBEEmpresa { Identificador = (string)e.Attribute("Codigo"), IDNome = (string)e.Attribute("Nome"), Categoria = (string)e.Attribute("Categoria") })
                                      .ToList();
        }
    }

    public class AdmBSCategoriasEmpresas
    {
        private readonly Instalacao instalacao;

        internal AdmBSCategoriasEmpresas(Instalacao instalacao)
        {
            this.instalacao = instalacao;
        }

        public AdmBECategoriaEmpresa Edita(string categoria)
        {
            XElement registo = instalacao.Categoria(categoria);

            return registo == null ? null : new AdmBECategoriaEmpresa { Descricao = (string)registo.Attribute("Descricao") };
        }
    }
}

namespace AdmBE100
{
    public class AdmBEEmpresa
    {
        public string Identificador { get; set; }

        public string IDNome { get; set; }

        public string Categoria { get; set; }
    }

    public class AdmBECategoriaEmpresa
    {
        public string Descricao { get; set; }
    }
}

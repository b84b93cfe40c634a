// Stand-in for the DRAROTRO ERP platform (ErpBS100): o motor de uma empresa aberta com os dados da instalação.
// As entidades gravadas ficam em memória por instância e empresa; não há SQL Server: as consultas não devolvem registos,
// o SQL executado não muda nada e a ligação BDAPL aponta para esta máquina, onde nenhum servidor responde.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AdmEngine100;
using Drarotro.Erp.Stub;
using RhpBE100;
using StdBE100;

namespace ErpBS100
{
    public class ErpBS
    {
        private DadosEmpresa dados;
        private Dictionary<string, Dictionary<string, RhpBERegisto>> copiaTransaccao;

        public ErpContexto Contexto { get; } = new ErpContexto();

        public ErpDSO DSO { get; private set; }

        public ErpRecursosHumanos RecursosHumanos { get; private set; }

        /// <summary>
        /// This stub ignores transaccao and modoExclusivo, and checks the instance, the login and
        /// the user's access to the company only in the installation data it reads.
        /// </summary>
        public void AbreEmpresaTrabalho(StdBETipos.EnumTipoPlataforma tipoPlataforma, string empresa, string utilizador, string password, StdBETransaccao transaccao, string instancia, bool modoExclusivo)
        {
            Instalacao instalacao = Instalacao.Le(tipoPlataforma == StdBETipos.EnumTipoPlataforma.tpEmpresarial);
            XElement registoInstancia = instalacao.Instancia(instancia) ?? throw new Exception("A instância " + instancia + " não existe.");

            if (instalacao.Login(utilizador, password) != clsUtilizadores.EnumLogin.ValidoV9)
                throw new Exception("O utilizador " + utilizador + " não é válido.");

            XElement registoEmpresa = instalacao.Empresa(empresa);
            if (registoEmpresa == null || !Instalacao.Lista(registoEmpresa, "Utilizadores", utilizador))
                throw new Exception("A empresa " + empresa + " não existe ou o utilizador " + utilizador + " não tem acesso.");

            var parametros = new RhpBEParametros();
            foreach (XAttribute atributo in registoEmpresa.Element("ParametrosRH")?.Attributes() ?? Enumerable.Empty<XAttribute>())
                typeof(RhpBEParametros).GetProperty(atributo.Name.LocalName).SetValue(parametros, atributo.Value);

            dados = DadosEmpresa.De(instancia, empresa);
            DSO = new ErpDSO(new SqlConnectionStringBuilder((string)registoInstancia.Attribute("LigacaoSQL")) { InitialCatalog = "PRI" + empresa }.ConnectionString);
            RecursosHumanos = new ErpRecursosHumanos(dados, parametros);
            Contexto.CodEmp = empresa;
            Contexto.IFNIF = (string)registoEmpresa.Attribute("NIF");
            Contexto.EmpresaAberta = true;
        }

        public void FechaEmpresaTrabalho()
        {
            DSO.ligacao.Dispose();
            Contexto.EmpresaAberta = false;
        }

        // A transacção guarda uma cópia das tabelas da empresa; desfazer repõe-na.
        public void IniciaTransaccao() => copiaTransaccao = dados.Copia();

        public void TerminaTransaccao() => copiaTransaccao = null;

        public void DesfazTransaccao()
        {
            if (copiaTransaccao != null)
                dados.Repoe(copiaTransaccao);
            copiaTransaccao = null;
        }

        public StdBELista Consulta(string sql) => new StdBELista(new DataTable());

        // Sem linhas: uma contagem dá 0, qualquer outro valor não existe.
        public object DaValorUnico(string sql) => sql.TrimStart().StartsWith("SELECT COUNT(", StringComparison.OrdinalIgnoreCase) ? (object)0 : null;
    }

    public class ErpContexto
    {
        public string CodEmp { get; internal set; }

        public bool EmpresaAberta { get; internal set; }

        public string IFNIF { get; internal set; }
    }

    public class ErpDSO
    {
        internal readonly SqlConnection ligacao;

        internal ErpDSO(string ligacao)
        {
            this.ligacao = new SqlConnection(ligacao);
        }

        // Aberta no primeiro uso: é aí que se sabe que nenhum servidor responde.
        public SqlConnection BDAPL
        {
            get
            {
                if (ligacao.State != ConnectionState.Open)
                    ligacao.Open();
                return ligacao;
            }
        }

        public ErpPlataforma Plat { get; } = new ErpPlataforma();

        public void ExecuteSQL(string sql)
        {
        }
    }

    public class ErpPlataforma
    {
        public ErpCache Cache { get; } = new ErpCache();

        public ErpRegistos Registos { get; } = new ErpRegistos();
    }

    public class ErpCache
    {
        // O stand-in lê sempre das tabelas em memória: não há cache a limpar.
        public void Clear(string chave)
        {
        }
    }

    public class ErpRegistos
    {
        public void ExecutaComando(string sql)
        {
        }
    }

    public class ErpRecursosHumanos
    {
        internal ErpRecursosHumanos(DadosEmpresa dados, RhpBEParametros parametros)
        {
            Params = parametros;
            CadastroSegSocial = new RhpBSCadastroSegSocial(dados);
            ProcessamentoSegSocial = new RhpBSProcessamentoSegSocial(dados);
            Remuneracoes = new RhpBSRemuneracoes(dados);
            DescontosRem = new RhpBSDescontosRem(dados);
            LimitesIsencaoRem = new RhpBSLimitesIsencaoRem(dados);
            RemuneracoesIncidencia = new RhpBSRemuneracoesIncidencia(dados);
            Faltas = new RhpBSFaltas(dados);
            RemParciaisFalta = new RhpBSRemParciaisFalta(dados);
            RemTotaisFalta = new RhpBSRemTotaisFalta(dados);
            AusenciasProFunc = new RhpBSAusenciasProFunc(dados);
            CadastroFaltas = new RhpBSCadastroFaltas(dados);
            AltMensaisRemuneracoes = new RhpBSAltMensaisRemuneracoes(dados);
            Processamento = new RhpBSProcessamento(dados);
            AusenciasProlongadas = new RhpBSAusenciasProlongadas(dados);
            AusenciasProFaltas = new RhpBSAusenciasProFaltas(dados);
            AusenciasProRem = new RhpBSAusenciasProRem(dados);
            AusenciaComplementos = new RhpBSAusenciaComplementos(dados);
            Descontos = new RhpBSDescontos(dados);
            DescFaltasConsideradas = new RhpBSDescFaltasConsideradas(dados);
            DescontosConsiderados = new RhpBSDescontosConsiderados(dados);
        }

        public RhpBEParametros Params { get; }
        public RhpBSCadastroSegSocial CadastroSegSocial { get; }
        public RhpBSProcessamentoSegSocial ProcessamentoSegSocial { get; }
        public RhpBSRemuneracoes Remuneracoes { get; }
        public RhpBSDescontosRem DescontosRem { get; }
        public RhpBSLimitesIsencaoRem LimitesIsencaoRem { get; }
        public RhpBSRemuneracoesIncidencia RemuneracoesIncidencia { get; }
        public RhpBSFaltas Faltas { get; }
        public RhpBSRemParciaisFalta RemParciaisFalta { get; }
        public RhpBSRemTotaisFalta RemTotaisFalta { get; }
        public RhpBSAusenciasProFunc AusenciasProFunc { get; }
        public RhpBSCadastroFaltas CadastroFaltas { get; }
        public RhpBSAltMensaisRemuneracoes AltMensaisRemuneracoes { get; }
        public RhpBSProcessamento Processamento { get; }
        public RhpBSAusenciasProlongadas AusenciasProlongadas { get; }
        public RhpBSAusenciasProFaltas AusenciasProFaltas { get; }
        public RhpBSAusenciasProRem AusenciasProRem { get; }
        public RhpBSAusenciaComplementos AusenciaComplementos { get; }
        public RhpBSDescontos Descontos { get; }
        public RhpBSDescFaltasConsideradas DescFaltasConsideradas { get; }
        public RhpBSDescontosConsiderados DescontosConsiderados { get; }
        public RhpBSFuncionarios Funcionarios { get; } = new RhpBSFuncionarios();
        public RhpBSSegurancaSocial SegurancaSocial { get; } = new RhpBSSegurancaSocial();
        public RhpBSSituacoes Situacoes { get; } = new RhpBSSituacoes();
        public RhpBSInstrumentos Instrumentos { get; } = new RhpBSInstrumentos();
    }

    // Uma tabela da empresa, com os registos guardados pela chave da entidade.
    public abstract class RhpBSTabela<T> where T : RhpBERegisto
    {
        private readonly Dictionary<string, RhpBERegisto> registos;
        private readonly Func<T, string> chave;

        internal RhpBSTabela(DadosEmpresa dados, Func<T, string> chave)
        {
            registos = dados.Tabela(typeof(T).Name);
            this.chave = chave;
        }

        internal IEnumerable<T> Registos => registos.Values.Cast<T>();

        internal T Le(string codigo) => codigo != null && registos.TryGetValue(codigo, out RhpBERegisto registo) ? (T)registo.Copia() : null;

        internal bool Tem(string codigo) => registos.ContainsKey(codigo);

        internal void Grava(T registo) => registos[chave(registo)] = registo.Copia();

        internal void Apaga(string codigo) => registos.Remove(codigo);

        internal L Lista<L>(Func<T, bool> filtro) where L : List<T>, new()
        {
            var lista = new L();
            lista.AddRange(Registos.Where(filtro).Select(r => (T)r.Copia()));
            return lista;
        }
    }

    public class RhpBSCadastroSegSocial : RhpBSTabela<RhpBECadastroSegSocial>
    {
        internal RhpBSCadastroSegSocial(DadosEmpresa dados) : base(dados, c => c.Chave.ToString(CultureInfo.InvariantCulture)) { }

        public RhpBECadastroSegSocial Edita(int chave) => Le(chave.ToString(CultureInfo.InvariantCulture));

        // Um registo inserido recebe a chave seguinte.
        public void Actualiza(RhpBECadastroSegSocial registo)
        {
            if (registo.EstadoRegisto == StdBETipos.EnumEstadoRegisto.erInserido)
                registo.Chave = Registos.Select(c => c.Chave).DefaultIfEmpty().Max() + 1;
            Grava(registo);
        }
    }

    public class RhpBSProcessamentoSegSocial : RhpBSTabela<RhpBECadastroSegSocial>
    {
        internal RhpBSProcessamentoSegSocial(DadosEmpresa dados) : base(dados, c => c.Chave.ToString(CultureInfo.InvariantCulture)) { }

        // A declaração do mês: uma linha por registo do cadastro de Segurança Social com esse mês de mapa.
        public void GerarMagneticoPT(string ficheiro, short ano, byte mes, List<RhpBEErroAlertaSS> errosAvisos, ref double valorDevido, ref double valorContribuicao, ref int totalTrabalhadores, bool acrescentaFicheiro)
        {
            string mesMapa = string.Format("{0:0000}{1:00}", ano, mes);
            List<RhpBECadastroSegSocial> linhas = Registos.Where(c => c.MesMapa == mesMapa).OrderBy(c => c.Chave).ToList();

            if (linhas.Count == 0)
            {
                errosAvisos.Add(new RhpBEErroAlertaSS { Descricao = "Não existem remunerações a declarar", DescricaoLinha = mesMapa });
                return;
            }

            valorContribuicao += linhas.Sum(c => c.ValorContribEmpresa + c.ValorContribFuncionario);
            valorDevido += linhas.Sum(c => c.ValorContribEmpresa + c.ValorContribFuncionario);
            totalTrabalhadores += linhas.Select(c => c.Nome).Distinct().Count();

            IEnumerable<string> texto = linhas.Select(c => string.Join(";", c.Nome, c.DataRemuneracao, c.Natureza,
                c.DiasTrabalho.ToString(CultureInfo.InvariantCulture), c.ValorRem.ToString("0.00", CultureInfo.InvariantCulture),
                c.TaxaEmpresa.ToString(CultureInfo.InvariantCulture), c.TaxaFuncionario.ToString(CultureInfo.InvariantCulture)));
            if (acrescentaFicheiro)
                File.AppendAllLines(ficheiro, texto);
            else
                File.WriteAllLines(ficheiro, texto);
        }
    }

    public class RhpBSRemuneracoes : RhpBSTabela<RhpBERemuneracao>
    {
        internal RhpBSRemuneracoes(DadosEmpresa dados) : base(dados, r => r.Remuneracao) { }

        public RhpBERemuneracao Edita(string remuneracao) => Le(remuneracao);

        public bool Existe(string remuneracao) => Tem(remuneracao);

        /// <summary>
        /// mensagem is never set here, whatever is saved.
        /// </summary>
        public void Actualiza(RhpBERemuneracao remuneracao, ref string mensagem) => Grava(remuneracao);
    }

    public class RhpBSDescontosRem : RhpBSTabela<RhpBEDescontoRem>
    {
        internal RhpBSDescontosRem(DadosEmpresa dados) : base(dados, d => d.Remuneracao + "|" + d.Desconto) { }

        public RhpBEDescontosRem ListaDescontosRemuneracao(string remuneracao) => Lista<RhpBEDescontosRem>(d => d.Remuneracao == remuneracao);

        public void Actualiza(RhpBEDescontoRem desconto) => Grava(desconto);
    }

    public class RhpBSLimitesIsencaoRem : RhpBSTabela<RhpBELimiteIsencaoRem>
    {
        internal RhpBSLimitesIsencaoRem(DadosEmpresa dados) : base(dados, l => l.Remuneracao + "|" + l.Limite) { }

        public RhpBELimitesIsencaoRem ListaLimitesIsencaoRem(string remuneracao) => Lista<RhpBELimitesIsencaoRem>(l => l.Remuneracao == remuneracao);

        public void Actualiza(RhpBELimiteIsencaoRem limite) => Grava(limite);
    }

    public class RhpBSRemuneracoesIncidencia : RhpBSTabela<RhpBERemuneracaoIncidencia>
    {
        internal RhpBSRemuneracoesIncidencia(DadosEmpresa dados) : base(dados, i => i.Remuneracao + "|" + i.Incidencia) { }

        public RhpBERemuneracoesIncidencia ListaRemuneracoesIncidencia(string remuneracao) => Lista<RhpBERemuneracoesIncidencia>(i => i.Remuneracao == remuneracao);

        public void Actualiza(RhpBERemuneracaoIncidencia incidencia) => Grava(incidencia);
    }

    public class RhpBSFaltas : RhpBSTabela<RhpBEFalta>
    {
        internal RhpBSFaltas(DadosEmpresa dados) : base(dados, f => f.Falta) { }

        public RhpBEFalta Edita(string falta) => Le(falta);

        public bool Existe(string falta) => Tem(falta);

        public void Actualiza(RhpBEFalta falta) => Grava(falta);
    }

    public class RhpBSRemParciaisFalta : RhpBSTabela<RhpBERemParcialFalta>
    {
        internal RhpBSRemParciaisFalta(DadosEmpresa dados) : base(dados, r => r.Falta + "|" + r.Remuneracao) { }

        public RhpBERemParciaisFalta ListaRemuneracoesParciaisFalta(string falta) => Lista<RhpBERemParciaisFalta>(r => r.Falta == falta);

        public void Actualiza(RhpBERemParcialFalta remuneracao) => Grava(remuneracao);
    }

    public class RhpBSRemTotaisFalta : RhpBSTabela<RhpBERemTotalFalta>
    {
        internal RhpBSRemTotaisFalta(DadosEmpresa dados) : base(dados, r => r.Falta + "|" + r.Remuneracao) { }

        public RhpBERemTotaisFalta ListaRemuneracoesTotaisFalta(string falta) => Lista<RhpBERemTotaisFalta>(r => r.Falta == falta);

        public void Actualiza(RhpBERemTotalFalta remuneracao) => Grava(remuneracao);
    }

    public class RhpBSAusenciasProFunc : RhpBSTabela<RhpBEAusenciaProFunc>
    {
        internal RhpBSAusenciasProFunc(DadosEmpresa dados) : base(dados, a => Chave(a.Funcionario, a.Ausencia, a.DataInicial)) { }

        private static string Chave(string funcionario, string ausencia, DateTime dataInicial) => funcionario + "|" + ausencia + "|" + dataInicial.ToString("yyyyMMdd");

        // Os dias úteis são os dias de semana (o stand-in não tem feriados); os outros tipos contam todos os dias.
        internal static bool Conta(DateTime dia, RhpBETipos.EnuTipoDiasFaltasAusencia tipo)
        {
            return tipo != RhpBETipos.EnuTipoDiasFaltasAusencia.Uteis || (dia.DayOfWeek != DayOfWeek.Saturday && dia.DayOfWeek != DayOfWeek.Sunday);
        }

        /// <summary>
        /// estabelecimento is ignored in this stub; both ends count, so Saturday to Monday in
        /// working days gives 1.
        /// </summary>
        public int CalculaNumeroDiasAusencia(string estabelecimento, DateTime dataInicial, DateTime dataFinal, RhpBETipos.EnuTipoDiasFaltasAusencia tipo)
        {
            int dias = 0;
            for (DateTime dia = dataInicial.Date; dia <= dataFinal.Date; dia = dia.AddDays(1))
                if (Conta(dia, tipo))
                    dias++;
            return dias;
        }

        /// <summary>
        /// estabelecimento is ignored here; the start day counts when it qualifies, so 3 working
        /// days from a Friday end on the Tuesday, from a Saturday on the Wednesday, and a count of
        /// zero or less returns the start day.
        /// </summary>
        public DateTime CalculaDataFinalAusenciaNumeroDias(string estabelecimento, DateTime dataInicial, int numeroDias, RhpBETipos.EnuTipoDiasFaltasAusencia tipo)
        {
            DateTime dia = dataInicial.Date;
            for (int dias = Conta(dia, tipo) ? 1 : 0; dias < numeroDias;)
            {
                dia = dia.AddDays(1);
                if (Conta(dia, tipo))
                    dias++;
            }
            return dia;
        }

        public RhpBEAusenciaProFunc Edita(string funcionario, string ausencia, DateTime dataInicial) => Le(Chave(funcionario, ausencia, dataInicial));

        /// <summary>
        /// An entity without Id gets a new GUID string here before it is stored, and the caller's
        /// object keeps that Id.
        /// </summary>
        public void Actualiza(RhpBEAusenciaProFunc ausencia)
        {
            if (string.IsNullOrEmpty(ausencia.Id))
                ausencia.Id = Guid.NewGuid().ToString();
            Grava(ausencia);
        }
    }

    public class RhpBSCadastroFaltas
    {
        private readonly Dictionary<string, RhpBERegisto> faltas;

        internal RhpBSCadastroFaltas(DadosEmpresa dados)
        {
            faltas = dados.Tabela("CadastroFaltas");
        }

        // Marca a falta em cada dia do período que conta para o tipo de dias.
        public void InsereFaltasAusenciaProlongadaEx(string funcionario, string falta, DateTime dataInicial, DateTime dataFinal, bool excluiEstat, bool excluiProc,
            RhpBETipos.EnuTipoDiasFaltasAusencia tipo, Guid? idAusencia = null, double percentagemDiaria = 100, bool subAlimProporcional = false, bool subTurnoProporcional = false)
        {
            for (DateTime dia = dataInicial.Date; dia <= dataFinal.Date; dia = dia.AddDays(1))
                if (RhpBSAusenciasProFunc.Conta(dia, tipo))
                    faltas[funcionario + "|" + falta + "|" + dia.ToString("yyyyMMdd")] = new FaltaCadastrada { Funcionario = funcionario, Falta = falta, Data = dia, Tempo = percentagemDiaria / 100, ExcluiProc = excluiProc };
        }

        private class FaltaCadastrada : RhpBERegisto
        {
            internal string Funcionario, Falta;
            internal DateTime Data;
            internal double Tempo;
            internal bool ExcluiProc;
        }
    }

    public class RhpBSAltMensaisRemuneracoes : RhpBSTabela<RhpBEAltMensaisRemuneracao>
    {
        internal RhpBSAltMensaisRemuneracoes(DadosEmpresa dados) : base(dados, a => a.IDLinha) { }

        public RhpBEAltMensaisRemuneracao Edita(string idLinha) => Le(idLinha);

        public void Remove(string idLinha) => Apaga(idLinha);

        public void Actualiza(RhpBEAltMensaisRemuneracao alteracao) => Grava(alteracao);
    }

    public class RhpBSProcessamento : RhpBSTabela<RhpBEProcessamento>
    {
        internal RhpBSProcessamento(DadosEmpresa dados) : base(dados, p => p.NumProc.ToString(CultureInfo.InvariantCulture)) { }

        /// <summary>
        /// carregaLinhas is ignored here: the processing comes back as last saved, or null when
        /// numProc is unknown.
        /// </summary>
        public RhpBEProcessamento EditaProcessamento(int numProc, bool carregaLinhas) => Le(numProc.ToString(CultureInfo.InvariantCulture));

        // Sem as tabelas de cálculo do ERP, os valores das linhas ficam como estão e o pedido de recálculo fica atendido.
        public void Calcula(RhpBEProcessamento processamento) => processamento.Recalcular = false;

        public void Actualiza(RhpBEProcessamento processamento) => Grava(processamento);
    }

    public class RhpBSAusenciasProlongadas : RhpBSTabela<RhpBEAusenciaProlongada>
    {
        internal RhpBSAusenciasProlongadas(DadosEmpresa dados) : base(dados, a => a.Ausencia) { }

        public RhpBEAusenciaProlongada Edita(string ausencia) => Le(ausencia);

        public bool Existe(string ausencia) => Tem(ausencia);

        public void Actualiza(RhpBEAusenciaProlongada ausencia) => Grava(ausencia);
    }

    public class RhpBSAusenciasProFaltas : RhpBSTabela<RhpBEAusenciaProFalta>
    {
        internal RhpBSAusenciasProFaltas(DadosEmpresa dados) : base(dados, f => f.Ausencia + "|" + f.Falta) { }

        public RhpBEAusenciaProFaltas ListaFaltasAusencia(string ausencia) => Lista<RhpBEAusenciaProFaltas>(f => f.Ausencia == ausencia);

        public void Actualiza(RhpBEAusenciaProFalta falta) => Grava(falta);
    }

    public class RhpBSAusenciasProRem : RhpBSTabela<RhpBEAusenciaProRem>
    {
        internal RhpBSAusenciasProRem(DadosEmpresa dados) : base(dados, r => r.Ausencia + "|" + r.Remuneracao) { }

        public RhpBEAusenciasProRem ListaRemuneracoesAusenciaPro(string ausencia) => Lista<RhpBEAusenciasProRem>(r => r.Ausencia == ausencia);

        public void Actualiza(RhpBEAusenciaProRem remuneracao) => Grava(remuneracao);
    }

    public class RhpBSAusenciaComplementos : RhpBSTabela<RhpBEAusenciaComplemento>
    {
        internal RhpBSAusenciaComplementos(DadosEmpresa dados) : base(dados, c => c.Ausencia + "|" + c.Complemento) { }

        public RhpBEAusenciaComplementos ListaComplementosAusencia(string ausencia) => Lista<RhpBEAusenciaComplementos>(c => c.Ausencia == ausencia);

        public void Actualiza(RhpBEAusenciaComplemento complemento) => Grava(complemento);
    }

    public class RhpBSDescontos : RhpBSTabela<RhpBEDesconto>
    {
        internal RhpBSDescontos(DadosEmpresa dados) : base(dados, d => d.Desconto) { }

        public RhpBEDesconto Edita(string desconto) => Le(desconto);

        public bool Existe(string desconto) => Tem(desconto);

        public void Actualiza(RhpBEDesconto desconto) => Grava(desconto);
    }

    public class RhpBSDescFaltasConsideradas : RhpBSTabela<RhpBEDescFaltaConsiderada>
    {
        internal RhpBSDescFaltasConsideradas(DadosEmpresa dados) : base(dados, f => f.Desconto + "|" + f.Falta) { }

        public RhpBEDescFaltasConsideradas ListaFaltasConsideradas(string desconto) => Lista<RhpBEDescFaltasConsideradas>(f => f.Desconto == desconto);

        public void Actualiza(RhpBEDescFaltaConsiderada falta) => Grava(falta);
    }

    public class RhpBSDescontosConsiderados : RhpBSTabela<RhpBEDescontoConsiderado>
    {
        internal RhpBSDescontosConsiderados(DadosEmpresa dados) : base(dados, d => d.Desconto + "|" + d.DescontoConsiderado) { }

        public RhpBEDescontosConsiderados ListaDescontosConsiderados(string desconto) => Lista<RhpBEDescontosConsiderados>(d => d.Desconto == desconto);

        public void Actualiza(RhpBEDescontoConsiderado desconto) => Grava(desconto);
    }

    // Funcionários, histórico de descontos, situações e instrumentos estão só na base de dados SQL, que não existe aqui:
    // não há registos, os atributos vêm vazios e as actualizações não mudam nada.
    public class RhpBSFuncionarios
    {
        public StdBECampos DaValorAtributos(string funcionario, params string[] atributos)
        {
            var campos = new StdBECampos();
            foreach (string atributo in atributos)
                campos.Adiciona(atributo, null);
            return campos;
        }

        public object DaValorAtributo(string funcionario, string atributo) => null;
    }

    public class RhpBSSegurancaSocial
    {
        public bool DaDescontosHistorico(string segurancaSocial, DateTime data, out double taxa, out double totalDescontos)
        {
            taxa = 0;
            totalDescontos = 0;
            return false;
        }
    }

    public class RhpBSSituacoes
    {
        public void ActualizaValorAtributo(string situacao, string atributo, object valor)
        {
        }
    }

    public class RhpBSInstrumentos
    {
        public bool ExisteFaltasInjustificadas(string funcionario, string falta) => false;
    }
}

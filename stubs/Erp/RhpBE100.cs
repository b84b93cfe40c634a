// Stand-in for the DRAROTRO ERP platform (RhpBE100): as entidades de Recursos Humanos que o programa lê e grava,
// com as chaves pelas quais o stand-in as guarda em memória.
using System;
using System.Collections.Generic;
using System.Linq;
using StdBE100;

namespace RhpBE100
{
    public class RhpBETipos
    {
        public enum EnuTipoDiasFaltasAusencia { Uteis }

        public enum EnuTipoAusenciaProlongada { eFalta, eLicenseamentoSemRetribuicao, eGozoFerias, Doenca, ProtecaoMaternidade }

        public enum EnuVencimento { tvVencimentoPontual = 1 }

        public enum TipoLinhaEx { Remuneracao }
    }

    public enum TipoProc { Final }

    public enum OrigemDados { Calculada, Manual }

    // Os estados pela ordem da lista "Estado" da marcação de ausências.
    public enum TipoEstadoAusencia { Introduzida, EmAceitacao, Terminada }

    // Um registo gravado; o stand-in guarda e devolve cópias, como uma base de dados.
    public abstract class RhpBERegisto
    {
        internal virtual RhpBERegisto Copia() => (RhpBERegisto)MemberwiseClone();
    }

    public abstract class RhpBEEditavel : RhpBERegisto
    {
        public bool EmModoEdicao { get; set; }

        public StdBECampos CamposUtil { get; private set; } = new StdBECampos();

        internal override RhpBERegisto Copia()
        {
            var copia = (RhpBEEditavel)base.Copia();
            copia.CamposUtil = CamposUtil.Copia();
            return copia;
        }
    }

    public class RhpBECadastroSegSocial : RhpBERegisto
    {
        public StdBETipos.EnumEstadoRegisto EstadoRegisto { get; set; }
        public int Chave { get; set; }
        public string MesMapa { get; set; }
        public string DataRemuneracao { get; set; }
        public string Nome { get; set; }
        public string Natureza { get; set; }
        public float DiasTrabalho { get; set; }
        public double ValorRem { get; set; }
        public double TaxaEmpresa { get; set; }
        public double TaxaFuncionario { get; set; }
        public double ValorContribEmpresa { get; set; }
        public double ValorContribFuncionario { get; set; }
        public double ValorSeguros { get; set; }
        public bool Editado { get; set; }

        public RhpBECadastroSegSocial Clone() => (RhpBECadastroSegSocial)Copia();
    }

    public class RhpBERemuneracao : RhpBEEditavel { public string Remuneracao { get; set; } }
    public class RhpBEDescontoRem : RhpBEEditavel { public string Remuneracao { get; set; } public string Desconto { get; set; } }
    public class RhpBEDescontosRem : List<RhpBEDescontoRem> { }
    public class RhpBELimiteIsencaoRem : RhpBEEditavel { public string Remuneracao { get; set; } public string Limite { get; set; } }
    public class RhpBELimitesIsencaoRem : List<RhpBELimiteIsencaoRem> { }
    public class RhpBERemuneracaoIncidencia : RhpBEEditavel { public string Remuneracao { get; set; } public string Incidencia { get; set; } }
    public class RhpBERemuneracoesIncidencia : List<RhpBERemuneracaoIncidencia> { }

    public class RhpBEFalta : RhpBEEditavel
    {
        public string Falta { get; set; }
        public bool DescontaSubsTurno { get; set; }
        public bool DescontaSubsAlimentacao { get; set; }
    }

    public class RhpBERemParcialFalta : RhpBEEditavel { public string Falta { get; set; } public string Remuneracao { get; set; } }
    public class RhpBERemParciaisFalta : List<RhpBERemParcialFalta> { }
    public class RhpBERemTotalFalta : RhpBEEditavel { public string Falta { get; set; } public string Remuneracao { get; set; } }
    public class RhpBERemTotaisFalta : List<RhpBERemTotalFalta> { }

    public class RhpBEAusenciaProlongada : RhpBEEditavel
    {
        public string Ausencia { get; set; }
        public string Falta { get; set; }
        public RhpBETipos.EnuTipoAusenciaProlongada TipoAusencia { get; set; }
        public RhpBETipos.EnuTipoDiasFaltasAusencia TipoDiasAusencia { get; set; }
    }

    public class RhpBEAusenciaProFalta : RhpBEEditavel { public string Ausencia { get; set; } public string Falta { get; set; } public int NumeroDias { get; set; } }
    public class RhpBEAusenciaProFaltas : List<RhpBEAusenciaProFalta> { }
    public class RhpBEAusenciaProRem : RhpBEEditavel { public string Ausencia { get; set; } public string Remuneracao { get; set; } }
    public class RhpBEAusenciasProRem : List<RhpBEAusenciaProRem> { }
    public class RhpBEAusenciaComplemento : RhpBEEditavel { public string Ausencia { get; set; } public string Complemento { get; set; } }
    public class RhpBEAusenciaComplementos : List<RhpBEAusenciaComplemento> { }

    public class RhpBEAusenciaProFunc : RhpBEEditavel
    {
        public string Id { get; set; }
        public string Funcionario { get; set; }
        public string Ausencia { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataIniReal { get; set; }
        public DateTime DataFinal { get; set; }
        public DateTime DataReferencia { get; set; }
        public DateTime DataConfirmacao { get; set; }
        public DateTime DataTermino { get; set; }
        public bool ExcluiEstat { get; set; }
        public bool ExcluiProc { get; set; }
        public bool Recaida { get; set; }
        public bool SubAlimProporcional { get; set; }
        public bool SubTurnoProporcional { get; set; }
        public TipoEstadoAusencia EstadoAusencia { get; set; }
        public double PercentagemDiaria { get; set; }
        public int NumDiasAusencia { get; set; }
        public RhpBETipos.EnuTipoDiasFaltasAusencia TipoDiasAusencia { get; set; }
    }

    public class RhpBEDesconto : RhpBEEditavel { public string Desconto { get; set; } }
    public class RhpBEDescFaltaConsiderada : RhpBEEditavel { public string Desconto { get; set; } public string Falta { get; set; } }
    public class RhpBEDescFaltasConsideradas : List<RhpBEDescFaltaConsiderada> { }
    public class RhpBEDescontoConsiderado : RhpBEEditavel { public string Desconto { get; set; } public string DescontoConsiderado { get; set; } }
    public class RhpBEDescontosConsiderados : List<RhpBEDescontoConsiderado> { }

    public class RhpBEParametros
    {
        public string CodFaltaTurno { get; set; }
        public string CodFaltaAlim { get; set; }
        public string CodVencimento { get; set; }
        public string CodDiuturnidade { get; set; }
        public string RetroactivosAnoAnt { get; set; }
        public string RetroactivosSujIRS { get; set; }
        public string RetroactivosNaoSujIRS { get; set; }
        public string CodSubsTurno { get; set; }
        public string CodSegSocial { get; set; }
    }

    public class RhpBEAltMensaisRemuneracao : RhpBEEditavel
    {
        public string IDLinha { get; set; }
        public string Funcionario { get; set; }
        public int Ano { get; set; }
        public byte Mes { get; set; }
        public string Periodo { get; set; }
        public string Remuneracao { get; set; }
        public byte TipoVencimento { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public double Valor { get; set; }
        public string Moeda { get; set; }
        public int NumProc { get; set; }
    }

    public class RhpBEErroAlertaSS
    {
        public string Descricao { get; set; }
        public string DescricaoLinha { get; set; }
    }

    public class RhpBEProcessamento : RhpBERegisto
    {
        public int NumProc { get; set; }
        public int Ano { get; set; }
        public int NumPeriodoProcessado { get; set; }
        public DateTime DataProcessamento { get; set; }
        public string SegurancaSocial { get; set; }
        public TipoProc TipoProcessamento { get; set; }
        public bool VencimentoFimContrato { get; set; }
        public bool CalculoDiferidoAtivo { get; set; }
        public bool Recalcular { get; set; }
        public List<RhpBEProcRemuneracao> Remuneracoes { get; private set; } = new List<RhpBEProcRemuneracao>();
        public List<RhpBEProcDesconto> Descontos { get; private set; } = new List<RhpBEProcDesconto>();
        public List<RhpBEProcHoraExtra> HorasExtra { get; private set; } = new List<RhpBEProcHoraExtra>();

        internal override RhpBERegisto Copia()
        {
            var copia = (RhpBEProcessamento)base.Copia();
            copia.Remuneracoes = Remuneracoes.Select(r => (RhpBEProcRemuneracao)r.Copia()).ToList();
            copia.Descontos = Descontos.Select(d => (RhpBEProcDesconto)d.Copia()).ToList();
            copia.HorasExtra = HorasExtra.Select(h => (RhpBEProcHoraExtra)h.Copia()).ToList();
            return copia;
        }
    }

    public class RhpBEProcRemuneracao : RhpBEEditavel
    {
        public int IDLinha { get; set; }
        public string Remuneracao { get; set; }
        public string Ausencia { get; set; }
        public int AnoReferencia { get; set; }
        public int PeriodoReferencia { get; set; }
        public RhpBETipos.TipoLinhaEx Tipo { get; set; }
        public OrigemDados Origem { get; set; }
        public bool AlteradoVBA { get; set; }
        public float Unidades { get; set; }
        public float UnidadesLiquido { get; set; }
        public double Valor { get; set; }
        public double ValorUnitario { get; set; }
        public double ValorIntroducao { get; set; }
        public double ValorIliquido { get; set; }
        public double ValorIliquidoEfectivo { get; set; }
        public double ValorSujeitoSegSocial { get; set; }
        public double ValorSegSocialFunc { get; set; }
        public double ValorSegSocialEntPat { get; set; }
        public double ValorITFunc { get; set; }
        public double ValorITEntPat { get; set; }
    }

    public class RhpBEProcDesconto : RhpBERegisto
    {
        public string Desconto { get; set; }
        public int AnoReferencia { get; set; }
        public int PeriodoReferencia { get; set; }
        public double ValorEmpresa { get; set; }
    }

    public class RhpBEProcHoraExtra : RhpBERegisto
    {
        public int AnoReferencia { get; set; }
        public int PeriodoReferencia { get; set; }
        public double ValorSegSocialEntPat { get; set; }
    }
}

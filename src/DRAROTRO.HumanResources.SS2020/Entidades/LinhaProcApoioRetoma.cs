/*
 * Editable grid row for ApoioRetoma processing of one employee and period, together with the
 * parameters used to list such rows. Rows start selected; Selected and NovoValor are the only
 * visible properties left editable, and both raise PropertyChanged on every set. Hidden properties
 * carry the keys and figures the processing needs, and the ILinhaProcessamento members map Duracao
 * to DuracaoSegSocial and report a fixed origin.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class LinhaProcApoioRetoma : INotifyPropertyChanged, ILinhaProcessamento
    {
        public LinhaProcApoioRetoma()
        {
            // Defaults to 1 so a row whose PercHorario is never assigned carries a factor of 1,
            // not 0.
            PercHorario = 1;
        }

        private double _novoValor;
        /// <summary>
        /// Rows come in checked; the user unticks the ones to leave out.
        /// </summary>
        private bool _selecionado = true;

        [DisplayName("Selecionado")]
        public bool Selected
        {
            get { return _selecionado; }
            set
            {
                _selecionado = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Selected"));
                }
            }
        }

        [DisplayName("Empresa")]
        [ReadOnly(true)]
        public string Empresa { get; set; }

        [DisplayName("Código")]
        [ReadOnly(true)]
        public string Funcionario { get; set; }

        [DisplayName("Nome")]
        [ReadOnly(true)]
        public string Nome { get; set; }

        [DisplayName("Valor Atual")]
        [ReadOnly(true)]
        public double ValorAtual { get; set; }

        [DisplayName("Duração(Dias)")]
        [ReadOnly(true)]
        public double Duracao { get; set; }

        [DisplayName("Dias Período")]
        [ReadOnly(true)]
        public double DiasPeriodo { get; set; }

        [DisplayName("% Redução PNT")]
        [ReadOnly(true)]
        public double PercLayoff { get; set; }

        [DisplayName("Rend. Mensal")]
        [ReadOnly(true)]
        public double RendMensal { get; set; }

        [DisplayName("Retr. Normal")]
        [ReadOnly(true)]
        public double RetribNormal { get; set; }

        [DisplayName("Lim. Min.")]
        [ReadOnly(true)]
        public double LimiteMin { get; set; }

        [DisplayName("Retr. Horas Trab.")]
        [ReadOnly(true)]
        public double RetribHorasTrab { get; set; }

        [DisplayName("Comp. Retributiva")]
        [ReadOnly(true)]
        public double CompensacaoRetributiva { get; set; }

        [DisplayName("Comp. Adicional")]
        [ReadOnly(true)]
        public double CompensacaoRetribAdicional { get; set; }

        /// <summary>
        /// Stores the result of Arredonda(2) rather than the raw value, so reading NovoValor back
        /// can differ from what was assigned; the event fires even when nothing changed.
        /// </summary>
        [DisplayName("Novo Valor")]
        public double NovoValor { get { return _novoValor; } set { _novoValor = value.Arredonda(2); if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("NovoValor")); } } }

        [DisplayName("Ano Ref.")]
        [ReadOnly(true)]
        public int AnoRef { get; set; }

        [DisplayName("Per. Ref.")]
        [ReadOnly(true)]
        public int PeriodoRef { get; set; }

        [DisplayName("% SS Ent.Pat.")]
        [ReadOnly(true)]
        public double TxSS { get; set; }

        [DisplayName("Reg.Parcial")]
        [ReadOnly(true)]
        public bool Parcial { get; set; }

        [DisplayName("MOE")]
        [ReadOnly(true)]
        public bool MOE { get; set; }

        [ReadOnly(true)]
        public string Notas { get; set; }

        /// <summary>
        /// Hidden columns: not shown in the grid but filled for the processing that reads
        /// ILinhaProcessamento.
        /// </summary>
        [Browsable(false)]
        public int NumProc { get; set; }

        [Browsable(false)]
        public int IdLinha { get; set; }

        [Browsable(false)]
        public string Remuneracao { get; set; }

        [Browsable(false)]
        public string Situacao { get; set; }

        [Browsable(false)]
        public int TipoSituacao { get; set; }

        [Browsable(false)]
        public double RMMG { get; set; }

        [Browsable(false)]
        public double PercHorario { get; set; }

        [Browsable(false)]
        public double RetribNormalPorDia { get; set; }

        /// <summary>
        /// Same figure as Duracao, exposed under the interface name.
        /// </summary>
        [Browsable(false)]
        public double DuracaoSegSocial { get { return Duracao; } }

        /// <summary>
        /// Returns TrabNormal for every row, whatever its data, so code switching on OrigemLinha
        /// handles these rows as TrabNormal.
        /// </summary>
        [Browsable(false)]
        public OrigemLinha OrigemLinha { get { return OrigemLinha.TrabNormal; } }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class GetLinhasApoioRetomaParameters
    {
        public IEnumerable<Company> Companies { get; set; }
        public IEnumerable<string> Ausencias { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
        public bool PropLimHorasCompleto { get; set; }
        public bool ParciaisUsaRegraSS { get; set; }
        /// <summary>
        /// Defaults to Indiferente (0) when not set.
        /// </summary>
        public PercentagemQuebraFaturacaoEnumeration PercentagemQuebraFaturacao { get; set; }
        public bool FixFev28 { get; set; }
    }
}

/*
 * Represents one payroll processing line whose current value a user reviews and replaces in a
 * bound grid, beside limits, rates, reference pay and a regime flag. Besides
 * INotifyPropertyChanged and ISelectable, it implements ILinhaProcessamento. NovoValor is stored
 * after Arredonda(2), and Diferenca is derived from it against ValorAtual. Only Selected, Duracao,
 * NovoValor and PercHorario raise PropertyChanged, so every other member changes without notice
 * once bound.
 */
using System.ComponentModel;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class Processamento : INotifyPropertyChanged, ISelectable, ILinhaProcessamento
    {
        /// <summary>
        /// Sets PercHorario to 1 and OrigemLinha to LayOffTotal. The PercHorario notification
        /// raised here reaches no one, since no handler can be attached yet.
        /// </summary>
        public Processamento()
        {
            PercHorario = 1;
            OrigemLinha = OrigemLinha.LayOffTotal;
        }

        private double _novoValor;
        private double _duracao;
        private double _percHorario;
        /// <summary>
        /// Rows start selected.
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

        [DisplayName("Valor Parcial 30")]
        [ReadOnly(true)]
        public double? ValorParcial30 { get; set; }

        /// <summary>
        /// Also raises LimMin and LimMax, whose own auto-properties never notify, so bound views
        /// refresh those columns whenever the duration changes. DuracaoSegSocial, which reads
        /// Duracao, gets no notification of its own.
        /// </summary>
        [DisplayName("Duração(Dias)")]
        [ReadOnly(true)]
        public double Duracao { get { return _duracao; } set { _duracao = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Duracao")); if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("LimMin")); PropertyChanged(this, new PropertyChangedEventArgs("LimMax")); } } }

        [DisplayName("Lim. Min.")]
        [ReadOnly(true)]
        public double LimMin { get; set; }

        [DisplayName("Lim. Máx.")]
        [ReadOnly(true)]
        public double LimMax { get; set; }

        [ReadOnly(true)]
        [Browsable(true)]
        [DisplayName("Comp. Adicional")]
        public double CompensacaoRetribAdicional { get; set; }

        /// <summary>
        /// Passes the assigned value through Arredonda(2) before storing it, then announces only
        /// NovoValor. Diferenca is therefore recomputed on read but not announced.
        /// </summary>
        [DisplayName("Novo Valor")]
        public double NovoValor { get { return _novoValor; } set { _novoValor = value.Arredonda(2); if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("NovoValor")); } } }

        /// <summary>
        /// For example, ValorAtual 500 and NovoValor 350 give -150; the result is positive when the
        /// new value is higher.
        /// </summary>
        [DisplayName("Diferença")]
        [ReadOnly(true)]
        public double Diferenca { get { return NovoValor - ValorAtual; } }

        [DisplayName("NumProc")]
        [ReadOnly(true)]
        [Browsable(false)]
        public int NumProc { get; set; }

        [DisplayName("IdLinha")]
        [ReadOnly(true)]
        [Browsable(false)]
        public int IdLinha { get; set; }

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
        [Description("Com regime parcial")]
        public bool Parcial { get; set; }

        [DisplayName("MOE")]
        [ReadOnly(true)]
        public bool MOE { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public double RMMGDia { get; set; }

        /// <summary>
        /// The setter notifies only PercHorario itself, not any dependent column.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public double PercHorario { get { return _percHorario; } set { _percHorario = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("PercHorario")); } }

        [Browsable(false)]
        public string Situacao { get; set; }

        [Browsable(false)]
        public int TipoSituacao { get; set; }

        [ReadOnly(true)]
        public string Notas { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public string Remuneracao { get; set; }

        /// <summary>
        /// Read-only alias of Duracao, kept out of the grid.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public double DuracaoSegSocial { get { return Duracao; } }

        [ReadOnly(true)]
        [Browsable(false)]
        public int DiasProc30 { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public double RMMG { get; set; }

        /// <summary>
        /// Has no DisplayName, so its caption is the property name; Description does not change a
        /// column header.
        /// </summary>
        [ReadOnly(true)]
        [Description("Retr. Normal")]
        public double RetribNormal { get; internal set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public double RetribNormalDia { get; internal set; }

        [ReadOnly(true)]
        [Browsable(false)]
        [Description("Retrib.12/Ano-1")]
        public double RetribNormalDezAnoAnt { get; set; }

        /// <summary>
        /// Internal setter, so outside this assembly the constructor's LayOffTotal default stays in
        /// place.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public OrigemLinha OrigemLinha { get; internal set; }
      
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

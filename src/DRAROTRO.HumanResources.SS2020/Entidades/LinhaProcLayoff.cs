/*
 * Editable grid row for layoff processing of one employee and period, with a Tipo that tells
 * compensation lines from salary lines. Rows start selected; only Selected and NovoValor are
 * editable, and both raise PropertyChanged on each set. Hidden properties carry keys and figures
 * for the processing, DuracaoSegSocial mirrors Duracao and OrigemLinha is fixed at LayOffParcial.
 */
using System.ComponentModel;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class LinhaProcLayoff : INotifyPropertyChanged, ILinhaProcessamento
    {
        /// <summary>
        /// Stored as 0 for Compensação and 1 for Vencimento; a bound grid shows the member name.
        /// </summary>
        public enum eTipoRemuneracao
        {
            Compensação = 0,
            Vencimento = 1
        }

        public LinhaProcLayoff()
        {
            // Starts at 1 so an unassigned PercHorario never reads as 0.
            PercHorario = 1;
        }

        private double _novoValor;
        /// <summary>
        /// New rows are checked by default.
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

        [DisplayName("Tipo")]
        [ReadOnly(true)]
        public eTipoRemuneracao Tipo { get; set; }

        [DisplayName("Valor Atual")]
        [ReadOnly(true)]
        public double ValorAtual { get; set; }

        [DisplayName("Duração(Dias)")]
        [ReadOnly(true)]
        public double Duracao { get; set; }

        [DisplayName("Dias Período")]
        [ReadOnly(true)]
        public double DiasPeriodo { get; set; }

        [DisplayName("% Redução")]
        [ReadOnly(true)]
        public double PercLayoff { get; set; }

        [DisplayName("Retr. Normal")]
        [ReadOnly(true)]
        public double RetribNormal { get; set; }

        [DisplayName("Retr. Parcial")]
        [ReadOnly(true)]
        public double RetribParcial { get; set; }

        [DisplayName("Retr. Mínima")]
        [ReadOnly(true)]
        public double RetribMin { get; set; }

        [DisplayName("Comp. Adicional")]
        [ReadOnly(true)]
        public double CompensacaoRetribAdicional { get; set; }

        /// <summary>
        /// Keeps what Arredonda(2) returns, not the assigned value, and raises the event even when
        /// the value is unchanged.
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
        /// Hidden from the grid; these identify the line and carry the data the processing needs.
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
        /// The interface duration is simply Duracao.
        /// </summary>
        [Browsable(false)]
        public double DuracaoSegSocial { get { return Duracao; } }

        /// <summary>
        /// Every row reports LayOffParcial, including rows whose Parcial flag is false.
        /// </summary>
        [Browsable(false)]
        public OrigemLinha OrigemLinha { get { return OrigemLinha.LayOffParcial; } }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

/*
 * Represents one contribution line per employee and reference period, shown in a selectable grid.
 * It keeps the rate, the current and new employer contribution, and two hidden amounts, ValorIsEP
 * and ValorIsEPAF, that are displayed only as their sum. ComDRI is derived from Chave alone. Clone
 * produces a separate row carrying the same stored values, so the copy can be changed without
 * altering the source row's fields.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class LinhaSS : INotifyPropertyChanged, ISelectable
    {
        /// <summary>
        /// Rows start selected.
        /// </summary>
        private bool _selecionado = true;
        private double? _novoValor = 0d;
        [DisplayName("Selecionado")]
        public bool Selected 
        {
            get { return _selecionado; }
            set 
            {
                _selecionado = value;
                // Skips the event when nothing is subscribed, which also covers rows that are not
                // yet bound.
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

        [DisplayName("NISS")]
        [ReadOnly(true)]
        public string NISS { get; set; }

        [DisplayName("Periodo Ref.")]
        [ReadOnly(true)]
        public string DataRem { get; set; }

        [DisplayName("Valor Rem.")]
        [ReadOnly(true)]
        public double Valor { get; set; }

        [DisplayName("Dias")]
        [ReadOnly(true)]
        public double Dias { get; set; }

        [DisplayName("Taxa Ent.Pat.")]
        [ReadOnly(true)]
        public double Taxa { get; set; }

        [DisplayName("Contrib. Ent.Pat.")]
        [ReadOnly(true)]
        public double ContrEP { get; set; }


        [DisplayName("Valor Isento Ent.Pat.")]
        [ReadOnly(true)]
        public double ValorISEPTotal
        {
            get 
            {
                // For example, ValorIsEP 40 and ValorIsEPAF 10 show as 50. The total is recomputed
                // on read and is not announced when either part changes.
                return ValorIsEP + ValorIsEPAF;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        [Description("Valor Isento Entidade Patronal Apoio à Retoma")]
        public double ValorIsEP { get; internal set; }

        [Browsable(false)]
        [ReadOnly(true)]
        [Description("Valor Isento Entidade Patronal Apoio Familia")]
        public double ValorIsEPAF { get; internal set; }

        [DisplayName("Novo Valor Contrib. EP")]        
        [ReadOnly(true)]
        public double ContrEPNovo { get; set; }

        /// <summary>
        /// Hidden key that ComDRI tests.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public int Chave { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public int ChaveZero { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public double DiasPeriodoAnterior { get; set; }

        [DisplayName("Com DRi")]
        [Description("Existe linha Declaração Remunerações Seg. Social")]
        public bool ComDRI
        {
            // Any positive key counts as true; 0, the default, and negative keys read false.
            get { return Chave > 0; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies every stored member into a new row. Initializer assignments run in the order
        /// written, so the Selected setter fires before PropertyChanged is copied and reaches no
        /// handler. Handlers attached to the original at cloning time are then carried over and
        /// also receive the clone's later notifications, with the clone as sender.
        /// </summary>
        public LinhaSS Clone()
        {
            return new LinhaSS()
            {
                Empresa = this.Empresa,
                Selected = this.Selected,
                DataRem = this.DataRem,
                DiasPeriodoAnterior = this.DiasPeriodoAnterior,
                Dias = this.Dias,
                Chave = this.Chave,
                ChaveZero = this.ChaveZero,
                ContrEP = this.ContrEP,
                ContrEPNovo = this.ContrEPNovo,
                Funcionario = this.Funcionario,
                NISS = this.NISS,
                Nome = this.Nome,
                Taxa = this.Taxa,
                Valor = this.Valor,
                ValorIsEP = this.ValorIsEP,
                ValorIsEPAF = this.ValorIsEPAF,
                _novoValor = this._novoValor,
                _selecionado = this._selecionado,
                PropertyChanged = this.PropertyChanged
            };
        }
    }
}

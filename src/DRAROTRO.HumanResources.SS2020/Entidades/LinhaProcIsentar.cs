/*
 * Models payroll lines listed in a selectable grid for an exemption operation, plus the filter set
 * used to fetch them. Each line stores gross, deducted and subject values with a charge, while
 * computed properties derive the reference period label, the new subject value and a
 * processing-type caption. Members marked Browsable(false), such as NumProc, IdLinha and ChaveSS,
 * stay out of the grid but remain on each row for code to use. Only the Selected setter raises
 * PropertyChanged, so other values changed after binding do not refresh a bound view by
 * themselves.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class LinhaProcIsentar : ISelectable, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts false, unlike Employee and LinhaSS rows, so each line must be ticked explicitly.
        /// </summary>
        bool _selected = false;
        [DisplayName("Selecionado")]
        [ReadOnly(false)]
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                // Goes through RaiseNotifyPropertyChanged, which skips the call when nothing is
                // subscribed.
                RaiseNotifyPropertyChanged("Selected");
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

        [DisplayName("Remuneração")]
        [ReadOnly(true)]
        public string Remuneracao { get; set; }

        [DisplayName("Per.Ref.")]
        public string Periodo
        {
            get
            {
                // Not zero-padded, so MesRef 4 prints as "4", and an unset row reads "0-0".
                return $"{AnoRef}-{MesRef}";
            }
        }

        [DisplayName("Vlr. Iliquido")]        
        [ReadOnly(true)]
        public double ValorBruto { get; set; }

        [DisplayName("Vlr. Abatido")]        
        [ReadOnly(true)]
        public double ValorDescontado{ get; set; }

        [DisplayName("Venc.Prop.Layoff")]
        public double VencPropLayoff { get; set; }

        [DisplayName("Dias.Prop.Layoff")]
        public double DiasPropLayoff { get; internal set; }

        [DisplayName("Vlr.Suj.Ant.")]
        [ReadOnly(true)]
        public double ValorSujeito { get; set; }

        [DisplayName("Vlr.Suj. Novo")]
        [ReadOnly(true)]
        public double ValorSujeitoNovo
        {
            // Recomputed on every read and never announced. For example, ValorSujeito 1000 minus
            // VencPropLayoff 300 gives 700, and the result goes negative if VencPropLayoff exceeds
            // ValorSujeito.
            get { return ValorSujeito - VencPropLayoff; }
        }

        [DisplayName("% Encargo")]
        [ReadOnly(true)]
        public decimal PercEncargo { get; set; }

        [DisplayName("Vlr.Encargo")]
        [ReadOnly(true)]
        public double ValorEncargo { get; set; }

        [DisplayName("Natureza")]
        [ReadOnly(true)]
        public string Natureza { get; set; }

        [DisplayName("Tipo Proc.")]
        [ReadOnly(true)]        
        public string TpVenc
        {
            get
            {
                // Only codes 2 and 3 get their own captions; 0, 1 and any other value fall to
                // "Vencimento".
                switch (TipoVencimento)
                {
                    case 2: return "Sub.Férias";
                    case 3: return "Sub.Natal";
                    default: return "Vencimento";
                }
            }
        }

        [Browsable(false)]
        public int NumProc { get; set; }

        [Browsable(false)]
        public int IdLinha { get; set; }

        [Browsable(false)]
        public int ChaveSS { get; set; }

        [Browsable(false)]
        public int TipoVencimento { get; set; }

        [Browsable(false)]
        public int AnoRef { get; set; }

        [Browsable(false)]
        public int MesRef { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public bool TemDesconto { get; set; }

        /// <summary>
        /// Public, so callers can raise a notification for any property name, including computed
        /// ones like ValorSujeitoNovo that never raise their own.
        /// </summary>
        public void RaiseNotifyPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Collects the filters for fetching LinhaProcIsentar rows: companies, year and month,
    /// remuneration and absence codes, and option flags. None of the sequences is initialized, so
    /// each stays null until set.
    /// </summary>
    public class GetLinhasIsentarParameters
    {
        public IEnumerable<Company> Companies { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
        public IEnumerable<string> Remuneracoes { get; set; }
        public IEnumerable<string> Ausencias { get; set; }
        public bool AgruparSubsidios { get; set; }
        public TipoOperacaoIsentar Operacao { get; set; }
        public bool FiltrarAusencias { get; set; }
        public IEnumerable<string> FiltroAusencias { get; set; }
        public bool MostrarApenasComValorSujeito { get; set; }
        public bool PPAPerAnteriores { get; set; }
    }
}

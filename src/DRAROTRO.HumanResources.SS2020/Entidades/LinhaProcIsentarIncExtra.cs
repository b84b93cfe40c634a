/*
 * Models a payroll line for charge calculations at a normal and a reduced rate, including the date
 * span, duration and fraction behind it, plus a parameter set for removing those entries. Amounts
 * are decimal except the hidden ValorFaltasOutrosMeses, which is a double. Results such as
 * ValorSujeito, Fracao, ValorSujeitoReducao, ValorEncargoNormal and NovoEncargoTotal have internal
 * setters, so only code inside this assembly fills them. As in LinhaProcIsentar, only Selected
 * raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class LinhaProcIsentarIncExtra : ISelectable, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts false, so rows begin unselected.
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
                // Routed through RaiseNotifyPropertyChanged, which tolerates having no
                // subscribers.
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
                // Uses the same unpadded "AnoRef-MesRef" text as LinhaProcIsentar, for example
                // "0-0" before both are set.
                return $"{AnoRef}-{MesRef}";
            }
        }

        [DisplayName("Tipo Proc.")]
        [ReadOnly(true)]
        public string TpVenc
        {
            get
            {
                // Extends the LinhaProcIsentar mapping with code 4, and unknown codes still read
                // "Vencimento".
                switch (TipoVencimento)
                {
                    case 2: return "Sub.Férias";
                    case 3: return "Sub.Natal";
                    case 4: return "Extraordinário";
                    default: return "Vencimento";
                }
            }
        }


        [DisplayName("Natureza")]
        [ReadOnly(true)]
        public string Natureza { get; set; }

        [DisplayName("Valor")]
        [ReadOnly(true)]
        public decimal Valor { get; set; }

        [DisplayName("Vlr. Sujeito")]
        [ReadOnly(true)]
        public decimal ValorSujeito { get; internal set; }

        [DisplayName("% Encargo Normal")]
        [ReadOnly(true)]
        public decimal PercEncargoAtual { get; set; }

        [DisplayName("Encargo Atual")]
        [ReadOnly(true)]
        public decimal ValorEncargoAtual { get; set; }

        /// <summary>
        /// A DateTime property, so it holds DateTime.MinValue until assigned; the same holds for
        /// DataFinal.
        /// </summary>
        [DisplayName("Data Inicial")]
        [ReadOnly(true)]
        public DateTime DataInicial { get; internal set; }

        [DisplayName("Data Final")]
        [ReadOnly(true)]
        public DateTime DataFinal { get; internal set; }
    
        [DisplayName("Duração")]
        [ReadOnly(true)]
        public int Duracao { get; internal set; }

        [DisplayName("Fração")]
        [ReadOnly(true)]
        public decimal Fracao { get; internal set; }

        [DisplayName("Suj. Redução")]
        [ReadOnly(true)]
        public decimal ValorSujeitoReducao { get; internal set; }

        [DisplayName("% Encargo Reduz.")]
        [ReadOnly(true)]
        public decimal PercEncargoReduz { get; set; }

        [DisplayName("Encargo Taxa Reduz.")]
        [ReadOnly(true)]
        public decimal ValorEncargoReduz { get; set; }

        [DisplayName("Encargo Taxa Normal")]
        [ReadOnly(true)]
        public decimal ValorEncargoNormal { get; internal set; }

        [DisplayName("Novo Encargo Total")]
        [ReadOnly(true)]
        public decimal NovoEncargoTotal { get; internal set; }


        /// <summary>
        /// Hidden from the grid by Browsable(false) yet still readable and settable in code, as are
        /// the other hidden members below.
        /// </summary>
        [Browsable(false)]
        public int NumProc { get; set; }

        [Browsable(false)]
        public int IdLinha { get; set; }

        [Browsable(false)]
        public int TipoVencimento { get; set; }

        [Browsable(false)]
        public int AnoRef { get; set; }

        [Browsable(false)]
        public int MesRef { get; set; }

        /// <summary>
        /// Double, unlike the decimal amounts on this row, so combining it with them needs an
        /// explicit conversion.
        /// </summary>
        [Browsable(false)]
        public double ValorFaltasOutrosMeses { get; set; }
  
        /// <summary>
        /// The null check keeps the call from throwing when no handler is attached.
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
    /// Carries the rows to process with their year, month and a percentage. IsV10 can be set only
    /// within this assembly, so outside callers leave it false.
    /// </summary>
    public class RemoveIsencoesIncExtraParameters
    {
        public IEnumerable<LinhaProcIsentarIncExtra>  Movimentos { get; set; }

        public int Ano { get; set; }
        public int Mes { get; set; }
        public decimal Percentagem { get; set; }

        public bool IsV10 { get; internal set; }
    }
}

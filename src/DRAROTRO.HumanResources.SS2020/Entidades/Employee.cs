/*
 * Describes one employee row for a bindable list. The ComponentModel attributes give the grid
 * captions and lock every column except Selected. The selection setter raises PropertyChanged so
 * bound views repaint the check box.
 */
using System.ComponentModel;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class Employee : INotifyPropertyChanged, ISelectable
    {
        /// <summary>
        /// Starts true, so new rows appear selected.
        /// </summary>
        private bool _selecionado = true;
        [DisplayName("Selecionado")]
        public bool Selected
        {
            get { return _selecionado; }
            set
            {
                _selecionado = value;
                // Checks for subscribers first, because invoking the event with no handler
                // attached would throw a NullReferenceException.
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

        [DisplayName("Estabelecimento")]
        [ReadOnly(true)]
        public string Estabelecimento { get; set; }

        [DisplayName("Departamento")]
        [ReadOnly(true)]
        public string Departamento { get; set; }

        [DisplayName("Tipo de Pessoal")]
        [ReadOnly(true)]
        public string TipoPessoal { get; set; }

        [DisplayName("Categoria")]
        [ReadOnly(true)]
        public string Categoria { get; set; }

        [DisplayName("MOE")]
        [ReadOnly(true)]
        public bool MOE { get; set; }

        [DisplayName("Ausência no Período")]
        [ReadOnly(true)]
        public string AusenciaPeriodo { get; set; }

        /// <summary>
        /// Has no display attributes, so it appears under its property name. Its internal setter
        /// means only code inside this assembly can fill it.
        /// </summary>
        public string NISS { get; internal set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

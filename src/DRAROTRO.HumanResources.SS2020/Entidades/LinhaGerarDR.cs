/*
 * Grid row with one company's totals for DR generation, plus the request objects for listing those
 * rows (companies, year, month) and for generating them with commit and file options. Only
 * Selected raises PropertyChanged, so a bound grid refreshes the check box by itself while changes
 * to the totals need a rebind.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class LinhaGerarDR : ISelectable, INotifyPropertyChanged
    {
        bool _selected = false;
        /// <summary>
        /// DisplayName gives the column heading; ReadOnly(false) keeps the check box editable while
        /// the totals are marked ReadOnly(true).
        /// </summary>
        [DisplayName("Selecionado")]
        [ReadOnly(false)]
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // The event is raised on every set, even when the value is unchanged.
                _selected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Selected"));
                }
            }
        }

        /// <summary>
        /// Hidden from the grid; Empresa exposes its code instead.
        /// </summary>
        [Browsable(false)]
        public Company Company { get; set; }

        /// <summary>
        /// Null when Company is not set.
        /// </summary>
        [DisplayName("Empresa")]
        [ReadOnly(true)]
        public string Empresa { get { return Company?.Codigo; } }

        [DisplayName("Total Remunerações")]
        [ReadOnly(true)]
        public double TotalRem { get; set; }

        [DisplayName("Contrib. Funcionário")]
        [ReadOnly(true)]
        public double Funcionario { get; set; }

        [DisplayName("Encargo Reduzido")]
        [ReadOnly(true)]
        public double EncargoReduzido { get; set; }

        [DisplayName("Encargo Normal")]
        [ReadOnly(true)]
        public double EncargoNormal { get; set; }

        [DisplayName("Total Reduzido")]
        [ReadOnly(true)]
        public double TotalReduzido { get; set; }

        [DisplayName("Total Normal")]
        [ReadOnly(true)]
        public double TotalNormal { get; set; }

        [DisplayName("Linhas Reduzidas")]
        [ReadOnly(true)]
        public int NumLinhasReduzidas { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class GetLinhasGerarDR
    {
        public IEnumerable<Company> Companies { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
    }

    public class GerarDRParameters
    {
        public IEnumerable<LinhaGerarDR> Movimentos { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
        public bool Commit { get; set; }
        public bool ReporApenasRetoma { get; set; }
        public DRFileParameters FileOptions { get; set; }
    }

    public class DRFileParameters
    {
        public bool SingleFile { get; set; }
        public bool Generate { get; set; }
        public string FolderOrFileName { get; set; }
    }
}

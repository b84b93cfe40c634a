/*
 * Bundles the inputs for creating absences for one employee over a date range, with optional
 * layoff settings, a status with its date, and a window handle.
 */
using System;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class CreateAbsencesParameters
    {

        public CreateAbsencesParameters()
        {
            // Defaults PercentagemLayOff to 1 and both proportional flags to false, while Layoff,
            // FixFev28 and PermiteCriarComProcessamentosPeriodo stay false by type default.
            PercentagemLayOff = 1;
            LayoffTurnoProporcional = false;
            LayoffAlimentacaoProporcional = false;
        }

        public Employee Employee { get; set; }
        public string TipoAusencia { get; set; }        
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        
        public int Estado { get; set; }
        public DateTime DataEstado { get; set; }
        public bool PermiteCriarComProcessamentosPeriodo { get; set; }

        public bool Layoff { get; set; }
        public decimal PercentagemLayOff { get; set; }

        /// <summary>
        /// Public field, null unless the caller assigns a window.
        /// </summary>
        public IWin32Window Window;
        public bool FixFev28 { get; set; }
        public bool LayoffTurnoProporcional { get; set; }
        public bool LayoffAlimentacaoProporcional { get; set; }
    }
}

/*
 * Gathers the selected rows, year, month, rate and operation for an exemption update. AgrupaMovDRi
 * and DataDRI can only be set inside this assembly, so outside callers leave them at false and
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class UpdateIsencoesParameters
    {
        public IEnumerable<LinhaProcIsentar> Movimentos { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
        public decimal Taxa { get; set; }
        public TipoOperacaoIsentar Operacao { get; set; }
        public bool IsV10 { get; set; }

        public bool AgrupaMovDRi { get; internal set; }
        public DateTime DataDRI { get; internal set; }
        public bool PPAPerAnteriores { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAROTRO.HumanResources.SS2020
{
    public static class Extensions
    {
        public static bool InList<T>(this T ValueToSearch, params T[] Values)
        {
            // Linq uses the IEnumerable<T>.Contains extension method. 
            return Values.Contains(ValueToSearch);
        }


        static readonly DateTime emptyDate = DateTime.FromOADate(0); // 00:00:00, 30/12/1899

        readonly static DateTime Fev282021 = new DateTime(2021, 02, 28);
        readonly static DateTime Fev282022 = new DateTime(2022, 02, 28);
        readonly static DateTime Fev282023 = new DateTime(2023, 02, 28);
        readonly static DateTime Fev282024 = new DateTime(2024, 02, 28);

        /// <summary>
        /// Indica se a data é considerada não atribuida.
        /// Toma em consideração os valores <c>0</c> (zero) e <c>DateTime.MinValue</c>.
        /// </summary>
        /// <param name="value">Data a testar.</param>
        internal static bool IsEmpty(this DateTime value)
        {
            // Convert.ToDateTime(null) is DateTime.MinValue, the same as default. The OA date 0 is
            // 30/12/1899.
            return value == emptyDate || value == default(DateTime) || value == Convert.ToDateTime(null);
        }

        /// <summary>
        /// Converte a data para o formato que deve ser passado nas procedures.
        /// </summary>
        /// <param name="value">Data a usar.</param>
        /// <returns>Cadeia de carateres a passar na procedure.</returns>
        internal static string ToSql(this DateTime value)
        {
            // The invariant culture keeps "/" as the separator whatever the user's locale.
            return value.ToString(@"MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static DateTime FirstDayOfMonth(this DateTime value)
        {
            // For example, 17/02/2021 plus -16 days gives 01/02/2021, keeping the time of day.
            return value.AddDays(1 - value.Day);
        }

        /// <summary>        
        /// Converts the int to T.
        /// </summary>
        /// <typeparam name="T">The type to return.</typeparam>
        /// <param name="value">The value to convert to type T.</param>
        public static T EnumFromInt<T>(this int value)
        {
            // An int with no named enum value still converts. T must be an enum.
            return (T)Enum.ToObject(typeof(T), value);
        }

        /// <summary>
        /// Valor do útimo dia do mês.
        /// </summary>
        public static DateTime EndOfMonth(this DateTime value)
        {
            return new DateTime(value.Year, value.Month, DateTime.DaysInMonth(value.Year, value.Month));
        }

        public static double Arredonda(this double Valor, int NCasas)
        {
            if (double.IsNaN(Valor) || double.IsInfinity(Valor))
                return Valor;
            // The magnitude is rounded half up and the sign is put back after, so -2.345 with 2
            // places gives -2.35.
            int sinal = Valor < 0 ? -1 : 1;
            Valor = Math.Abs(Valor);
            double fator = Math.Pow(10, NCasas);
            double inverso = Math.Pow(10, -NCasas);
            double ajustado = Valor * fator + 0.5;
            Valor = Math.Floor(ajustado) * inverso;
            double parteInteira = Math.Floor(ajustado);
            // A fractional part above 0.999 is taken as floating-point error and rounded up a
            // step, so 235.9995 becomes 236.
            if (ajustado - parteInteira > 0.999)
                Valor = (Math.Floor(ajustado) + 1) * inverso;
  
            // Returning NaN and Infinity early avoids an overflow on the decimal cast. The cast
            // trims binary noise such as 2.3500000000000001.
            return (double)(decimal)(sinal * Valor);
        }


        /// <summary>
        /// Faz o cálculo da duração até ao dia 31 incluindo os dias 1 a 30, positivo.
        /// </summary>
        public static int DaDuracaoPeriodo30(this System.DateTime inicio, System.DateTime fim)
        {
            var Result = 0;
            // Day 31 is skipped, so 1–31 January counts 30. An end before the start gives 0.
            for (DateTime d = inicio; d <= fim; d = d.AddDays(1))                        
                if (d.Day != 31)
                    Result++;
            return Result;
        }


        /// <summary>
        /// Considera 30 dias sempre que a duração corresponde ao número de dias do mês.
        /// </summary>
        public static double  FixDuracao(int ano, int mes, double duracao)
        {
            // A whole month counts as 30, so 28 days in February 2021 gives 30.
            if (DateTime.DaysInMonth(ano, mes)== duracao)
                return 30;
            return duracao;
        }

        public static double FixDuracaoFev(object inicio, object fim, double duracao, out string infoText)
        {
            infoText = null;

            // Any duration of 30 or more is capped at 30.
            if (duracao >= 30) return 30;

            // If either argument is not a DateTime (for example null), the duration is returned
            // unchanged and infoText stays null.
            if (inicio is DateTime && fim is DateTime)
            {
                var inicioC = Convert.ToDateTime(inicio);
                var fimC = Convert.ToDateTime(fim);

                // For 2021–2023, a period that covers 28 February gets 2 extra days if its
                // duration is 28 or less, or 1 if it is 29 or less. So 28 becomes 30 and 29
                // becomes 30, while 29.5 stays unchanged.
                if ((inicioC <= Fev282021 && fimC >= Fev282021)
                    || (inicioC <= Fev282022 && fimC >= Fev282022)
                    || (inicioC <= Fev282023 && fimC >= Fev282023))
                {
                    int v = 0;
                    if (duracao <= 28)
                    {
                        v = 2;
                        infoText = "Foram considerados 2 dias extra por incluir o 28 de Fevereiro.";
                    }
                    else if (duracao <= 29)
                    {
                        v = 1;
                        infoText = "Foram considerados 2 dias extra por incluir o 28 de Fevereiro.";
                    }
                    return duracao + v;
                }
                else if (inicioC <= Fev282024 && fimC >= Fev282024)
                {
                    int v = 0;
                    if (duracao <= 29)
                    {
                        v = 1;
                        infoText = "Foi considerado 1 dias extra por incluir o 29 de Fevereiro.";
                    }
                    return duracao + v;
                }
            }

            return duracao;
        }
    }
}

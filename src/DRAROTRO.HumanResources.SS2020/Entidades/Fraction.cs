/*
 * Immutable integer fraction that prints as numerator/denominator, e.g. 1/4, and converts to
 * double, e.g. 0.25.
 */
namespace DRAROTRO.HumanResources.SS2020.Entities
{
    public class Fraction
    {
        private readonly int _numerador;
        private readonly int _denominador;

        public Fraction(int numerador, int denominador)
        {
            _numerador = numerador;
            _denominador = denominador;
        }

        public double ToDouble()
        {
            // Division is in double, so a zero denominator yields infinity or NaN instead of
            // throwing.
            return (double)_numerador / _denominador;
        }

        public override string ToString()
        {
            return _numerador + "/" + _denominador;
        }
    }
}

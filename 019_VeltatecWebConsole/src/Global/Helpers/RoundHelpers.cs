using System;

namespace Veltatec.WebConsole.Global.Helpers
{
    public static class RoundHelpers
    {
        /// <summary>
        /// Rounds a value by its uncertainty: the uncertainty keeps two significant digits when
        /// its first one is 1 or 2, else one, and the value is rounded to the same decimal place.
        /// </summary>
        public static void RoundSign(double value, double uncertainty, out double rounded, out int numberOfDigits)
        {
            numberOfDigits = 0;
            if (uncertainty > 0)
            {
                var exponent = (int)Math.Floor(Math.Log10(uncertainty));
                var firstDigit = (int)(uncertainty / Math.Pow(10, exponent));
                numberOfDigits = Math.Max(0, (firstDigit <= 2 ? 1 : 0) - exponent);
            }
            rounded = Math.Round(value, numberOfDigits, MidpointRounding.AwayFromZero);
        }
    }
}

/*
 * Binds the native GOST 34704-2020 methane number routine, which reads count Fraction_t entries
 * and writes its result into MetanNumber_t through the ref argument.
 */
using System.Runtime.InteropServices;
using Veltatec.Evaluation.CalcLib31371720;

namespace Veltatec.Evaluation.CalcLib3470420
{
    public struct MetanNumber_t
    {
        public double cm;
        public double m;
    }

    /// <summary>
    /// P/Invoke-обёртка CalcLib3470420.dll (ГОСТ 34704-2020, метановое число).
    /// </summary>
    public static class CalcLib3470420
    {
        [DllImport("CalcLib3470420.dll")]
        public static extern int Calc3470420(Fraction_t[] fractions, uint count, ref MetanNumber_t result, bool normalize);
    }
}

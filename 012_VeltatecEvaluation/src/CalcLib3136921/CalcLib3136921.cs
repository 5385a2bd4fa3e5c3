/*
 * Declares the structures exchanged with the native GOST 31369-2021 library and binds its entry
 * points. The default constant table is copied out of the library, then handed back with component
 * fractions to Calc3136921 or Calc3136921U, which write indicators into Indicators_t by reference.
 * Field order and fixed array sizes here define the native layout, so they must match the library.
 */
using System;
using System.Runtime.InteropServices;
using Veltatec.Evaluation.CalcLib31371720;

namespace Veltatec.Evaluation.CalcLib3136921
{
    /// <summary>
    /// Компонент ГОСТ 31369-2021: молярная масса, коэффициенты суммирования при 0, 15, 15.55, 20 °C,
    /// высшая и низшая молярная теплота сгорания при 0, 15, 15.55, 20, 25 °C.
    /// </summary>
    public struct Gost3136921Tabl_t
    {
        public string idx;
        public double mm;
        /// <summary>
        /// SizeConst puts the arrays inline in the row: four summation factors and five heats each,
        /// one per temperature in the lists above.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public double[] sf;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public double[] hH;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public double[] hL;
    }

    public struct Indicators_t
    {
        public double z, mm, d0, d, g0, g, hmolH, hmolL, hmassH, hmassL, hvolH0, hvolL0, hvolH, hvolL,
            wobbeH0, wobbeL0, wobbeH, wobbeL;
    }

    /// <summary>
    /// P/Invoke-обёртка CalcLib3136921.dll (ГОСТ 31369-2021).
    /// </summary>
    public static class CalcLib3136921
    {
        private const string Dll = "CalcLib3136921.dll";

        [DllImport(Dll, EntryPoint = "GetDefaultConstTable3136921")] private static extern IntPtr GetTable(out int count);
        [DllImport(Dll)] public static extern int Calc3136921(Gost3136921Tabl_t[] table, uint count, FractionU_t[] fractions, uint fractionsCount,
            double pressure, int measureTemperature, int burnoutTemperature, ref Indicators_t result);
        /// <summary>
        /// baseFractions and fractions share one fractionsCount, so both arrays must hold at least
        /// that many entries.
        /// </summary>
        [DllImport(Dll)] public static extern int Calc3136921U(Gost3136921Tabl_t[] table, uint count, FractionU_t[] baseFractions, FractionU_t[] fractions,
            uint fractionsCount, double pressure, int measureTemperature, int burnoutTemperature, int methaneDiff, ref Indicators_t result, ref Indicators_t uncertainty);

        public static Gost3136921Tabl_t[] GetDefaultConstTable3136921() =>
            CalcLib31371720.CalcLib31371720.ReadArray<Gost3136921Tabl_t>(GetTable(out var count), count);
    }
}

/*
 * Holds the marshalling types and entry points of the native GOST 31371.7-2020 library, and the
 * ReadArray helper that the other calculation wrappers reuse to copy tables out of native memory.
 * Constant tables are fetched per MethodType, then passed back with their count to CalcU or
 * CalcLimitValue, which pick rows by component idx.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Veltatec.Evaluation.CalcLib31371720
{
    public struct Fraction_t
    {
        public string idx;
        public double x;
    }

    /// <summary>
    /// Same as Fraction_t plus ux, in this field order, which is the order the native side reads.
    /// </summary>
    public struct FractionU_t
    {
        public string idx;
        public double x;
        public double ux;
    }

    /// <summary>
    /// Строка таблицы ГОСТ 31371.7-2020: в диапазоне [fl, fr] значение a * x + b.
    /// </summary>
    public struct GostTabl_t
    {
        public string idx;
        public double fl;
        public double fr;
        public double a;
        public double b;
    }

    /// <summary>
    /// Marshalled as its int value: B1 is 0 and B is 7 in declaration order, so reordering changes
    /// which table is fetched. C_2 is only another name for Another (2).
    /// </summary>
    public enum MethodType
    {
        B1,
        B2,
        Another,
        Difference,
        _31371720,
        Gost3137172020_ConstA2,
        Gost3137172020_ConstA3,
        B,
        C_2 = Another,
    }

    /// <summary>
    /// P/Invoke-обёртка CalcLib31371720.dll (ГОСТ 31371.7-2020).
    /// </summary>
    public static class CalcLib31371720
    {
        private const string Dll = "CalcLib31371720.dll";

        [DllImport(Dll)] public static extern double CalcMethane(Fraction_t[] fractions, uint count);
        [DllImport(Dll)] public static extern double CalcMethaneU(Fraction_t[] fractions, uint count);
        /// <summary>
        /// count tells the library how many rows of table to read.
        /// </summary>
        [DllImport(Dll)] public static extern double CalcU(GostTabl_t[] table, uint count, string idx, double x);
        [DllImport(Dll)] public static extern double CalcLimitValue(GostTabl_t[] table, uint count, string idx, double x);
        [DllImport(Dll)] public static extern double GetAllowedValue(double concentration);
        [DllImport(Dll)] public static extern double CalcConcentrationMCnt(double area, double coefficient);
        [DllImport(Dll)] public static extern double CalcCalibFactorDiv(double concentration, double area);
        /// <summary>
        /// Outputs arrive through the ref arguments, which overwrite the caller's variables.
        /// </summary>
        [DllImport(Dll)] public static extern void CalcCalibFactorMCnt(double[] areas, uint count, double concentration, ref double averageCoefficient, ref double range);
        [DllImport(Dll)] public static extern double AreasRelativeStandardDeviation(double[] areas, uint count);
        [DllImport(Dll)] public static extern double AreasRelativeRange(double[] areas, uint count);
        [DllImport(Dll)] public static extern void CalcCalibFactorMVrb(double[] areas1, double[] areas2, uint count, double concentration1, double concentration2, ref double b, ref double sd);
        [DllImport(Dll)] public static extern void CalcCalibFactorMVrbLS(double[] areas1, double[] areas2, uint count, double concentration1, double concentration2, ref double b, ref double B, ref double sd);
        [DllImport(Dll)] public static extern double CalcConcentrationMVrb(double area, double b, double B);
        [DllImport(Dll, EntryPoint = "GetDefaultConstTable")] private static extern IntPtr GetTable(MethodType type, out int count);

        public static GostTabl_t[] GetDefaultConstTable(MethodType type) => ReadArray<GostTabl_t>(GetTable(type, out var count), count);

        /// <summary>
        /// Копирует count структур подряд из неуправляемой памяти.
        /// </summary>
        internal static T[] ReadArray<T>(IntPtr ptr, int count) => Enumerable.Range(0, count)
            .Select(i => (T)Marshal.PtrToStructure(IntPtr.Add(ptr, i * Marshal.SizeOf(typeof(T))), typeof(T))).ToArray();
    }
}

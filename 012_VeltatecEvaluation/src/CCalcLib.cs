/*
 * Fits and evaluates calibration coefficients in two modes: a single ratio k1 with y = parameter ×
 * k1, or a least-squares polynomial of up to cubic degree in one of three coordinate transforms
 * chosen by formula / 6. KAbsolutLowSquare writes coefficients into k[0..3], constant first, and
 * GetYAtFormula evaluates them, so both need the same formula value.
 */
using System;

using Veltatec.Calc;

namespace Veltatec.Evaluation
{
    public class CCalcLib
    {
        public CCalcLib()
        {
        }
        public double CAbsolutClasic(double parameter, double k1)
        {
            return parameter * k1;
        }
        public double CAbsolutLowSquare(int formula, double parameter, double[] k)
        {
            return GetYAtFormula(formula, parameter, k);
        }

        /// <summary>
        /// Averages the ratios y/x over the points with nonzero x. For example, x = {1, 2, 0} and y
        /// = {2, 6, 5} gives (2 + 3) / 2 = 2.5. With no usable point, k1 is 0.
        /// </summary>
        public void KAbsolutClassic(int numPoints, double[] x, double[] y, out double k1)
        {
            double k = 0;
            int j = 0;
            for (int i = 0; i < numPoints; i++)
            {
                if (x[i] != 0)
                {
                    k += y[i] / x[i];
                    j++;
                }
            }
            if (j != 0)
                k1 = k / j;
            else
                k1 = 0;
        }
        public void KAbsolutLowSquare(int formula, int numPoints, double[] x, double[] y, ref double[] k)
        {
            LowSquareCalc s = new LowSquareCalc();

            // For a non-negative formula this is 1 when formula is even and 0 when it is odd:
            // formula 4 gives 4 − 4 + 1 = 1, and formula 5 gives 4 − 5 + 1 = 0.
            int CountZero = (formula / 2 * 2 - formula + 1);

            s.SetSizePoints(numPoints);
            s.CountZero = CountZero != 0;
            int FormulaCont = formula / 6;

            int j = 0, i;
            for (i = 0; i < numPoints; ++i)
                if (x[i] != 0 && y[i] != 0)
                {
                    switch (FormulaCont)
                    {
                        case 0: s.SetPoint(j, x[i], y[i]); break;
                        case 1: s.SetPoint(j, 1.0 / x[i], y[i]); break;
                        case 2: s.SetPoint(j, Math.Log10(x[i]), Math.Log10(y[i])); break;
                        default: s.SetPoint(j, x[i], y[i]); break;
                    }
                    j++;
                }
            // formula % 6 / 2 gives degrees 0, 0, 1, 1, 2, 2, and the degree drops when points are
            // few. For example, formula 5 with three points gives 3 + 0 − 1 = 2 ≤ 2, so the degree
            // becomes 1.
            int FormulaDegree = formula % 6;
            if ((numPoints + CountZero - 1) <= FormulaDegree / 2)
                s.SetRealDegree(numPoints - 2);
            else
                s.SetRealDegree(FormulaDegree / 2);
            s.CalculateCoef();
            k[0] = s.a1[0];
            k[1] = s.a1[1];
            k[2] = s.a1[2];
            k[3] = s.a1[3];
        }
        public double GetYAtFormula(int formula, double x, double[] k)
        {
            switch (formula / 6)
            {
                case 0: return Math.Pow(x, 3) * k[3] + Math.Pow(x, 2) * k[2] + Math.Pow(x, 1) * k[1] + k[0];
                case 1: return (x == 0) ? 0 : Math.Pow(1.0 / x, 3) * k[3] + Math.Pow(1.0 / x, 2) * k[2] + 1.0 / x * k[1] + k[0];
                case 2: return (x == 0) ? 0 : Math.Pow(10, Math.Pow(Math.Log10(x), 3) * k[3] + Math.Pow(Math.Log10(x), 2) * k[2] + Math.Log10(x) * k[1] + k[0]);
            }
            return 0;
        }
    }
}

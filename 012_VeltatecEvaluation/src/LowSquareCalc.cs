/*
 * Fits a polynomial to a set of points by least squares and evaluates it. A caller sizes the point
 * array with SetSizePoints, fills it with SetPoint, sets the degree, then calls CalculateCoef.
 * CalculateCoef builds the normal equations in a and a1 and solves them in place by Gauss–Jordan
 * elimination. It leaves the coefficients in a1 for GetFunction.
 */
using System;
using System.Security.Cryptography;

namespace Veltatec.Evaluation
{
    public class Point
    {
        public double x;
        public double y;
        public Point()
        { }
    }
    public class LowSquareCalc
    {
        public static int MaxPoints = 100;
        public int RealDegree;
        public bool CountZero;
        public Point[] Points;
        /// <summary>
        /// Sized once from MaxPoints at construction, so changing MaxPoints later does not resize
        /// existing instances.
        /// </summary>
        public double[,] a = new double[MaxPoints + 1, MaxPoints + 1];
        public double[] a1 = new double[MaxPoints + 1];

        public LowSquareCalc()
        {
            CountZero = false;
        }
        /// <summary>
        /// Stores one more than the argument, capped at MaxPoints. The other methods use indices
        /// 0..RealDegree, so RDegree 2 gives terms up to x^3.
        /// </summary>
        public void SetRealDegree(int RDegree)
        {
            if (RDegree + 1 > MaxPoints)
                RealDegree = MaxPoints;
            else
                RealDegree = RDegree + 1;
        }
        public void SetPoint(int i, double x, double y)
        {
            if (i >= Points.Length)
                return;
            Points[i].x = x;
            Points[i].y = y;
        }
        public void CalculateCoef()
        {
            // With CountZero set, row and column 0 are skipped and a1[0] is forced to zero below,
            // so the fit has no constant term.
            int Begi = 0;
            if (CountZero)
            {
                Begi = 1;
            }
            // Считаем коэффициенты системы линейных уравнений
            for (int i = Begi; i <= RealDegree; i++)
            {
                double x;
                for (int j = Begi; j <= RealDegree; j++)
                {
                    x = 0;
                    for (int k = 0; k < Points.Length; k++)
                        x = x + Math.Pow(Points[k].x, (double)(i + j));
                    // a[i,j] is the sum of x^(i+j) over all points; for i = j = 0 this is the
                    // point count, since Math.Pow(x, 0) is 1.
                    a[i, j] = x;
                }
                x = 0;
                for (int k = 0; k < Points.Length; k++)
                    x = x + Points[k].y * Math.Pow(Points[k].x, i);
                a1[i] = x;
            }
            // Начало расчета коэффициентов
            for (int ka = Begi; ka <= RealDegree; ka++)
            {
                for (int i = ka + 1; i <= RealDegree; i++)
                {
                    // Pivots are used as they stand with no row swaps, so a zero a[ka,ka] turns
                    // the result into infinities or NaN.
                    double q = a[i, ka] / a[ka, ka];
                    for (int j = ka; j <= RealDegree; j++)
                    {
                        double q2 = a[ka, j] * q;
                        a[i, j] = a[i, j] - q2;
                    }
                    double q3 = a1[ka] * q;
                    a1[i] = a1[i] - q3;
                }
            }
            // The back pass runs from the last row up. Row ka has already lost its entries right
            // of the diagonal, so its a1 entry can clear column ka in the rows above, leaving a
            // diagonal system that the next loop divides out.
            for (int ka = RealDegree; ka > Begi - 1; ka--)
            {
                for (int i = Begi; i < ka; i++)
                {
                    double q = a[i, ka] / a[ka, ka];
                    a[i, ka] = 0.0;
                    double q3 = a1[ka] * q;
                    a1[i] = a1[i] - q3;
                }
            }

            if (CountZero)
            {
                a1[0] = 0.0;
            }
            for (int j = Begi; j <= RealDegree; j++)
            {
                a1[j] = a1[j] / a[j, j];
            }

            // Обнуляем коэффициэнты выше заданной степени полинома.
            for (int i = RealDegree + 1; i <= MaxPoints; i++)
            {
                a1[i] = 0.0;
            }
        }
        public double GetFunction(double x)
        {
            double y = 0;
            for (int i = 0; i <= RealDegree; i++)
            {
                y = y + a1[i] * Math.Pow(x, i);
            }
            return y;
        }
        //****************************************************
        // Процедура устанавливает размер входного массива точек
        //****************************************************
        public void SetSizePoints(int i)
        {
            // Replaces any previous points. It must run before SetPoint or CalculateCoef, which
            // read Points.
            Points = new Point[i];
            for (int j = 0; j < Points.Length; j++)
            {
                Points[j] = new Point();
            }
        }
    }
}

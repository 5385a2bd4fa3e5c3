/*
 * Converts a signal to a concentration with a coefficient, and derives that coefficient from three
 * signals taken at one known concentration, returning the ratios' average and their spread in
 * percent.
 */
using System.Collections.Generic;
using System.Linq;

namespace Veltatec.Calc
{
    public static class Calibrator
    {
        public static double CalcConcentration(double s, double k)
        {
            return s*k;
        }

        public static int CalcCalibCoeff(List<double> s, double gradConcentration,
            out double averageCoeff, out double deltaCoeff)
        {
            while (s.Count < 3) s.Add(0);
            var reason = 0;
            var r = new double[3];
            for (ushort i = 0; i < 3; i++ )
            {
                if (s[i] != 0)
                    r[i] = gradConcentration/s[i];
                else
                    reason |= 1 << i;
            }
            averageCoeff = r.Average();
            deltaCoeff = (r.Max() - r.Min())/averageCoeff*100;
            return reason;
        }

    }
}

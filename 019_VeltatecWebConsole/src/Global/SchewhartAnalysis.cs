/*
 * Turns Shewhart chart points into messages. The points go, with centre m and spread s, to the
 * criterion checks of Veltatec.Analysis, and each hit is formatted with a resource text in the
 * current thread's culture. The m ± 3s outlier check always runs. Bit 0 of the usage mask picks
 * one of two rule families, and the higher bits switch single rules of that family on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Veltatec.DataBase.Models;
using A = Veltatec.Analysis.Analysis;
using R = Veltatec.WebConsole.Resources.Resources;

namespace Veltatec.WebConsole.Global
{
    /// <summary>
    /// Bits of SchewhartOptions.UsageMask (see SchewhartOptionsViewModel): bit 0 selects the WER
    /// rules, the others the additional rules; the outlier rule always runs.
    /// </summary>
    public static class OptionsFlags
    {
        public const int Outliers = 0;
    }

    /// <summary>
    /// Checks Shewhart chart points (JavaScript time, value) by the rules of Veltatec.Analysis
    /// that the options select, and words each finding.
    /// </summary>
    public static class SchewhartAnalysis
    {
        /// <summary>
        /// Its Kind is Unspecified, so neither conversion shifts a time zone.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        /// <summary>
        /// Milliseconds since 1970-01-01, the time axis of the charts (flot).
        /// </summary>
        public static double GetJavascriptTimestamp(DateTime date) => (date - Epoch).TotalMilliseconds;

        /// <summary>
        /// Returns an empty list when data or options is null. The points are listed once so that
        /// each check can enumerate them again.
        /// </summary>
        public static IEnumerable<string> PerformSchewhartAnalysis(IEnumerable<double[]> data, double m, double s, SchewhartOptions options, int roundNumPoints)
        {
            var result = new List<string>();
            if (data == null || options == null)
                return result;
            var points = data.ToList();
            // roundNumPoints 2 gives "F2", so 3.14159 prints as 3.14; a negative count is clamped
            // to "F0".
            var format = "F" + Math.Max(0, roundNumPoints);
            var provider = Thread.CurrentThread.CurrentCulture;
            string Date(double time) => Epoch.AddMilliseconds(time).ToString(provider);
            string Number(double value) => value.ToString(format, provider);
            // A range hit is read as the count at index 0, the first time at 1 and the last time
            // at 3; the count is truncated to int.
            void Ranges(IEnumerable<double[]> found, string message) =>
                result.AddRange(found.Select(x => string.Format(message, (int)x[0], Date(x[1]), Date(x[3]))));

            var mask = options.UsageMask;
            var wer = (mask & 1) == 1;
            // With m = 10 and s = 0.5 the limits are 8.5 and 11.5. Each hit gives its date, its
            // value, the lower limit and the upper limit, worded as a WER rule when bit 0 is set.
            result.AddRange(A.AnalyseShewhartCriterion1(points, m + 3 * s, m - 3 * s).Select(x =>
                string.Format(wer ? R.AnalyzesShewhartWERCriterion1Message : R.AnalyzesShewhartCriterion1Message,
                    Date(x[0]), Number(x[1]), Number(m - 3 * s), Number(m + 3 * s))));
            // Use(3) tests bit 3, so mask 11 (binary 1011) runs the WER family with the rules at
            // bits 1 and 3.
            bool Use(int bit) => ((mask >> bit) & 1) == 1;
            if (!wer)
            {
                if (Use(1)) Ranges(A.AnalyseShewhartCriterion2(points, m, options.Criterion2Count), R.AnalyzesShewhartCriterion2Message);
                if (Use(2)) Ranges(A.AnalyseShewhartCriterion3(points, options.Criterion3Count), R.AnalyzesShewhartCriterion3Message);
                if (Use(3))
                {
                    var inside = A.AnalyseShewhartCriterion4(points, m + s, m - s, options.Criterion4Threshold);
                    // Only a true flag adds a message; the threshold shows as a percentage to one
                    // decimal, so 0.6834 gives 68.3.
                    if (inside.Item1)
                        result.Add(string.Format(R.AnalyzesShewhartCriterion4Message, inside.Item2, Math.Round(options.Criterion4Threshold * 100, 1)));
                }
            }
            else
            {
                // Bits 1 to 7 map in order to WER criteria 2 to 8, each with its own options.
                if (Use(1)) Ranges(A.AnalyseShewhartWERCriterion2(points, m, options.WERCriterion2Count), R.AnalyzesShewhartWERCriterion2Message);
                if (Use(2)) Ranges(A.AnalyseShewhartWERCriterion3(points, options.WERCriterion3Count), R.AnalyzesShewhartWERCriterion3Message);
                if (Use(3)) Ranges(A.AnalyseShewhartWERCriterion4(points, options.WERCriterion4Count), R.AnalyzesShewhartWERCriterion4Message);
                if (Use(4)) Ranges(A.AnalyseShewhartWERCriterion5(points, m, s, options.WERCriterion5Count, options.WERCriterion5OutOf), R.AnalyzesShewhartWERCriterion5Message);
                if (Use(5)) Ranges(A.AnalyseShewhartWERCriterion6(points, m, s, options.WERCriterion6Count, options.WERCriterion6OutOf), R.AnalyzesShewhartWERCriterion6Message);
                if (Use(6)) Ranges(A.AnalyseShewhartWERCriterion7(points, m, s, options.WERCriterion7Count), R.AnalyzesShewhartWERCriterion7Message);
                if (Use(7)) Ranges(A.AnalyseShewhartWERCriterion8(points, m, s, options.WERCriterion8OutOf), R.AnalyzesShewhartWERCriterion8Message);
            }
            return result;
        }
    }
}

using System.Linq;
using Xunit;
using static Veltatec.Analysis.Analysis;

namespace Veltatec.Tests
{
    public class AnalysisTests
    {
        static double[][] Series(params double[] y) => y.Select((v, i) => new double[] { i, v }).ToArray();

        [Fact]
        public void ShewhartFindsOutlierRunAndTrend()
        {
            // 1..8 rise above the mean 0, then -1; 9 lies on the upper bound, -10 beyond the lower.
            var data = Series(1, 2, 3, 4, 5, 6, 7, 8, -1, 9, -10, 2);
            Assert.Equal(new[] { new double[] { 10, -10 } }, AnalyseShewhartCriterion1(data, 9, -9));
            Assert.Equal(new[] { new double[] { 8, 0, 1, 7, 8 } }, AnalyseShewhartCriterion2(data, 0));
            Assert.Equal(new[] { new double[] { 7, 1, 2, 7, 8 } }, AnalyseShewhartCriterion3(data));
            // 7 of 12 inside [-5, 5] is short of 2/3.
            var c4 = AnalyseShewhartCriterion4(data, 5, -5);
            Assert.True(c4.Item1);
            Assert.Equal(58.3, c4.Item2);
            Assert.Empty(AnalyseShewhartCriterion3(data.Take(6)));
        }

        [Fact]
        public void ShewhartWerWindowCountsEachBoundApart()
        {
            // Two of three beyond +2S in the first window; the next two windows hold one above and one below.
            var result = AnalyseShewhartWERCriterion5(Series(3, 0, 2.5, -3, 0), 0, 1);
            Assert.Equal(new[] { new double[] { 2, 0, 3, 2, 2.5 } }, result);
            // Up and down in turn from the first point: the alternation runs to the last one.
            Assert.Equal(new[] { new double[] { 5, 1, 1, 5, 1 } }, AnalyseShewhartWERCriterion4(Series(0, 1, 0, 1, 0, 1), 4));
        }
    }
}

namespace Veltatec.Analysis
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class Analysis
    {


        #region ShewhartChart

        /// <summary>
        /// This criterion is used to find points outside the given bounds. If there are any points anaylse further
        /// using Nelson Rules.
        /// </summary>
        /// <param name="data">Shewhart chart data points as a list</param>
        /// <param name="Ub">Upper bound</param>
        /// <param name="Lb">Lower bound</param>
        /// <returns>A list of data points that are outside the bounds</returns>
        public static IEnumerable<double[]> AnalyseShewhartCriterion1(IEnumerable<double[]> data,
            double Ub, double Lb)
        {
            // Points are double[] pairs: index 0 is the x position and index 1 the plotted value.
            // No length check is made here, so a point shorter than two entries throws when the
            // filter runs.
            if (data == null || !data.Any())
            {
                return Enumerable.Empty<double[]>();
            }
            // Evaluation is deferred. The source is enumerated again each time the result is
            // enumerated, and Ub and Lb are compared strictly, so a point exactly on a bound
            // counts as inside.
            return data.Where(x => x[1] > Ub || x[1] < Lb);
        }

        /// <summary>
        /// Analyses the Shewhart chart by criterion 2. It finds points exceeding the critical count of values on one side of 
        /// mean.
        /// </summary>
        /// <param name="data">Shewhart chart data points as a list</param>
        /// <param name="M">Mean</param>
        /// <param name="criticalCount">Critical value count for exceeding</param>
        /// <returns>Low and high ranges of critical values and the number of values in it</returns>
        public static IEnumerable<double[]> AnalyseShewhartCriterion2(
              IEnumerable<double[]> data
            , double M
            , int criticalCount = 7)
        {
            // Each result entry is {count, startX, startY, endX, endY}, the same layout used by
            // every run and window check below.
            if (data == null || !data.Any() || data.Any(x => x.Length < 2))
            {
                return Enumerable.Empty<double[]>();
            }

            List<double[]> dataList = data.ToList();
            List<double[]> pointsExceedingMean = new List<double[]>();
            int below7Counter = 0;
            // A first value equal to M sets above to false but then fails both tests, so it only
            // resets the counter and starts no run.
            bool above = dataList[0][1] > M;

            int i = 0;
            for (; i < dataList.Count; i++)
            {
                // A value exactly equal to M matches neither side, so it breaks the current run.
                if ((above && dataList[i][1] > M) || (!above && dataList[i][1] < M))
                {
                    below7Counter++;
                }
                else
                {
                    // A run is reported only once it ends. With M = 0, values 1, 1, 1, -1 and
                    // criticalCount 3, reaching index 3 reports count 3 from index 0 to index 2.
                    if (below7Counter >= criticalCount)
                    {
                        pointsExceedingMean.Add(new double[] {
                              below7Counter
                            , dataList[i - below7Counter][0]
                            , dataList[i - below7Counter][1]
                            , dataList[i - 1][0]
                            , dataList[i - 1][1] });
                    }

                    above = dataList[i][1] > M;
                    // A point on the mean starts no new run (counter 0); any other point starts a
                    // run of one on its own side.
                    if (dataList[i][1] == M)
                        below7Counter = 0;
                    else below7Counter = 1;

                }
            }
            // The loop leaves i equal to the point count, so a run that reaches the last point is
            // reported here, ending at dataList[i - 1].
            if (below7Counter >= criticalCount)
            {
                pointsExceedingMean.Add(new double[] {
                                below7Counter
                            , dataList[i - below7Counter][0]
                            , dataList[i - below7Counter][1]
                            , dataList[i - 1][0]
                            , dataList[i - 1][1] });
            }

            return pointsExceedingMean;
        }

        /// <summary>
        /// Analyses the Shewhart chart by criterion 3. It finds points exceeding critical count incrementally or decrementally.
        /// </summary>
        /// <param name="data">Shewhart chart data points as a list</param>
        /// <param name="criticalCount">Critical value count for exceeding</param>
        /// <returns>Low and high ranges of critical values and the number of values in it</returns>
        public static IEnumerable<double[]> AnalyseShewhartCriterion3(
              IEnumerable<double[]> data
            , int criticalCount = 7)
        {
            // Reading dataList[1] needs at least two points. The count check guarantees that only
            // when criticalCount is at least 2.
            if (data == null || !data.Any() || data.Any(x => x.Length < 2) || data.Count() < criticalCount)
            {
                return Enumerable.Empty<double[]>();
            }

            List<double[]> dataList = data.ToList();
            List<double[]> pointsInOneDirection = new List<double[]>();
            int inOneDirectionCounter = 0;
            // The direction is taken from the first difference. The counter counts steps, not
            // points.
            double previousDifference = dataList[1][1] - dataList[0][1];

            int i = 1;
            for (; i < dataList.Count; i++)
            {
                if ((previousDifference > 0 && dataList[i][1] > dataList[i - 1][1])
                    || (previousDifference < 0 && dataList[i][1] < dataList[i - 1][1]))
                {
                    // For values 0, 1, 2, 3 the counter reaches 3. The reported start is i - 3,
                    // which is the point at index 1, so the base point of the rise is not included
                    // in the range.
                    inOneDirectionCounter++;
                }
                else
                {
                    if (inOneDirectionCounter >= criticalCount)
                    {
                        pointsInOneDirection.Add(new double[] {
                            inOneDirectionCounter
                            , dataList[i - inOneDirectionCounter][0]
                            , dataList[i - inOneDirectionCounter][1]
                            , dataList[i - 1][0]
                            , dataList[i - 1][1] });
                    }

                    previousDifference = dataList[i][1] - dataList[i - 1][1];

                    // A flat step (equal consecutive values) has no direction and sets the counter
                    // to 0. Any other step counts as the first step of a new rise or fall.
                    if (dataList[i][1] == dataList[i - 1][1])
                        inOneDirectionCounter = 0;
                    else inOneDirectionCounter = 1;
                }
            }
            if (inOneDirectionCounter >= criticalCount)
            {
                pointsInOneDirection.Add(new double[] {
                            inOneDirectionCounter
                            , dataList[i - inOneDirectionCounter][0]
                            , dataList[i - inOneDirectionCounter][1]
                            , dataList[i - 1][0]
                            , dataList[i - 1][1] });
            }

            return pointsInOneDirection;
        }

        /// <summary>
        /// Analyse 4th Rule. Checks whether fewer than the threshold share (by default 2/3) of the points are inside the bounds.
        /// </summary>
        /// <param name="data">Shewhart chart data points as a list</param>
        /// <param name="Ub">Upper bound</param>
        /// <param name="Lb">Lower bound</param>
        public static Tuple<bool, double> AnalyseShewhartCriterion4(
              IEnumerable<double[]> data
            , double Ub
            , double Lb
            , double threshold = 0.6666666666666666)
        {
            // Empty or null input reports "not below threshold" with 100 percent inside.
            if (data == null || !data.Any())
            {
                return new Tuple<bool, double>(false, 100);
            }
            double all = data.Count();
            // Here both bounds are inclusive, unlike criterion 1, so a point exactly on a bound
            // counts as inside.
            double inside = data.Count(x => Lb <= x[1] && x[1] <= Ub);
            // Item1 is true when the inside count is short of all * threshold by more than 1e-5.
            // This tolerance keeps, for example, 2 of 3 from failing the default 2/3 through
            // rounding. Item2 is the inside percentage to one decimal. For 9 points with 5 inside:
            // 6 - 5 > 1e-5 gives true, and 55.6.
            return new Tuple<bool, double>((all * threshold) - inside > 0.00001, Math.Round(inside / all * 100, 1));
        }

        #endregion

        #region ShewhartWER

        public static IEnumerable<double[]> AnalyseShewhartWERCriterion1(IEnumerable<double[]> data,
            double Ub, double Lb)
        {
            return AnalyseShewhartCriterion1(data, Ub, Lb);
        }


        public static IEnumerable<double[]> AnalyseShewhartWERCriterion2(
              IEnumerable<double[]> data
            , double M
            , int criticalCount = 9)
        {
            return AnalyseShewhartCriterion2(data, M, criticalCount);
        }

        public static IEnumerable<double[]> AnalyseShewhartWERCriterion3(
            IEnumerable<double[]> data
            , int criticalCount = 6)
        {
            return AnalyseShewhartCriterion3(data, criticalCount);
        }

        public static IEnumerable<double[]> AnalyseShewhartWERCriterion4(
            IEnumerable<double[]> data
            , int criticalCount = 14)
        {
            // Reading dataList[1] needs at least two points. The count check guarantees that only
            // when criticalCount is at least 2.
            if (data == null || !data.Any() || data.Any(x => x.Length < 2) || data.Count() < criticalCount)
            {
                return Enumerable.Empty<double[]>();
            }

            List<double[]> dataList = data.ToList();
            List<double[]> pointsInOneDirection = new List<double[]>();
            // The counter starts at 1 so that the first point is counted with the first step.
            int inOneDirectionCounter = 1;
            double previousDifference = dataList[1][1] - dataList[0][1];

            int i = 1;
            for (; i < dataList.Count; i++)
            {
                if ((previousDifference > 0 && dataList[i][1] < dataList[i - 1][1])
                    || (previousDifference < 0 && dataList[i][1] > dataList[i - 1][1]))
                {
                    previousDifference = dataList[i][1] - dataList[i - 1][1];
                    inOneDirectionCounter++;
                }
                else
                {
                    if (inOneDirectionCounter >= criticalCount)
                    {
                        pointsInOneDirection.Add(new double[] {
                            inOneDirectionCounter
                            , dataList[i - inOneDirectionCounter][0]
                            , dataList[i - inOneDirectionCounter][1]
                            , dataList[i - 1][0]
                            , dataList[i - 1][1] });
                    }

                    previousDifference = dataList[i][1] - dataList[i - 1][1];

                    // Equal consecutive values set the counter to 0; any other step restarts it at
                    // 1.
                    if (dataList[i][1] == dataList[i - 1][1])
                    {
                        inOneDirectionCounter = 0;
                    }
                    else
                        inOneDirectionCounter = 1;
                }
            }
            // As in the earlier checks, i equals the point count here, so a run reaching the last
            // point is reported.
            if (inOneDirectionCounter >= criticalCount)
            {
                pointsInOneDirection.Add(new double[] {
                            inOneDirectionCounter
                            , dataList[i - inOneDirectionCounter][0]
                            , dataList[i - inOneDirectionCounter][1]
                            , dataList[i - 1][0]
                            , dataList[i - 1][1] });
            }

            return pointsInOneDirection;
        }

        /// <summary>
        /// Slides a window of outOf consecutive points over the data and reports every window in
        /// which at least criticalCount points lie beyond the same bound. Overlapping windows are
        /// each reported, so one cluster can produce several entries.
        /// </summary>
        private static IEnumerable<double[]> AnalyseShewhartBoundCriteria(
              IEnumerable<double[]> data
            , double Ub
            , double Lb
            , int criticalCount
            , int outOf)
        {
            if (data == null || !data.Any() || data.Any(x => x.Length < 2) || data.Count() < outOf)
            {
                return Enumerable.Empty<double[]>();
            }

            List<double[]> dataList = data.ToList();

            List<double[]> result = new List<double[]>();
            // From here on, outOf is the offset from the last point back to the window start. With
            // outOf 3, the windows are [i-2 .. i].
            outOf--;
            for (int i = outOf; i < dataList.Count; i++)
            {
                int above = 0;
                int below = 0;

                for (int j = i - outOf; j <= i; j++)
                {
                    // Points above Ub and below Lb are tallied separately. One point above and one
                    // below in a window of three does not reach a count of 2.
                    if (dataList[j][1] > Ub)
                        above++;
                    else if (dataList[j][1] < Lb)
                        below++;
                }
                // Only the larger side is compared with criticalCount and stored as the entry's
                // count.
                int max = above > below ? above : below;
                if (max >= criticalCount)
                    result.Add(new double[] {
                              max
                            , dataList[i - outOf][0]
                            , dataList[i - outOf][1]
                            , dataList[i][0]
                            , dataList[i][1] });
            }

            return result;
        }

        /// <summary>
        /// Significant points that are 2 standard deviation away from the center
        /// </summary>
        /// <param name="data">Shewhart chart data points as a list</param>
        /// <param name="M">Mean</param>
        /// <param name="S">Standard Deviation</param>
        /// <param name="criticalCount">Critical value count for exceeding</param>
        /// <param name="outOf">A range over which the critical value count is detected</param>
        /// <returns>Low and high ranges of critical values and the number of values in it</returns>
        public static IEnumerable<double[]> AnalyseShewhartWERCriterion5(
            IEnumerable<double[]> data
            , double M
            , double S
            , int criticalCount = 2
            , int outOf = 3)
        {
            // The bounds are the mean plus or minus two standard deviations. The defaults look for
            // 2 of 3 points beyond the same bound.
            return AnalyseShewhartBoundCriteria(data, M + 2 * S, M - 2 * S, criticalCount, outOf);
        }

        /// <summary>
        /// Significant points that are 1 standard deviation away from the center
        /// </summary>
        /// <param name="data">Shewhart chart data points as a list</param>
        /// <param name="M">Mean</param>
        /// <param name="S">Standard Deviation</param>
        /// <param name="criticalCount">Critical value count for exceeding</param>
        /// <param name="outOf">A range over which the critical value count is detected</param>
        /// <returns>Low and high ranges of critical values and the number of values in it</returns>
        public static IEnumerable<double[]> AnalyseShewhartWERCriterion6(
              IEnumerable<double[]> data
            , double M
            , double S
            , int criticalCount = 4
            , int outOf = 5)
        {
            // The defaults look for 4 of 5 points beyond the same one-deviation bound.
            return AnalyseShewhartBoundCriteria(data, M + S, M - S, criticalCount, outOf);
        }

        /// <summary>
        /// Significant points that stay within 1 standard deviation of the center
        /// </summary>
        /// <param name="data">Shewhart chart data points as a list</param>
        /// <param name="M">Mean</param>
        /// <param name="S">Standard Deviation</param>
        /// <param name="criticalCount">Critical value count for exceeding</param>
        /// <returns>Low and high ranges of critical values and the number of values in it</returns>
        public static IEnumerable<double[]> AnalyseShewhartWERCriterion7(
              IEnumerable<double[]> data
            , double M
            , double S
            , int criticalCount = 15)
        {
            // A run shorter than criticalCount can never be reported, so input with fewer points
            // returns empty early.
            if (data == null || !data.Any() || data.Any(x => x.Length < 2) || data.Count() < criticalCount)
            {
                return Enumerable.Empty<double[]>();
            }

            List<double[]> dataList = data.ToList();
            List<double[]> pointsInsideRange = new List<double[]>();
            int insideWithinRange = 0;

            int i = 0;
            for (; i < dataList.Count; i++)
            {
                // Both band limits are strict, so a point exactly at M - S or M + S ends the run.
                if (M - S < dataList[i][1] && dataList[i][1] < M + S)
                {
                    insideWithinRange++;
                }
                else
                {
                    if (insideWithinRange >= criticalCount)
                    {
                        pointsInsideRange.Add(new double[] {
                            insideWithinRange
                            , dataList[i - insideWithinRange][0]
                            , dataList[i - insideWithinRange][1]
                            , dataList[i - 1][0]
                            , dataList[i - 1][1] });
                    }
                    insideWithinRange = 0;
                }
            }
            // As in the other run checks, a run reaching the last point is reported here, with i
            // equal to the point count.
            if (insideWithinRange >= criticalCount)
            {
                pointsInsideRange.Add(new double[] {
                            insideWithinRange
                            , dataList[i - insideWithinRange][0]
                            , dataList[i - insideWithinRange][1]
                            , dataList[i - 1][0]
                            , dataList[i - 1][1] });
            }

            return pointsInsideRange;
        }

        /// <summary>
        /// If X points (preferably 8+) are outside each side of 1 standard deviation
        /// </summary>
        /// <param name="data">Shewhart chart data points as a list</param>
        /// <param name="M">Mean</param>
        /// <param name="S">Standard Deviation</param>
        /// <param name="outOf">A range over which the critical value count is detected</param>
        /// <returns>Low and high ranges of critical values and the number of values in it</returns>
        public static IEnumerable<double[]> AnalyseShewhartWERCriterion8(
              IEnumerable<double[]> data
            , double M
            , double S
            , int outOf = 8)
        {
            // Each window of outOf points must lie entirely outside the band M - S to M + S, with
            // points on both sides.
            if (data == null || !data.Any() || data.Any(x => x.Length < 2) || data.Count() < outOf)
            {
                return Enumerable.Empty<double[]>();
            }

            List<double[]> dataList = data.ToList();

            List<double[]> result = new List<double[]>();
            outOf--;
            for (int i = outOf; i < dataList.Count; i++)
            {
                int above = 0;
                int below = 0;

                for (int j = i - outOf; j <= i; j++)
                {
                    // The band limits are strict, so a point exactly at M + S or M - S falls into
                    // the reset branch.
                    if (dataList[j][1] > M + S)
                        above++;
                    else if (dataList[j][1] < M - S)
                        below++;
                    //Distinct check on both sides
                    else
                    {
                        // One point within the band disqualifies the whole window. Clearing both
                        // tallies makes the both-sides test below fail.
                        above = 0;
                        below = 0;
                        break;
                    }
                }
                // Windows whose points all lie on one side are not reported; points on both sides
                // are required.
                if (above > 0 && below > 0)
                    result.Add(new double[] {
                              outOf
                            , dataList[i - outOf][0]
                            , dataList[i - outOf][1]
                            , dataList[i][0]
                            , dataList[i][1] });
            }

            return result;
        }

        #endregion

    }

}

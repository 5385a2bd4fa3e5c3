/*
 * Holds the filter inputs of a Shewhart control-chart query (date range, component id, flow
 * number) and the chart series and analysis messages computed from the query results. A caller
 * fills the series through the four Set methods. The linear X and R setters clear the non-linear
 * series, and the non-linear setters clear the linear ones, so the pair called last decides which
 * properties the view finds populated. Each series is a deferred LINQ projection over the caller's
 * list into [JavaScript timestamp, value] arrays, so it is evaluated whenever it is enumerated.
 * The select lists fall back to resource names, or to 32 numbered flows, when no name sources were
 * supplied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Web.Mvc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Global;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ShewhartViewModel
    {
        public bool Export { get; set; }
        public ComponentNames ComponentNamesInstance { get; set; }
        public FlowNames FlowNamesInstance { get; set; }

        [Required]
        [Display(Name = "VmShewhartDateFrom", ResourceType = typeof(Resources.Resources))]
        public DateTime DateFrom { get; set; }
        
        [Required]
        [Display(Name = "VmShewhartDateTo", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTo { get; set; }

        [Required]
        [Display(Name = "VmShewhartNameId", ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }
        [Display(Name = "VmShewhartName", ResourceType = typeof(Resources.Resources))]
        public string Name => ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;

        [Required]
        [Display(Name = "VmShewhartFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }


        /// <summary>
        /// The name source supplies key/value pairs, which become option values and texts; without
        /// an instance the resource list is used.
        /// </summary>
        public SelectList NameIdSelectList => new SelectList(ComponentNamesInstance?.GetList(NameId, true) ?? ComponentNames.GetResourcesList(), "Key", "Value");
        public SelectList FlowNumberSelectList
        {
            get
            {
                List<SelectListItem> selectListItems;
                if (FlowNamesInstance != null)
                {
                    selectListItems = FlowNamesInstance.GetList("").Select(x => new SelectListItem
                    {
                        Text = x.Value,
                        Value = x.Key.ToString(Resources.Resources.Culture)
                    }).ToList();
                }
                else
                {
                    // Without flow names, 32 flows are offered, stored zero-based but shown
                    // one-based; for example, value 0 displays as "1" and value 31 as "32".
                    selectListItems = Enumerable.Range(0, 32).Select(x => new SelectListItem
                    {
                        Text = (x + 1).ToString(Resources.Resources.Culture),
                        Value = x.ToString(Resources.Resources.Culture)
                    }).ToList();
                }
                // The "all flows" option with value -1 is put first, and it matches the default
                // FlowNumber of -1 set by both constructors.
                selectListItems.Insert(0, new SelectListItem
                {
                    Text = Resources.Resources.VmShewhartFlowNumberAll,
                    Value = (-1).ToString(Resources.Resources.Culture)
                });
                return new SelectList(selectListItems, "Value", "Text");
            }
        }

        /// <summary>
        /// Defaults to the day ending now, with all flows selected; no name sources, so the select
        /// lists use their fallbacks.
        /// </summary>
        public ShewhartViewModel()
        {
            DateFrom = DateTime.Now.AddDays(-1);
            DateTo = DateTime.Now;
            FlowNumber = -1;
            Export = false;
        }
        /// <summary>
        /// Same defaults as the parameterless constructor, plus the name and flow sources that
        /// drive Name and both select lists.
        /// </summary>
        public ShewhartViewModel(ComponentNames componentNames, FlowNames flowNames)
        {
            DateFrom = DateTime.Now.AddDays(-1);
            DateTo = DateTime.Now;
            FlowNumber = -1;
            ComponentNamesInstance = componentNames;
            Export = false;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// K0 is the reference level of the linear X chart. MK/SK and MN/SN are the mean and sample
        /// standard deviation of the second and third values of the non-linear data.
        /// </summary>
        public double K0 { get; private set; }
        public double MK { get; private set; }
        public double SK { get; private set; }
        public double MN { get; private set; }
        public double SN { get; private set; }
        public IEnumerable<double[]> Data { get; private set; }
        public IEnumerable<double[]> DataR { get; private set; }
        public IEnumerable<double[]> DataRmax { get; private set; }

        public IEnumerable<string> DataAnalysisResult { get; private set; }
        public IEnumerable<string> DataKAnalysisResult { get; private set; }
        public IEnumerable<string> DataNAnalysisResult { get; private set; }
        public IEnumerable<string> DataRAnalysisResult { get; private set; }
        public IEnumerable<string> DataR1AnalysisResult { get; private set; }
        public IEnumerable<string> DataR2AnalysisResult { get; private set; }


        public IEnumerable<double[]> DataK { get; private set; }
        public IEnumerable<double[]> DataN { get; private set; }
        public IEnumerable<double[]> DataR1 { get; private set; }
        public IEnumerable<double[]> DataR1max { get; private set; }
        public IEnumerable<double[]> DataR2 { get; private set; }
        public IEnumerable<double[]> DataR2max { get; private set; }


        /// <summary>
        /// Null or empty input leaves K0 at 0 and no X series. Otherwise K0 is the centre line and
        /// a tenth of it the spread; for example, k0 = 50 is analysed with a spread of 5.
        /// </summary>
        public void SetDataXLinear(List<Pair<DateTime, double>> coefficient, double k0, SchewhartOptions options,
            int roundNumPoints)
        {
            DataK = null;
            DataN = null;
            DataKAnalysisResult = null;
            DataNAnalysisResult = null;
            if (coefficient == null || coefficient.Count == 0)
            {
                K0 = 0;
                Data = null;
                DataAnalysisResult = null;
                return;
            }

            K0 = k0;
            Data = coefficient.Select(x => new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
            // Whatever usage mask the caller set is replaced, so this analysis runs with the
            // outlier flag only.
            options.UsageMask = OptionsFlags.Outliers;
            DataAnalysisResult = SchewhartAnalysis.PerformSchewhartAnalysis(Data, K0, K0 * 0.1, options, roundNumPoints);
        }

        /// <summary>
        /// Only null clears the R series; an empty list yields empty sequences. Each entry's second
        /// value is the range and its third value the limit.
        /// </summary>
        public void SetDataRLinear(List<Triple<DateTime, double, double>> coefficient, int roundNumPoints)
        {
            // The format string comes from the precision; for example, roundNumPoints 3 gives
            // "F3", so 1.23456 prints as "1.235" in the current thread culture.
            var roundStr = $"F{roundNumPoints}";
            var provider = Thread.CurrentThread.CurrentCulture;
            DataR1 = null;
            DataR1max = null;
            DataR2 = null;
            DataR2max = null;
            DataR1AnalysisResult = null;
            DataR2AnalysisResult = null;
            if (coefficient == null)
            {
                DataR = null;
                DataRmax = null;
                DataRAnalysisResult = null;
                return;
            }
            DataR = coefficient.Select(x => new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
            DataRmax = coefficient.Select(x => new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Third});
            // One message is made for each point whose range is strictly above its limit; a point
            // equal to its limit produces none.
            DataRAnalysisResult = coefficient.Where(x => x.Second > x.Third).Select(x => String.Format(Resources.Resources.AnalyzesShewhartCriterion1Message, x.First.ToString(), x.Second.ToString(roundStr, provider), "0", x.Third.ToString(roundStr, provider)));
        }

        /// <summary>
        /// Null input zeroes all four statistics and clears the K and N series.
        /// </summary>
        public void SetDataXNonLinear(List<Triple<DateTime, double, double>> coefficient, SchewhartOptions options,
            int roundNumPoints)
        {
            Data = null;
            DataAnalysisResult = null;
            if (coefficient == null)
            {
                MN = SN = MK = SK = 0;
                DataK = null;
                DataN = null;
                DataKAnalysisResult = null;
                DataNAnalysisResult = null;
                return;
            }
            // Mean over all entries. An empty list gives 0/0, so MK becomes NaN rather than
            // throwing.
            MK = coefficient.Sum(x => x.Second) / coefficient.Count;
            // Sample standard deviation with an n-1 divisor; for example, values 2 and 4 give a
            // mean of 3 and an SK of sqrt(2/1) ≈ 1.414. A single entry divides by zero and yields
            // NaN.
            SK = Math.Sqrt(coefficient.Sum(x => Math.Pow(x.Second - MK, 2)) / (coefficient.Count - 1));
            DataK = coefficient.Select(x => new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second });
            DataKAnalysisResult = SchewhartAnalysis.PerformSchewhartAnalysis(DataK, MK, SK, options, roundNumPoints);
            // The N chart repeats the same mean and standard deviation steps on the third value.
            MN = coefficient.Sum(x => x.Third) / coefficient.Count;
            SN = Math.Sqrt(coefficient.Sum(x => Math.Pow(x.Third - MN, 2)) / (coefficient.Count - 1));
            DataN = coefficient.Select(x => new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Third });
            DataNAnalysisResult = SchewhartAnalysis.PerformSchewhartAnalysis(DataN, MN, SN, options, roundNumPoints);
        }

        /// <summary>
        /// Each entry's list is read as [R1 value, R1 limit, R2 value, R2 limit]. A list with fewer
        /// than four items throws only when the series is enumerated, because the projections are
        /// deferred.
        /// </summary>
        public void SetDataRNonLinear(List<Pair<DateTime, List<double>>> coefficient, int roundNumPoints)
        {
            DataR = null;
            DataRmax = null;
            DataRAnalysisResult = null;
            var roundStr = $"F{roundNumPoints}";
            var provider = Thread.CurrentThread.CurrentCulture;
            if (coefficient == null)
            {
                DataR1 = null;
                DataR1max = null;
                DataR2 = null;
                DataR2max = null;
                DataR1AnalysisResult = null;
                DataR2AnalysisResult = null;
                return;
            }
            DataR1 = coefficient.Select(x => new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second[0] });
            DataR1max = coefficient.Select(x =>
                new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second[1] });
            // As in the linear R check, a message is made only where R1 strictly exceeds its
            // limit; R2 is checked the same way below.
            DataR1AnalysisResult = coefficient.Where(x => x.Second[0] > x.Second[1]).Select(x => String.Format(Resources.Resources.AnalyzesShewhartCriterion1Message, x.First.ToString(), x.Second[0].ToString(roundStr, provider), "0", x.Second[1].ToString(roundStr, provider)));
            DataR2 = coefficient.Select(x => new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second[2] });
            DataR2max = coefficient.Select(x =>
                new[] { SchewhartAnalysis.GetJavascriptTimestamp(x.First), x.Second[3] });
            DataR2AnalysisResult = coefficient.Where(x => x.Second[2] > x.Second[3]).Select(x => String.Format(Resources.Resources.AnalyzesShewhartCriterion1Message, x.First.ToString(), x.Second[2].ToString(roundStr, provider), "0", x.Second[3].ToString(roundStr, provider)));
        }
    }
}

/*
 * Holds the filter for a report over a date span and one flow, with an optional time grouping and
 * flags for area, height and time. Two select lists feed the form. One is a fixed grouping list.
 * The other is a flow list taken from FlowNames when it is present, or else a fallback of 32
 * numbered flows. The constructors default the span to the last month up to now and the grouping
 * to key 0.
 */
using Veltatec.WebConsole.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ReportMiddleViewModel
    {
        /// <summary>
        /// When this is null, FlowNumberSelectList falls back to the generic list of 32 flows.
        /// </summary>
        public FlowNames FlowNamesInstance { get; set; }

        [Required]
        [Display(Name = "VmReportMiddleDateFrom", ResourceType = typeof(Resources.Resources))]
        public DateTime DateFrom { get; set; }

        [Required]
        [Display(Name = "VmReportMiddleRangeDateTo", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTo { get; set; }

        [Required]
        [Display(Name = "VmReportMiddleFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }

        /// <summary>
        /// Holds one of the keys 0–5 offered by GroupBySelectList; 0 is the entry labelled as no
        /// grouping.
        /// </summary>
        [Display(Name = "VmReportMiddleGroupBy", ResourceType = typeof(Resources.Resources))]
        public int GroupBy { get; set; }

        [Display(Name = "VmReportArea", ResourceType = typeof(Resources.Resources))]
        public bool Area { get; set; }

        [Display(Name = "VmReportHeight", ResourceType = typeof(Resources.Resources))]
        public bool Height { get; set; }

        [Display(Name = "VmReportTime", ResourceType = typeof(Resources.Resources))]
        public bool Time { get; set; }

        /// <summary>
        /// Rebuilt on every read, so its labels come from the resource culture in effect at that
        /// moment.
        /// </summary>
        public static SelectList GroupBySelectList
        {
            get
            {
                var groupBy = new Dictionary<int, string>
                {
                    {0, Resources.Resources.VmReportMiddleGroupByNone},
                    {1, Resources.Resources.VmReportMiddleGroupByHour},
                    {2, Resources.Resources.VmReportMiddleGroupByDay},
                    {3, Resources.Resources.VmReportMiddleGroupByWeek},
                    {4, Resources.Resources.VmReportMiddleGroupByMonth},
                    {5, Resources.Resources.VmReportMiddleGroupByYear}
                };
                return new SelectList(groupBy, "Key", "Value");
            }
        }

        public SelectList FlowNumberSelectList
        {
            get
            {
                // Flow values are zero-based while the fallback texts are one-based: value "0" is
                // shown as "1", and value "31" as "32".
                var items = FlowNamesInstance != null
                    ? FlowNamesInstance.GetList().Select(x => new SelectListItem
                    {
                        Text = x.Value,
                        Value = x.Key.ToString(Resources.Resources.Culture)
                    }).ToList()
                    : Enumerable.Range(0, 32)
                        .Select(x => new SelectListItem
                        {
                            Text = (x + 1).ToString(Resources.Resources.Culture),
                            Value = x.ToString(Resources.Resources.Culture)
                        }).ToList();

                return new SelectList(items, "Value", "Text");
            }
        }

        /// <summary>
        /// Lets the model binder create an instance; FlowNamesInstance stays null. DateFrom is one
        /// calendar month before the current local time.
        /// </summary>
        public ReportMiddleViewModel()
        {
            DateFrom = DateTime.Now.AddMonths(-1);
            DateTo = DateTime.Now;
            GroupBy = 0;
        }
        public ReportMiddleViewModel(FlowNames flowNames)
        {
            DateFrom = DateTime.Now.AddMonths(-1);
            DateTo = DateTime.Now;
            GroupBy = 0;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// The group argument defaults to 0, the no-grouping key.
        /// </summary>
        public ReportMiddleViewModel(DateTime dateTimeFrom, DateTime dateTimeTo, FlowNames flowNames, int group = 0)
        {
            DateFrom = dateTimeFrom;
            DateTo = dateTimeTo;
            GroupBy = group;
            FlowNamesInstance = flowNames;
        }

    }
}

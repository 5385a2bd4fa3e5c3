/*
 * Holds a date range and a flow choice for a filter form, defaulting to the past year up to now.
 * It builds the flow drop-down either from configured flow names or from a fixed set of numbered
 * flows.
 */
using System;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class DateTimeRangeViewModel
    {
        public FlowNames FlowNamesInstance { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Display(Name = nameof(Resources.Resources.VmDateTimeRangeDateTimeFrom), ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeFrom { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Display(Name = nameof(Resources.Resources.VmDateTimeRangeDateTimeTo), ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeTo { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Display(Name = nameof(Resources.Resources.VmDateTimeRangeFlowNumber), ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }
        public SelectList FlowNumberSelectList
        {
            get
            {
                // Without FlowNames the list offers 32 flows, with values 0 to 31 and labels 1 to
                // 32, matching the one-based way flow numbers are shown.
                var flowNumbers = FlowNamesInstance != null
                    ? FlowNamesInstance.GetList("").Select(x => new SelectListItem { Text = x.Value, Value = x.Key.ToString(Resources.Resources.Culture) }).ToList()
                    : Enumerable.Range(0, 32).Select(x => new SelectListItem { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList();

                return new SelectList(flowNumbers, "Value", "Text");
            }
        }

        public DateTimeRangeViewModel()
        {
            // Goes back one year and trims to midnight, so at 14:30 today the range starts at
            // 00:00 on the same calendar day a year earlier and ends at the current moment.
            var result = DateTime.Now;
            result = result.AddYears(-1);
            DateTimeFrom = result.Date;
            DateTimeTo = DateTime.Now;
        }

        public DateTimeRangeViewModel(DateTime dateTimeFrom, DateTime dateTimeTo, int flowNumber, FlowNames flowNames)
        {
            DateTimeFrom = dateTimeFrom;
            DateTimeTo = dateTimeTo;
            FlowNumber = flowNumber;
            FlowNamesInstance = flowNames;
        }
    }
}

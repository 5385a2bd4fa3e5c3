/*
 * Builds the form model for PUKOptions by copying the flow count and the default-closed flag. It
 * then creates one valve-number entry per flow, each holding a display name and a multi-select
 * list of valve numbers 1 to 64 with the flow's stored numbers preselected. Init returns null for
 * a null model instead of constructing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;
using Newtonsoft.Json;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class PUKViewModel
    {
        /// <summary>
        /// Kept out of JSON serialization, so only the option values and per-flow entries are
        /// written.
        /// </summary>
        [JsonIgnore]
        public FlowNames FlowNamesInstance { get; set; }

        [Required]
        [Range(0, 100, ErrorMessageResourceName = "VmPUKErrorFlowCount", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Display(Name = "VmPUKFlowCount", ResourceType = typeof(Resources.Resources))]
        public int FlowCount { get; set; }

        [Required]
        public bool IsDefaultClosed { get; set; }

        [Display(Name = "VmPUKValveNumbers", ResourceType = typeof(Resources.Resources))]
        public List<PUKValveNumberViewModel> ValveNumberViews { get; set; }

        public PUKViewModel()
        { }

        public PUKViewModel(PUKOptions model, FlowNames flowNames)
        {
            FlowCount = model.FlowCount;
            IsDefaultClosed = model.IsDefaultClosed;
            FlowNamesInstance = flowNames;
            // The option list is built once and shared by every flow's MultiSelectList. It holds
            // 64 entries whose text and value are both the number, formatted with the resource
            // culture.
            var items = Enumerable.Range(1, 64).Select(x => new System.Web.Mvc.SelectListItem { Text = x.ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList();
            // Puts a blank choice with value -1 at index 0, giving 65 options in all.
            items.Insert(0, new System.Web.Mvc.SelectListItem { Text = " ", Value = (-1).ToString(Resources.Resources.Culture) });
            // Makes one entry per flow index 0..FlowCount-1, so model.ValveNumbers must have at
            // least FlowCount elements. The name falls back to index+1: flow 0 shows as "1" when
            // there is no names instance or it returns null.
            ValveNumberViews = Enumerable.Range(0, FlowCount).Select(x => new PUKValveNumberViewModel
            {
                FlowNumber = x,
                FlowName = FlowNamesInstance?.GetName(x) ?? (x + 1).ToString(Resources.Resources.Culture),
                ValveNumbers = model.ValveNumbers[x],
                ValveNumbersSelectList = new System.Web.Mvc.MultiSelectList(items, "Value", "Text", model.ValveNumbers[x])
            }).ToList(); ;
        }

        public static PUKViewModel Init(PUKOptions model, FlowNames flowNames)
        {
            if (model == null)
            {
                return null;
            }
            return new PUKViewModel(model, flowNames);
        }
    }
}

/*
 * Turns calibration-control records into view models for display and filtering.
 * CalibrationControlViewModel copies a CalibrationControl, wraps each of its coefficients in
 * CalibrationControlCoefficientViewModel, and resolves display names for flows, formulas and
 * components through the name sources it is given. CalibrationControlDateTimeRangeViewModel holds
 * the filter inputs and builds their drop-down lists, where -1 stands for "all".
 * CalibrationControlFilteredViewModel pairs one filter with one NPoco page of results.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Configuration;
using System.Web;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class CalibrationControlViewModel
    {
        /// <summary>
        /// Optional flow-name source; when it is null, FlowName falls back to a one-based number.
        /// </summary>
        public FlowNames FlowNamesInstance { get; set; }

        public Guid Id { get; set; }

        [Display(Name = "VmChromatogramCalibrationId", ResourceType = typeof(Resources.Resources))]
        public Guid CalibrationId { get; set; }

        [Display(Name = "VmCalibrationControlCalibrationDate", ResourceType = typeof(Resources.Resources))]
        public DateTime CalibrationDate { get; set; }

        [Display(Name = "VmCalibrationFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }

        public string FlowName
        {
            get
            {
                // Flows are stored zero-based, so without a name the number is shifted for
                // display: FlowNumber 0 shows as "1" and 5 as "6", formatted with the resource
                // culture.
                return FlowNamesInstance?.GetName(FlowNumber) ?? (FlowNumber +1).ToString(Resources.Resources.Culture);
            }
        }

        [Display(Name = "VmCalibrationCreated", ResourceType = typeof(Resources.Resources))]
        public DateTime Created { get; set; }

        [Display(Name = "VmCalibrationCalibrationMixtureName", ResourceType = typeof(Resources.Resources))]
        public List<Pair<Guid, string>> CalibrationControlMixtures { get; set; }

        [Display(Name = "VmCalibrationIsOk", ResourceType = typeof(Resources.Resources))]
        public bool IsOk { get; set; }

        public string Device { get; set; }
        public string Footer { get; set; }

        public CalibrationFormula Formula { get; set; }

        [Display(Name = "VmCalibrationFormula", ResourceType = typeof(Resources.Resources))]
        public string FormulaName
        {
            get
            {
                // Worked out again on every read from Formula through FormulaNames, so it always
                // follows the current Formula.
                return FormulaNames.GetFormulaName(Formula);
            }
        }

        [Display(Name = "VmCalibrationChromatogram", ResourceType = typeof(Resources.Resources))]
        public List<Pair<ChromatogramViewModel, string>> Chromatograms { get; set; }

        [Display(Name = "VmCalibrationCoefficients", ResourceType = typeof(Resources.Resources))]
        public List<CalibrationControlCoefficientViewModel> ControlCoefficients { get; set; }

        /// <summary>
        /// Starts both pair lists empty, so a view can enumerate them straight after model binding.
        /// </summary>
        public CalibrationControlViewModel()
        {
            Chromatograms = new List<Pair<ChromatogramViewModel, string>>();
            CalibrationControlMixtures = new List<Pair<Guid, string>>();
        }

        /// <summary>
        /// Reads model directly, so a null model throws here; use Init when the model may be
        /// missing. The mixture and chromatogram lists are stored by reference, not copied.
        /// </summary>
        public CalibrationControlViewModel(CalibrationControl model, List<Pair<Guid, string>> mixtures, List<Pair<ChromatogramViewModel, string>> chromatograms, ComponentNames componentNames, FlowNames flowNames, string device = "", string footer = "")
        {
            Id = model.Id;
            CalibrationId = model.CalibrationId;
            CalibrationDate = model.CalibrationDate;
            FlowNumber = model.FlowNumber;
            Created = model.Created;
            IsOk = model.IsOk;
            Chromatograms = chromatograms;
            // Each coefficient gets componentNames for its own lookups, and the list is ordered by
            // the resolved display name. Ordering reads Name, so every coefficient asks
            // componentNames for its name during this call.
            ControlCoefficients = model.ControlCoefficients.Select(x => new CalibrationControlCoefficientViewModel(x, componentNames)).OrderBy(x => x.Name).ToList();
            CalibrationControlMixtures = mixtures;
            Formula = model.Formula;
            Device = device;
            Footer = footer;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Null-tolerant factory that returns null for a missing model instead of letting the
        /// constructor throw.
        /// </summary>
        public static CalibrationControlViewModel Init(CalibrationControl model, List<Pair<Guid, string>> mixtures, List<Pair<ChromatogramViewModel, string>> chromatograms, ComponentNames componentNames, FlowNames flowNames, string device = "", string footer = "")
        {
            if (model == null) return null;
            return new CalibrationControlViewModel(model, mixtures, chromatograms, componentNames, flowNames, device, footer);
        }
    }

    public class CalibrationControlCoefficientViewModel
    {
        public Guid Id { get; set; }
        public Guid CalibrationControlId { get; set; }

        [Required]
        public string NameId { get; set; }
        /// <summary>
        /// Kept from the constructor and read each time Name is read, so names are resolved on read
        /// and not stored.
        /// </summary>
        private readonly ComponentNames _componentNames;

        [Display(Name = "VmCoefficientIsOk", ResourceType = typeof(Resources.Resources))]
        public bool IsOk { get; set; }

        [Display(Name = "VmCoefficientName", ResourceType = typeof(Resources.Resources))]
        public string Name { get { return _componentNames.GetName(NameId); } }

        /// <summary>
        /// The same dictionary instance as the model's Values, so a change through either one is
        /// seen by both.
        /// </summary>
        public Dictionary<string, double> Values { get; set; }

        public CalibrationControlCoefficientViewModel(CalibrationControlCoefficient model, ComponentNames ComponentNames) {
            Id = model.Id;
            CalibrationControlId = model.CalibrationControlId;
            NameId = model.NameId;
            IsOk = model.IsOk;
            Values = model.Values;
            _componentNames = ComponentNames;
        }

        public static CalibrationControlCoefficientViewModel Init(CalibrationControlCoefficient model, ComponentNames ComponentNames)
        {
            // A null model gives null, so a caller mapping a collection gets null entries rather
            // than an exception.
            if (model == null) return null;
            return new CalibrationControlCoefficientViewModel(model, ComponentNames);
        }
    }

    public class CalibrationControlDateTimeRangeViewModel
    {
        public FlowNames FlowNamesInstance { get; set; }

        [Required]
        [Display(Name = "VmDateTimeRangeDateTimeFrom", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeFrom { get; set; }

        [Required]
        [Display(Name = "VmDateTimeRangeDateTimeTo", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeTo { get; set; }

        [Required]
        [Display(Name = "VmDateTimeRangeFlowNumber", ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }

        public SelectList FlowNumberSelectList
        {
            get
            {
                // With a flow-name source, items come from its list, with the key as the value and
                // the name as the text. Without one, 32 flows are offered: values 0 to 31, shown
                // as 1 to 32.
                var selectList = (FlowNamesInstance != null) ? FlowNamesInstance.GetList("").Select(x => new SelectListItem() { Text = x.Value, Value = x.Key.ToString(Resources.Resources.Culture) }).ToList() :
                                                               Enumerable.Range(0, 32).Select(x => new SelectListItem() { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList();
                // The "all flows" choice goes first with value -1, which matches the default
                // FlowNumber set by the constructors.
                selectList.Insert(0, new SelectListItem() { Text = Resources.Resources.VmShewhartFlowNumberAll, Value = (-1).ToString(Resources.Resources.Culture) });
                return new SelectList(selectList, "Value", "Text");
            }
        }


        /// <summary>
        /// Three-way filter held as an int: -1 means all, 1 means yes, 0 means no, matching
        /// selectBoolItems.
        /// </summary>
        [Required]
        [Display(Name = "VmCalibrationDateTimeRangeIsOk", ResourceType = typeof(Resources.Resources))]
        public int IsOk { get; set; }

        /// <summary>
        /// Static, so the texts are read from resources once, when the type is first used, and
        /// shared by every instance after that.
        /// </summary>
        static readonly SelectListItem[] selectBoolItems = 
        {
            new SelectListItem() { Text = Resources.Resources.VmCalibrationDateTimeRangeAll, Value = (-1).ToString(Resources.Resources.Culture) },
            new SelectListItem() { Text = Resources.Resources.VmCalibrationDateTimeRangeYes, Value = (1).ToString(Resources.Resources.Culture) },
            new SelectListItem() { Text = Resources.Resources.VmCalibrationDateTimeRangeNo, Value = (0).ToString(Resources.Resources.Culture) }
        };

        public static SelectList IsOkSelectList
        {
            get
            {
                return new SelectList(selectBoolItems, "Value", "Text");
            }
        }

        public CalibrationControlDateTimeRangeViewModel()
        {
            // Default window runs from midnight one month back up to the current moment, with both
            // flow and IsOk filters set to "all".
            DateTimeFrom = DateTime.Now.AddMonths(-1).Date;
            DateTimeTo = DateTime.Now;
            IsOk = -1;
            FlowNumber = -1;
        }

        public CalibrationControlDateTimeRangeViewModel(FlowNames flowNames)
        {
            DateTimeFrom = DateTime.Now.AddMonths(-1).Date;
            DateTimeTo = DateTime.Now;
            IsOk = -1;
            FlowNumber = -1;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Takes the values as given, with no check that dateTimeFrom comes before dateTimeTo.
        /// </summary>
        public CalibrationControlDateTimeRangeViewModel(DateTime dateTimeFrom, DateTime dateTimeTo, int flowNumber, int isOk, FlowNames flowNames)
        {
            DateTimeFrom = dateTimeFrom;
            DateTimeTo = dateTimeTo;
            FlowNumber = flowNumber;
            IsOk = isOk;
            FlowNamesInstance = flowNames;
        }
    }

    public class CalibrationControlFilteredViewModel
    {
        public CalibrationControlDateTimeRangeViewModel CalibrationControlDateTimeRange { get; set; }
        public NPoco.Page< CalibrationControlViewModel > CalibrationControl { get; set; }
    }

}

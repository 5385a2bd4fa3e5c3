/*
 * Wraps a stored Peak for display and editing, copying its measured values and adding localized
 * names, units and a range check. Component names come from the ComponentNames instance passed to
 * the constructor and are resolved each time Name or RelativeComponentName is read. Unit names go
 * through UnitNames. An optional concentration range sets LowerRange, UpperRange and RangeState,
 * and an optional time bias is stored as given. Init is the null-tolerant entry point and supplies
 * neither.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;
using System;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class PeakViewModel
    {
        /// <summary>
        /// Set only by the constructor, and the class has no parameterless constructor, so each
        /// instance holds the lookup it was built with. Name and RelativeComponentName read it on
        /// every access, so passing null makes those getters throw.
        /// </summary>
        private readonly ComponentNames _componentNames;

        public Guid Id { get; set; }
        public Guid ChromatogramId { get; set; }
        public string NameId { get; set; }

        [Display(Name = "VmPeakTime", ResourceType = typeof(Resources.Resources))]
        public double Time { get; set; }

        [Required]
        [Range(0, double.MaxValue, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmPeakAreaError")]
        [Display(Name = "VmPeakArea", ResourceType = typeof(Resources.Resources))]
        public double Area { get; set; }

        [Required]
        [Range(0, double.MaxValue, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmPeakHeightError")]
        [Display(Name = "VmPeakHeight", ResourceType = typeof(Resources.Resources))]
        public double Height { get; set; }

        /// <summary>
        /// Concentration is limited to 0–100, while RawConcentration carries no range rule.
        /// </summary>
        [Required]
        [Range(0d, 100d, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmPeakConcentrationError")]
        [Display(Name = "VmPeakConcentration", ResourceType = typeof(Resources.Resources))]
        public double Concentration { get; set; }

        [Display(Name = "VmPeakUConcentration", ResourceType = typeof(Resources.Resources))]
        public double UConcentration { get; set; }

        /// <summary>
        /// Computed rather than stored, so it follows NameId if NameId is changed after
        /// construction.
        /// </summary>
        [Display(Name = "VmPeakName", ResourceType = typeof(Resources.Resources))]
        public string Name => _componentNames.GetName(NameId);

        [Display(Name = "VmPeakRelativeComponent", ResourceType = typeof(Resources.Resources))]
        public string RelativeComponent { get; set; }

        [Display(Name = "VmPeakRelativeComponentName", ResourceType = typeof(Resources.Resources))]
        public string RelativeComponentName => _componentNames.GetName(RelativeComponent);

        [Required]
        [Range(0, double.MaxValue, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmPeakWidth05hError")]
        [Display(Name = "VmPeakWidth05h", ResourceType = typeof(Resources.Resources))]
        public double Width05h { get; set; }

        [Required]
        [Range(0, double.MaxValue, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmPeakPlatesCountError")]
        [Display(Name = "VmPeakPlatesCount", ResourceType = typeof(Resources.Resources))]
        public double PlatesCount { get; set; }

        [Required]
        [Range(0, double.MaxValue, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmPeakRjMaxError")]
        [Display(Name = "VmPeakRjMax", ResourceType = typeof(Resources.Resources))]
        public double RjMax { get; set; }

        public bool IsGroupPeak { get; set; }
        public bool IsTransformed { get; set; }

        /// <summary>
        /// Shares its display label with Concentration. This raw value, not Concentration, is what
        /// the constructor compares against the range.
        /// </summary>
        [Display(Name = "VmPeakConcentration", ResourceType = typeof(Resources.Resources))]
        public double RawConcentration { get; set; }

        [Display(Name = "VmPeakUConcentration", ResourceType = typeof(Resources.Resources))]
        public double RawUConcentration { get; set; }

        [Display(Name = "VmPeakUnit", ResourceType = typeof(Resources.Resources))]
        public Unit Unit { get; set; }

        /// <summary>
        /// Looks up the unit's display name by the enum member's name as text.
        /// </summary>
        [Display(Name = "VmPeakUnit", ResourceType = typeof(Resources.Resources))]
        public string UnitName => UnitNames.GetUnitName(Unit.ToString());

        [Display(Name = "VmPeakUnit", ResourceType = typeof(Resources.Resources))]
        public Unit RawUnit { get; set; }

        [Display(Name = "VmPeakUnit", ResourceType = typeof(Resources.Resources))]
        public string RawUnitName => UnitNames.GetUnitName(RawUnit.ToString());

        public double LowerRange { get; set; }
        public double UpperRange { get; set; }
        /// <summary>
        /// -1 means below the range, 1 means above it, and 0 means inside it or that no range was
        /// given.
        /// </summary>
        public int RangeState { get; set; }
        public Triple<double, double, double> TimeBias { get; set; }

        public PeakViewModel(Peak model, ComponentNames componentNames, Pair<double, double> range = null, Triple<double, double, double> timeBias = null)
        {
            Id = model.Id;
            ChromatogramId = model.ChromatogramId;
            NameId = model.NameId;
            Time = model.Time;
            Area = model.Area;
            Height = model.Height;
            Concentration = model.Concentration;
            UConcentration = model.UConcentration;
            Width05h = model.Width05h;
            PlatesCount = model.PlatesCount;
            RjMax = model.RjMax;
            RelativeComponent = model.RelativeComponent;
            _componentNames = componentNames;
            // A peak counts as part of a component group whenever its group id is anything other
            // than Guid.Empty.
            IsGroupPeak = model.ComponentGroupId != Guid.Empty;

            IsTransformed = model.IsTransformed;
            RawConcentration = model.RawConcentration;
            RawUConcentration = model.RawUConcentration;
            Unit = model.Unit;
            RawUnit = model.RawUnit;
            TimeBias = timeBias;

            // Both bounds are inclusive. With range (5, 10), RawConcentration 4 gives -1, 12 gives
            // 1, and both 5 and 10 give 0.
            if (range != null)
            {
                LowerRange = range.First;
                UpperRange = range.Second;
                if (RawConcentration < LowerRange)
                    RangeState = -1;
                else if (RawConcentration > UpperRange)
                    RangeState = 1;
                else
                    RangeState = 0;
            }
            else
            {
                // Without a range, both bounds are 0 and the state is 0, so a missing range reads
                // the same as an in-range value.
                LowerRange = 0;
                UpperRange = 0;
                RangeState = 0;
            }
        }

        /// <summary>
        /// Passes no range or time bias, so RangeState ends up 0 and TimeBias null. A null model
        /// gives null instead of a view model.
        /// </summary>
        public static PeakViewModel Init(Peak model, ComponentNames componentNames)
        {
            if (model == null)
                return null;

            return new PeakViewModel(model, componentNames);
        }
    }
}

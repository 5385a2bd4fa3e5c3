/*
 * Presents one averaged peak. The constructor copies the counts and averages from the model, while
 * the name and unit text are looked up at read time through ComponentNames and UnitNames. The
 * group flag is derived once, in the constructor, from the model's group id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Veltatec.WebConsole.Resources;
using Veltatec.DataBase.Models;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class MiddlePeakViewModel
    {
        /// <summary>
        /// Kept from the constructor and used only by Name; if null was passed, reading Name throws
        /// a NullReferenceException.
        /// </summary>
        private readonly ComponentNames _componentNames;

        [Display(Name = nameof(Resources.Resources.VmMiddlePeakCount), ResourceType = typeof(Resources.Resources))]
        public long Count { get; set; }

        public string NameId { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddlePeakName), ResourceType = typeof(Resources.Resources))]
        public string Name => _componentNames.GetName(NameId);

        [Display(Name = nameof(Resources.Resources.VmMiddlePeakAvgTime), ResourceType = typeof(Resources.Resources))]
        public double AvgTime { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddlePeakAvgArea), ResourceType = typeof(Resources.Resources))]
        public double AvgArea { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddlePeakAvgHeight), ResourceType = typeof(Resources.Resources))]
        public double AvgHeight { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddlePeakAvgConcentration), ResourceType = typeof(Resources.Resources))]
        public double AvgConcentration { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddlePeakAvgUConcentration), ResourceType = typeof(Resources.Resources))]
        public double AvgUConcentration { get; set; }

        public bool IsGroupPeak { get; set; }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmPeakUnit), ResourceType = typeof(Resources.Resources))]
        public Unit Unit { get; set; }

        [Display(Name = nameof(Resources.Resources.VmPeakUnit), ResourceType = typeof(Resources.Resources))]
        public string UnitName => UnitNames.GetUnitName(Unit.ToString());

        #region Initialization
        public MiddlePeakViewModel(MiddlePeak model, ComponentNames componentNames)
        {
            Count = model.Count;
            NameId = model.NameId;
            AvgTime = model.AvgTime;
            AvgArea = model.AvgArea;
            AvgHeight = model.AvgHeight;
            AvgConcentration = model.AvgConcentration;
            AvgUConcentration = model.AvgUConcentration;
            _componentNames = componentNames;
            // A peak counts as part of a component group whenever its group id is any value other
            // than Guid.Empty.
            IsGroupPeak = model.ComponentGroupId != Guid.Empty;
            Unit = model.Unit;
        }

        public static MiddlePeakViewModel Init(MiddlePeak model, ComponentNames componentNames)
        {
            // A null model gives null; componentNames is not checked here.
            return model == null ? null : new MiddlePeakViewModel(model, componentNames);
        }
        #endregion
    }
}

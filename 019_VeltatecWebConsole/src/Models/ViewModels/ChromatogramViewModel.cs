/*
 * Builds a display and JSON-ready snapshot of one stored chromatogram run. The constructor copies
 * the scalar fields from the database model and turns the transformation formulas, their
 * parameters and the component lists into localized text. It also wraps each peak and property in
 * its own view model. Names for flows, formulas, parameters and assay types come from the resource
 * manager. Each of those lookups falls back to the raw key or number when no resource exists. Init
 * is the entry point that accepts a null model and returns null for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Newtonsoft.Json;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ChromatogramViewModel
    {
        /// <summary>
        /// Excluded from JSON, so a deserialized instance has no flow names and FlowName falls back
        /// to the one-based number.
        /// </summary>
        [JsonIgnore]
        public FlowNames FlowNamesInstance { get; set; }

        [Required]
        public Guid Id { get; set; }

        [Display(Name = nameof(Resources.Resources.VmChromatogramCalibrationId), ResourceType = typeof(Resources.Resources))]
        public Guid CalibrationId { get; set; }

        [Display(Name = nameof(Resources.Resources.VmChromatogramRelativeResponseTableId), ResourceType = typeof(Resources.Resources))]
        public Guid RelativeResponseTableId { get; set; }


        public bool IsGasChecking { get; set; }
        public bool IsMissingComponents { get; set; }

        [Display(Name = nameof(Resources.Resources.VmChromatogramAtmospherePressure), ResourceType = typeof(Resources.Resources))]
        public double AtmospherePressure { get; set; }

        [Display(Name = nameof(Resources.Resources.VmChromatogramAssayDate), ResourceType = typeof(Resources.Resources))]
        public DateTime AssayDate { get; set; }

        [Display(Name = nameof(Resources.Resources.VmChromatogramFlowNumber), ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }
        /// <summary>
        /// Flow numbers are zero-based; when there is no FlowNames instance, or it returns null,
        /// flow 0 is shown as "1" and flow 3 as "4".
        /// </summary>
        public string FlowName => FlowNamesInstance?.GetName(FlowNumber) ?? (FlowNumber + 1).ToString(Resources.Resources.Culture);

        [Display(Name = nameof(Resources.Resources.VmChromatogramAssayType), ResourceType = typeof(Resources.Resources))]
        public AssayType AssayType { get; set; }
        [Display(Name = nameof(Resources.Resources.VmChromatogramAssayTypeName), ResourceType = typeof(Resources.Resources))]
        public string AssayTypeName => GetAssayTypeName(AssayType.ToString());

        public string Device { get; set; }
        public string Footer { get; set; }

        [Display(Name = nameof(Resources.Resources.VmCalcComponentTransformationFormula), ResourceType = typeof(Resources.Resources))]
        public List<string> TransformedPeaks { get; set; }

        [Display(Name = nameof(Resources.Resources.VmCalcComponentTransformationFormula), ResourceType = typeof(Resources.Resources))]
        public Dictionary<string, double> TransformationParameters { get; set; }


        [Display(Name = nameof(Resources.Resources.VmChromatogramPeaks), ResourceType = typeof(Resources.Resources))]
        public List<PeakViewModel> Peaks { get; set; }

        [Display(Name = nameof(Resources.Resources.VmChromatogramProperties), ResourceType = typeof(Resources.Resources))]
        public List<PropertyViewModel> Properties { get; set; }

        private static string GetTransformationFormulaName(string formula)
        {
            // Looks up VmTransformationFormulaName followed by the formula text; a formula with no
            // resource entry is shown as its own text.
            return Resources.Resources.ResourceManager.GetString($"VmTransformationFormulaName{formula}", Resources.Resources.Culture) ?? formula;
        }

        private static string GetAssayTypeName(string assayType)
        {
            return Resources.Resources.ResourceManager.GetString($"VmChromatogramAssayType{assayType}", Resources.Resources.Culture) ?? assayType;
        }

        public ChromatogramViewModel()
        {
        }

        public ChromatogramViewModel(Chromatogram model, ComponentNames componentNames, FlowNames flowNames, string device = "", string footer = "")
        {
            Id = model.Id;
            CalibrationId = model.CalibrationId;
            RelativeResponseTableId = model.RelativeResponseTableId;
            AtmospherePressure = model.AtmospherePressure;
            AssayDate = model.AssayDate;
            IsGasChecking = model.IsGasChecking;
            IsMissingComponents = model.IsMissingComponents;
            AssayType = model.AssayType;

            // Each pair becomes a numbered line, such as "1. FormulaName: CompA, CompB". The first
            // item names the formula and the second lists component ids resolved through
            // componentNames; a null source gives an empty list rather than null.
            TransformedPeaks = model.TransformedPeaks?.Select((x, idx) => $"{idx + 1}. {GetTransformationFormulaName(x.First.ToString())}: {string.Join(", ", x.Second.Select(y => componentNames.GetName(y)))}").ToList() ?? new List<string>();
            // Each key is replaced by its Parameter_ resource text when one exists. Two keys that
            // resolve to the same text make ToDictionary throw, and a null source gives an empty
            // dictionary.
            TransformationParameters = model.TransformationParameters?.ToDictionary(x => Resources.Resources.ResourceManager.GetString($"Parameter_{x.Key}", Resources.Resources.Culture) ?? x.Key, x => x.Value) ?? new Dictionary<string, double>();

            FlowNumber = model.FlowNumber;
            FlowNamesInstance = flowNames;
            Device = device;
            Footer = footer;
            // Each peak gets the range and time bias that the model's per-component dictionaries
            // hold under the peak's NameId.
            Peaks = model.Peaks.Select(x => new PeakViewModel(x, componentNames, model.ComponentRanges.GetOrDefault(x.NameId), model.ComponentTimeBiases.GetOrDefault(x.NameId))).ToList();
            Properties = model.Properties.Select(x => new PropertyViewModel(x)).ToList();
        }

        /// <summary>
        /// Returns null for a null model, so callers can map optional results without a separate
        /// check.
        /// </summary>
        public static ChromatogramViewModel Init(Chromatogram model, ComponentNames componentNames, FlowNames flowNames, string device = "", string footer = "")
        {
            if (model == null)
                return null;

            return new ChromatogramViewModel(model, componentNames, flowNames, device, footer);
        }
    }
}

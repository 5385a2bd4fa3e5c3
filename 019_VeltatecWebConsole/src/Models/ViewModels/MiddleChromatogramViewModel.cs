/*
 * Builds the display form of an averaged chromatogram. The constructor copies the date and count,
 * stores the device and footer text passed in, and wraps each peak and property of the model in
 * its own view model. One ComponentNames instance is handed to every peak, so peak names are
 * resolved through it later, when each peak's Name is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase.Models;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class MiddleChromatogramViewModel
    {
        [Display(Name = nameof(Resources.Resources.VmMiddleChromatogramAssayDate), ResourceType = typeof(Resources.Resources))]
        public DateTime AssayDate { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddleChromatogramCount), ResourceType = typeof(Resources.Resources))]
        public long Count { get; set; }

        public string Device { get; set; }
        public string Footer { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddleChromatogramPeaks), ResourceType = typeof(Resources.Resources))]
        public List<MiddlePeakViewModel> Peaks { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddleChromatogramProperties), ResourceType = typeof(Resources.Resources))]
        public List<MiddlePropertyViewModel> Properties { get; set; }

        #region Initialization
        public MiddleChromatogramViewModel(MiddleChromatogram model, ComponentNames componentNames, bool isKilocalories = false, string device = "", string footer = "")
        {
            AssayDate = model.AssayDate;
            Count = model.Count;
            Device = device;
            Footer = footer;

            // ConvertAll keeps the model's order and yields one view model per peak; a null Peaks
            // or Properties list throws here.
            Peaks = model.Peaks.ConvertAll(x => new MiddlePeakViewModel(x, componentNames));
            Properties = model.Properties.ConvertAll(x => new MiddlePropertyViewModel(x));
        }

        public static MiddleChromatogramViewModel Init(MiddleChromatogram model, ComponentNames componentNames, bool isKilocalories = false, string device = "", string footer = "")
        {
            // Returns null for a null model instead of throwing, so callers can pass an optional
            // record straight through.
            return model == null ? null : new MiddleChromatogramViewModel(model, componentNames, isKilocalories, device, footer);
        }

        #endregion
    }
}

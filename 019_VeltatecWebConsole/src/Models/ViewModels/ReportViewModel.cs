/*
 * Carries the report header, footer and device text between the ReportOptions record and a form.
 * The parameterless constructor serves model binding, the model constructor copies the three
 * strings, and Init returns null when there is no record.
 */
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase.Models;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ReportViewModel
    {
        [Display(Name = nameof(Resources.Resources.VmReportHeader), ResourceType = typeof(Resources.Resources))]
        public string Header { get; set; }

        [Display(Name = nameof(Resources.Resources.VmReportFooter), ResourceType = typeof(Resources.Resources))]
        public string Footer { get; set; }

        [Display(Name = nameof(Resources.Resources.VmReportDevice), ResourceType = typeof(Resources.Resources))]
        public string Device { get; set; }

        #region Initialization
        public ReportViewModel()
        {
        }

        /// <summary>
        /// A null model throws here; use Init when the record may be missing.
        /// </summary>
        public ReportViewModel(ReportOptions model)
        {
            Header = model.Header;
            Footer = model.Footer;
            Device = model.Device;
        }

        public static ReportViewModel Init(ReportOptions model)
        {
            return model == null ? null : new ReportViewModel(model);
        }
        #endregion
    }
}

/*
 * Groups the data for one tools page: run settings for verification, calibration and measurement,
 * the home model, the selected calibration run count and its choices, the displayed result, and
 * one page of verification results.
 */
using Veltatec.Communication.Models;
using Veltatec.DataBase.Models;
using NPoco;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class VerificationToolsViewModel
    {
        public SchedulerRunViewModel VerificationRunViewModel { get; set; }
        public SchedulerRunViewModel CalibrationRunViewModel { get; set; }
        public SchedulerRunViewModel MeasurementRunViewModel { get; set; }
        public HomeViewModel HomeViewModel { get; set; }
        [Display(Name = "VmVerificationCalibrationRunCount", ResourceType = typeof(Resources.Resources))]
        public int CalibrationRunCount { get; set; }
        public object ResultViewModel { get; set; } //Отображаемая модель результатов и проверок. VerificationResultViewModel или IdentificationRequestViewModel
        public String LastActionType { get; set; } // Где мы были раньше. Это используется при сохранении данных и после возвращении на предыдущую страницу.
        /// <summary>
        /// Rebuilt on every read: ten items for 1 to 10, each with text and value both formatted
        /// with the resource culture, such as "3" and "3".
        /// </summary>
        public SelectList CalibrationRunCountSelectList => new SelectList(Enumerable.Range(1, 10).Select((x) => new SelectListItem() { Text = x.ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList(), "Value", "Text");

        /// <summary>
        /// NPoco page object holding one page of results along with its paging counts.
        /// </summary>
        public Page<VerificationResultViewModel> Verifications { get; set; }
    }
}

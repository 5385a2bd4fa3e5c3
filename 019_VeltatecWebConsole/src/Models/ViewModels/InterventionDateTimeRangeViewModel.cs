/*
 * Holds the filter for an intervention list: a date range, an intervention code, and a dropdown
 * offering every code. The parameterless constructor fills in a default window of one year. The
 * other constructor takes all three values as given.
 */
using Veltatec.DataBase.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    /// <summary>
    /// The intervention date time range view model.
    /// </summary>
    public class InterventionDateTimeRangeViewModel
    {
        /// <summary>
        /// Gets or Sets DateTimeFrom
        /// </summary>
        [Display(Name = "VmDateTimeRangeDateTimeFrom", ResourceType = typeof(Resources.Resources))]
        [Required]
        public DateTime DateTimeFrom { get; set; }

        /// <summary>
        /// Gets or Sets DateTimeTo
        /// </summary>
        [Display(Name = "VmDateTimeRangeDateTimeTo", ResourceType = typeof(Resources.Resources))]
        [Required]
        public DateTime DateTimeTo { get; set; }

        [Display(Name = "VmInterventionCode", ResourceType = typeof(Resources.Resources))]
        [Required]
        public InterventionCode InterventionCode { get; set; }

        /// <summary>
        /// Looks up "InterventionCode" plus the enum name in the resources, falling back to the
        /// name itself. It then prefixes the numeric value, so a code with value 3 and no resource
        /// entry shows as "3" followed by its enum name.
        /// </summary>
        private static string GetInterventionCodeName(InterventionCode interventionCode)
        {
            string codeName = Resources.Resources.ResourceManager.GetString($"InterventionCode{interventionCode.ToString()}", Resources.Resources.Culture) ?? interventionCode.ToString();
            return $"{(int)interventionCode} {codeName}";
        }
        /// <summary>
        /// Each item carries the enum name as its value, so the posted form binds back by name,
        /// while the visible text also includes the number.
        /// </summary>
        public static SelectList InterventionCodeSelectList => new SelectList(Enum.GetValues(typeof(InterventionCode)).Cast<InterventionCode>().Select(x => new SelectListItem { Text = GetInterventionCodeName(x), Value = x.ToString() }).ToList(), "Value", "Text");

        /// <summary>
        /// The constructor.
        /// </summary>
        public InterventionDateTimeRangeViewModel()
        {
            // Sets From to midnight of the same calendar day one year earlier and To to the
            // current moment, so the default range covers slightly more than a year.
            DateTime dateTime = DateTime.Now;
            dateTime = dateTime.AddYears(-1);
            DateTimeFrom = dateTime.Date;
            DateTimeTo = DateTime.Now;
            InterventionCode = InterventionCode.Empty;
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="dateTimeFrom">
        /// The dateTimeFrom.
        /// </param>
        /// <param name="dateTimeTo">
        /// The dateTimeTo.
        /// </param>
        /// <param name="interventionCode">
        /// The interventionCode.
        /// </param>
        public InterventionDateTimeRangeViewModel(DateTime dateTimeFrom, DateTime dateTimeTo, InterventionCode interventionCode)
        {
            DateTimeFrom = dateTimeFrom;
            DateTimeTo = dateTimeTo;
            // Stores the three values as passed, with no default applied to any of them.
            InterventionCode = interventionCode;
        }
    }
}

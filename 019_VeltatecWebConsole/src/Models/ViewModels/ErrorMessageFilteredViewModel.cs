/*
 * Holds the date window used to filter error messages and pairs it with one NPoco page of error
 * message view models for display.
 */
using Veltatec.DataBase;
using System;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ErrorMessageDateTimeRangeViewModel
    {
        [Required]
        [Display(Name = "VmDateTimeRangeDateTimeFrom", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeFrom { get; set; }

        [Required]
        [Display(Name = "VmDateTimeRangeDateTimeTo", ResourceType = typeof(Resources.Resources))]
        public DateTime DateTimeTo { get; set; }

        public ErrorMessageDateTimeRangeViewModel()
        {
            // Default window runs from midnight one year back up to the current moment.
            DateTimeFrom = DateTime.Now.AddYears(-1).Date;
            DateTimeTo = DateTime.Now;
        }

        /// <summary>
        /// Stores both bounds as given, with no ordering check.
        /// </summary>
        public ErrorMessageDateTimeRangeViewModel(DateTime dateTimeFrom, DateTime dateTimeTo)
        {
            DateTimeFrom = dateTimeFrom;
            DateTimeTo = dateTimeTo;
        }
    }

    public class ErrorMessageFilteredViewModel
    {
        public ErrorMessageDateTimeRangeViewModel ErrorMessageDateTimeRange { get; set; }
        public NPoco.Page<ErrorMessageViewModel> ErrorMessage { get; set; }
    }
}

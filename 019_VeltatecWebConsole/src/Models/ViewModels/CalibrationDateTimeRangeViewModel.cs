/*
 * Holds the filter form for the calibration list: a date range, a flow number and three yes/no
 * filters. The filters are ints, not bools, so that -1 can mean 'all', with 1 for yes and 0 for
 * no. Every constructor except the full one starts them at -1, and FlowNumber too. The flow
 * drop-down is built from FlowNamesInstance when it is set and otherwise from a fixed numeric
 * range, while the three yes/no drop-downs share one static item array.
 */
namespace Veltatec.WebConsole.Models.ViewModels
{
    #region <<Using>>

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Web.Mvc;
    using Resources = Resources.Resources;

    #endregion

    /// <summary>
    /// Представление модели диапазона времени прогона
    /// </summary>
    public class CalibrationDateTimeRangeViewModel
    {
        /// <summary>
        /// Optional source of flow names for FlowNumberSelectList; the parameterless constructor
        /// leaves it null.
        /// </summary>
        public FlowNames FlowNamesInstance { get; set; }

        /// <summary>
        /// Дата и время в начале фильтра
        /// </summary>
        [Required]
        [Display(Name = "VmDateTimeRangeDateTimeFrom", ResourceType = typeof(Resources))]
        public DateTime DateTimeFrom { get; set; }

        /// <summary>
        /// Дата и время в конце фильтра
        /// </summary>
        [Required]
        [Display(Name = "VmDateTimeRangeDateTimeTo", ResourceType = typeof(Resources))]
        public DateTime DateTimeTo { get; set; }

        /// <summary>
        /// Поток
        /// </summary>
        [Required]
        [Display(Name = "VmDateTimeRangeFlowNumber", ResourceType = typeof(Resources))]
        public int FlowNumber { get; set; }

        /// <summary>
        /// Первоначальная настройка
        /// </summary>
        [Required]
        [Display(Name = "VmCalibrationDateTimeRangeIsInitial", ResourceType = typeof(Resources))]
        public int IsInitial { get; set; }

        /// <summary>
        /// Годный
        /// </summary>
        [Required]
        [Display(Name = "VmCalibrationDateTimeRangeIsOk", ResourceType = typeof(Resources))]
        public int IsOk { get; set; }

        /// <summary>
        /// Активность
        /// </summary>
        [Required]
        [Display(Name = "VmCalibrationDateTimeRangeIsActive", ResourceType = typeof(Resources))]
        public int IsActive { get; set; }
        
        /// <summary>
        /// СПРАВОЧНИК: Номер потока
        /// </summary>
        public SelectList FlowNumberSelectList
        {
            get
            {
                List<SelectListItem> items;
                // With a name lookup, each key is formatted with the resource culture and used as
                // the value, and each name is used as the text.
                if (FlowNamesInstance != null)
                {
                    items = FlowNamesInstance.GetList().Select(x => new SelectListItem
                    {
                        Text = x.Value,
                        Value = x.Key.ToString(Resources.Culture)
                    }).ToList();
                }
                else
                {
                    // Without names, flows 0 to 31 are offered and shown one-based: value 0
                    // displays as 1, and value 31 displays as 32.
                    items = Enumerable.Range(0, 32)
                        .Select(x => new SelectListItem { Text = (x + 1).ToString(Resources.Culture), Value = x.ToString(Resources.Culture) })
                        .ToList();
                }
                // The 'all flows' entry with value -1 is put at index 0, matching the default
                // FlowNumber of -1 so that the default selection lines up with it.
                items.Insert(0, new SelectListItem { Text = Resources.VmShewhartFlowNumberAll, Value = (-1).ToString(Resources.Culture) });
                return new SelectList(items, "Value", "Text");
            }
        }

        /// <summary>
        /// СПРАВОЧНИК: Первоначальная настройка
        /// </summary>
        public static SelectList IsInitialSelectList
        {
            // Each call wraps the same shared items in a new SelectList; the order is all (-1),
            // yes (1), no (0).
            get => new SelectList(selectBoolItems, "Value", "Text");
        }

        /// <summary>
        /// СПРАВОЧНИК: Годный
        /// </summary>
        public static SelectList IsOkSelectList
        {
            get => new SelectList(selectBoolItems, "Value", "Text");
        }

        /// <summary>
        /// СПРАВОЧНИК: Активность
        /// </summary>
        public static SelectList IsActiveSelectList
        {
            get => new SelectList(selectBoolItems, "Value", "Text");
        }

        /// <summary>
        /// Справочник логических переменных
        /// </summary>
        private static readonly SelectListItem[] selectBoolItems = new SelectListItem[]
        {
            new SelectListItem { Text = Resources.VmCalibrationDateTimeRangeAll, Value = (-1).ToString(Resources.Culture) },
            new SelectListItem { Text = Resources.VmCalibrationDateTimeRangeYes, Value = 1.ToString(Resources.Culture) },
            new SelectListItem { Text = Resources.VmCalibrationDateTimeRangeNo, Value = 0.ToString(Resources.Culture) }
        };

        /// <summary>
        /// Defaults to the last month: from midnight on the same day one month back until now, with
        /// every filter set to -1. AddMonths clamps the day, so on day 31 following a 30-day month
        /// the range starts on day 30.
        /// </summary>
        public CalibrationDateTimeRangeViewModel()
        {
            DateTimeFrom = DateTime.Now.AddMonths(-1).Date;
            DateTimeTo = DateTime.Now;
            IsInitial = -1;
            IsOk = -1;
            IsActive = -1;
            FlowNumber = -1;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor, plus the flow name lookup for the
        /// drop-down.
        /// </summary>
        public CalibrationDateTimeRangeViewModel(FlowNames flowNames)
        {
            DateTimeFrom = DateTime.Now.AddMonths(-1).Date;
            DateTimeTo = DateTime.Now;
            IsInitial = -1;
            IsOk = -1;
            IsActive = -1;
            FlowNumber = -1;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Takes the values as given; nothing here checks that DateTimeFrom is before DateTimeTo or
        /// that the filter ints lie in -1..1.
        /// </summary>
        public CalibrationDateTimeRangeViewModel(
            DateTime dateTimeFrom, 
            DateTime dateTimeTo, 
            int flowNumber, 
            int isInitial, 
            int isOk, 
            int isActive, 
            FlowNames flowNames)
        {
            DateTimeFrom = dateTimeFrom;
            DateTimeTo = dateTimeTo;
            FlowNumber = flowNumber;
            IsInitial = isInitial;
            IsOk = isOk;
            IsActive = isActive;
            FlowNamesInstance = flowNames;
        }
    }
}

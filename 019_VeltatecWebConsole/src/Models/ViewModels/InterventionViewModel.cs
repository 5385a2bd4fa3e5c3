/*
 * Presents one stored intervention record for display. The constructor copies its fields from an
 * Intervention, and read-only properties turn the code and the old and new values into text.
 * InterventionValueType decides whether the number or the JSON object carries each value, and so
 * how it is shown.
 */
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class InterventionViewModel
    {
        public InterventionViewModel()
        { }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        public InterventionViewModel(Intervention model)
        {
            Id = model.Id;
            InterventionDate = model.InterventionDate;
            InterventionValueType = model.InterventionValueType;
            InterventionCode = model.InterventionCode;
            OldValue = model.OldValue;
            NewValue = model.NewValue;
            OldObjectValue = model.OldObjectValue;
            NewObjectValue = model.NewObjectValue;
            UserName = model.UserName;
        }

        /// <summary>
        /// The init method.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="InterventionViewModel"/>.
        /// </returns>
        public static InterventionViewModel Init(Intervention model)
        {
            // Returns null for a null record, so callers can map optional rows without checking
            // first.
            return model == null ? null : new InterventionViewModel(model);
        }

        [Required()]
        public System.Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the date/time of Intervention.
        /// </summary>
        [Display(Name = "VmInterventionDate", ResourceType = typeof(Resources.Resources))]
        public DateTime InterventionDate { get; set; }

        [Display(Name = "VmInterventionCode", ResourceType = typeof(Resources.Resources))]
        public InterventionCode InterventionCode { get; set; }

        /// <summary>
        /// Uses the same resource lookup as the filter model, giving the number followed by the
        /// localized name.
        /// </summary>
        [Display(Name = "VmInterventionCode", ResourceType = typeof(Resources.Resources))]
        public string InterventionCodeName => GetInterventionCodeName(InterventionCode);

        [Display(Name = "VmInterventionOldValue", ResourceType = typeof(Resources.Resources))]
        public double OldValue { get; set; }

        [Display(Name = "VmInterventionNewValue", ResourceType = typeof(Resources.Resources))]
        public double NewValue { get; set; }
        /// <summary>
        /// Decides whether the value strings read OldValue/NewValue or
        /// OldObjectValue/NewObjectValue.
        /// </summary>
        public InterventionValueType InterventionValueType { get; set; }

        [Display(Name = "VmInterventionOldValue", ResourceType = typeof(Resources.Resources))]
        public JObject OldObjectValue { get; set; }
        [Display(Name = "VmInterventionNewValue", ResourceType = typeof(Resources.Resources))]
        public JObject NewObjectValue { get; set; }

        [Display(Name = "VmInterventionOldValue", ResourceType = typeof(Resources.Resources))]
        public string OldValueString => GetValueString(OldValue, OldObjectValue, InterventionValueType);
        [Display(Name = "VmInterventionNewValue", ResourceType = typeof(Resources.Resources))]
        public string NewValueString => GetValueString(NewValue, NewObjectValue, InterventionValueType);
        [Display(Name = "VmInterventionUserName", ResourceType = typeof(Resources.Resources))]
        public string UserName { get; set; }

        private static string GetInterventionCodeName(InterventionCode interventionCode)
        {
            string codeName = Resources.Resources.ResourceManager.GetString($"InterventionCode{interventionCode.ToString()}", Resources.Resources.Culture) ?? interventionCode.ToString();
            return $"{(int)interventionCode} {codeName}";
        }
        /// <summary>
        /// Both the number and the object are passed in, and the type picks which one is used.
        /// </summary>
        private static string GetValueString(double value, JObject objectValue, InterventionValueType valueType)
        {
            // Integer truncates, so 2.9 shows "2". Float keeps two decimals, so 3.14159 shows
            // "3.14". Boolean is true for any nonzero value. DateTime treats the number as Unix
            // time and shows both the formatted date and the raw number. Object only reports
            // whether an object is present. String reads the object's "S" property. Any other type
            // shows a dash.
            return valueType switch
            {
                InterventionValueType.Object => objectValue == null ? Resources.Resources.VmInterventionObjectValueNone : Resources.Resources.VmInterventionObjectValueObject,
                InterventionValueType.Integer => ((int)value).ToString(),
                InterventionValueType.Float => $"{value:F2}",
                InterventionValueType.Boolean => value != 0 ? Resources.Resources.VmInterventionBooleanValueTrue : Resources.Resources.VmInterventionBooleanValueFalse,
                InterventionValueType.DateTime => $"{Veltatec.Tools.DataConverters.UnixTimeToDateTime((long)value):G} | {(long)value}",
                InterventionValueType.String => objectValue == null ? Resources.Resources.VmInterventionObjectValueNone : (string)objectValue["S"],
                _ => "—",
            };
        }
    }
}

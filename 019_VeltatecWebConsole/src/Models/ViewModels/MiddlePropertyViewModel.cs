/*
 * Presents one averaged property value. The constructor copies the count, name id, average and
 * uncertainty from the model, and Name is translated from NameId through PropertyNames on every
 * read. Init returns null for a null model, so a missing record never reaches the constructor,
 * which would throw on it.
 */
using System.ComponentModel.DataAnnotations;
using Veltatec.WebConsole.Resources;
using Veltatec.DataBase.Models;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class MiddlePropertyViewModel
    {
        [Display(Name = nameof(Resources.Resources.VmMiddlePropertyCount), ResourceType = typeof(Resources.Resources))]
        public long Count { get; set; }

        public string NameId { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddlePropertyName), ResourceType = typeof(Resources.Resources))]
        public string Name => PropertyNames.GetName(NameId);

        [Display(Name = nameof(Resources.Resources.VmMiddlePropertyAvgValue), ResourceType = typeof(Resources.Resources))]
        public double AvgValue { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMiddlePropertyUValue), ResourceType = typeof(Resources.Resources))]
        public double UValue { get; set; }

        #region Initialization
        public MiddlePropertyViewModel(MiddleProperty model)
        {
            Count = model.Count;
            NameId = model.NameId;
            AvgValue = model.AvgValue;
            UValue = model.UValue;
        }

        public static MiddlePropertyViewModel Init(MiddleProperty model)
        {
            return model == null ? null : new MiddlePropertyViewModel(model);
        }
        #endregion
    }
}

/*
 * Displays one computed property of a chromatogram. The constructor copies the ids, name id, value
 * and uncertainty from the model, and Name is translated from NameId through PropertyNames each
 * time it is read. Init returns null for a null model, and since there is no parameterless
 * constructor, every instance is built from a Property argument.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Veltatec.WebConsole.Resources;
using Veltatec.DataBase.Models;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class PropertyViewModel
    {
        public Guid Id { get; set; }

        public Guid ChromatogramId { get; set; }

        public string NameId { get; set; }
        
        [Display(Name = nameof(Resources.Resources.VmPropertyValue), ResourceType = typeof(Resources.Resources))]
        public double Value { get; set; }

        [Display(Name = nameof(Resources.Resources.VmPropertyUValue), ResourceType = typeof(Resources.Resources))]
        public double UValue { get; set; }

        [Display(Name = nameof(Resources.Resources.VmPropertyName), ResourceType = typeof(Resources.Resources))]
        public string Name => PropertyNames.GetName(NameId);

        #region Initialization
        public PropertyViewModel(Property model)
        {
            Id = model.Id;
            ChromatogramId = model.ChromatogramId;
            NameId = model.NameId;
            Value = model.Value;
            UValue = model.UValue;
        }

        public static PropertyViewModel Init(Property model)
        {
            return model == null ? null : new PropertyViewModel(model);
        }
        #endregion
    }
}

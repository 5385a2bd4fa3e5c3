/*
 * Wraps one calibration coefficient for display. It copies the ids, status flag and value
 * dictionary, and resolves the component's readable name on demand through the ComponentNames
 * passed in. Init returns null for a null model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase.Models;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class CoefficientViewModel
    {
        private readonly ComponentNames _componentNames;

        public Guid Id { get; set; }
        public Guid CalibrationId { get; set; }

        [Required]
        public string NameId { get; set; }

        [Display(Name = nameof(Resources.Resources.VmCoefficientIsOk), ResourceType = typeof(Resources.Resources))]
        public bool IsOk { get; set; }

        /// <summary>
        /// Computed on each read from the stored ComponentNames instance, so that instance must be
        /// non-null whenever Name is read.
        /// </summary>
        [Display(Name = nameof(Resources.Resources.VmCoefficientName), ResourceType = typeof(Resources.Resources))]
        public string Name => _componentNames.GetName(NameId);

        public Dictionary<string, double> Values { get; set; }


        public CoefficientViewModel(Coefficient model, ComponentNames ComponentNames)
        {
            Id = model.Id;
            CalibrationId = model.CalibrationId;
            NameId = model.NameId;
            IsOk = model.IsOk;
            Values = model.Values;
            _componentNames = ComponentNames;
        }
        public static CoefficientViewModel Init(Coefficient model, ComponentNames ComponentNames)
        {
            if (model == null)
                return null;

            return new CoefficientViewModel(model, ComponentNames);
        }
    }
}

/*
 * Carries one component's control measurement for display and editing. It holds two measured
 * concentrations, their average and delta, the mixture delta, the permitted maxima and a pass
 * flag. The constructor copies every value from the database model and keeps the ComponentNames it
 * is given, so Name can be resolved when read. Validation attributes bound the derived and limit
 * values in posted forms, with error texts taken from resources. Init turns a null model into a
 * null result.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Veltatec.DataBase.Models;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ControlConcentrationViewModel
    {
        /// <summary>
        /// Set only by the constructor; the class has no parameterless constructor, so every
        /// instance is built from a model and this lookup.
        /// </summary>
        private readonly ComponentNames _componentNames;

        public Guid Id { get; set; }
        public Guid ControlId { get; set; }
        [Required]
        public string NameId { get; set; }

        /// <summary>
        /// Unlike the second concentration, this value has no Required or Range attribute, so
        /// validation places no bound on it.
        /// </summary>
        [Display(Name = nameof(Resources.Resources.VmControlConcentrationConcentration1), ResourceType = typeof(Resources.Resources))]
        public double Concentration1 { get; set; }
        [Required]
        [Display(Name = nameof(Resources.Resources.VmControlConcentrationConcentration2), ResourceType = typeof(Resources.Resources))]
        public double Concentration2 { get; set; }
        /// <summary>
        /// Posted values outside 0 to 10000 fail model validation with the resource message named
        /// here; the next four fields use the same bounds, each with its own message.
        /// </summary>
        [Required]
        [Range(0, 10000, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = nameof(Resources.Resources.VmControlConcentrationAverageConcentrationError))]
        [Display(Name = nameof(Resources.Resources.VmControlConcentrationAverageConcentration), ResourceType = typeof(Resources.Resources))]
        public double AverageConcentration { get; set; }
        [Required]
        [Range(0, 10000, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = nameof(Resources.Resources.VmControlConcentrationDeltaConcentrationError))]
        [Display(Name = nameof(Resources.Resources.VmControlConcentrationDeltaConcentration), ResourceType = typeof(Resources.Resources))]
        public double DeltaConcentration { get; set; }
        [Required]
        [Range(0, 10000, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = nameof(Resources.Resources.VmControlConcentrationDeltaMixtureError))]
        [Display(Name = nameof(Resources.Resources.VmControlConcentrationDeltaMixture), ResourceType = typeof(Resources.Resources))]
        public double DeltaMixture { get; set; }
        [Required]
        [Range(0, 10000, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = nameof(Resources.Resources.VmControlConcentrationMaxDeltaConcentrationError))]
        [Display(Name = nameof(Resources.Resources.VmControlConcentrationMaxDeltaConcentration), ResourceType = typeof(Resources.Resources))]
        public double MaxDeltaConcentration { get; set; }
        [Required]
        [Range(0, 10000, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = nameof(Resources.Resources.VmControlConcentrationMaxDeltaMixtureError))]
        [Display(Name = nameof(Resources.Resources.VmControlConcentrationMaxDeltaMixture), ResourceType = typeof(Resources.Resources))]
        public double MaxDeltaMixture { get; set; }

        [Display(Name = nameof(Resources.Resources.VmControlConcentrationIsOk), ResourceType = typeof(Resources.Resources))]
        public bool IsOk { get; set; }

        /// <summary>
        /// Resolved from NameId through the stored ComponentNames every time it is read.
        /// </summary>
        [Display(Name = nameof(Resources.Resources.VmControlConcentrationName), ResourceType = typeof(Resources.Resources))]
        public string Name => _componentNames.GetName(NameId);

        public ControlConcentrationViewModel(ControlConcentration model, ComponentNames componentNames)
        {
            Id = model.Id;
            ControlId = model.ControlId;
            NameId = model.NameId;
            Concentration1 = model.Concentration1;
            Concentration2 = model.Concentration2;
            AverageConcentration = model.AverageConcentration;
            DeltaConcentration = model.DeltaConcentration;
            DeltaMixture = model.DeltaMixture;
            MaxDeltaConcentration = model.MaxDeltaConcentration;
            MaxDeltaMixture = model.MaxDeltaMixture;
            IsOk = model.IsOk;
            _componentNames = componentNames;
        }
        /// <summary>
        /// Returns null instead of constructing when the model is null.
        /// </summary>
        public static ControlConcentrationViewModel Init(ControlConcentration model, ComponentNames componentNames)
        {
            if (model == null)
                return null;

            return new ControlConcentrationViewModel(model, componentNames);
        }
    }
}

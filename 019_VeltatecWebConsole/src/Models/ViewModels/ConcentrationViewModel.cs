/*
 * Carries one calibration concentration between the database model and MVC forms: it copies the
 * stored fields in, validates the posted name key and concentration, and turns the name key into a
 * display name through the component-name resources.
 */
using Veltatec.WebConsole.Resources;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ConcentrationViewModel
    {
        public Guid Id { get; set; }

        public Guid CalibrationMixtureId { get; set; }

        [Required]
        public string NameId { get; set; }

        [Display(Name = "VmConcentrationConcentration", ResourceType = typeof(Resources.Resources))]
        [Required]
        [Range(0d, 10000d, ErrorMessageResourceName = "VmConcentrationConcentrationError", ErrorMessageResourceType = typeof(Resources.Resources))]
        public double Concentration { get; set; }

        [Display(Name = "VmConcentrationName", ResourceType = typeof(Resources.Resources))]
        public string Name { get { return ComponentNames.GetResourcesName(NameId) ?? NameId; } }

        public SelectList NameIdSelectList
        {
            get
            {
                // Builds a new list on every read, taking option values from each entry's Key and
                // option text from its Value.
                return new SelectList(ComponentNames.GetResourcesList(), "Key", "Value");
            }
        }

        public ConcentrationViewModel()
        {
        }

        public ConcentrationViewModel(DataBase.Models.CalibrationConcentration model)
        {
            Id = model.Id;
            CalibrationMixtureId = model.CalibrationMixtureId;
            NameId = model.NameId;
            Concentration = model.Concentration;
        }

        public static ConcentrationViewModel Init(DataBase.Models.CalibrationConcentration model)
        {
            // A null model gives a null result, so callers must check it; the constructor itself
            // would dereference a null model.
            if (model == null) return null;
            return new ConcentrationViewModel(model);
        }
    }
}

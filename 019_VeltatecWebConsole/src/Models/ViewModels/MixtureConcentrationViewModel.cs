/*
 * Describes one component concentration within a mixture for display and editing, with validated
 * concentration and uncertainty values. The component drop-down hides ids already used by other
 * rows of the mixture, which are passed in as ExistingItems. It keeps the row's own id, so no
 * other component already in the mixture can be picked twice. Every constructor sets ExistingItems
 * to a non-null list and marks the row selected. Init returns null for a null model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;
using Veltatec.DataBase.Models;
using Newtonsoft.Json;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class MixtureConcentrationViewModel
    {
        public bool SerializationMode { get; set; }

        public ComponentNames ComponentNamesInstance { get; set; }
        /// <summary>
        /// Ids already used in the same mixture; every constructor replaces null with an empty
        /// list, and the select-list filter relies on that.
        /// </summary>
        public IEnumerable<string> ExistingItems { get; set; }

        public Guid Id { get; set; }
        public Guid MixtureId { get; set; }

        public bool IsSelected { get; set; }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmConcentrationName), ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }

        [Required]
        [Range(0, 1000000, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = nameof(Resources.Resources.VmConcentrationConcentrationError))]
        [Display(Name = nameof(Resources.Resources.VmConcentrationConcentration), ResourceType = typeof(Resources.Resources))]
        public double Concentration { get; set; }

        [Required]
        [Range(0, 1000000, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = nameof(Resources.Resources.VmConcentrationUncertaintyError))]
        [Display(Name = nameof(Resources.Resources.VmConcentrationUncertainty), ResourceType = typeof(Resources.Resources))]
        public double Uncertainty { get; set; }

        [Display(Name = nameof(Resources.Resources.VmConcentrationName), ResourceType = typeof(Resources.Resources))]
        public string Name => ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;

        public SelectList NameIdSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<string, string>>());
                }
                // The filter keeps the current NameId even if it is in ExistingItems. For example,
                // with ExistingItems {A, B} and NameId A, the list offers A and every unused id
                // but not B. Without ComponentNames the null-conditional chain yields null, and
                // the resource list is filtered the same way.
                return new SelectList(
                    ComponentNamesInstance?.GetList(NameId, true).Where(x => x.Key == NameId || !ExistingItems.Contains(x.Key))
                    ?? ComponentNames.GetResourcesList().Where(x => x.Key == NameId || !ExistingItems.Contains(x.Key)),
                    "Key",
                    "Value");
            }
        }

        public MixtureConcentrationViewModel()
        {
            ExistingItems = new List<string>();
            SerializationMode = false;
            IsSelected = true;
        }

        public MixtureConcentrationViewModel(ComponentNames componentNames = null, IEnumerable<string> existingItems = null)
        {
            ComponentNamesInstance = componentNames;
            ExistingItems = existingItems ?? new List<string>();
            SerializationMode = false;
            IsSelected = true;
        }

        public MixtureConcentrationViewModel(MixtureConcentration model, ComponentNames componentNames = null, IEnumerable<string> existingItems = null)
        {
            Id = model.Id;
            MixtureId = model.MixtureId;
            NameId = model.NameId;
            Concentration = model.Concentration;
            Uncertainty = model.Uncertainty;

            ComponentNamesInstance = componentNames;
            ExistingItems = existingItems ?? new List<string>();
            SerializationMode = false;
            IsSelected = true;
        }

        public static MixtureConcentrationViewModel Init(MixtureConcentration model, ComponentNames componentNames = null, IEnumerable<string> existingItems = null)
        {
            if (model == null)
                return null;

            return new MixtureConcentrationViewModel(model, componentNames, existingItems);
        }
    }
}

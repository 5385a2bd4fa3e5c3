/*
 * Edits one relative response factor, which links a component (NameId) to the component it is
 * relative to (ByNameId) through a K and an N factor/multiplier pair. Every constructor starts all
 * four numbers at 1.0. The model constructor reads stored values only for the keys its calibration
 * type uses. Display names and select lists come from the ComponentNames instance when one is set,
 * otherwise from the resource list, and finally from the raw id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class RelativeResponseFactorViewModel
    {
        /// <summary>
        /// When true, both select-list properties return empty lists instead of building component
        /// lists.
        /// </summary>
        public bool SerializationMode { get; set; }
        public ComponentNames ComponentNamesInstance { get; set; }
        /// <summary>
        /// Ids to leave out of the resource-based NameId list; every constructor sets an empty
        /// list.
        /// </summary>
        public IEnumerable<string> ExistingItems { get; set; }

        public CalibrationType CalibrationType { get; set; }
        public Guid Id { get; set; }
        public Guid RelativeResponseTableId { get; set; }

        [Required]
        [Display(Name = "VmRelativeResponseFactorName", ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }

        [Required]
        [Display(Name = "VmRelativeResponseFactorByName", ResourceType = typeof(Resources.Resources))]
        public string ByNameId { get; set; }

        [Required]
        [Display(Name = "VmRelativeResponseFactorFactorK", ResourceType = typeof(Resources.Resources))]
        public double FactorK { get; set; }

        [Required]
        [Display(Name = "VmRelativeResponseFactorFactorN", ResourceType = typeof(Resources.Resources))]
        public double FactorN { get; set; }

        [Required]
        [Display(Name = "VmRelativeResponseFactorMultiplierK", ResourceType = typeof(Resources.Resources))]
        public double MultiplierK { get; set; }

        [Required]
        [Display(Name = "VmRelativeResponseFactorMultiplierN", ResourceType = typeof(Resources.Resources))]
        public double MultiplierN { get; set; }


        [Display(Name = "VmRelativeResponseFactorName", ResourceType = typeof(Resources.Resources))]
        public string Name
        {
            get
            {
                // Lookup order is instance name, then resource name, then the id itself. For
                // example, with no instance and no resource entry, the NameId text is shown
                // unchanged.
                return ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;
            }
        }

        [Display(Name = "VmRelativeResponseFactorByName", ResourceType = typeof(Resources.Resources))]
        public string ByName
        {
            get
            {
                return ComponentNamesInstance?.GetName(ByNameId) ?? ComponentNames.GetResourcesName(ByNameId) ?? ByNameId;
            }
        }

        public System.Web.Mvc.SelectList NameIdSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new System.Web.Mvc.SelectList(new List<KeyValuePair<string, string>>());
                }
                // With no instance names, the resource list leaves out ids already in
                // ExistingItems but keeps the current NameId. ExistingItems must not be null here,
                // so every constructor sets it.
                return new System.Web.Mvc.SelectList(ComponentNamesInstance?.GetList(NameId, true) ?? ComponentNames.GetResourcesList().Where(x => x.Key == NameId || !ExistingItems.Contains(x.Key)), "Key", "Value");
            }
        }

        public System.Web.Mvc.SelectList ByNameIdSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new System.Web.Mvc.SelectList(new List<KeyValuePair<string, string>>());
                }
                // Unlike NameIdSelectList, this list does not filter by ExistingItems, so any
                // component can be chosen as the reference.
                return new System.Web.Mvc.SelectList(ComponentNamesInstance?.GetList(ByNameId, true) ?? ComponentNames.GetResourcesList(), "Key", "Value");
            }
        }

        /// <summary>
        /// All four numbers default to 1.0, the neutral value for a factor or multiplier.
        /// </summary>
        public RelativeResponseFactorViewModel()
        {
            FactorK = 1.0;
            MultiplierK = 1.0;
            FactorN = 1.0;
            MultiplierN = 1.0;
            ExistingItems = new List<string>();
        }

        public RelativeResponseFactorViewModel(ComponentNames componentNames, CalibrationType calibrationType)
        {
            ComponentNamesInstance = componentNames;
            CalibrationType = calibrationType;
            FactorK = 1.0;
            MultiplierK = 1.0;
            FactorN = 1.0;
            MultiplierN = 1.0;
            ExistingItems = new List<string>();
        }

        public RelativeResponseFactorViewModel(RelativeResponseFactor model, CalibrationType calibrationType, ComponentNames componentNames)
        {
            Id = model.Id;
            RelativeResponseTableId = model.RelativeResponseTableId;
            NameId = model.NameId;
            ByNameId = model.ByNameId;
            // Linear calibration keeps only the K pair from the stored values and pins the N pair
            // at 1.0.
            if (calibrationType == CalibrationType.Linear)
            {
                FactorK = model.Values["FactorK"];
                MultiplierK = model.Values["MultiplierK"];
                FactorN = 1.0;
                MultiplierN = 1.0;
            }
            else if (calibrationType == CalibrationType.NonLinear)
            {
                FactorK = model.Values["FactorK"];
                MultiplierK = model.Values["MultiplierK"];
                FactorN = model.Values["FactorN"];
                MultiplierN = model.Values["MultiplierN"];
            }
            else
            {
                FactorK = 1.0;
                MultiplierK = 1.0;
                FactorN = 1.0;
                MultiplierN = 1.0;
            }
            ComponentNamesInstance = componentNames;
            CalibrationType = calibrationType;
            // Because this list starts empty, NameIdSelectList filters nothing until a caller
            // fills it.
            ExistingItems = new List<string>();
        }

        /// <summary>
        /// Returns null rather than a view model when there is no stored factor.
        /// </summary>
        public static RelativeResponseFactorViewModel Init(RelativeResponseFactor model, CalibrationType calibrationType, ComponentNames componentNames)
        {
            if (model == null)
            {
                return null;
            }
            return new RelativeResponseFactorViewModel(model, calibrationType, componentNames);
        }
    }
}

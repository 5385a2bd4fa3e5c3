/*
 * Serves a gas mixture both to edit forms and to JSON output. The model constructor copies the
 * record, wraps and sorts its concentrations, and keeps a FlowNames helper that FlowName and
 * FlowNumberSelectList consult later. The static select lists supply the fixed choices for the two
 * activity fields. SerializationMode and the JsonIgnore on FlowNamesInstance let Newtonsoft
 * serialize the object without building flow lists from the helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;
using Veltatec.WebConsole.Resources;
using Veltatec.DataBase.Models;
using Newtonsoft.Json;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class MixtureViewModel
    {
        /// <summary>
        /// When true, FlowNumberSelectList yields an empty list instead of one built from
        /// FlowNamesInstance or the 32 default flows.
        /// </summary>
        public bool SerializationMode { get; set; } 

        /// <summary>
        /// Not serialized, so after deserialization it is null and FlowName falls back to plain
        /// numbers.
        /// </summary>
        [JsonIgnore]
        public FlowNames FlowNamesInstance { get; set; }

        public Guid Id { get; set; }

        public bool IsSelected { get; set; }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmMixtureName), ResourceType = typeof(Resources.Resources))]
        public string Name { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMixtureCreated), ResourceType = typeof(Resources.Resources))]
        public DateTime Created { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMixtureExpiryDate), ResourceType = typeof(Resources.Resources))]
        public DateTime ExpiryDate { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMixtureRo), ResourceType = typeof(Resources.Resources))]
        public double Ro { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMixtureHmolN), ResourceType = typeof(Resources.Resources))]
        public double HmolN { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMixtureIsActive), ResourceType = typeof(Resources.Resources))]
        public int IsActive { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMixtureNumber), ResourceType = typeof(Resources.Resources))]
        public string Number { get; set; }

        [Display(Name = nameof(Resources.Resources.VmRelativeResponseTableFlowNumber), ResourceType = typeof(Resources.Resources))]
        public int FlowNumber { get; set; }

        [Display(Name = nameof(Resources.Resources.VmRelativeResponseTableFlowNumber), ResourceType = typeof(Resources.Resources))]
        public string FlowName
        {
            get
            {
                // -1 is the value that stands for every flow, and it gets its own localized label.
                if (FlowNumber == -1)
                    return Resources.Resources.VmTrendsFlowNumberAll;

                var result = FlowNamesInstance?.GetName(FlowNumber);
                // Flow numbers are zero-based: with no helper, or when the helper returns null,
                // flow 0 shows as "1".
                return result ?? (FlowNumber + 1).ToString(Resources.Resources.Culture);
            }
        }

        public SelectList FlowNumberSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<string, string>>());
                }

                // With a helper, the options come from its GetList("") pairs, with the key as
                // value and the name as text. Without one, 32 flows are offered, values 0 to 31
                // shown as 1 to 32.
                var enumerable = FlowNamesInstance != null
                    ? FlowNamesInstance.GetList("").Select(x => new SelectListItem
                    {
                        Text = x.Value,
                        Value = x.Key.ToString(Resources.Resources.Culture)
                    })
                    : Enumerable.Range(0, 32).Select(x => new SelectListItem
                    {
                        Text = (x + 1).ToString(Resources.Resources.Culture),
                        Value = x.ToString(Resources.Resources.Culture)
                    });

                return new SelectList(enumerable.ToList(), "Value", "Text");
            }
        }

        public static SelectList IsActiveSelectList
        {
            get
            {
                var list = Enumerable.Range(1, 5).Select(x => new SelectListItem
                {
                    Text = x.ToString(Resources.Resources.Culture),
                    Value = x.ToString(Resources.Resources.Culture)
                }).ToList();
                // "—" with value 0 goes first, so an IsActive of zero selects it; the list ends up
                // holding 0 through 5.
                list.Insert(0, new SelectListItem {Text = "—", Value = "0"});
                return new SelectList(list, "Value", "Text");
            }
        }

        [Display(Name = nameof(Resources.Resources.VmMixtureIsUsed), ResourceType = typeof(Resources.Resources))]
        public bool IsUsed { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMixtureIsActiveForControl), ResourceType = typeof(Resources.Resources))]
        public bool IsActiveForControl { get; set; }

        [Display(Name = nameof(Resources.Resources.VmMixtureIsActiveForVerification), ResourceType = typeof(Resources.Resources))]
        public int IsActiveForVerification { get; set; }

        public static SelectList IsActiveForVerificationSelectList
        {
            get
            {
                // Same layout as IsActiveSelectList but counting to 6, giving choices 0 through 6.
                var list = Enumerable.Range(1, 6).Select(x => new SelectListItem
                {
                    Text = x.ToString(Resources.Resources.Culture),
                    Value = x.ToString(Resources.Resources.Culture)
                }).ToList();
                list.Insert(0, new SelectListItem { Text = "—", Value = "0" });
                return new SelectList(list, "Value", "Text");
            }
        }

        [Display(Name = nameof(Resources.Resources.VmMixtureConcentrations), ResourceType = typeof(Resources.Resources))]
        public List<MixtureConcentrationViewModel> Concentrations { get; set; }

        #region Initialization
        /// <summary>
        /// Used for a new mixture: the numeric fields start at zero, IsSelected is true, and
        /// Concentrations stays null until it is set.
        /// </summary>
        public MixtureViewModel()
        {
            Ro = 0d;
            HmolN = 0d;
            SerializationMode = false;
            IsSelected = true;
        }

        public MixtureViewModel(Mixture model, FlowNames flowNames = null)
        {
            Id = model.Id;
            Name = model.Name;
            Created = model.Created;
            ExpiryDate = model.ExpiryDate;
            Ro = model.Ro;
            HmolN = model.HmolN;
            IsActive = model.IsActive;
            IsUsed = model.IsUsed;
            IsActiveForControl = model.IsActiveForControl;
            IsActiveForVerification = model.IsActiveForVerification;
            Number = model.Number;
            FlowNumber = model.FlowNumber;
            // Each concentration is wrapped with null for both extra arguments and then sorted by
            // its Name.
            Concentrations = model.Concentrations.Select(x => new MixtureConcentrationViewModel(x, null, null)).OrderBy(x => x.Name).ToList();
            FlowNamesInstance = flowNames;
            // IsSelected starts true here, just as in the parameterless constructor.
            IsSelected = true;
        }

        public static MixtureViewModel Init(Mixture model, FlowNames flowNames = null)
        {
            // A null model gives null; flowNames may stay null and then affects only the flow text
            // and the flow list.
            return model == null ? null : new MixtureViewModel(model, flowNames);
        }
        #endregion
    }
}

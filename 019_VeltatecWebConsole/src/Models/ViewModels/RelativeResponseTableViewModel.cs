/*
 * Shapes a stored relative response table for MVC views and JSON by copying its columns and, in
 * the full form, wrapping its response factors and three chromatograms in their own view models.
 * Flow labels come from an attached FlowNames lookup when one is set, and otherwise fall back to
 * one-based flow numbers. Calibration-type labels come from resource strings keyed by the enum
 * member name. The computed properties read SerializationMode and FlowNamesInstance each time they
 * are accessed, so set both before a view or serializer reads them.
 */
using Veltatec.DataBase.Models;
using NPoco;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class RelativeResponseTableViewModel
    {
        /// <summary>
        /// When true, FlowNumberSelectList skips building flow items and returns an empty list; the
        /// other computed properties ignore this flag.
        /// </summary>
        public Boolean SerializationMode { get; set; }

        /// <summary>
        /// Excluded from JSON; FlowName and FlowNumberSelectList read it on each access, and null
        /// selects their numeric fallbacks.
        /// </summary>
        [JsonIgnore]
        public FlowNames FlowNamesInstance { get; set; }

        public Guid Id { get; set; }

        [Required]
        [Display(Name = "VmRelativeResponseTableName", ResourceType = typeof(Resources.Resources))]
        public String Name { get; set; }

        [Display(Name = "VmRelativeResponseTableCreated", ResourceType = typeof(Resources.Resources))]
        public DateTime Created { get; set; }

        [Display(Name = "VmRelativeResponseTableIsActive", ResourceType = typeof(Resources.Resources))]
        public Boolean IsActive { get; set; }

        [Display(Name = "VmRelativeResponseTableIsUsed", ResourceType = typeof(Resources.Resources))]
        public Boolean IsUsed { get; set; }

        [Display(Name = "VmRelativeResponseTableIsManual", ResourceType = typeof(Resources.Resources))]
        public Boolean IsManual { get; set; }

        [Display(Name = "VmRelativeResponseTableCalibrationType", ResourceType = typeof(Resources.Resources))]
        public CalibrationType CalibrationType { get; set; }

        public String CalibrationTypeName
        {
            get
            {
                return GetCalibrationTypeName(Enum.GetName(typeof(CalibrationType), CalibrationType));
            }
        }

        [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
        public Int32 FlowNumber { get; set; }

        public String FlowName
        {
            get
            {
                // Uses the FlowNames lookup when present; if there is none, or GetName yields
                // null, the zero-based FlowNumber is shown one-based, e.g. FlowNumber 0 becomes
                // "1".
                return (FlowNamesInstance?.GetName(FlowNumber)) ?? (FlowNumber + 1).ToString(Resources.Resources.Culture);
            }
        }

        public Guid ChromatogramId1 { get; set; }

        public Guid ChromatogramId2 { get; set; }

        public Guid ChromatogramId3 { get; set; }

        public SelectList FlowNumberSelectList
        {
            get
            {
                if (SerializationMode)
                    return new SelectList(new List<KeyValuePair<String, String>>());

                List<SelectListItem> list;
                if (FlowNamesInstance != null)
                {
                    // Item values are the FlowNames keys formatted with the resource culture, and
                    // texts are the names they map to.
                    list =
                        FlowNamesInstance.GetList("").Select(x => new SelectListItem()
                        {
                            Text = x.Value,
                            Value = x.Key.ToString(Resources.Resources.Culture)
                        })
                        .ToList();
                }
                else
                {
                    // Without a lookup, offers a fixed 32 flows: values 0 to 31 as stored in
                    // FlowNumber, texts 1 to 32, the same one-based form that FlowName falls back
                    // to.
                    list =
                        Enumerable.Range(0, 32).Select(x => new SelectListItem()
                        {
                            Text = (x + 1).ToString(Resources.Resources.Culture),
                            Value = x.ToString(Resources.Resources.Culture)
                        })
                        .ToList();
                }

                return new SelectList(list, "Value", "Text");
            }
        }

        /// <summary>
        /// Looks up a resource named by prefixing the enum member name; when no such resource
        /// exists GetString returns null and the raw member name is shown instead.
        /// </summary>
        private static String GetCalibrationTypeName(String typeName)
        {
            return Resources.Resources.ResourceManager
                .GetString($"VmRelativeResponseTableCalibrationType{typeName}", Resources.Resources.Culture) ??
                typeName;
        }

        /// <summary>
        /// Depends only on the enum: one item per defined CalibrationType member, in Enum.GetNames
        /// order, with the member name as value and its localized label as text.
        /// </summary>
        public static SelectList CalibrationTypeSelectList
        {
            get
            {
                return new SelectList(
                    Enum.GetNames(typeof(CalibrationType))
                        .Select(x => new SelectListItem
                        {
                            Text = GetCalibrationTypeName(x),
                            Value = x
                        })
                        .ToList(), "Value", "Text");
            }
        }

        [Display(Name = "VmRelativeResponseTableChromatogram1", ResourceType = typeof(Resources.Resources))]
        public ChromatogramViewModel Chromatogram1 { get; set; }

        [Display(Name = "VmRelativeResponseTableChromatogram2", ResourceType = typeof(Resources.Resources))]
        public ChromatogramViewModel Chromatogram2 { get; set; }

        [Display(Name = "VmRelativeResponseTableChromatogram3", ResourceType = typeof(Resources.Resources))]
        public ChromatogramViewModel Chromatogram3 { get; set; }

        [Display(Name = "VmRelativeResponseTableFactors", ResourceType = typeof(Resources.Resources))]
        public List<RelativeResponseFactorViewModel> ResponseFactors { get; set; }

        /// <summary>
        /// Leaves all properties at their defaults, including a null ResponseFactors list, and sets
        /// no flow lookup, so flow labels use the numeric fallback.
        /// </summary>
        public RelativeResponseTableViewModel()
        {
            Chromatogram1 = null;
            Chromatogram2 = null;
            Chromatogram3 = null;
            FlowNamesInstance = null;
        }

        /// <summary>
        /// Same empty state as the parameterless constructor, but flow labels and the flow list
        /// come from the given lookup.
        /// </summary>
        public RelativeResponseTableViewModel(FlowNames flowNames)
        {
            Chromatogram1 = null;
            Chromatogram2 = null;
            Chromatogram3 = null;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Copies only the table's own columns; response factors and the three chromatogram view
        /// models stay null, so views built from this form must not rely on them.
        /// </summary>
        public RelativeResponseTableViewModel(RelativeResponseTable model, FlowNames flowNames)
        {
            Id = model.Id;
            Name = model.Name;
            Created = model.Created;
            IsActive = model.IsActive;
            IsUsed = model.IsUsed;
            FlowNumber = model.FlowNumber;
            ChromatogramId1 = model.ChromatogramId1;
            ChromatogramId2 = model.ChromatogramId2;
            ChromatogramId3 = model.ChromatogramId3;
            ResponseFactors = null;
            Chromatogram1 = null;
            Chromatogram2 = null;
            Chromatogram3 = null;
            CalibrationType = model.CalibrationType;
            IsManual = model.IsManual;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// model.ResponseFactors must be non-null, because Select on null throws; each factor is
        /// wrapped with the table's calibration type and the list is sorted by view-model Name. The
        /// same name lookups go to all three chromatogram view models.
        /// </summary>
        public RelativeResponseTableViewModel(RelativeResponseTable model, Chromatogram chromatogram1, Chromatogram chromatogram2, Chromatogram chromatogram3, ComponentNames componentNames, FlowNames flowNames)
        {
            Id = model.Id;
            Name = model.Name;
            Created = model.Created;
            IsActive = model.IsActive;
            IsUsed = model.IsUsed;
            FlowNumber = model.FlowNumber;
            ChromatogramId1 = model.ChromatogramId1;
            ChromatogramId2 = model.ChromatogramId2;
            ChromatogramId3 = model.ChromatogramId3;
            ResponseFactors = model.ResponseFactors
                .Select(x => new RelativeResponseFactorViewModel(x, model.CalibrationType, componentNames))
                .OrderBy(x => x.Name)
                .ToList();
            Chromatogram1 = ChromatogramViewModel.Init(chromatogram1, componentNames, flowNames, "", "");
            Chromatogram2 = ChromatogramViewModel.Init(chromatogram2, componentNames, flowNames, "", "");
            Chromatogram3 = ChromatogramViewModel.Init(chromatogram3, componentNames, flowNames, "", "");
            CalibrationType = model.CalibrationType;
            IsManual = model.IsManual;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Returns null for a null model instead of throwing; otherwise it always uses the full
        /// constructor, so ResponseFactors must be populated even when no chromatograms are passed.
        /// </summary>
        public static RelativeResponseTableViewModel Init(RelativeResponseTable model, Chromatogram chromatogram1 = null, Chromatogram chromatogram2 = null, Chromatogram chromatogram3 = null, ComponentNames componentNames = null, FlowNames flowNames = null)
        {
            return
                model != null ?
                new RelativeResponseTableViewModel(model, chromatogram1, chromatogram2, chromatogram3, componentNames, flowNames) :
                null;
        }
    }
}

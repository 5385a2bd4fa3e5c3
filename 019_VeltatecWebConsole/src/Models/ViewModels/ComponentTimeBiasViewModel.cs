/*
 * Edits a per-component time bias, made up of a component, a method name and a standard value.
 * Method choices come from the current Method plus every .mtd file found in the storage folder
 * that the info provider reports. Names resolve through an optional component name source with
 * resource fallbacks. SerializationMode makes both select lists empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Veltatec.Tools;
using Veltatec.DataBase.Models;
using System.IO;
using Newtonsoft.Json;
using System.Web.Mvc;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ComponentTimeBiasViewModel
    {
        [JsonIgnore]
        public ComponentNames ComponentNamesInstance { get; set; }

        [JsonIgnore]
        public IVeltatecInfoProvider VeltatecInfoProvider { get; set; }

        [Required]
        [Display(Name = "VmCalcComponentUnitName", ResourceType = typeof(Resources.Resources))]
        public string NameId { get; set; }

        [Display(Name = "VmCalcComponentUnitName", ResourceType = typeof(Resources.Resources))]
        public string Name
        {
            get
            {
                return ComponentNamesInstance?.GetName(NameId) ?? ComponentNames.GetResourcesName(NameId) ?? NameId;
            }
        }

        [Required]
        [Display(Name = "VmFlowMethodMethod", ResourceType = typeof(Resources.Resources))]
        public string Method { get; set; }

        [JsonIgnore]
        public HashSet<string> Methods
        {
            get
            {
                // The current Method is always included, even if its file is gone; null becomes
                // "". The set drops a duplicate when that file also exists.
                var methods = new HashSet<string>() { Method ?? "" };
                if (VeltatecInfoProvider != null)
                {
                    // Reads the folder on every access, taking only top-level *.mtd files and
                    // removing the extension: "Base.mtd" becomes "Base".
                    methods.UnionWith(Directory.GetFiles(VeltatecInfoProvider.GetMethodStoragePath(), "*.mtd").Select(file => Path.GetFileNameWithoutExtension(file)));
                }
                return methods;
            }
        }
        [Display(Name = "VmCalcComponentTimeBiasStandard", ResourceType = typeof(Resources.Resources))]
        public double Standard { get; set; }

        public bool SerializationMode { get; set; }

        public SelectList NameIdSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<string, string>>());
                }
                return new SelectList(ComponentNamesInstance?.GetList(NameId, false) ?? ComponentNames.GetResourcesList(), "Key", "Value");
            }
        }

        public SelectList MethodSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<string, string>>());
                }
                // Sorted with the default string comparer; each method name is used as both value
                // and text.
                return new SelectList(Methods.OrderBy(x => x).Select(x => new SelectListItem() { Text = x, Value = x }).ToList(), "Value", "Text");
            }
        }
        public ComponentTimeBiasViewModel()
        {
            SerializationMode = false;
        }

        /// <summary>
        /// Unlike the range model, nothing here sets a default such as -1, so Method starts null
        /// until bound or copied.
        /// </summary>
        public ComponentTimeBiasViewModel(ComponentNames componentNames = null, IVeltatecInfoProvider veltatecInfo = null)
        {
            ComponentNamesInstance = componentNames;
            VeltatecInfoProvider = veltatecInfo;
            SerializationMode = false;
        }

        public ComponentTimeBiasViewModel(ComponentTimeBias model, ComponentNames componentNames = null, IVeltatecInfoProvider veltatecInfo = null)
        {
            NameId = model.NameId;
            Method = model.Method;
            Standard = model.Standard;
            ComponentNamesInstance = componentNames;
            VeltatecInfoProvider = veltatecInfo;
            SerializationMode = false;
        }

        public static ComponentTimeBiasViewModel Init(ComponentTimeBias model, ComponentNames componentNames = null, IVeltatecInfoProvider veltatecInfo = null)
        {
            if (model == null) return null;
            return new ComponentTimeBiasViewModel(model, componentNames, veltatecInfo);
        }
    }
}

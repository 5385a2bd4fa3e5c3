/*
 * Edit model for a flow-method assignment, which links a flow, a device, a channel and a method
 * name, plus the dropdown choices a form needs to pick each one. Flow, device and channel are
 * stored as zero-based indices and shown one-based. Method choices are the current value plus the
 * names of the `.mtd` files found where the optional info provider points. Optional flow names
 * replace the plain numbers for flows. Setting SerializationMode to true makes every list property
 * return an empty list, so the view-only data stays out of serialized output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Mvc;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Veltatec.WebConsole.Resources;
using Newtonsoft.Json;
using Directory = System.IO.Directory;
using Path = System.IO.Path;

namespace Veltatec.WebConsole.Models.ViewModels
{
    /// <summary>
    /// Build instances through the constructors or Init so the optional FlowNames and info provider
    /// get attached. Without them, names and choices fall back to plain numbers and the single
    /// current Method.
    /// </summary>
    public class FlowMethodViewModel
    {
        /// <summary>
        /// The SelectList properties are not marked JsonIgnore, so Json.NET calls their getters
        /// while serializing. With this flag true they return empty lists instead, which also skips
        /// the method directory scan behind MethodSelectList.
        /// </summary>
        public bool SerializationMode { set; get; }

        /// <summary>
        /// Helper objects are excluded from JSON, so the serialized form carries only the plain
        /// values.
        /// </summary>
        [JsonIgnore]
        public FlowNames FlowNamesInstance { set; get; }
        
        [JsonIgnore]
        public IVeltatecInfoProvider VeltatecInfoProvider { set; get; }

        /// <summary>
        /// Zero-based index: the value 0 is shown as flow "1" wherever no flow name applies.
        /// </summary>
        [Required]
        [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
        public Int32 Flow { set; get; }

        [Display(Name = "VmRelativeResponseTableFlowNumber", ResourceType = typeof(Resources.Resources))]
        public String FlowName =>
            FlowNamesInstance?.GetName(Flow) ?? (Flow + 1).ToString(Resources.Resources.Culture);

        [Required]
        [Display(Name = "VmFlowMethodDevice", ResourceType = typeof(Resources.Resources))]
        public Int32 Device { set; get; }

        public String DeviceName => (Device + 1).ToString(Resources.Resources.Culture);

        [Required]
        [Display(Name = "VmFlowMethodChannel", ResourceType = typeof(Resources.Resources))]
        public Int32 Channel { set; get; }

        public String ChannelName => (Channel + 1).ToString(Resources.Resources.Culture);

        [Required]
        [Display(Name = "VmFlowMethodMethod", ResourceType = typeof(Resources.Resources))]
        public String Method { set; get; }

        [JsonIgnore]
        public HashSet<String> Methods
        {
            get
            {
                // Seeds the set with the current Method so it stays selectable even when its file
                // is gone. A null Method adds an empty-string entry instead.
                var items = new HashSet<String> {Method ?? ""};
                if (VeltatecInfoProvider != null)
                {
                    // The directory is read again on every get. File names lose their extension,
                    // so "A.mtd" gives "A", and the HashSet drops a name equal to the current
                    // Method. Directory.GetFiles throws if the returned path does not exist.
                    items.UnionWith(Directory
                        .GetFiles(VeltatecInfoProvider.GetMethodStoragePath(), "*.mtd")
                        .Select(file => Path.GetFileNameWithoutExtension(file))
                    );
                }
                return items;
            }
        }

        public SelectList FlowNumberSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<String, String>>());
                }
                List<SelectListItem> items;
                if (FlowNamesInstance != null)
                {
                    // Keys from FlowNames become the submitted values and its names become the
                    // display text.
                    items = FlowNamesInstance.GetList("")
                        .Select(x => new SelectListItem
                        {
                            Text = x.Value,
                            Value = x.Key.ToString(Resources.Resources.Culture),
                        })
                        .ToList();
                }
                else
                {
                    // Without FlowNames, 32 flows are offered: values 0 to 31, displayed as 1 to
                    // 32.
                    items = Enumerable.Range(0, 32)
                        .Select(x => new SelectListItem
                        {
                            Text = (x + 1).ToString(Resources.Resources.Culture),
                            Value = x.ToString(Resources.Resources.Culture),
                        })
                        .ToList();
                }
                return new SelectList(items, "Value", "Text");
            }
        }

        public SelectList DeviceSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<String, String>>());
                }
                // Ten devices: values 0 to 9, displayed as 1 to 10, matching DeviceName.
                return new SelectList(Enumerable.Range(0, 10)
                        .Select(x => new SelectListItem
                        {
                            Text = (x + 1).ToString(Resources.Resources.Culture),
                            Value = x.ToString(Resources.Resources.Culture),
                        })
                        .ToList(),
                    "Value", "Text"
                );
            }
        }

        public SelectList ChannelSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<String, String>>());
                }
                // Eight channels: values 0 to 7, displayed as 1 to 8, matching ChannelName.
                return new SelectList(Enumerable.Range(0, 8)
                        .Select(x => new SelectListItem
                        {
                            Text = (x + 1).ToString(Resources.Resources.Culture),
                            Value = x.ToString(Resources.Resources.Culture),
                        })
                        .ToList(),
                    "Value", "Text"
                );
            }
        }

        public SelectList MethodSelectList
        {
            get
            {
                if (SerializationMode)
                {
                    return new SelectList(new List<KeyValuePair<String, String>>());
                }
                // Sorted with the default string comparer, so the empty entry from a null Method
                // comes first.
                return new SelectList(Methods
                        .OrderBy(x => x)
                        .Select(x => new SelectListItem
                        {
                            Text = x,
                            Value = x,
                        })
                        .ToList(),
                    "Value", "Text"
                );
            }
        }

        /// <summary>
        /// FlowNamesInstance and VeltatecInfoProvider stay null, so names fall back to numbers and
        /// only the current Method is listed.
        /// </summary>
        public FlowMethodViewModel()
        {
            SerializationMode = false;
        }

        /// <summary>
        /// SerializationMode keeps its default of false here.
        /// </summary>
        public FlowMethodViewModel(IVeltatecInfoProvider veltatecInfo = null, FlowNames flowNames = null)
        {
            FlowNamesInstance = flowNames;
            VeltatecInfoProvider = veltatecInfo;
        }

        /// <summary>
        /// Dereferences model directly, so a null model throws; Init is the null-tolerant entry
        /// point.
        /// </summary>
        public FlowMethodViewModel(FlowMethod model, IVeltatecInfoProvider veltatecInfo = null,
            FlowNames flowNames = null)
        {
            Flow = model.Flow;
            Device = model.Device;
            Channel = model.Channel;
            Method = model.Method;
            FlowNamesInstance = flowNames;
            SerializationMode = false;
            VeltatecInfoProvider = veltatecInfo;
        }

        public static FlowMethodViewModel Init(FlowMethod model, IVeltatecInfoProvider veltatecInfo = null,
            FlowNames flowNames = null)
        {
            // A missing record maps to a null view model instead of an exception.
            if (model == null)
            {
                return null;
            }
            return new FlowMethodViewModel(model, veltatecInfo, flowNames);
        }
    }
}

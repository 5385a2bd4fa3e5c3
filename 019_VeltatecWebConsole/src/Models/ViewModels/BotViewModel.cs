namespace Veltatec.WebConsole.Models.ViewModels
{
    using Veltatec.DataBase.Models;
    using Veltatec.Tools;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.IO;
    using System.Linq;
    using System.Web.Mvc;

    /// <summary>
    /// ViewModel Bot options
    /// </summary>
    public class BotViewModel
    {
        /// <summary>
        /// Veltatec-specific Providers
        /// </summary>
        public IVeltatecInfoProvider VeltatecInfoProvider { get; set; }

        /// <summary>
        /// Flow names Provider
        /// </summary>
        public FlowNames FlowNamesInstance { get; set; }

        /// <summary>
        /// Method of cooling column
        /// </summary>
        [Required]
        [Display(Name = "VmBotMethodCooling", ResourceType = typeof(Resources.Resources))]
        public string MethodCooling { get; set; }

        /// <summary>
        /// Method of conditioning the device
        /// </summary>
        [Required]
        [Display(Name = "VmBotMethodConditioning", ResourceType = typeof(Resources.Resources))]
        public string MethodConditioning { get; set; }

        /// <summary>
        /// Timeout for core logic
        /// </summary>
        [Required]
        [Display(Name = "VmBotLogicTimeout", ResourceType = typeof(Resources.Resources))]
        public int LogicTimeout { get; set; }

        /// <summary>
        /// Waiting time for completion of device conditioning 
        /// </summary>
        [Required]
        [Display(Name = "VmBotConditioningTimeout", ResourceType = typeof(Resources.Resources))]
        public int ConditioningTimeout { get; set; }

        /// <summary>
        /// Concurrent threads of bot operation
        /// </summary>
        [Required]
        [Display(Name = "VmBotLogicThreads", ResourceType = typeof(Resources.Resources))]
        public int LogicThreads { get; set; }

        /// <summary>
        /// Maximum logic queue size
        /// </summary>
        [Required]
        [Display(Name = "VmBotLogicQueueSize", ResourceType = typeof(Resources.Resources))]
        public int LogicQueueSize { get; set; }

        /// <summary>
        /// Preparation type
        /// </summary>
        [Required]
        [Display(Name = "VmBotPreparationType", ResourceType = typeof(Resources.Resources))]
        public PreparationType PreparationType { get; set; }

        /// <summary>
        /// Host name of the preparation server
        /// </summary>
        [Required]
        [Display(Name = "VmBotNetPreparationHostName", ResourceType = typeof(Resources.Resources))]
        public string NetPreparationHostName { get; set; }

        /// <summary>
        /// Port to connect to the server
        /// </summary>
        [Required]
        [Display(Name = "VmBotNetPreparationPort", ResourceType = typeof(Resources.Resources))]
        public int NetPreparationPort { get; set; }

        /// <summary>
        /// Start address
        /// </summary>
        [Required]
        [Display(Name = "VmBotNetPreparationStartAddress", ResourceType = typeof(Resources.Resources))]
        public ushort NetPreparationStartAddress { get; set; }

        /// <summary>
        /// Flow count
        /// </summary>
        [Required]
        [Display(Name = "VmBotNetPreparationFlowCount", ResourceType = typeof(Resources.Resources))]
        public uint NetPreparationFlowCount { get; set; }

        /// <summary>
        /// Linear registration
        /// </summary>
        [Required]
        [Display(Name = "VmBotNetPreparationLinear", ResourceType = typeof(Resources.Resources))]
        public bool NetPreparationLinear { get; set; }

        /// <summary>
        /// Time check period of device condition changes (in ms)
        /// </summary>
        [Required]
        [Range(1, int.MaxValue)]
        [Display(Name = "VmBotPollingRate", ResourceType = typeof(Resources.Resources))]
        public int PollingRate { get; set; }

        /// <summary>
        /// Transfer of the 'Set flow' valve to the position corresponding to method
        /// </summary>
        [Required]
        [Display(Name = "VmBotCalibrationSwitchToFlow", ResourceType = typeof(Resources.Resources))]
        public int CalibrationSwitchToFlow { get; set; }

        /// <summary>
        /// Database dumps storage path
        /// </summary>
        [Required]
        [Display(Name = "VmBotPathDatabaseDumps", ResourceType = typeof(Resources.Resources))]
        public string PathDatabaseDumps { get; set; }

        /// <summary>
        /// Device type for controlling outputs
        /// </summary>
        [Required]
        [Display(Name = "VmBotPUKDOType", ResourceType = typeof(Resources.Resources))]
        public PUKDOType PUKDOType { get; set; }


        /// <summary>
        /// Device number for connection
        /// </summary>
        [Required]
        [Display(Name = "VmBotPUKDODevice", ResourceType = typeof(Resources.Resources))]
        public int PUKDODevice { get; set; }

        /// <summary>
        /// Device number for connection in string form
        /// </summary>
        public string PUKDODeviceName { get => (PUKDODevice + 1).ToString(Resources.Resources.Culture); }


        /// <summary>
        /// Board number
        /// </summary>
        [Required]
        [Display(Name = "VmBotPUKDOBoard", ResourceType = typeof(Resources.Resources))]
        public int PUKDOBoard { get; set; }

        /// <summary>
        /// Board number in string form
        /// </summary>
        public string PUKDOBoardName { get => (PUKDOBoard + 1).ToString(Resources.Resources.Culture); }

        /// <summary>
        /// Port number
        /// </summary>
        [Required]
        [Display(Name = "VmBotPUKDONumber", ResourceType = typeof(Resources.Resources))]
        public int PUKDONumber { get; set; }

        /// <summary>
        /// Port number in string form
        /// </summary>
        public string PUKDONumberName { get => (PUKDONumber + 1).ToString(Resources.Resources.Culture); }

        /// <summary>
        /// Selected flow methods
        /// </summary>
        public List<FlowMethodViewModel> FlowMethods { get; set; }

        /// <summary>
        /// Options for checking device integrity
        /// </summary>
        public List<VerificationOptionsViewModel> VerificationOptions { get; set; }

        /// <summary>
        /// List of sensors
        /// </summary>
        public List<SensorViewModel> Sensors { get; set; }

        /// <summary>
        /// Available methods
        /// </summary>
        public HashSet<string> Methods
        {
            get
            {
                // The current cooling and conditioning methods are always included, even when no
                // matching .mtd file exists. This keeps a saved selection visible in the dropdown.
                // A null method becomes an empty entry, and if both are null or equal the set
                // holds it only once.
                var methods = new HashSet<string>() { MethodConditioning ?? "", MethodCooling ?? "" };

                // Without a provider the list holds only the currently selected methods, and no
                // disk access happens.
                if (VeltatecInfoProvider != null)
                {
                    // The disk is scanned on every read of this property. A missing or
                    // inaccessible storage folder throws here rather than yielding an empty list.
                    // File names already present in the set are merged, not duplicated.
                    methods.UnionWith(Directory.GetFiles(VeltatecInfoProvider.GetMethodStoragePath(), "*.mtd")
                        .Select(file => Path.GetFileNameWithoutExtension(file))
                        );
                }

                return methods;
            }
        }

        /// <summary>
        /// Method of cooling column (list of values)
        /// </summary>
        public SelectList MethodCoolingSelectList
        {
            get
            {
                // This is the same list as for conditioning, so each getter call rescans the
                // method folder.
                return GetMethodsSelectList();
            }
        }

        /// <summary>
        /// Method of conditioning the device (list of values)
        /// </summary>
        public SelectList MethodConditioningSelectList
        {
            get
            {
                return GetMethodsSelectList();
            }
        }

        private SelectList GetMethodsSelectList()
        {
            // Sorted ordinally by the default string comparer, so an empty entry from a null
            // method sorts first.
            return new SelectList(Methods.OrderBy(x => x).Select(x => new SelectListItem() { Text = x, Value = x }).ToList(),
                    "Value", "Text");
        }

        /// <summary>
        /// A selection of flows to switch
        /// </summary>
        public SelectList CalibrationSwitchToFlowSelectList
        {
            get
            {
                // Flow names from the provider are used when available. Otherwise this falls back
                // to flows 0..31, each shown one-based, e.g. value 0 is shown as "1".
                var list = FlowNamesInstance != null ?
                    FlowNamesInstance.GetList("").Select(x => new SelectListItem()
                    {
                        Text = x.Value,
                        Value = x.Key.ToString(Resources.Resources.Culture)
                    }).ToList()
                :
                    Enumerable.Range(0, 32).Select(x => new SelectListItem()
                    {
                        Text = (x + 1).ToString(Resources.Resources.Culture),
                        Value = x.ToString(Resources.Resources.Culture)
                    }).ToList();

                // The value -1 is placed first as the "previous" choice. CalibrationSwitchToFlow
                // therefore accepts -1 in addition to the flow indexes.
                list.Insert(0, new SelectListItem() { Text = Resources.Resources.VmBotCalibrationSwitchToFlowPrevious, Value = (-1).ToString(Resources.Resources.Culture) });

                return new SelectList(list, "Value", "Text");
            }
        }

        private static string GetPreparationTypeName(string typeName)
        {
            // Looks up the resource key "VmBotPreparationType" plus the enum name. If the resource
            // is missing, the raw enum name is shown instead.
            return Resources.Resources.ResourceManager
                    .GetString(string.Format("VmBotPreparationType{0}", typeName), Resources.Resources.Culture) ?? typeName;
        }

        /// <summary>
        /// Preparation types(list of values)
        /// </summary>
        public static SelectList PreparationTypeSelectList
        {
            get
            {
                // Option values are enum names, so the model binder can parse them straight back
                // into PreparationType.
                return new SelectList(Enum.GetNames(typeof(PreparationType)).Select(x => new SelectListItem() { Text = GetPreparationTypeName(x), Value = x }).ToList(),
                    "Value", "Text");
            }
        }

        private static string GetPUKDOTypeName(string typeName)
        {
            // Looks up "VmBotPUKDOType" plus the enum name, falling back to the enum name if no
            // resource exists.
            return Resources.Resources.ResourceManager
                    .GetString(string.Format("VmBotPUKDOType{0}", typeName), Resources.Resources.Culture) ?? typeName;
        }

        /// <summary>
        /// Device types(list of values)
        /// </summary>
        public static SelectList PUKDOTypeSelectList
        {
            get
            {
                return new SelectList(Enum.GetNames(typeof(PUKDOType)).Select(x => new SelectListItem() { Text = GetPUKDOTypeName(x), Value = x }).ToList(),
                    "Value", "Text");
            }
        }

        /// <summary>
        /// Device numbers in string form (list of values)
        /// </summary>
        public static SelectList PUKDODeviceSelectList { get 
                => new SelectList(Enumerable.Range(0, 10).Select(x => new SelectListItem() { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList(),
                    "Value", "Text"); }

        /// <summary>
        /// Board numbers in string form (list of values)
        /// </summary>
        public static SelectList PUKDOBoardSelectList
        {
            // Boards 0..3 are shown as 1..4. This matches PUKDOBoardName, which also adds one for
            // display.
            get => new SelectList(Enumerable.Range(0, 4).Select(x => new SelectListItem() { Text = (x + 1).ToString(Resources.Resources.Culture), Value = x.ToString(Resources.Resources.Culture) }).ToList(),
                    "Value", "Text");
        }

        /// <summary>
        /// Port numbers (list of values)
        /// </summary>
        public static SelectList PUKDONumberSelectList { get 
                => new SelectList(Enumerable.Range(0, 2).Select(x => new SelectListItem()
                { Text = x % 2 == 0 ? $"{x + 1} (NO)" : $"{x + 1} (NC)", Value = x.ToString(Resources.Resources.Culture) }).ToList(),
                    "Value", "Text"); }


        /// <summary>
        /// Class constructor
        /// </summary>
        public BotViewModel()        
        {
            // Parameterless constructor for model binding. With no providers, the method list
            // shrinks to the current selections and the flow list uses the 32-flow fallback.
            VeltatecInfoProvider = null;
            FlowNamesInstance = null;
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public BotViewModel(IVeltatecInfoProvider veltatecInfo = null, FlowNames flowNames = null)
        {
            // Either provider may be null. The dropdown getters handle null by falling back as
            // described above.
            VeltatecInfoProvider = veltatecInfo;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Class constructor with parameters
        /// </summary>
        /// <param name="model">Object model of bot options</param>
        /// <param name="sensors">Sensor list</param>
        /// <param name="veltatecInfo">Veltatec-specific Providers</param>
        /// <param name="flowNames">Flow names Provider</param>
        public BotViewModel(BotOptions model, List<Sensor> sensors, IVeltatecInfoProvider veltatecInfo, FlowNames flowNames)
        {
            // Scalar options are copied one to one. model must not be null; Init checks that
            // before calling.
            MethodCooling = model.MethodCooling;
            MethodConditioning = model.MethodConditioning;
            LogicTimeout = model.LogicTimeout;
            ConditioningTimeout = model.ConditioningTimeout;
            LogicThreads = model.LogicThreads;
            LogicQueueSize = model.LogicQueueSize;
            PreparationType = model.PreparationType;
            NetPreparationHostName = model.NetPreparationHostName;
            NetPreparationPort = model.NetPreparationPort;
            NetPreparationStartAddress = model.NetPreparationStartAddress;
            NetPreparationFlowCount = model.NetPreparationFlowCount;
            NetPreparationLinear = model.NetPreparationLinear;
            PollingRate = model.PollingRate;
            CalibrationSwitchToFlow = model.CalibrationSwitchToFlow;
            PathDatabaseDumps = model.PathDatabaseDumps;
            PUKDOType = model.PUKDOType;
            // PUKDOSettings packs three fields into one int: device in the bits above 8, board in
            // bits 4-7, port in bits 0-3. For example 0x213 gives device 2, board 1, port 3. Board
            // and port are masked to 0..15; the device value is not masked, so any higher bits
            // land in PUKDODevice.
            PUKDODevice = model.PUKDOSettings >> 8;
            PUKDOBoard = (model.PUKDOSettings >> 4) & 0x0f;
            PUKDONumber = model.PUKDOSettings & 0x0f;
            // Flow methods are ordered by flow, then device, then channel, so the page lists them
            // in a stable order whatever order the stored options hold. This throws if
            // model.FlowMethods is null.
            FlowMethods = model.FlowMethods.Select(x => new FlowMethodViewModel(x, veltatecInfo, flowNames)).OrderBy(x => x.Flow).ThenBy(x => x.Device).ThenBy(x => x.Channel).ToList();
            // Verification options are ordered by channel number. Each one receives the full
            // sensor list, so sensors must not be null here.
            VerificationOptions = model.VerificationOptions.Select(x => new VerificationOptionsViewModel(x, sensors, veltatecInfo)).OrderBy(x => x.ChannelNum).ToList();
            // Sensors are wrapped as given, in their stored order.
            Sensors = sensors.Select(x => new SensorViewModel(x)).ToList();

            // The providers are assigned last. The Methods and CalibrationSwitchToFlowSelectList
            // getters read them lazily on every call, so only their values at render time matter.
            VeltatecInfoProvider = veltatecInfo;
            FlowNamesInstance = flowNames;
        }

        /// <summary>
        /// Class initializer with parameters
        /// </summary>
        /// <param name="model">Object model of bot options</param>
        /// <param name="sensors">Sensor list</param>
        /// <param name="veltatecInfo">Veltatec-specific Providers</param>
        /// <param name="flowNames">Flow names Provider</param>
        public static BotViewModel Init(BotOptions model, List<Sensor> sensors, IVeltatecInfoProvider veltatecInfo, FlowNames flowNames)
        {
            // A null options object yields a null view model instead of an exception, so callers
            // must handle null.
            if (model == null) return null;
            return new BotViewModel(model, sensors, veltatecInfo, flowNames);
        }
    }
}

/*
 * Reads an XML register map into groups of parameters, alarms and commands that tie Modbus
 * addresses to named values. ModbusMap.Load compares the file's last write time with the one from
 * the last parse; when it differs, it clears the groups and walks each group element. Each kept
 * param, alarm or command child becomes a ModbusMapParam, ModbusMapAlarm or ModbusMapCommand, with
 * attributes read through the Get helper. Byte and word order settings cascade from the root to
 * the group to the single param, each level defaulting to the one above. Load also fills map-wide
 * flags and the set of mixture numbers. ZipFileStream writes files into a new zip archive, one
 * entry per call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Modbus.Data;
using Veltatec.DataBase.Models;
using Veltatec.Tools;

namespace Veltatec.ModBus
{
    internal static class Extension
    {
        /// <summary>
        /// Returns dval when the node has no attributes, the attribute is absent, or its text does
        /// not convert to T. Enums match by name or number, case-insensitively; other types go
        /// through Convert.ChangeType with the invariant culture, so "1.5" reads the same on every
        /// machine.
        /// </summary>
        public static T Get<T>(this XmlNode node, string param, T dval = default(T))
        {
            if (node.Attributes == null)
                return dval;
            var attr = node.Attributes[param];
            if (attr == null)
                return dval;
            try
            {
                if(typeof(T).IsEnum)
                    return (T)Enum.Parse(typeof(T), attr.Value, true);
                return (T)Convert.ChangeType(attr.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return dval;
            }
        }
    }
    
    /// <summary>
    /// One readable value of a group, fixed at construction. SensorPollingId stays -1 unless Load
    /// found the stripped sensor name in the sensor table.
    /// </summary>
    public class ModbusMapParam
    {
        public ushort Address { get; }
        public string Name { get; }
        public ModbusDataType DataType { get; }
        public bool ReverseBytes { get; }
        public bool ReverseWords { get; }
        public ModbusParamInternalType InternalType { get; }
        public ModbusParamFuncType Func { get; }
        public NumericDataType ParamDataType { get; }
        public double SetPoint { get; }
        public double SetPoint2 { get; }
        
        public int SensorPollingId { get; }
        
        public ModbusMapParam(ushort address, 
                              string name, 
                              ModbusParamFuncType func, 
                              ModbusDataType dataType,
                              ModbusParamInternalType internalType, 
                              NumericDataType paramDataType, 
                              bool reverseBytes = false, 
                              bool reverseWords = false,
                              double setPoint = 0, 
                              double setPoint2 = 0,
                              int sensorPollingId = -1)
        {
            Address = address;
            Name = name;
            Func = func;
            DataType = dataType;
            InternalType = internalType;
            ParamDataType = paramDataType;
            ReverseBytes = reverseBytes;
            ReverseWords = reverseWords;
            SetPoint = setPoint;
            SetPoint2 = setPoint2;
            SensorPollingId = sensorPollingId;
        }
    }
    
    /// <summary>
    /// When attributes are absent, Load supplies 0 and 100 for Min and Max and 0 and 1 for ValueOn
    /// and ValueOff.
    /// </summary>
    public class ModbusMapAlarm
    {
        public ushort Address { get; }
        public string Name { get; }
        public ModbusDataType DataType { get; }
        public double Min { get; }
        public double Max { get; }
        public ushort ValueOn { get; }
        public ushort ValueOff { get; }


        public ModbusMapAlarm(ushort address, 
                              string name, 
                              ModbusDataType dataType,
                              double min, 
                              double max, 
                              ushort valueOn, 
                              ushort valueOff)
        {
            Address = address;
            Name = name;
            DataType = dataType;
            Min = min;
            Max = max;
            ValueOn = valueOn;
            ValueOff = valueOff;
        }
    }
    
    /// <summary>
    /// Load stores an InCommand code only with Coil or HoldingRegister, and an OutCommand code only
    /// with Input, so DataType tells which enum Code belongs to.
    /// </summary>
    public class ModbusMapCommand
    {
        public ushort Address { get; }
        public int Code { get; }    // InCommand or OutCommand
        public ModbusDataType DataType { get; }
        public NumericDataType CommandDataType { get; }

        public ModbusMapCommand(ushort address,
                                int code,
                                ModbusDataType dataType,
                                NumericDataType commandDataType)
        {
            Address = address;
            Code = code;
            DataType = dataType;
            CommandDataType = commandDataType;
        }
    }

    /// <summary>
    /// Flow is -1 when the group element has no usable flow attribute. Each Has flag turns true
    /// once any param in the group uses the matching operator.
    /// </summary>
    public class ModbusMapGroup
    {
        public int Flow { get; }
        public List<ModbusMapParam> Params { get; set; }
        public List<ModbusMapAlarm> Alarms { get; set; }
        public List<ModbusMapCommand> Commands { get; set; }
        
        public bool HasAvgHourCurrent { get; set; }
        public bool HasAvgDayCurrent { get; set; }
        public bool HasAvgHourClosed { get; set; }
        public bool HasAvgDayClosed { get; set; }
        public bool HasAvgSimple { get; set; }

        public ModbusMapGroup(int flow)
        {
            Flow = flow;
            Params = new List<ModbusMapParam>();
            Alarms = new List<ModbusMapAlarm>();
            Commands = new List<ModbusMapCommand>();
            HasAvgHourCurrent = false;
            HasAvgDayCurrent = false;
            HasAvgHourClosed = false;
            HasAvgDayClosed = false;
            HasAvgSimple = false;
        }
    }

    public class ModbusMap
    {
        private readonly string _filename;
        private readonly Dictionary<string, int> _sensorsData;
        /// <summary>
        /// Starts at DateTime.MaxValue so the first Load never matches it and always parses.
        /// </summary>
        private DateTime _filechange;

        public List<ModbusMapGroup> Groups { get; }
        public HashSet<int> Mixtures { get; }
        
        public bool HasByteOrder { get; set; }
        public bool HasSensors { get; set; }
        public bool HasVeltatecParams { get; set; }

        public ModbusMap(string filename, Dictionary<string, int> sensorsData)
        {
            // A null sensor table becomes an empty one, so sensor lookups in Load need no null
            // check.
            _sensorsData = sensorsData ?? new Dictionary<string, int>();
            _filename = filename;
            _filechange = DateTime.MaxValue;
            Groups = new List<ModbusMapGroup>();
            Mixtures = new HashSet<int>();
            HasByteOrder = false;
            HasSensors = false;
            HasVeltatecParams = false;
        }

        /// <summary>
        /// Returns false when the file is unchanged since the last successful parse, and true after
        /// a reparse. Mixtures, HasSensors and HasVeltatecParams are not reset here, so they
        /// accumulate across reloads.
        /// </summary>
        public bool Load()
        {
            // A missing file throws on every call, and the groups from an earlier parse are kept.
            if (!File.Exists(_filename)) 
                throw new FileNotFoundException("Modbus: Файл карты не найден", _filename);
            
            if (File.GetLastWriteTimeUtc(_filename) == _filechange) 
                return false;
            // Groups are cleared before the XML is read. If XmlDocument.Load throws, Groups stays
            // empty and _filechange keeps its old value, so the next call parses again.
            Groups.Clear();
            HasByteOrder = false;

            var doc = new XmlDocument();
            // With no resolver the parser does not fetch external DTDs or entities named in the
            // file.
            doc.XmlResolver = null;
            doc.Load(_filename);
            if (doc.DocumentElement == null) 
                throw new FileNotFoundException("Modbus: Невозможно открыть файл или некорректный формат XML", _filename);
            // The timestamp is stored only after the document loaded, so a failed parse is
            // retried.
            _filechange = File.GetLastWriteTimeUtc(_filename);

            // Root-level order flags are the defaults for every group that does not set its own.
            var rbytes = doc.DocumentElement.Get("reverse_bytes",false);
            var rwords = doc.DocumentElement.Get("reverse_words",false);
            if (doc.DocumentElement.Attributes["reverse_bytes"]!=null || doc.DocumentElement.Attributes["reverse_words"]!=null) 
                HasByteOrder = true;
             
            // Only group elements that are direct children of the root are read.
            var xnode_groups = doc.DocumentElement.SelectNodes("group");
            if (xnode_groups == null) 
                return true;
            
            var separator = new[] {'.'};
            // Built once per Load. Operator and type attributes are compared exactly against
            // lower-cased enum names, so they must be written in lower case. Internal types keep
            // their case and also match as a "Name." prefix.
            var internal_types = Enum.GetValues(typeof(ModbusParamInternalType)).Cast<ModbusParamInternalType>()
                .Select(x => new {Type = x, TypeString =  x.ToString(), TypeStringDot =  x + "."}).ToArray();
            var param_func_types = Enum.GetValues(typeof(ModbusParamFuncType)).Cast<ModbusParamFuncType>().
                Select(x => new { Type = x, TypeString = x.ToString().ToLower() }).ToArray();
            var param_data_types = Enum.GetValues(typeof(NumericDataType)).Cast<NumericDataType>()
                .Select(x => new { Type = x, TypeString = x.ToString().ToLower() }).ToArray();
            
            foreach (XmlNode xnode_group in xnode_groups)
            {
                var group = new ModbusMapGroup(xnode_group.Get<int>("flow", -1));
                var rb = xnode_group.Get("reverse_bytes", rbytes);
                var rw = xnode_group.Get("reverse_words", rwords);
                if (xnode_group.Attributes["reverse_bytes"]!=null || xnode_group.Attributes["reverse_words"]!=null) 
                    HasByteOrder = true;
                
                var xnode_params = xnode_group.SelectNodes("param");
                if (xnode_params != null)
                {
                    foreach (XmlNode xnode in xnode_params)
                    {
                        // Address is 0 when the attribute is absent or does not fit a ushort,
                        // since Get returns the default on a failed conversion.
                        var addr = xnode.Get<ushort>("addr");
                        var name = xnode.Get("name","");
                        var oper = xnode.Get("operator", "");
                        var type = xnode.Get("type", "");
                        var data_type = xnode.Get("data_type", ModbusDataType.InputRegister);
                        var param_reverse_bytes = xnode.Get("reverse_bytes", rb);
                        var param_reverse_words = xnode.Get("reverse_words", rw);
                        var set_point = xnode.Get("set_point", 0d);
                        var set_point2 = xnode.Get("set_point2", 0d);
                        var internal_type = ModbusParamInternalType.None;
                        var param_func_type = ModbusParamFuncType.None;
                        var param_data_type = NumericDataType.Double;
                        var sensor_polling_id = -1;
                        // HasByteOrder is set before the name and data type filters, so an entry
                        // that is then skipped still marks the map as having a byte order.
                        if (xnode.Attributes["reverse_bytes"]!=null || xnode.Attributes["reverse_words"]!=null) 
                            HasByteOrder = true;
                        
                        if (string.IsNullOrWhiteSpace(name)) continue;
                        // Params accept only HoldingRegister, InputRegister and Input. Alarms
                        // accept the two register types, and commands are filtered separately.
                        if (data_type != ModbusDataType.HoldingRegister &&
                            data_type != ModbusDataType.InputRegister &&
                            data_type != ModbusDataType.Input)
                            continue;
                        
                        if (!string.IsNullOrEmpty(oper))
                        {
                            // An operator with no matching name leaves the function as None and
                            // sets no group flag.
                            foreach (var x in param_func_types)
                                if (oper == x.TypeString)
                                {
                                    param_func_type = x.Type;
                                    break;
                                }
                            switch (param_func_type)
                            {
                                case ModbusParamFuncType.AVG_Hour_Current:
                                    group.HasAvgHourCurrent = true;
                                    break;
                                case ModbusParamFuncType.AVG_Day_Current:
                                    group.HasAvgDayCurrent = true;
                                    break;
                                case ModbusParamFuncType.AVG_Hour_Closed:
                                    group.HasAvgHourClosed = true;
                                    break;
                                case ModbusParamFuncType.AVG_Day_Closed:
                                    group.HasAvgDayClosed = true;
                                    break;
                                case ModbusParamFuncType.AVG:
                                    group.HasAvgSimple = true;
                                    break;
                            }
                        }

                        if (!string.IsNullOrEmpty(type))
                        {
                            foreach (var x in param_data_types)
                                if (type == x.TypeString)
                                {
                                    param_data_type = x.Type;
                                    break;
                                }
                        }
                        
                        var param_to_add = true;
                        // The first internal type in enum declaration order whose name equals the
                        // param name or starts its dotted form is taken. Later members are not
                        // checked.
                        foreach (var x in internal_types)
                        {
                            if (name == x.TypeString || name.StartsWith(x.TypeStringDot, StringComparison.Ordinal))
                            {
                                internal_type = x.Type;

                                // Example: "Mixture.2.Density" splits into three parts, tmp[1] is
                                // "2", so 2 joins Mixtures. "Mixture.x.Density" or "Mixture.2"
                                // drops the param. "Mixture.Number" skips this check.
                                if (internal_type == ModbusParamInternalType.Mixture && name != "Mixture.Number")
                                {
                                    var tmp = name.Split(separator);
                                    if (tmp.Length != 3 && tmp.Length != 4)
                                    {
                                        param_to_add = false;
                                        break;
                                    }
                                    if (!int.TryParse(tmp[1], out var mix))
                                    {
                                        param_to_add = false;
                                        break;
                                    }
                                    Mixtures.Add(mix);
                                }
                                else if (internal_type == ModbusParamInternalType.Property ||
                                         internal_type == ModbusParamInternalType.Component)
                                {
                                    // Example: "Property.A Property.B" splits on spaces into
                                    // "Property.A" and "Property.B". Each word keeps what follows
                                    // its first dot, giving "A B", then the prefix is put back as
                                    // "Property.A B" so the next step can strip it.
                                    if (name.Contains(" "))
                                    {
                                        name = string.Join(" ",
                                            name.Split(' ').Select(s => s.Contains(".") ? s.Split(separator, 2)[1] : s));
                                        name = x.TypeStringDot + name;
                                    }
                                }
                                
                                // Strips the "Type." prefix, so "Mixture.2.Density" becomes
                                // "2.Density". A name equal to the bare type, such as "Sensor",
                                // becomes empty.
                                name = name.Length > x.TypeStringDot.Length ? name.Substring(x.TypeStringDot.Length) : "";

                                // The stripped name is the key into the sensor table given to the
                                // constructor. Any id of 0 or more marks the map as having
                                // sensors.
                                if (internal_type == ModbusParamInternalType.Sensor)
                                {
                                    sensor_polling_id = _sensorsData.GetOrDefault(name, -1);
                                    if (sensor_polling_id >= 0) HasSensors = true;
                                }
                                
                                // Example: "Device.Line1" has been stripped to "Line1" and sets
                                // HasVeltatecParams. Other Device names do not.
                                if (internal_type == ModbusParamInternalType.Device && name.StartsWith("Line"))
                                {
                                    HasVeltatecParams = true;
                                }
                                
                                break;
                            }
                        }

                        // Only a malformed Mixture name clears this. Names matching no internal
                        // type are kept whole with type None.
                        if (param_to_add)
                            group.Params.Add(new ModbusMapParam(addr, name, param_func_type, data_type, internal_type, param_data_type, param_reverse_bytes, param_reverse_words, set_point, set_point2, sensor_polling_id));
                    }
                }

                var xnode_alarms = xnode_group.SelectNodes("alarm");
                if (xnode_alarms != null)
                {
                    foreach (XmlNode xnode in xnode_alarms)
                    {
                        var addr = xnode.Get<ushort>("addr");
                        var name = xnode.Get("name","");
                        var data_type = xnode.Get("data_type", ModbusDataType.InputRegister);
                        var min = xnode.Get("min",0d);
                        var max = xnode.Get("max",100d);
                        var valueOn = xnode.Get<ushort>("valueon",0);
                        var valueOff = xnode.Get<ushort>("valueoff",1);
                        if (string.IsNullOrWhiteSpace(name)) continue;
                        // Unlike params, alarms on Input addresses are skipped.
                        if (data_type != ModbusDataType.HoldingRegister && data_type != ModbusDataType.InputRegister)
                            continue;
                        group.Alarms.Add(new ModbusMapAlarm(addr, name, data_type, min, max, valueOn, valueOff));
                    }
                }

                var xnode_commands = xnode_group.SelectNodes("command");
                if (xnode_commands != null)
                {
                    foreach (XmlNode xnode in xnode_commands)
                    {
                        var addr = xnode.Get<ushort>("addr");
                        var name = xnode.Get("name", "");
                        var data_type = xnode.Get("data_type", ModbusDataType.Coil);
                        var type = xnode.Get("type", "");
                        var command_data_type = NumericDataType.Double;
                        var code = 0;
                        // The name is tried as an InCommand first. Only when that yields None is
                        // it tried as an OutCommand, so an InCommand name with the wrong data type
                        // is dropped and never read as an OutCommand.
                        var incmd = name.ToEnum<InCommand>();
                        if (incmd != InCommand.None)
                        {
                            // Коды обстоятельств: только Coil или HoldingRegister
                            if (data_type == ModbusDataType.Coil ||
                                data_type == ModbusDataType.HoldingRegister)
                                code = (int) incmd;
                        }
                        else
                        {
                            // Команды выполнения: только Input
                            var outcmd = name.ToEnum<OutCommand>();
                            if (outcmd != OutCommand.None && data_type == ModbusDataType.Input)
                                code = (int) outcmd;
                        }

                        // A code of 0 means neither branch accepted the name and data type pair,
                        // so the command is dropped.
                        if (code == 0) continue;

                        // Uses the same lower-case type lookup as params; an unknown type keeps
                        // Double.
                        if (!string.IsNullOrEmpty(type))
                        {
                            foreach (var x in param_data_types)
                                if (type == x.TypeString)
                                {
                                    command_data_type = x.Type;
                                    break;
                                }
                        }
                        
                        group.Commands.Add(new ModbusMapCommand(addr, code, data_type, command_data_type));
                    }
                }

                // A group is added even when all of its children were filtered out.
                Groups.Add(group);
            }

            return true;
        }
    }

    /// <summary>
    /// Builds a new zip archive on disk. Entries are complete only after Dispose, which writes the
    /// archive's central directory.
    /// </summary>
    public class ZipFileStream : IDisposable
    {
        private readonly System.IO.Compression.ZipArchive _zipArchive;

        public ZipFileStream(string fileName)
        {
            // FileMode.Create truncates an existing file of the same name.
            var fileStream = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write);
            _zipArchive = new System.IO.Compression.ZipArchive(fileStream, System.IO.Compression.ZipArchiveMode.Create);
        }

        public void Add(string fileName, string entryName)
        {
            // With an empty entry name no entry is created and the source file is not opened.
            if (string.IsNullOrEmpty(entryName)) return;
            using (var stream = _zipArchive.CreateEntry(entryName, System.IO.Compression.CompressionLevel.Optimal).Open())
            {
                const int bufferSize = 4096;
                using (var fileStream = new System.IO.FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    var buffer = new byte[bufferSize];
                    // Copies in 4096-byte chunks until the read position reaches the length
                    // measured at each pass.
                    while (fileStream.Position != fileStream.Length)
                    {
                        var n = fileStream.Read(buffer, 0, buffer.Length);
                        stream.Write(buffer, 0, n);
                    }
                }
            }
        }

        public void Add(string fileName)
        {
            // The entry takes the file name without its directory, so two files with the same name
            // in different folders get the same entry name.
            Add(fileName, Path.GetFileName(fileName));
        }

        public void Dispose()
        {
            _zipArchive.Dispose();
        }
    }
}

/*
 * Maps configured sensors and the in-memory rows that hold their latest readings. A Sensor keeps
 * its free-form settings in a serialized Parameters dictionary, and DeadTime is read and written
 * as a text entry there rather than as a column. Creating a sensor by type gives it a new id and
 * the default unit for that type. SensorData is a flat row keyed by an int id; it carries the
 * reading in Param1 and refers to its sensor through Guid.
 */
using System;
using System.Collections.Generic;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("sensor")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Sensor
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = "";
        public string NameId { get; set; } = "";
        public SensorType Type { get; set; }
        public string Unit { get; set; } = "";
        public bool IsPolling { get; set; }

        [SerializedColumn]
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();

        public SensorSafeZoneType SafeZoneType { get; set; }
        public double SetPoint { get; set; }
        public double SetPoint2 { get; set; }

        /// <summary>
        /// Kept among the parameters, since the table has no column of its own for it.
        /// </summary>
        [Ignore]
        public int DeadTime
        {
            // Returns 0 when Parameters is null, when the entry is missing, or when its text is
            // not an int. The value is kept as text, so 15 is stored as "15".
            get => Parameters != null && Parameters.TryGetValue(nameof(DeadTime), out var v) && int.TryParse(v, out var i) ? i : 0;
            set => Parameters[nameof(DeadTime)] = value.ToString();
        }

        /// <summary>
        /// Leaves Id as Guid.Empty and Unit empty.
        /// </summary>
        public Sensor() { }

        public Sensor(SensorType type)
        {
            Id = Guid.NewGuid();
            Type = type;
            Unit = GetDefaultUnit(type);
        }

        /// <summary>
        /// Types not listed get an empty unit, and several types share one; for example, MIDA15 and
        /// Korund001MRS both give kPa.
        /// </summary>
        public static string GetDefaultUnit(SensorType type)
        {
            switch (type)
            {
                case SensorType.Temperature:
                case SensorType.KongPrima:
                case SensorType.FASWDewPoint:
                case SensorType.FASWCalculatedDewPoint:
                    return "DegreeCelsius";
                case SensorType.Hydrogen:
                    return "VolPPM";
                case SensorType.Flowmeter:
                    return "Lh";
                case SensorType.MIDA15:
                case SensorType.Korund001MRS:
                    return "kPa";
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Latest reading of a polled sensor, kept in the memory table.
    /// </summary>
    [TableName("msensordata")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class SensorData
    {
        public int Id { get; set; }
        public SensorType Type { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        public bool Excess { get; set; }
        public bool Fault { get; set; }
        /// <summary>
        /// ApplyTransformation copies this value into a transformation parameter when the row's
        /// Guid matches the bound sensor.
        /// </summary>
        public double Param1 { get; set; }
        public ushort CurrentErrorCode { get; set; }
        public Guid Guid { get; set; }

        public SensorData() { }

        /// <summary>
        /// Copies every argument onto the matching property without checks.
        /// </summary>
        public SensorData(int id, SensorType type, string name, string unit, bool excess, bool fault, double param1, ushort currentErrorCode, Guid guid)
        {
            Id = id;
            Type = type;
            Name = name;
            Unit = unit;
            Excess = excess;
            Fault = fault;
            Param1 = param1;
            CurrentErrorCode = currentErrorCode;
            Guid = guid;
        }
    }
}

/*
 * Settings classes with no table attributes, each holding the options of one area. Collection
 * properties start as empty lists or arrays, so no collection on a new instance is null. Only
 * PUKOptions carries logic: GetPUKStates turns its per-flow valve lists into three state arrays
 * indexed by valve number. ModbusOptions keeps TCP settings as single values and RTU settings as
 * lists.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace Veltatec.DataBase.Models
{
    public class StartupOptions
    {
        public bool IsAutomationEnabled { get; set; }
        public bool IsSequentialMode { get; set; }
        /// <summary>
        /// PurgeTime and the other durations are TimeSpan values, so no separate unit is stored.
        /// </summary>
        public TimeSpan PurgeTime { get; set; }
        public TimeSpan PurgeTimeEx { get; set; }
        public TimeSpan ConditioningTime { get; set; }
        public TimeSpan NextSequentialTaskDelay { get; set; }
        public bool IsAlwaysChangeFlowAtStart { get; set; }
        public bool IsRebootOnPowerError { get; set; }
        public bool IsSetMethodsOnChangeFlow { get; set; }
        public bool IsStopFlowBeforeAnalysis { get; set; }
        public bool IsStopFlowOnIdle { get; set; }
        public OnCalibrationErrorAction OnCalibrationErrorAction { get; set; }
        public Guid PressureSourceId { get; set; }
        public Guid HydrogenSourceId { get; set; }
        public bool EnableShutdownByHydrogenLevel { get; set; }
        public double HydrogenLFLPercent { get; set; }
        public int HydrogenMonitoringRate { get; set; }
    }

    public class BotOptions
    {
        public bool SettingsMigrated { get; set; }
        public string MethodCooling { get; set; }
        public string MethodConditioning { get; set; }
        public int LogicTimeout { get; set; }
        public int ConditioningTimeout { get; set; }
        public int LogicThreads { get; set; }
        public int LogicQueueSize { get; set; }
        public string NetPreparationHostName { get; set; }
        public int NetPreparationPort { get; set; }
        public ushort NetPreparationStartAddress { get; set; }
        public uint NetPreparationFlowCount { get; set; }
        public bool NetPreparationLinear { get; set; }
        public int PollingRate { get; set; }
        public int CalibrationSwitchToFlow { get; set; }
        public string PathDatabaseDumps { get; set; }
        public string DeviceOwner { get; set; }
        public string VerificationServer { get; set; }
        public Guid DeviceID { get; set; }
        public PreparationType PreparationType { get; set; }
        public PUKDOType PUKDOType { get; set; }
        public int PUKDOSettings { get; set; }
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<FlowMethod> FlowMethods { get; set; } = new List<FlowMethod>();
        public List<VerificationOptions> VerificationOptions { get; set; } = new List<VerificationOptions>();
    }

    public class CalcOptions
    {
        /// <summary>
        /// The only CalcOptions flag that defaults to true.
        /// </summary>
        public bool IsGlobalCalibration { get; set; } = true;
        public bool IsAtmospherePressure { get; set; }
        public bool IsIgnoreMissingComponents { get; set; }
        public bool IsIgnoreMeasuringRange { get; set; }
        public bool IsMethaneByDifference { get; set; }
        public bool IsNormalization { get; set; }
        public bool IsUseProcessingTime { get; set; }
        public double AssayThreshold { get; set; }
        public TimeSpan CalculatedTime { get; set; }
        public string MainSubstance { get; set; }
        public BurnoutTemperature BurnoutTemperature { get; set; }
        public MeasureTemperature MeasureTemperature { get; set; }
        /// <summary>
        /// ExternalComponent and ComponentUnit have their own pipe-separated string forms; these
        /// lists hold the parsed objects.
        /// </summary>
        public List<ExternalComponent> ExternalComponents { get; set; } = new List<ExternalComponent>();
        public List<ComponentUnit> ComponentUnits { get; set; } = new List<ComponentUnit>();
        public List<ComponentRange> ComponentRanges { get; set; } = new List<ComponentRange>();
        public List<ComponentTimeBias> ComponentTimeBiases { get; set; } = new List<ComponentTimeBias>();
    }

    /// <summary>
    /// Shewhart control chart criteria (Western Electric rules and their counts); the defaults are
    /// those that migration 51 inserts.
    /// </summary>
    public class SchewhartOptions
    {
        /// <summary>
        /// 15 is binary 1111, with the four lowest bits set.
        /// </summary>
        public int UsageMask { get; set; } = 15;
        public int Criterion2Count { get; set; } = 7;
        public int Criterion3Count { get; set; } = 7;
        /// <summary>
        /// Two thirds, about 0.667.
        /// </summary>
        public double Criterion4Threshold { get; set; } = 2d / 3d;
        public int WERCriterion2Count { get; set; } = 9;
        public int WERCriterion3Count { get; set; } = 6;
        public int WERCriterion4Count { get; set; } = 14;
        public int WERCriterion5Count { get; set; } = 2;
        /// <summary>
        /// Each Count and OutOf pair reads as Count points of the last OutOf: here 2 of 3, and 4 of
        /// 5 for criterion 6.
        /// </summary>
        public int WERCriterion5OutOf { get; set; } = 3;
        public int WERCriterion6Count { get; set; } = 4;
        public int WERCriterion6OutOf { get; set; } = 5;
        public int WERCriterion7Count { get; set; } = 15;
        /// <summary>
        /// WERCriterion8 has only an OutOf value, 8, and no Count.
        /// </summary>
        public int WERCriterion8OutOf { get; set; } = 8;
    }

    public class WebOptions
    {
        public string CultureName { get; set; }
        public int NumberOfDigits { get; set; }
        public int HomeRefreshRate { get; set; }
        public bool RoundGOST { get; set; }
        public bool RoundPCPGOST { get; set; }
        public bool HideGroupedComponents { get; set; }
        public bool ShowTransformedComponentsRawValues { get; set; }
        public bool EnableManualCalibrationActivation { get; set; }
        public List<string> Components { get; set; } = new List<string>();
        public List<string> Properties { get; set; } = new List<string>();
        public List<Triple<int, string, string>> FlowNames { get; set; } = new List<Triple<int, string, string>>();
        public List<string> Actions { get; set; } = new List<string>();
    }

    public class ReportOptions
    {
        public string Header { get; set; }
        public string Footer { get; set; }
        public string Device { get; set; }
    }

    /// <summary>
    /// Valve switching unit: ValveNumbers[flow] lists the valves (numbered from 1) opened for that
    /// flow.
    /// </summary>
    public class PUKOptions
    {
        public int FlowCount { get; set; }
        public bool IsDefaultClosed { get; set; }
        /// <summary>
        /// Defaults to an empty array, not null, though the entry for a single flow may still be
        /// null, which GetPUKStates checks.
        /// </summary>
        public int[][] ValveNumbers { get; set; } = new int[0][];

        /// <summary>
        /// Valve states for a flow, indexed by valve number: [0] all closed, [1] the flow's valves
        /// open, [2] unknown (-1). All three are null when the flow has no valves configured.
        /// </summary>
        public int[][] GetPUKStates(int flow)
        {
            // A negative or too large flow, or a flow whose valve list is null or empty, returns
            // an array of three null entries instead of throwing.
            if (ValveNumbers == null || flow < 0 || flow >= ValveNumbers.Length || ValveNumbers[flow] == null || ValveNumbers[flow].Length == 0)
                return new int[3][];
            // With IsDefaultClosed the open state is 1 and the closed state 0; without it the two
            // levels swap.
            var open = IsDefaultClosed ? 1 : 0;
            // The arrays are sized by the highest valve number over all flows plus one. Every flow
            // therefore gets arrays of the same length, and index 0, below the first valve number,
            // is never set open. For example, ValveNumbers [[1, 2], [3]] gives count 4.
            var count = ValveNumbers.Where(x => x != null).SelectMany(x => x).DefaultIfEmpty(0).Max() + 1;
            var closed = Enumerable.Repeat(1 - open, count).ToArray();
            // Cloned so that opening valves in expected leaves closed unchanged.
            var expected = (int[])closed.Clone();
            // Valve numbers of 0 or less are skipped. Continuing the example with flow 1 and
            // IsDefaultClosed true, closed is [0,0,0,0] and expected is [0,0,0,1].
            foreach (var valve in ValveNumbers[flow].Where(x => x > 0))
                expected[valve] = open;
            // The third array marks every valve as -1.
            return new[] { closed, expected, Enumerable.Repeat(-1, count).ToArray() };
        }
    }

    public class ModbusOptions
    {
        public bool SeparateDatastores { get; set; }
        public bool EnableLogging { get; set; }
        public bool ConfigureConverterV2 { get; set; }
        public bool ServerTcp { get; set; }
        public byte ServerTcpId { get; set; }
        public int TcpPort { get; set; }
        public ByteOrder TcpByteOrder { get; set; }
        /// <summary>
        /// The RTU settings are lists while the TCP settings are single values; migration 1 seeds
        /// one value for each RTU option.
        /// </summary>
        public List<bool> ServerRtuEnable { get; set; } = new List<bool>();
        public List<byte> ServerRtuId { get; set; } = new List<byte>();
        public List<string> RtuComPort { get; set; } = new List<string>();
        public List<int> RtuComBaudRate { get; set; } = new List<int>();
        public List<int> RtuComDataBits { get; set; } = new List<int>();
        public List<Parity> RtuComParity { get; set; } = new List<Parity>();
        public List<StopBits> RtuComStopBits { get; set; } = new List<StopBits>();
        public List<ByteOrder> RtuByteOrder { get; set; } = new List<ByteOrder>();
    }

    public class LogOptions
    {
        public string FilePathWeb { get; set; }
        public string FilePathBot { get; set; }
        public string FilePathVeltatec { get; set; }
    }

    public class ReCalcOptions
    {
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Liveness of the Flow service: the heartbeat it writes and whether it last stopped cleanly.
    /// </summary>
    public class Processes
    {
        public bool IsExit { get; set; }
        public DateTime LastPingDate { get; set; }
    }
}

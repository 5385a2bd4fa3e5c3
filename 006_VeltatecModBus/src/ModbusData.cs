/*
 * Resolves the value of one Modbus map parameter for a flow, choosing its source by the
 * parameter's internal type. The sources are chromatogram results, mixture data, error codes,
 * system time, averaging state, sensors, preparation, the vapor phase sampler, the intervention
 * and error logs, and device state including carrier gas lines. The parameter name selects the
 * item within that source. ds_idx picks the per-index log and averaging entries. Returning null
 * tells the caller to leave the register unchanged.
 */
using System;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.ModBus;
using Veltatec.Tools;

namespace Veltatec.Modbus
{
    public partial class Modbus
    {
        /// <summary>
        /// Value of a map parameter of the flow: results of the chromatogram (none without one),
        /// device, log, sensor and preparation state. Null leaves the register as it is.
        /// </summary>
        private object GetData(Chromatogram chromatogram, ModbusMapParam p, int flow, int ds_idx)
        {
            var name = p.Name;
            // A space-separated name sums the items, missing ones counted as 0.
            object Sum(Func<string, double?> item) => chromatogram == null ? null
                : ApplyParamFunction(p, name.Split(' ').Sum(n => item(n) ?? 0));
            // Only the first peak with a matching NameId is used; if none matches, it is null and
            // counts as 0 in Sum.
            Peak Peak(string n) => chromatogram.Peaks.Find(x => x.NameId == n);
            // The log is fetched before the switch, so ds_idx must be a valid index for every
            // parameter type, not only the log types.
            var log = _interrParams[ds_idx];
            switch (p.InternalType)
            {
                case ModbusParamInternalType.Component: return Sum(n => Peak(n)?.Concentration);
                case ModbusParamInternalType.UComponent: return Sum(n => Peak(n)?.UConcentration);
                case ModbusParamInternalType.ComponentArea: return Sum(n => Peak(n)?.Area);
                case ModbusParamInternalType.ComponentTime: return Sum(n => Peak(n)?.Time);
                case ModbusParamInternalType.ComponentWidthAtHalfHeight: return Sum(n => Peak(n)?.Width05h);
                case ModbusParamInternalType.ComponentHeight: return Sum(n => Peak(n)?.Height);
                // The range pair holds the minimum in First and the maximum in Second; a missing
                // range table or component counts as 0.
                case ModbusParamInternalType.ComponentRangeMin: return Sum(n => chromatogram.ComponentRanges?.GetOrDefault(n)?.First);
                case ModbusParamInternalType.ComponentRangeMax: return Sum(n => chromatogram.ComponentRanges?.GetOrDefault(n)?.Second);
                case ModbusParamInternalType.RawComponent: return Sum(n => Peak(n)?.RawConcentration);
                case ModbusParamInternalType.RawUComponent: return Sum(n => Peak(n)?.RawUConcentration);
                case ModbusParamInternalType.Property: return Sum(n => chromatogram.Properties.Find(x => x.NameId == n)?.Value);
                case ModbusParamInternalType.UProperty: return Sum(n => chromatogram.Properties.Find(x => x.NameId == n)?.UValue);
                // AssayDate is looked up by the parameter name, giving its default when the key is
                // absent and null without a chromatogram.
                case ModbusParamInternalType.AssayDate: return chromatogram?.AssayDate.GetOrDefault(name);
                // The object cast lets the conditional mix null with a boxed int; the enum is sent
                // as its integer value.
                case ModbusParamInternalType.AssayType: return chromatogram == null ? null : (object)(int)chromatogram.AssayType;
                case ModbusParamInternalType.Mixture: return GetDataMixt(name, flow);
                case ModbusParamInternalType.Error:
                    // The name must be an ErrorMessageType member name or number; anything else
                    // yields null.
                    return Enum.TryParse(name, out ErrorMessageType type) ? GetErrorCode(type) : (object)null;
                case ModbusParamInternalType.SystemDate: return HasSystem.GetSystemTime().GetOrDefault(name);
                case ModbusParamInternalType.IsArchiveMode:
                    // Archive mode is sent as 1 or 0, and as null when no averaging entry exists
                    // for this flow.
                    return _avgParams[ds_idx].TryGetValue(flow, out var avg) ? (avg.IsArchiveMode ? 1 : 0) : (object)null;
                case ModbusParamInternalType.ContractHour: return _calcTime.Hours;
                case ModbusParamInternalType.Sensor:
                    var sensor = _sensorsData.Find(x => x.Id == p.SensorPollingId);
                    return sensor == null ? null : ApplyParamFunction(p, sensor.Param1);
                case ModbusParamInternalType.Preparation:
                    // CurrentFlow is sent one-based, so internal flow 0 appears as 1.
                    return name == "State" ? (int)_preparation.State : name == "CurrentFlow" ? _preparation.CurrentFlow + 1 : (object)null;
                case ModbusParamInternalType.VaporPhaseSampler:
                    return name == "State" ? _VPSState : name == "Error" ? _VPSError : (object)null;
                case ModbusParamInternalType.MethodChecksum: return _device.GetMethodChecksum(name);
                case ModbusParamInternalType.InParam: return name == "ValidationResult" ? _lastValidationResult : (object)null;
                case ModbusParamInternalType.Intervention:
                    switch (name)
                    {
                        // Dates go out as Unix seconds; for the current entry, a missing log row
                        // gives 0 rather than null.
                        case "StartDate": return log.StartInterventionDateTime.ToUnixTimeSeconds();
                        case "CurrentRow": return log.InterventionRow;
                        case "Count": return log.InterventionCount;
                        case "Date": return log.Intervention?.InterventionDate.ToUnixTimeSeconds() ?? 0;
                        case "Code": return (int)(log.Intervention?.InterventionCode ?? 0);
                        case "OldValue": return log.Intervention?.OldValue ?? 0;
                        case "NewValue": return log.Intervention?.NewValue ?? 0;
                    }
                    // An unrecognised field name leaves the register as it is.
                    return null;
                case ModbusParamInternalType.ErrorMessage:
                    switch (name)
                    {
                        case "StartDate": return log.StartErrorDateTime.ToUnixTimeSeconds();
                        case "CurrentRow": return log.ErrorRow;
                        case "Count": return log.ErrorCount;
                        case "Date": return log.ErrorMessage?.ErrorDate.ToUnixTimeSeconds() ?? 0;
                        case "Type": return (int)(log.ErrorMessage?.ErrorType ?? 0);
                        case "Code": return log.ErrorMessage?.ErrorCode ?? 0;
                    }
                    return null;
                case ModbusParamInternalType.Device:
                    switch (name)
                    {
                        case "Mode": return GetDeviceMode();
                        case "AutomationStatus": return GetAutomationStatus();
                        case "IsSequentialMode": return StartupOptions.IsSequentialMode ? 1 : 0;
                        case "CurrentFlow": return GetCurrentFlow();
                        case "LastSequenceFlow": return GetLastSequenceFlow();
                        case "FlowIsActive": return GetFlowIsActive(flow);
                        case "FlowIsOnline": return GetFlowIsOnline(flow);
                        case "CurrentMixture": return GetCurrentMixture();
                        case "Task": return CurrentDeviceTask;
                        case "SystemAccess": return SystemAccess;
                        case "WebAccess": return WebAccess;
                    }
                    // LineN.Field: the carrier gas line N (from 1) of the device.
                    var line = name.Split(_separator);
                    // For "Line2" plus the separator and a field name, the substring after "Line"
                    // parses to 2, which selects _gaseData[1]. An unknown field name makes
                    // GetField return null, and so the whole result is null.
                    if (line.Length == 2 && line[0].StartsWith("Line") && int.TryParse(line[0].Substring(4), out var n) &&
                        _gaseData != null && n >= 1 && n <= _gaseData.Length)
                        return typeof(Veltatec.Device.GaseData).GetField(line[1])?.GetValue(_gaseData[n - 1]);
                    return null;
            }
            // Internal types without a case leave the register unchanged.
            return null;
        }
    }
}

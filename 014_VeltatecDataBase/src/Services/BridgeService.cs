/*
 * Stores and reads single device settings as keyed options through the inherited prefix-and-key
 * helpers of the base key-value service, grouping them under the prefixes "Veltatec",
 * "CurrentError", "Scheduler" and an empty prefix. Each setting has a Select method, which passes
 * a fallback value of the right type, and an Update method that writes it back; external
 * parameters also have a Delete. Calibration options are the one structured value: they are kept
 * as a JSON string and rebuilt on read.
 */
using System;
using System.Globalization;
using Veltatec.DataBase.Extensions;
using Veltatec.DataBase.Models;
using Newtonsoft.Json;
using NPoco;

namespace Veltatec.DataBase.Services
{
    public class BridgeService : KeyValueService<MBridge>, IBridgeService
    {
        public BridgeService(IDbService dbService, Database db, CultureInfo culture) : base (dbService, db, culture)
        {
        }

        //device mode
        public int SelectDeviceMode()
        {
            return SelectSingleOptionsWithPrefix("Veltatec", "DeviceMode", -1);
        }

        public void UpdateDeviceMode(int mode)
        {
            UpdateSingleOptionsWithPrefix("Veltatec", "DeviceMode", mode);
        }

        public Pair<int, DateTime> SelectCurrentError()
        {
            // The code and its date live under two separate keys with the "CurrentError" prefix
            // and are read back here as one pair, with -1 and DateTime.MinValue as the fallbacks.
            return new Pair<int, DateTime>(SelectSingleOptionsWithPrefix("CurrentError", "Code", -1),
                SelectSingleOptionsWithPrefix("CurrentError", "Date", DateTime.MinValue));
        } 

        public void UpdateCurrentError(int code, DateTime date)
        {
            UpdateSingleOptionsWithPrefix("CurrentError", "Code", code);
            UpdateSingleOptionsWithPrefix("CurrentError", "Date", date);
        }

        //external
        public double SelectExternalParameter(string id)
        {
            // External parameters use the caller's id directly as the key under the empty prefix,
            // with 0.0 as the fallback.
            return SelectSingleOptionsWithPrefix("", id, 0.0);
        }

        public void UpdateExternalParameter(string id, double value)
        {
            UpdateSingleOptionsWithPrefix("", id, value);
        }

        public void DeleteExternalParameter(string id)
        {
            DeleteSingleOptionsWithPrefix("", id);
        }

        public string SelectLastActionType()
        {
            return SelectSingleOptionsWithPrefix("Veltatec", "LastActionType", "");
        }

        public void UpdateLastActionType(string value)
        {
            UpdateSingleOptionsWithPrefix("Veltatec", "LastActionType", value);
        }

        public void UpdateCalibrationOptions(CalibrationOptions calibrationOptions)
        {
            UpdateSingleOptionsWithPrefix("", "CalibrationOptions", JsonConvert.SerializeObject(calibrationOptions));
        }

        public CalibrationOptions SelectCalibrationOptions()
        {
            string json = SelectSingleOptionsWithPrefix("", "CalibrationOptions", "");
            // A null or empty stored string yields null instead of a deserialized object, so
            // callers must handle a missing calibration setup.
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject<CalibrationOptions>(json);
        }

        public int SelectLastSequenceFlow()
        {
            return SelectSingleOptionsWithPrefix("Scheduler", "LastSequenceFlow", -1);
        }

        public void UpdateLastSequenceFlow(int flow)
        {
            UpdateSingleOptionsWithPrefix("Scheduler", "LastSequenceFlow", flow);
        }

        private static readonly char[] _listSeparator = new char[] { ',' };
    }
}

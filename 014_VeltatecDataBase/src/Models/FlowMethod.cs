/*
 * Verification and flow settings are stored as pipe-delimited strings. FromString splits off a
 * fixed number of leading fields and keeps the rest whole, so only the last field may contain
 * pipes. Both parsers return null instead of throwing when the text has too few fields or a number
 * or the JSON fails to parse.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Veltatec.DataBase.Models
{
    public class VerificationOptions
    {
        /// <summary>
        /// Every parameter is given a string value; the two sensor ids start as the text of the
        /// empty Guid.
        /// </summary>
        public VerificationOptions()
        {
            ChannelNum = 1;
            Parameters = new Dictionary<string, string>
            {
                { "Method", "ПИД-1 поверка" },
                { "NullMethod", "ПИД-1 шум" },
                { "Column", "HayesepR" },
                { "DeviceNum", "1000" },
                { "DetectorNum", "1000" },
                { "Volume", "1" },
                { "Consumption", "30" },
                { "Division",  "40" },
                { "ValveTemp",  "140" },
                { "ValvePressure",  "765" },
                { "Voltage", "220"},
                { "Frequency", "50"},
                { "TemperatureSensorId", System.Guid.Empty.ToString() },
                { "PressureSensorId", System.Guid.Empty.ToString() }
            };
        }

        public int ChannelNum { get; set; }
        public Dictionary<string, string> Parameters { get; set; }

        public override string ToString()
        {
            // Parameters follows the first pipe as JSON, for example 2|{"Volume":"1"}.
            return $"{ChannelNum}|{JsonConvert.SerializeObject(Parameters)}";
        }

        public static VerificationOptions FromString(string value)
        {
            // A limit of 2 keeps any pipes inside the JSON intact.
            var splitted = value.Split(new[] { '|' }, 2);
            
            if (splitted.Length < 2) 
            { 
                return null; 
            }

            try
            {
                // The defaults set by the constructor are replaced entirely, not merged with the
                // parsed keys.
                var result = new VerificationOptions()
                { 
                    ChannelNum = int.Parse(splitted[0]),
                    Parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(splitted[1]) ?? new Dictionary<string, string>()
                };

                return result;
            }
            catch
            {
                return null;
            }
        }
    }

    public class FlowMethod
    {
        public int Flow { get; set; }
        public int Device { get; set; }
        public int Channel { get; set; }
        public string Method { get; set; }

        public override string ToString()
        {
            return $"{Flow}|{Device}|{Channel}|{Method}";
        }

        public static FlowMethod FromString(string value)
        {
            var splitted = value.Split(new[] { '|' }, 4);
            if (splitted.Length < 4) 
            { 
                return null; 
            }

            try
            {
                // For example, "1|2|3|A|B" gives Flow 1, Device 2, Channel 3 and Method "A|B".
                var result = new FlowMethod() { Flow = int.Parse(splitted[0]), Device = int.Parse(splitted[1]), Channel = int.Parse(splitted[2]), Method = splitted[3] };

                return result;
            }
            catch
            {
                return null;
            }
        }
    }
}

/*
 * Date helpers and mutable state holders for averaging and for intervention and error tracking;
 * the helpers convert a DateTime to Unix seconds or to one named component.
 */
using System;
using Veltatec.DataBase.Models;

namespace Veltatec.Modbus
{
    internal static class Extension
    {
        /// <summary>
        /// Whole seconds since 1970-01-01 with the fraction cut off; 00:01:30.9 on that day gives
        /// 90. The Kind of dt is ignored.
        /// </summary>
        public static long ToUnixTimeSeconds(this DateTime dt)
        {
            return (long) (dt.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        }
        
        /// <summary>
        /// Maps a component name to its value, for example "Hour" to 0 through 23; an unknown name
        /// gives 0.
        /// </summary>
        public static long GetOrDefault(this DateTime dt, string name)
        {
            switch (name)
            {
                case "Year": return dt.Year;
                case "Month": return dt.Month;
                case "Day": return dt.Day;
                case "Hour": return dt.Hour;
                case "Minute": return dt.Minute;
                case "Second": return dt.Second;
                case "UnixTime": return dt.ToUnixTimeSeconds(); 
                default: return 0;
            }
        }
    }


    internal class AvgParams
    {
        public bool IsArchiveMode;
        public DateTime AvgFromHourCurrent;
        public DateTime AvgFromDayCurrent;
        public DateTime AvgFromHourClosed;
        public DateTime AvgFromDayClosed;
        
        /// <summary>
        /// All four averaging starts begin at the local construction time.
        /// </summary>
        public AvgParams()
        {
            IsArchiveMode = false;
            var now = DateTime.Now;
            AvgFromHourCurrent = now;
            AvgFromDayCurrent = now;
            AvgFromHourClosed = now;
            AvgFromDayClosed = now;
        }
    }

    internal class IntervErrorParams
    {
        public DateTime StartInterventionDateTime;
        public DateTime StartErrorDateTime;

        public int InterventionRow;
        public int ErrorRow;
        public ErrorMessage ErrorMessage;
        public Intervention Intervention;

        public long ErrorCount;
        public long InterventionCount;

        /// <summary>
        /// Both start times fall on day 1 of dt's month at midnight, and row counters start at 1.
        /// </summary>
        public IntervErrorParams(DateTime dt)
        {
            var tmp = new DateTime(dt.Year, dt.Month, 1);
            StartInterventionDateTime = tmp;
            StartErrorDateTime = tmp;
            
            InterventionRow = 1;
            ErrorRow = 1;
            ErrorMessage = null;
            Intervention = null;
            ErrorCount = 0;
            InterventionCount = 0;
        }
    }
}

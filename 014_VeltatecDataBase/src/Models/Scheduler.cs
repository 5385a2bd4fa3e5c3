/*
 * Maps a cron-style schedule row whose text fields are compiled into bit masks, one bit per
 * allowed value. UpdateFields must run after any *Str field changes, because CheckDate reads only
 * the masks. CheckDate then requires the row to be active and the bit of every date part to be
 * set.
 */
using System;
using NPoco;

namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// A cron-like schedule row: each *Str field holds "*", numbers, ranges "a-b" and steps "/n"
    /// separated by commas; UpdateFields turns them into the bit masks CheckDate tests.
    /// </summary>
    [TableName("scheduler")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Scheduler
    {
        public Guid Id { get; set; }
        public long Second { get; set; }
        public long Minute { get; set; }
        public long Hour { get; set; }
        public long DayOfMonth { get; set; }
        public long Month { get; set; }
        public long DayOfWeek { get; set; }
        public string SecondStr { get; set; } = "0";
        public string MinuteStr { get; set; } = "*";
        public string HourStr { get; set; } = "*";
        public string DayOfMonthStr { get; set; } = "*";
        public string MonthStr { get; set; } = "*";
        public string DayOfWeekStr { get; set; } = "*";
        public SchedulerAction ActionCode { get; set; }
        public int FlowNumber { get; set; } = -1;
        public bool IsActive { get; set; } = true;
        public bool IsSequential { get; set; }

        [SerializedColumn]
        public object Parameters { get; set; }

        /// <summary>
        /// Ranges follow the DateTime parts that CheckDate compares: day of month 1-31, month 1-12,
        /// and day of week 0-6 with Sunday as 0.
        /// </summary>
        public void UpdateFields()
        {
            Second = Parse(SecondStr, 0, 59);
            Minute = Parse(MinuteStr, 0, 59);
            Hour = Parse(HourStr, 0, 23);
            DayOfMonth = Parse(DayOfMonthStr, 1, 31);
            Month = Parse(MonthStr, 1, 12);
            DayOfWeek = Parse(DayOfWeekStr, 0, 6);
        }

        public bool CheckDate(DateTime date)
        {
            return IsActive && Bit(Second, date.Second) && Bit(Minute, date.Minute) && Bit(Hour, date.Hour)
                && Bit(DayOfMonth, date.Day) && Bit(Month, date.Month) && Bit(DayOfWeek, (int)date.DayOfWeek);
        }

        /// <summary>
        /// True when bit number value is set; for example, mask 0b1010 matches values 1 and 3.
        /// </summary>
        private static bool Bit(long mask, int value) => ((mask >> value) & 1) == 1;

        private static long Parse(string value, int min, int max)
        {
            long mask = 0;
            foreach (var part in (value ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var stepParts = part.Trim().Split('/');
                // A missing, non-numeric or non-positive step falls back to 1.
                var step = stepParts.Length > 1 && int.TryParse(stepParts[1], out var s) && s > 0 ? s : 1;
                int from = min, to = max;
                if (stepParts[0] != "*")
                {
                    var range = stepParts[0].Split('-');
                    // A part whose start is not a number is skipped, and the rest of the field
                    // still counts.
                    if (!int.TryParse(range[0], out from))
                        continue;
                    // Without an end, a stepped part runs to max, while a plain number stands
                    // alone.
                    to = range.Length > 1 && int.TryParse(range[1], out var t) ? t : (stepParts.Length > 1 ? max : from);
                }
                // Values are clipped to min..max, so "0-99" in the minute field sets only 0-59,
                // and a reversed range such as "20-10" sets nothing.
                for (var i = Math.Max(from, min); i <= Math.Min(to, max); i += step)
                    mask |= 1L << i;
            }
            return mask;
        }
    }
}

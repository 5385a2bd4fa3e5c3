/*
 * Holds a reminder's time offset and whether it is showing.
 */
using System;

namespace Veltatec.Shell.Tools
{
    public class MaintenanceReminder
    {
        public TimeSpan Offset { get; set; }

        public bool IsShowing { get; set; }
    }
}

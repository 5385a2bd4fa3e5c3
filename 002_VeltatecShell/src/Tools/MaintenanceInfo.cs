/*
 * Holds a deadline, a last-check time and a list of reminders.
 */
using System;
using System.Collections.Generic;

namespace Veltatec.Shell.Tools
{
    public class MaintenanceInfo
    {
        public MaintenanceInfo()
        {
            // Created here so a new instance's list is never null.
            Reminders = new List<MaintenanceReminder>();
        }

        public DateTime Deadline { get; set; }

        public DateTime LastCheck { get; set; }

        public List<MaintenanceReminder> Reminders { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Veltatec.Shell.Tools;

namespace Veltatec.Shell
{
    /// <summary>
    /// The web console, with the tray bar and the maintenance reminders.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly string _webConsoleUrl = ConfigurationManager.AppSettings["WebConsoleUrl"];

        public TrayWindow TrayWindow { get; }

        public MaintenanceInfo MaintenanceInfo { get; } = new MaintenanceInfo();

        public MainWindow()
        {
            InitializeComponent();

            var settings = ConfigurationManager.AppSettings;
            MaintenanceInfo.Deadline = settings.Get("MaintenanceDeadline", DateTime.MaxValue);
            MaintenanceInfo.LastCheck = settings.Get("MaintenanceLastCheck", DateTime.MinValue);
            MaintenanceInfo.Reminders = ParseReminders(settings.Get("MaintenanceReminders", ""));

            Loaded += (s, e) => ResetAndReload();
            TrayWindow = new TrayWindow(this);
            TrayWindow.Show();

            var timer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(1) };
            timer.Tick += CheckMaintenance;
            timer.Start();
        }

        /// <summary>
        /// Offsets before the deadline, "d.hh:mm:ss" separated by commas.
        /// </summary>
        internal static List<MaintenanceReminder> ParseReminders(string offsets)
        {
            return offsets.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => new MaintenanceReminder { Offset = TimeSpan.Parse(x.Trim(), CultureInfo.InvariantCulture) })
                .ToList();
        }

        /// <summary>
        /// Brings the web console back to its start page and loads it anew.
        /// </summary>
        public void ResetAndReload()
        {
            if (!string.IsNullOrEmpty(_webConsoleUrl))
            {
                Browser.Navigate(new Uri(_webConsoleUrl));
            }
        }

        private void CheckMaintenance(object sender, EventArgs e)
        {
            // Each reminder is shown once, when its offset before the deadline is reached.
            var due = MaintenanceInfo.Reminders
                .Where(r => !r.IsShowing && DateTime.Now >= MaintenanceInfo.Deadline - r.Offset).ToList();
            if (due.Count == 0)
            {
                return;
            }
            due.ForEach(r => r.IsShowing = true);
            MessageBox.Show(string.Format("Срок технического обслуживания: {0:d}", MaintenanceInfo.Deadline), "Veltatec");
        }
    }
}

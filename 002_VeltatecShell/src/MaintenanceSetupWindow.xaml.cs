/*
 * Edits the maintenance deadline, last check date and reminder offsets on the MaintenanceInfo
 * instance that the main window owns, so saved changes reach the main window's timer check without
 * a restart. The constructor fills the pickers and text box from that instance. Saving first
 * validates the reminder text, then writes three appSettings keys in order, stopping at the first
 * error. It refreshes the cached section and only then updates the shared object and closes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Veltatec.Shell.Tools;

namespace Veltatec.Shell
{
    /// <summary>
    /// Edits the main window's MaintenanceInfo and stores it in the configuration file.
    /// </summary>
    public partial class MaintenanceSetupWindow : Window
    {
        private readonly MaintenanceInfo _info;

        public MaintenanceSetupWindow(MainWindow mainWindow)
        {
            InitializeComponent();

            _info = mainWindow.MaintenanceInfo;
            // DateTime.MaxValue and MinValue mean "not set" here; the picker is left empty instead
            // of showing them.
            if (_info.Deadline != DateTime.MaxValue)
            {
                DeadlinePicker.SelectedDate = _info.Deadline;
            }
            if (_info.LastCheck != DateTime.MinValue)
            {
                LastCheckPicker.SelectedDate = _info.LastCheck;
            }
            // TimeSpan.ToString gives the "d.hh:mm:ss" form ParseReminders reads back; three days
            // become "3.00:00:00" and two hours "02:00:00".
            RemindersText.Text = string.Join(",", _info.Reminders.Select(r => r.Offset.ToString()));
        }

        private static string DateValue(DatePicker picker)
        {
            return picker.SelectedDate?.ToString("yyyy-MM-dd") ?? "";
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            List<MaintenanceReminder> reminders;
            try
            {
                // The text is parsed before anything is written, so a malformed offset leaves both
                // the file and the shared info untouched.
                reminders = MainWindow.ParseReminders(RemindersText.Text);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            string error = "";
            // Once a key fails, the later keys are skipped, but keys written before the failure
            // stay saved.
            foreach (var (key, value) in new[] { ("MaintenanceDeadline", DateValue(DeadlinePicker)),
                ("MaintenanceLastCheck", DateValue(LastCheckPicker)), ("MaintenanceReminders", RemindersText.Text) })
            {
                if (error == "")
                {
                    ConfigurationHelper.SetConfigValue(configuration, key, value, out error);
                }
            }
            if (error != "")
            {
                MessageBox.Show(error);
                return;
            }
            // Without this refresh, ConfigurationManager.AppSettings would keep returning the
            // values cached before the save.
            ConfigurationManager.RefreshSection("appSettings");

            _info.Deadline = DeadlinePicker.SelectedDate ?? DateTime.MaxValue;
            _info.LastCheck = LastCheckPicker.SelectedDate ?? DateTime.MinValue;
            _info.Reminders = reminders;
            Close();
        }
    }
}

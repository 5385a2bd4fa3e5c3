/*
 * Runs a topmost control bar centred along the bottom of the primary screen that starts locked,
 * with its privileged buttons collapsed. A successful PasswordWindow dialog unlocks it, shows
 * those buttons and sends a "system_access" message over the pipe client whose last argument is 1;
 * locking hides them again and sends 0. The other buttons either bring the first existing window
 * of a configured process to the front through SwitchToThisWindow, or start a configured program.
 * IsPinned and IsUnlocked raise PropertyChanged, and the window is its own DataContext, so XAML
 * bindings follow both flags.
 */
using Veltatec.Communication;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using Microsoft.Win32;
using System.Security.Policy;
using System.Configuration;
using WPFCustomMessageBox;
using System.ComponentModel;

namespace Veltatec.Shell
{
    /// <summary>
    /// Логика взаимодействия для TrayWindow.xaml
    /// </summary>
    public partial class TrayWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared with the maintenance and integrity windows and used for reloading the web
        /// console.
        /// </summary>
        private readonly MainWindow _mainWindow;
        /// <summary>
        /// SendIntegrityFailure and SendIntegrityReset reach this through a null-conditional call,
        /// so they do nothing while it is null; the other methods call it directly.
        /// </summary>
        private readonly ITransferClient _transferClient;

        [DllImport("user32.dll")]
        static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        private bool _isPinned;
        private bool _isUnlocked;
        private string _visuURL;
        private string _visuBrowser;

        /// <summary>
        /// Raises PropertyChanged only on a real change, so setting the current value again
        /// notifies nobody.
        /// </summary>
        public bool IsPinned
        {
            get => _isPinned;
            set
            {
                if (value != _isPinned)
                {
                    _isPinned = value;
                    NotifyPropertyChanged("IsPinned");
                }
            }
        }

        public bool IsUnlocked
        {
            get => _isUnlocked;
            set
            {
                if (value != _isUnlocked)
                {
                    _isUnlocked = value;
                    NotifyPropertyChanged("IsUnlocked");
                }
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Skips processes whose main window handle is zero, such as background instances, and
        /// takes the first one that has a window. Returns false when there is none, so a caller can
        /// start the program instead.
        /// </summary>
        private bool ShowProcessByName(string processName)
        {
            Process visu = Process.GetProcessesByName(processName)
                .Where(x => x.MainWindowHandle != IntPtr.Zero).FirstOrDefault();
            if (visu != null)
            {
                IntPtr handle = visu.MainWindowHandle;
                SwitchToThisWindow(handle, true);
                return true;
            }
            return false;
        }

        public TrayWindow(MainWindow mainWindow)
        {
            InitializeComponent();

            Topmost = true;
            Loaded += TrayWindow_Loaded;

            // Read once here; if the URL is empty, the PLC button stays hidden even after
            // unlocking.
            _visuURL = ConfigurationManager.AppSettings["PLCWebVisualizationUrl"];
            _visuBrowser = ConfigurationManager.AppSettings["PLCWebVisualizationBrowserProcessName"];

            // Collapsed at the start to match the locked state set below.
            PLCButton.Visibility = Visibility.Collapsed;

            FileManagerButton.Visibility = Visibility.Collapsed;
            ControlPanelButton.Visibility = Visibility.Collapsed;
            TaskManagerButton.Visibility = Visibility.Collapsed;
            PowerButton.Visibility = Visibility.Collapsed;
            MaintenanceButton.Visibility = Visibility.Collapsed;

            _mainWindow = mainWindow;

            // Assigning the backing fields directly sets the initial state without raising
            // PropertyChanged.
            _isPinned = true;
            _isUnlocked = false;

            DataContext = this;

            // Reports the locked state at startup, using 0 in the last argument, the same value
            // sent when the bar is locked again.
            _transferClient = new PipeClient();
            _transferClient.Send("has", "system_access", 0x0, 0x0);
        }

        public void SendIntegrityFailure()
        {
            _transferClient?.Send("has", "integrity_failure", 0x0, 0x0);
        }

        public void SendIntegrityReset()
        {
            _transferClient?.Send("has", "integrity_reset", 0x0, 0x0);
        }

        /// <summary>
        /// Centres horizontally and puts the bottom edge on the bottom of the screen. For example,
        /// with a 1920x1080 screen and a 400x60 window, Left = 960 - 200 = 760 and Top = 1080 - 60
        /// = 1020.
        /// </summary>
        private void CenterWindow()
        {
            System.Drawing.Rectangle resolution = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            Left = resolution.Width / 2f - ActualWidth / 2;
            Top = resolution.Height - ActualHeight;
        }

        /// <summary>
        /// ActualWidth and ActualHeight are only known after layout, so centring waits for Loaded
        /// and is repeated on every size change.
        /// </summary>
        private void TrayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CenterWindow();
        }

        /// <summary>
        /// Toggles the lock. Unlocking happens only when ShowDialog returns true; a null result is
        /// treated as false, so closing the dialog leaves the bar locked.
        /// </summary>
        private void ChangeUnlocked(object sender, RoutedEventArgs e)
        {
            if (IsUnlocked)
            {
                IsUnlocked = false;

                PLCButton.Visibility = Visibility.Collapsed;

                FileManagerButton.Visibility = Visibility.Collapsed;
                ControlPanelButton.Visibility = Visibility.Collapsed;
                TaskManagerButton.Visibility = Visibility.Collapsed;
                PowerButton.Visibility = Visibility.Collapsed;
                MaintenanceButton.Visibility = Visibility.Collapsed;

                _transferClient.Send("has", "system_access", 0x0, 0x0);
            }
            else
            {
                PasswordWindow passwordWindow = new PasswordWindow();

                if (passwordWindow.ShowDialog() ?? false)
                {
                    IsUnlocked = true;

                    FileManagerButton.Visibility = Visibility.Visible;
                    ControlPanelButton.Visibility = Visibility.Visible;
                    TaskManagerButton.Visibility = Visibility.Visible;
                    PowerButton.Visibility = Visibility.Visible;

                    if (!string.IsNullOrEmpty(_visuURL))
                    {
                        PLCButton.Visibility = Visibility.Visible;
                    }

                    // Maintenance is offered only for the Admin level, while the other four
                    // buttons appear for any accepted password.
                    if (passwordWindow.CurrentLevel == AccessLevel.Admin)
                    {
                        MaintenanceButton.Visibility = Visibility.Visible;
                    }

                    _transferClient.Send("has", "system_access", 0x0, 0x1);
                }
            }
        }

        /// <summary>
        /// The IsUnlocked check means the handler does nothing while locked, whether or not the
        /// button is visible.
        /// </summary>
        private void StartFileManager(object sender, RoutedEventArgs e)
        {
            if (IsUnlocked)
            {
                Process.Start(ConfigurationManager.AppSettings["FileManager"]);
            }
        }

        private void StartTaskManager(object sender, RoutedEventArgs e)
        {
            if (IsUnlocked)
            {
                Process.Start(ConfigurationManager.AppSettings["TaskManager"]);
            }
        }

        private void StartControlPanel(object sender, RoutedEventArgs e)
        {
            if (IsUnlocked)
            {
                Process.Start(ConfigurationManager.AppSettings["ControlPanel"]);
            }
        }

        /// <summary>
        /// These handlers have no lock check and start nothing; if no matching process has a
        /// window, the click has no effect.
        /// </summary>
        private void ShowVeltatecFlow(object sender, RoutedEventArgs e)
        {
            ShowProcessByName(ConfigurationManager.AppSettings["VeltatecFlowProcessName"]);
        }

        private void ShowVeltatec(object sender, RoutedEventArgs e)
        {
            ShowProcessByName(ConfigurationManager.AppSettings["VeltatecProcessName"]);
        }

        private void ShowWebConsole(object sender, RoutedEventArgs e)
        {
            ShowProcessByName(ConfigurationManager.AppSettings["WebConsoleProcessName"]);
        }

        private void ReloadWebConsole(object sender, RoutedEventArgs e)
        {
            _mainWindow.ResetAndReload();
        }

        private void MaintenanceSetup(object sender, RoutedEventArgs e)
        {
            MaintenanceSetupWindow maintenanceSetupWindow = new MaintenanceSetupWindow(_mainWindow);
            maintenanceSetupWindow.Show();
        }

        private void ShowIntegrityCheck(object sender, RoutedEventArgs e)
        {
            // Hands the window the unlock state as it is at the moment of opening.
            IntegrityCheckWindow integrityCheckWindow = new IntegrityCheckWindow(_mainWindow, _isUnlocked);
            integrityCheckWindow.Show();
        }

        //Открытие визуализации без открытия запароленного окна управления
        private void ShowPLCWebVisualization(object sender, RoutedEventArgs e)
        {
            // Needs both the browser process name and the URL. An existing browser window is
            // brought forward as is; only when none is found is the browser started with the URL
            // as its argument.
            if (!IsUnlocked)
                return;
            else
            {
                if (string.IsNullOrEmpty(_visuBrowser) || string.IsNullOrEmpty(_visuURL))
                    return;

                if (!ShowProcessByName(_visuBrowser))
                {
                    Process.Start(_visuBrowser, _visuURL);
                }
            }            
        }

        private void PowerOff(object sender, RoutedEventArgs e)
        {
            if (IsUnlocked)
            {
                // The first custom label is returned as Yes and leads to power off, the second as
                // No and leads to reboot; Cancel, or any other result, does nothing.
                switch (CustomMessageBox.ShowYesNoCancel("Выберите действие", "Управление питанием устройства", "Выключение", "Перезагрузка", "Отмена"))
                {
                    case MessageBoxResult.Cancel:
                        break;
                    case MessageBoxResult.Yes:
                        Veltatec.Tools.HasSystem.Shutdown(Veltatec.Tools.HasSystem.Action.PowerOff);
                        break;
                    case MessageBoxResult.No:
                        Veltatec.Tools.HasSystem.Shutdown(Veltatec.Tools.HasSystem.Action.Reboot);
                        break;
                    default:
                        break;
                }
            }
        }

        private void ChangePinned(object sender, RoutedEventArgs e)
        {
            IsPinned = !IsPinned;
        }

        /// <summary>
        /// Keeps the bar centred and on the bottom edge when its content changes its size.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CenterWindow();
        }
    }
}

using System.Windows;

namespace Veltatec.Shell
{
    /// <summary>
    /// Reports an integrity failure to the Flow, or its reset, through the tray bar's client.
    /// </summary>
    public partial class IntegrityCheckWindow : Window
    {
        private readonly MainWindow _mainWindow;

        public IntegrityCheckWindow(MainWindow mainWindow, bool isUnlocked)
        {
            InitializeComponent();

            _mainWindow = mainWindow;
            // Anyone may report a failure; only an unlocked shell resets it.
            ResetButton.IsEnabled = isUnlocked;
        }

        private void FailureButton_Click(object sender, RoutedEventArgs e)
        {
            _mainWindow.TrayWindow.SendIntegrityFailure();
            Close();
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            _mainWindow.TrayWindow.SendIntegrityReset();
            Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

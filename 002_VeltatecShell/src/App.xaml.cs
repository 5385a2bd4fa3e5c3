using System;
using System.Windows;
using Veltatec.Shell.Tools;

namespace Veltatec.Shell
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Without a valid licence key the shell does not start.
            if (!KeyTool.CheckRegistryKey())
            {
                MessageBox.Show("Лицензионный ключ отсутствует или недействителен", "Veltatec");
                Environment.Exit(1);
            }
            base.OnStartup(e);
        }
    }
}

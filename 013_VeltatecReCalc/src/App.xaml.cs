using System.Windows;

namespace Veltatec.ReCalc;

/// <summary>
///     Логика взаимодействия для App.xaml
/// </summary>
public partial class App : Application
{
}

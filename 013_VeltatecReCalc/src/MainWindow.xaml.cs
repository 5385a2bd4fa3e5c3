/*
 * Window for recalculating a stored assay from a chromatogram read from disk. Reading loads the
 * new chromatogram into _newChromatogram, sets _is31371 from the analysis type, and lists database
 * chromatograms whose assay time falls near the new one's date plus the entered duration. Picking
 * a list entry sets _oldChromatogram. Replacing needs both chromatograms, asks for confirmation
 * and a one-time agreement, runs the recalculation for the chosen standard, then clears the state.
 * One database service is created at construction and disposed when the window closes.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.ReCalc.Processor;
using Veltatec.Tools;
using Microsoft.WindowsAPICodePack.Dialogs;
using MySql.Data.MySqlClient;

namespace Veltatec.ReCalc;

/// <summary>
///     Логика взаимодействия для MainWindow.xaml
/// </summary>
[SuppressMessage("Style", "IDE0040:Добавить модификаторы типов по умолчанию", Justification = "<Ожидание>")]
public partial class MainWindow
{
    private readonly DbConnection _dbConnection;
    private readonly DbServiceMySQL _dbService;
    private readonly RegistryVeltatecInfoProvider _chrPathProvider;
    private readonly NLogFileLogger _logger;
    private readonly ReCalcProcessor _reCalcProcessor;
    private readonly ObservableCollection<ListBoxData> _lbData;
    private readonly ReCalcOptions _reCalcOptions;
    private Chromatogram _oldChromatogram;
    private Chromatogram _newChromatogram;
    /// <summary>
    /// True when the analysis type combo reads "ГОСТ 31371.7". It is set only when reading, so
    /// changing the combo afterwards does not affect a replace until the user reads again.
    /// </summary>
    private bool _is31371;
    private const string _agreement =
        """
        Перед первым перерасчётом хроматограммы Вы обязаны согласиться со следующим:

        Использование функции перерасчёта автоматически обработанных хроматограмм может привести к искажению результатов измерения, в том числе намеренному.
    
        В связи с этим, гарантировать достоверность измерений в базе данных Хромос Поток после такого изменения будет невозможно.
    
        Факт Вашего согласия с этими условиями будет внесён в базу данных Хромос Поток, и впоследствии может быть проверен и учтён в случае конфликтной ситуации.

        Вы согласны с этими условиями?
        """;
    public MainWindow()
    {
        InitializeComponent();
        _dbConnection = new MySqlConnection();
        _dbService = new DbServiceMySQL(_dbConnection);
        _chrPathProvider = new RegistryVeltatecInfoProvider();
        _logger = new NLogFileLogger();
        _reCalcProcessor = new ReCalcProcessor(_logger, () => _dbService, _chrPathProvider);
        // Read once at construction; Enabled records whether the agreement has already been
        // accepted.
        _reCalcOptions = _dbService.Option.SelectReCalcOptions();
        _lbData = [];
        _oldChromatogram = null;
        _newChromatogram = null;
        _is31371 = true;

        lblDefaultPath.Content = _chrPathProvider.GetChromatogramStoragePath();
        lbChromaSelect.DataContext = _lbData;
    }

    private void BtCustomPathSelect_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new CommonOpenFileDialog { InitialDirectory = (string)lblDefaultPath.Content, IsFolderPicker = true };
        if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
        {
            tbCustomPath.Text = dialog.FileName;
        }
    }

    private void ChbCustomPath_Checked(object sender, RoutedEventArgs e)
    {
        tbCustomPath.IsEnabled = true;
        btCustomPathSelect.IsEnabled = true;
    }

    private void ChbCustomPath_Unchecked(object sender, RoutedEventArgs e)
    {
        tbCustomPath.IsEnabled = false;
        btCustomPathSelect.IsEnabled = false;
    }

    private void BtReadChroma_Click(object sender, RoutedEventArgs e)
    {
        // The list is emptied first, so a failed read leaves nothing to select from this load.
        _lbData.Clear();
        _is31371 = (string)((System.Windows.Controls.ComboBoxItem)cmbAnType.SelectedItem).Content == "ГОСТ 31371.7";
        // The combo shows one-based flow numbers, so "2" becomes index 1. int.Parse throws if the
        // item text is not a number.
        var flowNumber = int.Parse((string)((System.Windows.Controls.ComboBoxItem)cmbFlowNumber.SelectedItem).Content) - 1;
        var unit = _is31371 ? Unit.Div : Unit.mgpm3;
        // The custom path is used only while its checkbox is checked; otherwise the path shown in
        // the default label is used.
        _newChromatogram =
            _reCalcProcessor.GetChromatograms(flowNumber, unit, !_is31371, chbCustomPath.IsChecked.GetValueOrDefault() ? tbCustomPath.Text : (string)lblDefaultPath.Content);
        // _newChromatogram has already been overwritten at this point, so a null result also
        // clears any earlier one.
        if (_newChromatogram == null)
        {
            MessageBox.Show("Ошибка загрузки хроматограмм", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        if (!double.TryParse(tbAnDuration.Text, out var duration))
        {
            MessageBox.Show("Некорректное время измерения", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        var dbSearchChroma = _dbService.Chromatogram;
        // The search window is 10 seconds either side of AssayDate plus the duration in minutes.
        // For example, an assay at 12:00:00 with duration 20 gives 12:19:50 to 12:20:10.
        var timeFrom = _newChromatogram.AssayDate.AddMinutes(duration).AddSeconds(-10);
        var timeTo = _newChromatogram.AssayDate.AddMinutes(duration).AddSeconds(10);

        // Up to 1000 matches are listed, each labelled by its assay date in general ("G") format.
        dbSearchChroma.SelectChromatogramWithPeaks(timeFrom, timeTo, flowNumber, 1000)
            .ForEach(x => _lbData.Add(new ListBoxData { Chromatogram = x, ChromatogramName = x.AssayDate.ToString("G") }));

    }

    private void BtClearDir_Click(object sender, RoutedEventArgs e)
    {
        if (MessageBox.Show("Удалить файлы хроматограмм?", "Подтверждение", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
            MessageBoxResult.No)
        {
            return;
        }

        // Uses the same custom-or-default path choice as reading.
        _reCalcProcessor.ClearChromatogramsDir(chbCustomPath.IsChecked.GetValueOrDefault() ? tbCustomPath.Text : (string)lblDefaultPath.Content);
    }

    private void BtExit_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void BtReplaceChroma_Click(object sender, RoutedEventArgs e)
    {
        if (_oldChromatogram == null || _newChromatogram == null)
        {
            MessageBox.Show("Не выбрана хроматограмма для пересчёта", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        // No is the default button, so accepting the irreversible recalculation needs an explicit
        // Yes.
        if (MessageBox.Show("Пересчитать хроматограмму?" + System.Environment.NewLine + "Отменить это действие невозможно.", "Подтверждение", MessageBoxButton.YesNo, MessageBoxImage.Question,
                MessageBoxResult.No) == MessageBoxResult.No)
        {
            return;
        }
        // The agreement is shown only while the option is disabled. Accepting it saves Enabled =
        // true to the database, so later runs skip it.
        if (!_reCalcOptions.Enabled)
        {
            if (MessageBox.Show(_agreement, "Подтверждение",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No)
            {
                return;
            }
            _reCalcOptions.Enabled = true;
            _dbService.Option.UpdateReCalcOptions(_reCalcOptions);
        }
        

        // Drops every peak whose ComponentGroupId is set. This changes the selected chromatogram
        // object itself before it is passed on.
        _oldChromatogram.Peaks = _oldChromatogram.Peaks.Where(x => x.ComponentGroupId == Guid.Empty).ToList();

        if (_is31371)
        {
            _reCalcProcessor.Gost3137172008AssayReCalc(_oldChromatogram, _newChromatogram);
        }
        else
        {
            _reCalcProcessor.Gost533672009AssayReCalc(_oldChromatogram, _newChromatogram);
        }

        MessageBox.Show("Хроматограмма пересчитана", "", MessageBoxButton.OK, MessageBoxImage.Information);
        // Clearing both chromatograms means another recalculation needs a new read and a new
        // selection.
        _oldChromatogram = null;
        _newChromatogram = null;
        _lbData.Clear();
    }

    private void LbChromaSelect_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        // The cast relies on the list's SelectedValue resolving to a Chromatogram. It is null when
        // the list is cleared.
        _oldChromatogram = (Chromatogram)lbChromaSelect.SelectedValue;
    }

    private void Window_Closed(object sender, EventArgs e)
    {
        _dbService.Dispose();
    }
}

/// <summary>
/// One entry of the selection list, pairing a database chromatogram with its display text.
/// </summary>
public class ListBoxData
{
    public string ChromatogramName { get; set; }
    public Chromatogram Chromatogram { get; set; }
}

using System;
using System.Collections.Generic;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic;

/// <summary>
/// Градуировка по ГОСТ 35228-2024.
/// 
/// 1. Каждый баллон анализируется отдельно (номер потока + 0 для баллона 0, +1 для баллона 1)
/// 2. После получения 3+ хроматограмм на баллон выполняется проверка приемлемости
/// 3. При неприемлемости на баллоне - добираем хроматограммы до 6, при достижении лимита градуировка неудачна
/// 4. После приемлемости второго баллона выполняется итоговая обработка по обоим баллонам
/// </summary>
public class CalibrationGost352282024Logic : AnalysisLogic
{
    // Список хроматограмм первого баллона (NumberFlow + 0)
    private readonly List<Guid> _calibrationAssays0;

    // Список хроматограмм второго баллона (NumberFlow + 1)
    private readonly List<Guid> _calibrationAssays1;

    /// <summary>
    /// Set once RunLogic reports the end of collection; from then on Step only drives the switch
    /// back to the working stream and GetPurgeTime uses the normal purge time.
    /// </summary>
    private bool _isFinished;
    /// <summary>
    /// Stream to return to after calibration: the configured CalibrationSwitchToFlow, else the
    /// stream prepared before, else stream 0.
    /// </summary>
    private int _currentFlow;

    // Текущий баллон: 0 - первый, 1 - второй
    private int _phase;

    /// <summary>
    /// The run starts at 6 chromatograms; each retry on a cylinder that fails acceptability raises
    /// TotalChromatogramNumber by one.
    /// </summary>
    public CalibrationGost352282024Logic(int flow) : base(flow)
    {
        _calibrationAssays0 = new List<Guid>();
        _calibrationAssays1 = new List<Guid>();
        _phase = 0;

        MainStageName = "Calibration";
        TotalChromatogramNumber = 6;
        IsCalibrationLogic = 1;
    }

    protected override int GetPurgeTime()
    {
        // While cylinders are still being collected the extended purge applies; after the finish
        // the normal purge is used.
        return _isFinished ? (int)StartupOptions.PurgeTime.TotalMilliseconds : (int)StartupOptions.PurgeTimeEx.TotalMilliseconds;
    }

    protected override long Step()
    {
        if (!_isFinished)
        {
            // The stream number is offset by the phase, so cylinder 0 is sampled on NumberFlow and
            // cylinder 1 on NumberFlow + 1. A negative result means collection ended, by success
            // or by error.
            var result = RunLogic((int)NumberFlow + _phase, "Запуск градуировки");
            if (result >= 0)
                return result;
            _isFinished = true;
            // The switch flags are cleared so that SwitchFlow starts a new switch to the working
            // stream instead of treating the earlier cylinder switch as done.
            IsFlowSwitched = false;
            IsSwitchAttempted = false;
            // The phase goes back to 0 so that a later run of this instance begins again at the
            // first cylinder.
            _phase = 0;
        }
        return SwitchFlow(_currentFlow, true);
    }

    protected override void OnLogicError(string message = "", ErrorCodeBot reason = default)
    {
        OnCalibrationError(message, reason);
    }

    protected override void Initialization()
    {
        base.Initialization();

        _isFinished = false;
        // A negative setting means no fixed return stream is configured.
        _currentFlow = BotOptions.CalibrationSwitchToFlow;
        if (_currentFlow < 0)
        {
            _currentFlow = Preparation.CurrentFlow;
            if (_currentFlow < 0) _currentFlow = 0;
        }

        // The second check runs only when the identity check passes, because && short-circuits.
        var isCalibrationMixtureChecked = Processor.ActiveMixturesIdentityCheck(NumberFlow, 2);
        var isRecalculatedMixtureChecked = isCalibrationMixtureChecked && Processor.Gost352282024MixturesCheck(NumberFlow, false);
        bool mixturesCheckSuccessful = isCalibrationMixtureChecked && isRecalculatedMixtureChecked;

        if (!mixturesCheckSuccessful)
        {
            Logger.Error("Градуировка прервана из-за неудачной проверки смеси");
            // Marking the run finished here makes Step skip collection and go straight to
            // switching back.
            _isFinished = true;
            OnLogicError();
        }
    }

    protected override long RunProcessing()
    {
        if (State != StatusState.Processing)
            return -1;

        // Обработка первого баллона (фаза 0)
        if (_phase == 0)
        {
            // Both cylinder lists are locked, so any other code that reads them under the same
            // lock sees a consistent list.
            lock (_calibrationAssays0)
            {
                Guid assay;
                try
                {
                    // Flow = NumberFlow + 0 для первого баллона
                    assay = Processor.ProcessingChromatogram(
                        (int)NumberFlow, CurrentChromatogramId,
                        Unit.Conc, CurrentChromatogramTime);

                    // The assay is recorded only when processing succeeded; a thrown exception
                    // ends the whole calibration.
                    _calibrationAssays0.Add(assay);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error("Градуировка неудачна");
                    State = StatusState.Completing;
                    OnLogicError();
                    return -1;
                }

                // Минимум 3 хроматограммы для проверки приемлемости
                if (_calibrationAssays0.Count < 3)
                {
                    // The chromatogram counter still advances, but TotalChromatogramNumber is not
                    // raised because these first chromatograms are already part of the planned 6.
                    Logger.Info("Количество градуировочных хроматограмм меньше 3");
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }

                // Проверка приемлемости первого баллона
                var isAcceptable = Processor.Gost352282024CalibrationAssayCheck(_calibrationAssays0, NumberFlow, firstMixture: true);

                // firstMixture is true for the first cylinder and false for the second; its effect
                // is decided inside the processor.
                if (isAcceptable)
                {
                    // Первый баллон принят - переходим ко второму
                    Logger.Info("Хроматограммы по первому баллону прошли проверку приемлемости. Переход ко второму баллону");
                    // The purge, injection and stream state are re-initialised so the next cycle
                    // samples the second cylinder's stream.
                    _phase = 1;
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    // Only base.Initialization runs here: calling this class's override would
                    // repeat the mixture check and reset _isFinished and the return stream.
                    base.Initialization();
                    return 0;
                }

                // Проверяем, достигнут ли лимит
                if (_calibrationAssays0.Count == 6)
                {
                    // Лимит достигнут, но проверка не пройдена - завершаем неудачно
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по первому баллону");
                    // With the limit at 6 there can be at most 3 retries after the first check at
                    // 3 chromatograms (checks at 3, 4, 5, 6).
                    State = StatusState.Completing;
                    OnLogicError();
                    return -1;
                }

                // Добираем ещё хроматограмму
                TotalChromatogramNumber++;
                CurrentChromatogramNumber++;
                ResetLogicState();
                return 0;
            }
        }
        // Обработка второго баллона (фаза 1)
        else if (_phase == 1)
        {
            lock (_calibrationAssays1)
            {
                Guid assay;
                try
                {
                    // Flow = NumberFlow + 1 для второго баллона
                    assay = Processor.ProcessingChromatogram(
                        (int)NumberFlow + 1, CurrentChromatogramId,
                        Unit.Conc, CurrentChromatogramTime);

                    _calibrationAssays1.Add(assay);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Error("Градуировка неудачна");
                    State = StatusState.Completing;
                    OnLogicError();
                    return -1;
                }

                // Минимум 3 хроматограммы для проверки приемлемости
                if (_calibrationAssays1.Count < 3)
                {
                    Logger.Info("Количество градуировочных хроматограмм меньше 3");
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }

                // The first cylinder's list is locked as well because the final processing reads
                // both lists.
                lock (_calibrationAssays0)
                {
                    // Проверка приемлемости второго баллона
                    var isAcceptable = Processor.Gost352282024CalibrationAssayCheck(_calibrationAssays1, NumberFlow, firstMixture: false);

                    if (isAcceptable)
                    {
                        // Итоговая обработка хроматограмм обоих баллонов
                        var finalCheck = Processor.Gost352282024CalibrationAssayProcessing(
                            NumberFlow, _calibrationAssays0, _calibrationAssays1);

                        // When the final processing fails, the run does not end here; it falls
                        // through to the limit check and can collect more chromatograms for the
                        // second cylinder.
                        if (finalCheck)
                        {
                            Logger.Info("------------------------------");
                            Logger.Info("Градуировка удачна - завершена");
                            Logger.Info("------------------------------");
                            // Флаг ошибки НЕ устанавливаем - градуировка прошла успешно
                            State = StatusState.Completing;
                            return -1;
                        }
                    }
                }

                // Проверяем, достигнут ли лимит
                if (_calibrationAssays1.Count == 6)
                {
                    // Лимит достигнут, но проверка не пройдена - завершаем неудачно
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм по второму баллону");
                    State = StatusState.Completing;
                    OnLogicError();
                    return -1;
                }

                // Добираем ещё хроматограмму
                TotalChromatogramNumber++;
                CurrentChromatogramNumber++;
                ResetLogicState();
                return 0;
            }
        }

        // Reached only when the phase is neither 0 nor 1.
        return -1;
    }
}

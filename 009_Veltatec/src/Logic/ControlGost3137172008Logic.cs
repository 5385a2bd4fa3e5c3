/*
 * Runs a GOST 31371.7-2008 control check on a flow and then switches to the flow Preparation
 * reported. Step calls RunLogic on NumberFlow until it returns a negative value, then switches.
 * RunProcessing handles each chromatogram, stores its ID and asks the processor to judge the
 * collected control assays together. Two chromatograms are taken first, and one more if that check
 * fails, so the check sees two or three.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    public class ControlGost3137172008Logic : AnalysisLogic
    {
        private readonly List<Guid> _controlAssays;
        private bool _isFinished;
        private int _currentFlow;

        public ControlGost3137172008Logic(int flow) : base(flow)
        {
            _controlAssays = new List<Guid>();
            LogicCalibrationFormula = (int) CalibrationFormula.Gost31371_7_2008;
        }

        protected override long Step()
        {
            if (!_isFinished)
            {
                var res = RunLogic(NumberFlow, "Запуск контроля");
                if (res >= 0)
                    return res;

                _isFinished = true;
            }

            return SwitchFlow(_currentFlow, true);
        }

        protected override void Initialization()
        {
            base.Initialization();

            CalcOptions calcOptions;

            using (var db = DbFactory())
                calcOptions = db.Option.SelectCalcOptions();

            // With separate calibrations, the control cylinder must be two flows above the sample,
            // so flows 0 and 1 cannot hold one. The run is marked finished, and Step goes straight
            // to the flow switch.
            if (!calcOptions.IsGlobalCalibration && NumberFlow < 2)
            {
                Logger.Error("При выборе раздельных градуировок контрольный баллон подключается к потоку N+2 относительно пробы");
                Logger.Error("Контроль неудачен");

                _isFinished = true;
            }
            else
            {
                _isFinished = false;
            }

            _currentFlow = Preparation.CurrentFlow;
        }

        protected override long RunProcessing()
        {
            if (State != StatusState.Busy)
                return -1;

            lock (_controlAssays)
            {
                // A chromatogram that fails its own processing ends the control at once, before
                // its ID is stored.
                if (!Processor.Gost3137172008AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Control))
                {
                    Logger.Error("Контроль неудачен - некорректное измерение");
                    State = StatusState.Error;
                    return -1;
                }

                _controlAssays.Add(CurrentChromatogramId);

                if (_controlAssays.Count < 2)
                {
                    Logger.Info("Количество контрольных хроматограмм меньше 2");
                    // With one ID so far, the logic advances to the next chromatogram and returns
                    // 0 to keep the run going.
                    CurrentChromatogramNumber++;
                    ResetLogicState();
                    return 0;
                }

                // Проверка контроля
                var conResult = Processor.Gost3137172008ControlAssayProcessing(NumberFlow, _controlAssays);

                if (conResult)
                {
                    // Удачное завершение метода работы
                    Logger.Info("--------------------------");
                    Logger.Info("Контроль удачен - завершён");
                    Logger.Info("--------------------------");
                    // Success ends with State Error and -1, like the failure exits.
                    State = StatusState.Error;
                    return -1;
                }

                // Неудачное завершение метода работы
                if (_controlAssays.Count >= 3)
                {
                    // Reached only with three IDs, since a failed check at two falls through to
                    // one more chromatogram.
                    Logger.Error("Контроль неудачен");
                    State = StatusState.Error;
                    return -1;
                }

                CurrentChromatogramNumber++;
                ResetLogicState();

                return 0;
            }
        }
    }
}

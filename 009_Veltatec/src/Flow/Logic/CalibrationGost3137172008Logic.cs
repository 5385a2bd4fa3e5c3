/*
 * Runs calibration as repeated analyses on NumberFlow. RunLogic drives device init, the flow
 * switch and each assay run, while RunProcessing collects one chromatogram id per run. Once at
 * least three ids exist, RunProcessing passes the list to the processor. Calibration stops on
 * success or after five chromatograms, after which Step calls SwitchFlow with the flow recorded at
 * initialization.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Device;
using Veltatec.Tools;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний градуировки ГОСТ 31371.7-2008
    /// </summary>
    public class CalibrationGost3137172008Logic : AnalysisLogic
    {
        // список идентификаторов хроматограмм градуировки
        private readonly List<Guid> _calibrationAssays;
        private bool _isFinished; // маркер окончания градуировки
        private int _currentFlow; // первоначальный номер потока

        /// <summary>
        /// Конструктор объекта конечного автомата состояний градуировки ГОСТ 31371.7-2008
        /// </summary>
        /// <param name="flow">Номер потока пробоподготовки</param>
        public CalibrationGost3137172008Logic(int flow)
            : base(flow)
        {
            _calibrationAssays = new List<Guid>();
        }

        protected override int GetPurgeTime(StartupOptions options)
        {
            // Uses the extended purge time instead of the PurgeTime used by the base class.
            return (int) options.PurgeTimeEx.TotalMilliseconds;
        }

        protected override long Step(IDevice device, IPreparation preparation, StartupOptions options)
        {
            if (!_isFinished)
            {
                var analysis = RunLogic(device, preparation, options, NumberFlow, "Запуск градуировки");
                if (analysis >= 0)
                {
                    return analysis;
                }

                // Once RunLogic returns a negative value, the analysis part is not entered again.
                _isFinished = true;
            }

            return SwitchFlow(preparation, options, _currentFlow, true);
        }

        protected override void Initialization(IDevice device, IPreparation preparation, ILogger logger, Processor.IProcessor processor, Func<IDbService> dbFactory)
        {
            base.Initialization(device, preparation, logger, processor, dbFactory);

            _isFinished = false;
            _currentFlow = preparation.CurrentFlow;
            // Clears ids from any earlier run of this instance, so the limits of three and five
            // apply to each run.
            lock (_calibrationAssays) { _calibrationAssays.Clear(); }
        }

        protected override long RunProcessing()
        {
            if (State != StatusState.Processing)
            {
                return -1L;
            }

            lock (_calibrationAssays)
            {
                _calibrationAssays.Add(Processor.ProcessingChromatogram(NumberFlow));

                // With fewer than three ids the state goes back to StartAssay and 0 is returned.
                // The Run loop therefore steps again without sleeping, and RunAssay begins another
                // run.
                if (_calibrationAssays.Count < 3)
                {
                    Logger.Info("Количество градуировочных хроматограмм меньше 3");

                    State = StatusState.StartAssay;

                    return 0L;
                }

                if (Processor.Gost3137172008CalibrationAssayProcessing(NumberFlow, _calibrationAssays))
                {
                    Logger.Info("Градуировка удачна - завершена");

                    State = StatusState.Stop;

                    return -1L;
                }

                // Example: failed checks at 3 and 4 ids loop for another run, and a failed check
                // at 5 ends calibration as unsuccessful.
                if (_calibrationAssays.Count == 5)
                {
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм");

                    State = StatusState.Stop;

                    return -1L;
                }

                State = StatusState.StartAssay;

                return 0L;
            }
        }
    }
}

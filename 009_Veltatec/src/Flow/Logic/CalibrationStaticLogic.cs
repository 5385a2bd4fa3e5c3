using System;
using System.Collections.Generic;
using System.Configuration;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Device;
using Veltatec.Flow.Helpers;
using Veltatec.Tools;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний градуировки с постоянным объемом дозации
    /// </summary>
    public class CalibrationStaticLogic : AnalysisLogic
    {
        // список идентификаторов хроматограмм градуировки
        private readonly List<Guid> _calibrationAssays;
        /// <summary>
        /// Set once RunLogic returns -1, then only the switch back to the original flow is done.
        /// </summary>
        private bool _isFinished; // маркер окончания градуировки
        private int _currentFlow; // первоначальный номер потока
        private double _check; // погрешность расчетного объема дозирования

        /// <summary>
        /// Конструктор объекта конечного автомата состояний градуировки с постоянным объемом дозации
        /// </summary>
        /// <param name="flow">Номер потока пробоподготовки</param>
        public CalibrationStaticLogic(int flow)
            : base(flow)
        {
            _calibrationAssays = new List<Guid>();
        }

        /// <summary>
        /// Calibration purges use the extended purge time.
        /// </summary>
        protected override int GetPurgeTime(StartupOptions options)
        {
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

                _isFinished = true;
            }

            // Returns to the flow that was current at start, purging again, before the job ends.
            return SwitchFlow(preparation, options, _currentFlow, true);
        }

        protected override void Initialization(IDevice device, IPreparation preparation, ILogger logger, Processor.IProcessor processor, Func<IDbService> dbFactory)
        {
            base.Initialization(device, preparation, logger, processor, dbFactory);

            _isFinished = false;
            lock (_calibrationAssays)
            {
                _calibrationAssays.Clear();
            }
            // Captured before any switching, so the original flow can be restored.
            _currentFlow = preparation.CurrentFlow;
            // Tolerance passed to the processor; default 10.0 when not configured.
            _check = ConfigurationManager.AppSettings.GetValue("CalibrationStaticCheck", 10.0);
        }

        protected override long RunProcessing()
        {
            if (State != StatusState.Processing)
            {
                return -1L;
            }

            // The list collects all chromatograms of this run; it is cleared at initialization,
            // so a second run of the same instance starts from an empty list.
            lock (_calibrationAssays)
            {
                _calibrationAssays.Add(Processor.ProcessingChromatogram(NumberFlow));

                if (Processor.StaticCalibrationAssayProcessing(NumberFlow, _calibrationAssays, _check))
                {
                    Logger.Info("Градуировка удачна - завершена");

                    State = StatusState.Stop;

                    return -1L;
                }

                // At most 5 chromatograms; reaching 5 without a pass stops the job.
                if (_calibrationAssays.Count == 5)
                {
                    Logger.Error("Градуировка неудачна - достигнут лимит хроматограмм");

                    State = StatusState.Stop;

                    return -1L;
                }

                // Back to StartAssay, so the next pass skips device setup and flow switching and
                // starts the channels after a one-minute pause.
                State = StatusState.StartAssay;

                return 60 * 1000L;
            }
        }
    }
}

/*
 * Puts the instrument into its cooling method on channel 0, retrying every 60 seconds until the
 * device confirms the method. It then waits in 30-second steps for the device to report ready.
 * When built with powerOff, Finalization calls HasSystem.Shutdown after the run, whether the loop
 * ended normally, was cancelled or threw.
 */
using System.Configuration;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Device;
using Veltatec.Tools;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний охлаждения прибора
    /// </summary>
    public class CoolingLogic : BaseLogic
    {
        private ILogger _logger;

        private bool _isCooling; // маркер установки метода охлаждения

        /// <summary>
        /// Set at construction and read only in Finalization.
        /// </summary>
        private readonly bool _isPowerOff;

        public CoolingLogic(bool powerOff = false)
        {
            _isPowerOff = powerOff;
        }

        protected override long Step(IDevice device, IPreparation preparation, StartupOptions options)
        {
            // автоматика автозапуска или нет соединения с прибором
            if (!options.IsAutomationEnabled || !device.IsConnected)
            {
                return -1L;
            }

            // установка метода охлаждения
            if (!_isCooling)
            {
                _logger.Info("Охлаждение прибора - установка метода");

                var method = ConfigurationManager.AppSettings["MethodCooling"];

                // The method name is read from config on each step, and cooling does not advance
                // until the device reports that method as set.
                var isSetMethod = device.IsSetMethod(0, method);
                if (isSetMethod != true)
                {
                    device.SetMethod(0, method);

                    return 60 * 1000L; // время установки звездочек, 60 секунд
                }

                // After confirmation, the method check is skipped for the rest of the run.
                _isCooling = true;
            }

            // ожидание готовности прибора
            if (!device.IsReady)
            {
                _logger.Info("Охлаждение прибора - ждем");

                return 30 * 1000L;
            }

            return -1L;
        }

        protected override void Initialization(IDevice device, IPreparation preparation, ILogger logger, Processor.IProcessor processor, System.Func<IDbService> dbFactory)
        {
            base.Initialization(device, preparation, logger, processor, dbFactory);

            _logger = logger;

            _isCooling = false;
        }

        protected override void Finalization(IDevice device, IPreparation preparation, ILogger logger, Processor.IProcessor processor, System.Func<IDbService> dbFactory)
        {
            base.Finalization(device, preparation, logger, processor, dbFactory);

            if (_isPowerOff)
            {
                HasSystem.Shutdown(1);
            }
        }
    }
}

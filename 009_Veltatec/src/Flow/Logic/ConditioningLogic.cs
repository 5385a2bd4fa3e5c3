/*
 * Conditions the instrument. The first step sets the conditioning method from config on channel 0.
 * Later steps sleep 30 seconds at a time until the device reports ready, and one more step returns
 * the configured conditioning time so the Run loop sleeps that long before ending. Both markers
 * are reset in Initialization.
 */
using System.Configuration;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Device;
using Veltatec.Tools;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний кондиционирования прибора
    /// </summary>
    public class ConditioningLogic : BaseLogic
    {
        private ILogger _logger;

        private bool _isSetMethod; // маркер установки метода кондиционирования
        private bool _isConditioning; // маркер выставления времени кондиционирования

        protected override long Step(IDevice device, IPreparation preparation, StartupOptions options)
        {
            // автоматика автозапуска или нет соединения с прибором
            if (!options.IsAutomationEnabled || !device.IsConnected)
            {
                // A negative result makes the Run loop stop at once, whatever stage was reached.
                return -1L;
            }

            // установка метода кондиционирования
            if (!_isSetMethod)
            {
                _logger.Info("Кондиционирование прибора");

                // установка номерного метода
                device.SetMethod(0, ConfigurationManager.AppSettings["MethodConditioning"]);

                // The method is sent once per run, and the code does not check that the device
                // accepted it.
                _isSetMethod = true;
            }

            // ожидание готовности прибора
            if (!device.IsReady)
            {
                _logger.Info("Прибор не готов - ждем");

                return 30 * 1000L;
            }

            // выставление времени кондиционирования
            if (!_isConditioning)
            {
                _logger.Info("Кондиционирование прибора - ждем {0}", options.ConditioningTime);

                _isConditioning = true;

                // The Run loop sleeps for this time, and the next step reaches the final return.
                // If this time exceeds the logic timeout, the next loop pass throws
                // TimeoutException instead.
                return (int) options.ConditioningTime.TotalMilliseconds;
            }

            return -1;
        }

        protected override void Initialization(IDevice device, IPreparation preparation, ILogger logger, Processor.IProcessor processor, System.Func<IDbService> dbFactory)
        {
            base.Initialization(device, preparation, logger, processor, dbFactory);

            _logger = logger;

            _isSetMethod = false;
            _isConditioning = false;
        }
    }
}

using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Device;
using Veltatec.Tools;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний ожидания переключения потока пробоподготовки
    /// </summary>
    public class ChangeFlowLogic : BaseLogic
    {
        /// <summary>
        /// When true, a purge wait follows the flow switch.
        /// </summary>
        private readonly bool _force; // маркер принудительной установки потока и выдержки времени
        private bool _isSwitchFlow; // маркер переключения потока при первом шаге автомата

        public int NumberFlow { get; private set; }

        /// <summary>
        /// Инициализация объекта конечного автомата состояний ожидания переключения потока пробоподготовки
        /// </summary>
        /// <param name="flow">Номер потока пробоподготовки</param>
        /// <param name="force">Маркер принудительной установки потока и выдержки времени</param>
        public ChangeFlowLogic(int flow, bool force = true)
        {
            NumberFlow = flow;
            _force = force;
        }

        /// <summary>
        /// Метод получения времени продувки потока пробоподготовки
        /// </summary>
        /// <param name="options">Настройки приложения из БД</param>
        /// <returns>Результат получения времени продувки потока пробоподготовки</returns>
        protected virtual int GetPurgeTime(StartupOptions options)
        {
            // PurgeTime of 90 s gives 90 000 ms; above about 24.8 days the cast to int overflows.
            return (int) options.PurgeTime.TotalMilliseconds;
        }

        /// <summary>
        /// Метод ожидания шага установки потока пробоподготовки и выдержка времени
        /// </summary>
        /// <param name="preparation">Объект работы с пробоподготовкой</param>
        /// <param name="options">Настройки приложения из БД</param>
        /// <param name="flow">Номер потока</param>
        /// <param name="purge">Маркер ожидания выдержки времени продувки потока пробоподготовки</param>
        /// <returns>Результат выполнения шага автомата</returns>
        protected long SwitchFlow(IPreparation preparation, StartupOptions options, int flow, bool purge)
        {
            // поток пробоподготовки уже выставлен
            if (_isSwitchFlow)
            {
                return -1;
            }

            // ожидание шага установки потока пробоподготовки
            if (preparation.CurrentFlow != flow)
            {
                // Switching is asked for again every second until the preparation reports the
                // target flow.
                preparation.SwitchToFlow(flow);

                return 1000L;
            }

            // Set before the purge wait is returned, so the purge delay is spent in Run's sleep
            // and the next call ends at the guard above.
            _isSwitchFlow = true;

            // ожидание выдержки времени продувки потока пробоподготовки
            return purge
                ? GetPurgeTime(options)
                : -1L;
        }

        /// <summary>
        /// Функция обработки автомата
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="preparation">Объект работы с пробоподготовкой</param>
        /// <param name="options">Настройки приложения из БД</param>
        /// <returns>Результат обработки автомата</returns>
        protected override long Step(IDevice device, IPreparation preparation, StartupOptions options)
        {
            // автоматика выключена - дальше идти нельзя
            if (!options.IsAutomationEnabled)
            {
                return -1;
            }

            // инициализация прибора
            var initDevice = InitDevice(device, options, -1);

            // The flow is switched only after the device is connected and ready.
            return initDevice >= 0 ? initDevice : SwitchFlow(preparation, options, NumberFlow, _force);
        }

        /// <summary>
        /// Метод инициализации объектов автомата
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="preparation">Объект работы с пробоподготовкой</param>
        /// <param name="logger">Объект журнала событий</param>
        /// <param name="processor">Объект обработки хроматограмм</param>
        /// <param name="dbFactory">Объект работы с БД</param>
        protected override void Initialization(IDevice device, IPreparation preparation, ILogger logger, Processor.IProcessor processor, System.Func<IDbService> dbFactory)
        {
            base.Initialization(device, preparation, logger, processor, dbFactory);

            _isSwitchFlow = false;
        }
    }
}

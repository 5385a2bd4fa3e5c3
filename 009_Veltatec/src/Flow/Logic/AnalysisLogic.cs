using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Device;
using Veltatec.Flow.Helpers;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний анализа
    /// </summary>
    public class AnalysisLogic : ChangeFlowLogic
    {
        /// <summary>
        /// Drives RunLogic/RunAssay; Stop is both the starting state and the finished state.
        /// </summary>
        protected StatusState State; // текущее состояние автомата

        /// <summary>
        /// Инициализация объекта конечного автомата состояний анализа
        /// </summary>
        /// <param name="flow">Номер потока пробоподготовки</param>
        public AnalysisLogic(int flow)
            : base(flow)
        {
            State = StatusState.Stop;
        }

        protected override long Step(IDevice device, IPreparation preparation, StartupOptions options)
        {
            // RunLogic always purges on switch, whatever the force flag given to the base.
            return RunLogic(device, preparation, options, NumberFlow, "Запуск анализа");
        }

        /// <summary>
        /// Метод запуска анализа
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="preparation">Объект работы с пробоподготовкой</param>
        /// <param name="options">Настройки приложения из БД</param>
        /// <param name="flow">Номер потока</param>
        /// <param name="message">Сообщение события журнала</param>
        /// <returns>Результат запуска анализа</returns>
        protected long RunLogic(IDevice device, IPreparation preparation, StartupOptions options, int flow, string message)
        {
            long res;

            // инициализация автомата
            if (State == StatusState.Stop)
            {
                // The method setup stages run only while State is Stop; after the state changes,
                // device connection is no longer checked.
                res = InitDevice(device, options, flow);
                if (res >= 0)
                {
                    return res;
                }

                // запуск анализа
                Logger.Info(message);

                State = StatusState.StartAssay;

                // A negative AtmospherePressure means no reading yet; it is asked for again each
                // second below.
                device.ReadAtmospherePressure();

                return 1000L;
            }

            // ожидание считывания атмосферного давления
            if (device.AtmospherePressure < 0.0f)
            {
                device.ReadAtmospherePressure();

                return 1000L;
            }

            // The flow is switched and purged only after pressure is known, and before any channel
            // is started.
            res = SwitchFlow(preparation, options, flow, true);
            if (res >= 0)
            {
                return res;
            }

            // запуск анализа
            res = RunAssay(device, flow);
            if (res >= 0)
            {
                return res;
            }

            res = RunProcessing();
            if (res >= 0)
            {
                return res;
            }

            return -1L;
        }

        /// <summary>
        /// Метод запуска анализа для пар каналов и методов
        /// </summary>
        /// <param name="device">Объект работы с прибором</param>
        /// <param name="flow">Номер потока</param>
        /// <returns>Результат запуска анализа</returns>
        protected long RunAssay(IDevice device, int flow)
        {
            // ожидание шага перехода в режим запуска анализа
            if (State == StatusState.StartAssay)
            {
                // One-second pause between entering start mode and starting channels.
                Logger.Info("Переходим в режим запуска анализа");

                State = StatusState.StartChannels;

                return 1000L;
            }

            // запуск анализа на пару канал, метод
            if (State == StatusState.StartChannels)
            {
                var success = true;

                foreach (var method in GetMethodsList(flow))
                {
                    // A channel counts as started only on StatusAssay.Started; any other state
                    // causes another StartAssay on each one-second pass.
                    var state = device.IsAssayState(method.Key);
                    if (state == StatusAssay.Started)
                    {
                        continue;
                    }

                    device.StartAssay(method.Key);

                    success = false;
                }

                if (!success)
                {
                    return 1000L;
                }

                Logger.Info("Переходим в режим ожидания анализа");

                // No return here, so the wait check below runs in the same step.
                State = StatusState.WaitAssay;
            }

            // ожидание окончания анализа для пар каналов и методов
            if (State == StatusState.WaitAssay)
            {
                // Finished means no channel still reports Started; with an empty method list this
                // is true at once.
                var success = GetMethodsList(flow).All(method => device.IsAssayState(method.Key) != StatusAssay.Started);

                if (!success)
                {
                    return 1000L;
                }

                Logger.Info("Переходим в режим обработки анализов");

                State = StatusState.Processing;

                // Two-second wait before processing the finished chromatograms.
                return 2000L;
            }

            return -1L;
        }

        /// <summary>
        /// Метод обработки анализов
        /// </summary>
        /// <returns>Результат обработки анализов</returns>
        protected virtual long RunProcessing()
        {
            // Plain analysis has no processing step; the job ends here and State stays Processing.
            return -1L;
        }
    }
}

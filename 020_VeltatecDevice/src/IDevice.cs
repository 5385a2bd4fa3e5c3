using Veltatec.Link;
using Veltatec.Tools;
using System.Collections.Generic;

namespace Veltatec.Device
{
    /// <summary>
    /// Many members take an int device identifying which instrument issued the command, while
    /// others take a channel or a flow index, so these numbers are not interchangeable.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Проверяет, подключен ли прибор к компьютеру
        /// </summary>
        /// <param name="device">Устройство, которое нужно проверить</param>
        /// <returns>True, если прибор подключен и False в противном случае</returns>
        bool IsConnected(int device);

        /// <summary>
        /// Проверяет, готов ли прибор хроматографу
        /// </summary>
        /// <param name="device">Устройство, которое нужно проверить</param>
        /// <returns>True, если прибор готов и False в противном случае</returns>
        bool IsReady(int device);

        int CurrentFlow { get; }

        /// <summary>
        /// ReadAtmospherePressure returns void, so the requested value can only be seen here, and
        /// it is meaningful only after a read has completed.
        /// </summary>
        float AtmospherePressure { get; }

        /// <summary>
        /// GetRegistrationStatus returns void; the result of that request surfaces only through
        /// this property.
        /// </summary>
        int RegistrationStatus { get; }

        /// <summary>
        /// GetMethodAssayTime returns void, so its result can only appear in this string-keyed
        /// dictionary. Check that a key exists before indexing, or a KeyNotFoundException is
        /// thrown.
        /// </summary>
        Dictionary<string, int> MethodTimes { get; }

        /// <summary>
        /// GetVeltatecVersion returns void; the firmware version it requests is exposed only through
        /// this property.
        /// </summary>
        int VeltatecVersion { get; }

        int VeltatecAccessLevel { get; }

        bool IsFlowStopping { get; }

        /// <summary>
        /// Подключить прибор
        /// </summary>
        /// <param name="device">От какого прибора поставлена команда на подключение</param>
        void Connect(int device);

        /// <summary>
        /// Отключить прибор
        /// </summary>
        /// <param name="device">От какого прибора поставлена команда на отключение</param>
        void Disconnect(int device);

        /// <summary>
        /// Установить метод каналу
        /// </summary>
        /// <param name="channel">Канал</param>
        /// <param name="methodName">Имя метода</param>
        void SetMethod(int channel, string methodName);

        /// <summary>
        /// The nullable result gives a third outcome besides set and not set. Callers must handle
        /// null explicitly instead of treating it as false.
        /// </summary>
        bool? IsSetMethod(int channel, string methodName);

        /// <summary>
        /// Отправляет прибор на подготовку
        /// </summary>
        void Prepare(int device);

        /// <summary>
        /// Включить поток носителя
        /// </summary>
        /// <param name="dataIndex">Номер потока в программе</param>
        /// <param name="number">
        /// Номер потока на контроллере. Для ПУКа нужно его устанавливать меньше или равным 2, иначе будет использоваться УРРГ.
        /// </param>
        void SwitchToFlow(int dataIndex, int number);

        /// <summary>
        /// Включить поток носителя на ПУКе
        /// </summary>
        /// <param name="dataIndex">Номер потока в программе</param>
        /// <param name="number">
        /// Номер потока на контроллере.
        /// </param>
        void SwitchToFlowPUK(int dataIndex, int number);

        /// <summary>
        /// Запустить анализ на указанном канале
        /// </summary>
        /// <param name="dataIndex">Номер текущей подцикограммы</param>
        /// <param name="channel">Канал</param>
        void StartAssay(int dataIndex, int channel);

        /// <summary>
        /// Проверяет текущее состояние анализа
        /// </summary>
        /// <param name="channel">Канал, по которому определить состояние</param>
        /// <returns>Состояния</returns>
        StatusAssay IsAssayState(int channel);

        /// <summary>
        /// Запрашивает атмосферное давление с прибора
        /// </summary>
        void ReadAtmospherePressure();

        /// <summary>
        /// Запрашивает состояние регистрации
        /// </summary>
        void GetRegistrationStatus();

        /// <summary>
        /// Запрашивает время метода
        /// </summary>
        void GetMethodAssayTime(string methodName);

        /// <summary>
        /// Устанавливает расход на указанном канале
        /// </summary>
        /// <param name="channel">Канал, по которому устанавливается расход</param>
        /// <param name="flow">Расход</param>
        void SetChannelFlow(int channel, int flow);

        /// <summary>
        /// Устанавливает состояние дискретного выхода на ПУКе
        /// </summary>
        /// <param name="valveDO">Номер дискретного выхода</param>
        /// <param name="state">Состояние</param>
        void SetPUKDO(int valveDO, int state);

        /// <summary>
        /// Запрашивает состояние дискретного выхода на ПУКе
        /// </summary>
        /// <param name="valveDO">Номер дискретного выхода</param>
        /// <returns>Состояние дискретного выхода</returns>
        int GetPUKDOState(int valveDO);

        /// <summary>
        /// Сбрасывает состояния всех состояний на ПУКе
        /// </summary>
        void ResetPUKDOStates();

        /// <summary>
        /// Запрашивает версию прошивки хроматографа
        /// </summary>
        void GetVeltatecVersion();

        bool HasErrors();

        /// <summary>
        /// Returns an array for one device; callers should not assume it is non-empty.
        /// </summary>
        GaseData[] GetGaseData(int device);

        uint GetMethodChecksum(string method);

        /// <summary>
        /// Сбрасывает установленный расход (и устанавливает нулевой)
        /// </summary>
        void ResetCurrentFlow();

        /// <summary>
        /// Останавливает поток на ПУКе
        /// </summary>
        void StopFlowPUK();

        /// <summary>
        /// Запускает поток на ПУКе
        /// </summary>
        /// <param name="flow">Расход</param>
        void StartFlowPUK(int flow);

        /// <summary>
        /// Обновляет данные о потоках
        /// </summary>
        /// <param name="dataIndex">Номер текущего потока</param>
        void UpdateFlowData(int dataIndex);
    }
}

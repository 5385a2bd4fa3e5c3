namespace Veltatec.Flow.Device
{
    public enum StatusAssay
    {        
        /// <summary>
        /// Не запущен
        /// </summary>        
        None = 0,        
        /// <summary>
        /// Начат
        /// </summary>
        Started = 1,
        /// <summary>
        /// Закончен
        /// </summary>
        Stopped = 2
    }

    /// <summary>
    /// Stages of one assay cycle, from starting the assay to stopping.
    /// </summary>
    public enum StatusState
    {
        StartAssay = 0,
        StartChannels = 1,
        WaitAssay = 2,
        Processing = 3,
        Stop = 4
    }
    
    /// <summary>
    /// Интерфейс, содержащий в себе существенную информацию об устройстве
    /// </summary>
    public interface IDevice
    {
        int Mode { get; }
        /// <summary>
        /// Флаг - подключен ли?
        /// </summary>
        bool IsConnected { get; }        
        bool IsInit { get; }
        bool IsReady { get; }
        bool IsError { get; }

        /// <summary>
        /// Номер текущего потока
        /// </summary>
        int CurrentFlow { get;}
        float AtmospherePressure { get; }
        void Connect();
        void Disconnect();
        void SetMethod(int channel, string methodName);
        /// <summary>
        /// Null means the method state for the channel is not known yet.
        /// </summary>
        bool? IsSetMethod(int channel, string methodName);
        void Prepare();

        /// <summary>
        /// Переключить на поток
        /// </summary>
        /// <param name="number">Номер потока</param>
        void SwitchToFlow(int number);

        /// <summary>
        /// Начать замер
        /// </summary>
        /// <param name="channel">Номер канала</param>
        void StartAssay(int channel);
        void ReadAtmospherePressure();
        /// <summary>
        /// Состояние замера
        /// </summary>
        /// <param name="channel">Номер канала</param>
        /// <returns>Состояние замера</returns>
        StatusAssay IsAssayState(int channel);        
    }
}

namespace Veltatec.Device
{
    /// <summary>
    /// Статус анализа
    /// </summary>
    public enum StatusAssay
    {
        /// <summary>
        /// None is 0, so an unassigned StatusAssay field defaults to it rather than to Started.
        /// </summary>
        None = 0,
        /// <summary>
        /// Статус запущен
        /// </summary>
        Started = 1,
        /// <summary>
        /// Анализ остановлен
        /// </summary>
        Stopped = 2,
        Start = Started,
        Run = Started,
        Running = Started,
        Stop = Stopped,
    }
}

namespace Veltatec.Device
{
    /// <summary>
    /// Состояния запуска анализа
    /// </summary>
    public enum StatusState
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their numbers. Keep them stable
        /// wherever they are stored or compared as ints.
        /// </summary>
        StartAssay = 0,
        StartChannels = 1,
        WaitAssay = 2,
        Processing = 3,
        Stop = 4,
    }
}

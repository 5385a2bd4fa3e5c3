namespace Veltatec.Flow.Watchdog
{
    /// <summary>
    /// Channels the watchdog asks the workstation about; any answer shows it is alive.
    /// </summary>
    public enum VeltatecChannelEnum
    {
        Dummy = 0
    }
}

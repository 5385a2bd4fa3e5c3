namespace Veltatec.Flow.Device
{
    /// <summary>
    /// Stream selector used by the logic alongside the device.
    /// </summary>
    public interface IPreparation
    {
        int CurrentFlow { get; }
        void SwitchToFlow(int number);
    }
}

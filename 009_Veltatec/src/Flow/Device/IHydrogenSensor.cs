namespace Veltatec.Flow.Device
{
    /// <summary>
    /// Implementations refresh sensor readings on each Update call.
    /// </summary>
    internal interface IHydrogenSensor
    {
        void Update();
    } 
}

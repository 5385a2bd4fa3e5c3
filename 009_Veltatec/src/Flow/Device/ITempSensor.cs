namespace Veltatec.Flow.Device
{
    /// <summary>
    /// Implementations refresh temperature readings on each Update call.
    /// </summary>
    internal interface ITempSensor
    {
        void Update();
    } 
}

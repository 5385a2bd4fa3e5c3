using System.Runtime.InteropServices;

namespace Susi4.APIs
{
    /// <summary>
    /// P/Invoke into the watchdog functions of the native Susi4 library. Times are in milliseconds.
    /// </summary>
    public static class SusiWDog
    {
        [DllImport("Susi4")]
        public static extern uint SusiWDogGetCaps(uint Id, uint ItemId, out uint pValue);

        [DllImport("Susi4")]
        public static extern uint SusiWDogStart(uint Id, uint DelayTime, uint EventTime, uint ResetTime, uint EventType);

        [DllImport("Susi4")]
        public static extern uint SusiWDogTrigger(uint Id);

        [DllImport("Susi4")]
        public static extern uint SusiWDogStop(uint Id);
    }
}

/*
 * Common lifecycle for hardware watchdogs: init, periodic ping, stop, health flag.
 */
namespace Veltatec.Flow.Watchdog
{
    public interface IWatchdogWorker
    {
        void InitLib();
        void CheckAndPing();
        void StopWDog();
        bool IsStatusOk { get; }
    }
}

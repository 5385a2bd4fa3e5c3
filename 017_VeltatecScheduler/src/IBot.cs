/*
 * Facade over the scheduler, job queue and workers; UpdateDeviceTask returns the device task bit
 * mask it computed and passed on.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.Scheduler
{
    public interface IBot
    {
        void Start(bool switchToFlow0, bool supportSingleTaskSequence);

        void Stop();

        void Close();

        void Clear();

        void EnqueueJob(SchedulerAction action, int flow);

        void UpdateScheduler();

        void EmergencyShutdown();

        void SchedulerResetSequenceIndex();

        void UpdateStartupOptions(StartupOptions startupOptions);

        uint UpdateDeviceTask();
    }
}

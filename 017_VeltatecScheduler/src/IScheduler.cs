/*
 * Schedule loop contract: CoreLogic starts and stops it, feeds it device masks and options, and
 * triggers reloads.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.Scheduler
{
    public interface IScheduler
    {
        void ResetSequenceIndex();

        void Start(int logicThreads, bool supportSingleTaskSequence);

        void Stop();

        void UpdateDeviceTask(uint deviceTask);

        void UpdateStartupOptions(StartupOptions startupOptions);

        void UpdateTasks();
    }
}

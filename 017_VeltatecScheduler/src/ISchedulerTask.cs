/*
 * One worker's contract: start, stop, a pause flag and a device-task bit mask.
 */
using System.Collections.Generic;
using Veltatec.DataBase.Models;

namespace Veltatec.Scheduler
{
    public interface ISchedulerTask
    {
        bool Paused { get; set; }

        uint GetDeviceTask(List<SchedulerAction> currentTasks);

        void Start();

        void Stop();
    }
}

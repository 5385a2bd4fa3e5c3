/*
 * Gives one bot interface over the link, the scheduler, the shared job queue and a pool of worker
 * tasks. The pool holds the stored LogicThreads option plus one reserve worker. Start runs every
 * worker but the reserve and passes their count to the scheduler, while EmergencyShutdown stops
 * them and starts the reserve on an Emergency job. UpdateDeviceTask reads the current tasks from
 * the database and builds a bit mask through the reserve worker. It pauses or resumes workers
 * around queued validation and hands the mask to the scheduler loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.Link;

namespace Veltatec.Scheduler
{
    public class CoreLogic : IBot
    {
        private readonly ILink _link;
        private readonly IScheduler _scheduler;
        /// <summary>
        /// Worker pool; the last element is the reserve, which Start skips and which
        /// UpdateDeviceTask and EmergencyShutdown use.
        /// </summary>
        private readonly List<ISchedulerTask> _schedulerTasks;
        private readonly ISchedulerQueue _queue;
        private readonly Func<DataBase.IDbService> _dbFactory;
        /// <summary>
        /// Set while validation has paused the middle workers, so pausing and resuming happen once
        /// per validation episode, not on every call.
        /// </summary>
        private bool _validationTriggered;

        public CoreLogic(
            ILink link,
            IScheduler scheduler,
            Func<ISchedulerTask> schedulerTaskFactory,
            ISchedulerQueue queue,
            Func<DataBase.IDbService> dbFactory)
        {
            _link = link;
            _scheduler = scheduler;
            _dbFactory = dbFactory;
            _schedulerTasks = new List<ISchedulerTask>();
            _queue = queue;
            _validationTriggered = false;

            int threads;
            using (var db = dbFactory())
            {
                threads = db.Option.SelectBotOptions().LogicThreads;
            }
            // A stored value below one becomes one, then one reserve worker is added: LogicThreads
            // 0 or 1 gives two workers, 4 gives five.
            if (threads < 1)
                threads = 1;
            threads += 1;
            for (int i = 0; i < threads; i++)
            {
                _schedulerTasks.Add(schedulerTaskFactory());
            }
        }

        public void Start(bool switchToFlow0, bool supportSingleTaskSequence)
        {
            _link.Start();
            _queue.ClearJobs();
            if (switchToFlow0)
            {
                _queue.EnqueueJob(
                    new SchedulerJob(SchedulerAction.CleanupOperations, 0));
            }

            // The same count of running workers goes to the scheduler, which compares it with the
            // current task count in sequential mode.
            int count = _schedulerTasks.Count - 1;
            _scheduler.Start(count, supportSingleTaskSequence);
            for (int i = 0; i < count; i++)
            {
                _schedulerTasks[i].Start();
            }
        }

        public void Stop()
        {
            _link.Stop();

            _scheduler.Stop();
            foreach (var task in _schedulerTasks)
            {
                task.Stop();
            }
        }

        public void Close()
        {
            // Workers are not stopped here; the queue ends up holding only a Close job with flow
            // -1.
            _scheduler.Stop();
            _queue.ClearJobs();
            _queue.EnqueueJob(new SchedulerJob(SchedulerAction.Close, -1));
        }

        public void Clear()
        {
            _queue.ClearJobs();
        }

        public void EnqueueJob(SchedulerAction action, int flow)
        {
            _queue.EnqueueJob(new SchedulerJob(action, flow));
        }

        public void UpdateScheduler()
        {
            _scheduler.UpdateTasks();
        }

        public void SchedulerResetSequenceIndex()
        {
            _scheduler.ResetSequenceIndex();
        }

        public void EmergencyShutdown()
        {
            _scheduler.Stop();
            _queue.ClearJobs();
            // The reserve starts only after the others are stopped and the queue holds just the
            // Emergency job.
            int count = _schedulerTasks.Count - 1;
            for (int i = 0; i < count; i++)
            {
                _schedulerTasks[i].Stop();
            }

            _queue.EnqueueJob(new SchedulerJob(SchedulerAction.Emergency, -1));
            _schedulerTasks[count].Start();
        }

        public void UpdateStartupOptions(StartupOptions startupOptions)
        {
            if (startupOptions != null)
            {
                _scheduler.UpdateStartupOptions(startupOptions);
            }
        }

        public uint UpdateDeviceTask()
        {
            int lastIndex = _schedulerTasks.Count - 1;

            List<SchedulerAction> currentTasks;
            using (var db = _dbFactory())
            {
                currentTasks = db.TaskData.SelectCurrentTasks().Select(x => x.ActionCode).ToList();
            }

            uint deviceTask = _schedulerTasks[lastIndex].GetDeviceTask(currentTasks);

            // While a Validation job is queued, workers 1 to lastIndex-1 are paused; worker 0 and
            // the reserve are left running.
            if (_queue.ContainsValidation())
            {
                if (!_validationTriggered)
                {
                    for (int i = 1; i < lastIndex; i++)
                    {
                        _schedulerTasks[i].Paused = true;
                    }

                    _validationTriggered = true;
                }

                // Bit 3 (0b1000) is added only when nothing runs or only Validation runs, and the
                // scheduler loop enqueues nothing while it is set. Example: [] gives 0b1000,
                // [Filling] stays 0b10.
                if (currentTasks.Count == 0
                    || currentTasks.All(x => x == SchedulerAction.Validation))
                {
                    deviceTask |= 0b1000;
                }
            }
            else
            {
                if (_validationTriggered)
                {
                    for (int i = 1; i < lastIndex; i++)
                    {
                        _schedulerTasks[i].Paused = false;
                    }

                    _validationTriggered = false;
                }
            }

            _scheduler.UpdateDeviceTask(deviceTask);

            return deviceTask;
        }
    }
}

/*
 * Holds the shared FIFO of scheduler jobs that CoreLogic and Scheduler fill and DequeueJobs drains
 * in order. Each method takes one private lock, so a single call sees a consistent queue. A count
 * followed by a separate enqueue is not atomic as a pair.
 */
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase.Models;

namespace Veltatec.Scheduler
{
    public class SchedulerQueue : ISchedulerQueue
    {
        private readonly object lockObject = new object();

        private readonly Queue<SchedulerJob> _jobs;

        public SchedulerQueue()
        {
            _jobs = new Queue<SchedulerJob>();
        }

        public int CountJobs()
        {
            lock (lockObject)
            {
                return _jobs.Count();
            }
        }

        public void ClearJobs()
        {
            lock (lockObject)
            {
                _jobs.Clear();
            }
        }

        public void EnqueueJob(SchedulerJob job)
        {
            lock (lockObject)
            {
                _jobs.Enqueue(job);
            }
        }

        /// <summary>
        /// Returns null instead of throwing on an empty queue, so callers must check for null.
        /// </summary>
        public SchedulerJob DequeueJobs()
        {
            lock (lockObject)
            {
                if (_jobs.Count > 0)
                {
                    return _jobs.Dequeue();
                }
                return null;
            }
        }

        /// <summary>
        /// Scans every queued job; CoreLogic and Scheduler both use it to hold scheduling back
        /// while validation waits.
        /// </summary>
        public bool ContainsValidation()
        {
            lock (lockObject)
            {
                return _jobs
                    .Any(x => x.Action == SchedulerAction.Validation);
            }
        }
    }
}

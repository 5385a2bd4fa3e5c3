/*
 * Wraps a first-in, first-out queue of scheduler jobs so that counting, clearing, enqueueing and
 * dequeueing each run under a lock on the instance. This lets a producing loop and a consuming
 * loop share it from different threads. Each call is locked on its own, so a sequence of calls is
 * not atomic.
 */
using System.Collections.Generic;
using System.Linq;

namespace Veltatec.Flow.Scheduler
{
    public class SchedulerQueue : ISchedulerQueue
    {
        private readonly Queue<SchedulerJob> _jobs;

        public SchedulerQueue()
        {
            _jobs = new Queue<SchedulerJob>();
        }

        public int CountJobs()
        {
            lock (this)
            {
                return _jobs.Count();
            }
        }

        public void ClearJobs()
        {
            lock (this)
            {
                _jobs.Clear();
            }
        }

        public void EnqueueJobs(SchedulerJob job)
        {
            lock (this)
            {
                _jobs.Enqueue(job);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the queue is empty, so callers that check
        /// CountJobs first must still handle that case.
        /// </summary>
        public SchedulerJob DequeueJobs()
        {
            lock (this)
            {
                return _jobs.Dequeue();
            }
        }
    }
}

/*
 * Shared job queue contract, including a check for waiting Validation jobs.
 */
namespace Veltatec.Scheduler
{
    public interface ISchedulerQueue
    {
        int CountJobs();

        void ClearJobs();

        void EnqueueJob(SchedulerJob job);

        SchedulerJob DequeueJobs();

        bool ContainsValidation();
    }
}

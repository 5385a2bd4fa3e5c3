namespace Veltatec.Flow.Scheduler
{
    /// <summary>
    /// Holds jobs between the scheduler that enqueues them and the task that dequeues them.
    /// </summary>
    public interface ISchedulerQueue
    {        
        /// <summary>
        /// Кол-во заданий в очереди
        /// </summary>
        int CountJobs();

        /// <summary>
        /// Очистить счетчик
        /// </summary>
        void ClearJobs();

        /// <summary>
        /// Добавить задание в расписание
        /// </summary>
        /// <param name="job">Задание</param>
        void EnqueueJobs(SchedulerJob job);

        /// <summary>
        /// Извлечь задание
        /// </summary>
        /// <returns>Задание</returns>
        SchedulerJob DequeueJobs();
    }
}

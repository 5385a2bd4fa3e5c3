namespace Veltatec.Flow.Scheduler
{
    /// <summary>
    /// Starts and stops the timetable that produces jobs.
    /// </summary>
    public interface IScheduler
    {        
        /// <summary>
        /// Запуск планировщика расписания
        /// </summary>
        void Start();

        /// <summary>
        /// Остановка планировщика расписания
        /// </summary>
        void Stop();
    }
}

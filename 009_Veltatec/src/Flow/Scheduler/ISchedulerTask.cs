namespace Veltatec.Flow.Scheduler
{
    /// <summary>
    /// Runs the jobs taken from the scheduler queue.
    /// </summary>
    public interface ISchedulerTask
    {        
        /// <summary>
        /// Запуск таска, выполняющего задания планировщика
        /// </summary>
        void Start();

        /// <summary>
        /// Остановка таска, выполняющего задания планировщика
        /// </summary>
        void Stop();
    }
}

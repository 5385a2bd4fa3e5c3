using Veltatec.DataBase.Models;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Runs scenarios from a buffer of queued jobs.
    /// </summary>
    public interface IBot
    {                
        /// <summary>
        /// Начать выполнение сценария
        /// </summary>
        void Start();

        /// <summary>
        /// Остановить выполнение сценария
        /// </summary>
        void Stop();
        
        /// <summary>
        /// Закрыть сценарии
        /// </summary>
        void Close();        

        /// <summary>
        /// Очистить буфер
        /// </summary>
        void Clear();

        /// <summary>
        /// Добавить в буфер задание
        /// </summary>
        /// <param name="action">Сценарий</param>
        /// <param name="flow">Основной номер потока</param>
        void EnqueueJobs(SchedulerAction action, int flow);
    }
}

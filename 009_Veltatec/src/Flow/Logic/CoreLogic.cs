using System;
using System.Collections.Generic;
using System.Configuration;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Helpers;
using Veltatec.Flow.Link;
using Veltatec.Flow.Scheduler;

namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс основного рутинного процесса работы с приложением
    /// </summary>
    public class CoreLogic : IBot
    {
        private readonly ILink _link; // абстракция связи с сервером Axiom
        private readonly IScheduler _scheduler; // абстракция очереди заданий
        private readonly List<ISchedulerTask> _schedulerTasks; // список задач конечных автоматов
        private readonly ISchedulerQueue _queue; // очередь заданий

        /// <summary>
        /// Конструктор объекта основного рутинного процесса работы с приложением
        /// </summary>
        /// <param name="link">Абстракция связи с сервером Axiom</param>
        /// <param name="scheduler">Абстракция очереди заданий</param>
        /// <param name="schedulerTaskFactory">Фабрика создания задачи конечного автомата</param>
        /// <param name="queue">Очередь заданий к приложению</param>
        public CoreLogic(ILink link,
            IScheduler scheduler,
            Func<ISchedulerTask> schedulerTaskFactory,
            ISchedulerQueue queue)
        {
            _link = link;
            _scheduler = scheduler;
            _schedulerTasks = new List<ISchedulerTask>();
            _queue = queue;

            // Number of scheduler tasks running logic; default one.
            var count = ConfigurationManager.AppSettings.GetValue("LogicThreads", 1);
            for (var i = 0; i < count; i++)
            {
                _schedulerTasks.Add(schedulerTaskFactory());
            }
        }

        public void Start()
        {
            _link.Start();

            // Jobs left from before are dropped so that Startup is the first job.
            _queue.ClearJobs();
            _queue.EnqueueJobs(new SchedulerJob(SchedulerAction.Startup, 0));

            // стартуем основной процесс (планировщик задач)
            _scheduler.Start();

            // стартуем задачи конечного автомата
            foreach (var task in _schedulerTasks)
            {
                task.Start();
            }
        }

        public void Stop()
        {
            // Stop does not clear the queue; jobs left stay for the next Start.
            _link.Stop();

            // останавливаем основной процесс (планировщик задач)
            _scheduler.Stop();

            // останавливаем задачи конечного автомата
            foreach (var task in _schedulerTasks)
            {
                task.Stop();
            }
        }

        public void Close()
        {
            // останавливаем основной процесс (планировщик задач)
            _scheduler.Stop();

            _queue.ClearJobs();
            // Flow -1 marks a job that is not tied to a sample flow.
            _queue.EnqueueJobs(new SchedulerJob(SchedulerAction.QueryClose, -1));
        }

        public void Clear()
        {
            _queue.ClearJobs();
        }

        public void EnqueueJobs(SchedulerAction action, int flow)
        {
            _queue.EnqueueJobs(new SchedulerJob(action, flow));
        }
    }
}

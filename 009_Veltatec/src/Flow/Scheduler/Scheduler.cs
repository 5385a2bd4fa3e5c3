/*
 * Runs a background loop that, while automation is enabled in the startup options, checks every
 * scheduler entry against the current time about once a second and enqueues a job for each one
 * that is due. A new database service is created and disposed on every pass, so option changes
 * take effect on the next pass. Start launches the loop on a task, and Stop cancels the token the
 * loop checks before each pass.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Veltatec.DataBase;
using Veltatec.Tools;

namespace Veltatec.Flow.Scheduler
{
    public class Scheduler : IScheduler
    {
        /// <summary>
        /// When more than this many jobs are waiting after a pass, the whole queue is dropped
        /// rather than trimmed.
        /// </summary>
        private const int JobsLimit = 20;
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly CancellationTokenSource _cts;
        private readonly ISchedulerQueue _queue;

        public Scheduler(ILogger logger, ISchedulerQueue queue, Func<IDbService> dbFactory)
        {
            _logger = logger;
            _dbFactory = dbFactory;
            _queue = queue;
            _cts = new CancellationTokenSource();
        }

        private void Run()
        {
            var stopwatch = new Stopwatch();
            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    using (var db = _dbFactory())
                    {
                        var startupOption = db.Option.SelectStartupOptions();
                        if (startupOption.IsAutomationEnabled)
                        {
                            var schedulerItems = db.Scheduler.SelectScheduler().Where(x => x.CheckDate(DateTime.Now));

                            foreach (var item in schedulerItems)
                            {
                                _queue.EnqueueJobs(new SchedulerJob(item.ActionCode, item.FlowNumber));
                                // Flow numbers are logged one-based, so flow 0 appears as
                                // "[action-1]".
                                _logger.Info("В очередь добавлено задание [{0}-{1}]. Заданий в очереди {2}.", item.ActionCode, item.FlowNumber+1, _queue.CountJobs());
                            }
                            
                            // Checked after this pass's entries are added, so a pass that pushes
                            // the count from 18 to 21 clears all 21, including the new ones.
                            if (_queue.CountJobs() > JobsLimit)
                            {
                                _queue.ClearJobs();
                                _logger.Error("Планировщик: превышен лимит заданий, список заданий очищен. Не все задания могут быть выполнены.");
                            }
                        }
                    }

                    // Sleeps until about 100 ms past the next whole second. At 250 ms it sleeps
                    // 850 ms and wakes at .100, so passes stay roughly aligned to second
                    // boundaries.
                    Thread.Sleep(1100 - DateTime.Now.Millisecond);
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                }
                finally
                {
                    stopwatch.Stop();
                }
            }
        }

        public void Start()
        {
            // The token only stops the task from starting if it is already cancelled; a running
            // loop ends through its own IsCancellationRequested check.
            Task.Factory.StartNew(Run, _cts.Token);
        }

        public void Stop()
        {
            // Returns at once without waiting; the loop exits after its current pass and sleep.
            _cts.Cancel();
        }
    }
}

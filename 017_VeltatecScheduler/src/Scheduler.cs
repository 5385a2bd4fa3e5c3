/*
 * Turns stored schedule entries into jobs on the shared queue from a background loop that Start
 * launches. UpdateTasks splits the active entries into time-triggered tasks and a sequence ordered
 * by the low byte of FlowNumber. In time mode Run enqueues every time task whose date matches now.
 * In sequential mode it moves one position through the sequence once the running tasks allow it,
 * saving the current flow through the database bridge. A stop-flow request, raised by UpdateTasks
 * or UpdateStartupOptions, makes Run enqueue a single StopFlow job instead. The update methods
 * change the lists, position and options under deviceLock, the lock Run takes while scheduling.
 */
using Veltatec.DataBase.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Veltatec.DataBase;
using Veltatec.Tools;

namespace Veltatec.Scheduler
{
    public class Scheduler : IScheduler
    {
        /// <summary>
        /// Unix epoch, used to turn the UTC clock into whole seconds that are compared with
        /// TaskData.AnalysisStartedTime.
        /// </summary>
        private static readonly DateTime baseDateTime = new DateTime(1970, 1, 1);
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly CancellationTokenSource _cts;
        private readonly ISchedulerQueue _queue;
        private readonly object deviceLock = new object();
        /// <summary>
        /// Queue length limit, read once at construction; in time mode a queue longer than this is
        /// cleared entirely.
        /// </summary>
        private readonly int _jobsLimit;
        private List<DataBase.Models.Scheduler> _timeTasks;
        private List<DataBase.Models.Scheduler> _sequenceTasks;
        /// <summary>
        /// Position in _sequenceTasks of the last enqueued sequence job; -1 means none, so the next
        /// advance starts at index 0.
        /// </summary>
        private int _currentSequenceIndex;
        /// <summary>
        /// Low byte of FlowNumber at the current position, or -1; persisted through
        /// UpdateLastSequenceFlow and used by UpdateTasks to find the position again after a
        /// reload.
        /// </summary>
        private int _currentSequenceFlow;
        /// <summary>
        /// Worker count passed by the caller; sequential mode starts an overlapping job only while
        /// fewer current tasks than this exist.
        /// </summary>
        private int _logicThreads;
        private StartupOptions _startupOptions;

        /// <summary>
        /// Mask written by UpdateDeviceTask; Run schedules nothing while bit 3 is set.
        /// </summary>
        private uint _deviceTask;
        /// <summary>
        /// When set, Run stops scheduling and waits to enqueue one StopFlow job, then clears the
        /// flag.
        /// </summary>
        private bool _stopFlowRequest;
        private bool _supportSingleTaskSequence;

        public Scheduler(ILogger logger, ISchedulerQueue queue, Func<IDbService> dbFactory)
        {
            _logger = logger;
            _dbFactory = dbFactory;
            _queue = queue;
            _cts = new CancellationTokenSource();
            _startupOptions = null;

            using (var db = dbFactory())
            {
                _jobsLimit = db.Option.SelectBotOptions().LogicQueueSize;
            }

            _currentSequenceIndex = -1;
            _currentSequenceFlow = -1;

            _deviceTask = 0;
            _stopFlowRequest = false;
        }

        /// <summary>
        /// Runs until the token is cancelled; each pass sits in a try block, so a failing pass is
        /// logged and the loop continues.
        /// </summary>
        private void Run()
        {
            // Loaded lazily here as in Start and UpdateTasks, because every pass dereferences the
            // options.
            if (_startupOptions == null)
            {
                using (IDbService db = _dbFactory())
                {
                    _startupOptions = db.Option.SelectStartupOptions();
                }
            }

            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    if (!_stopFlowRequest)
                    {
                        // Scheduling needs automation on, bit 3 of the device mask clear and no
                        // Validation job waiting; otherwise the pass only sleeps.
                        if (_startupOptions.IsAutomationEnabled
                            && ((_deviceTask >> 3) & 0b1) == 0
                            && !_queue.ContainsValidation())
                        {
                            if (!_startupOptions.IsSequentialMode)
                            {
                                lock (deviceLock)
                                {
                                    // Every time task whose CheckDate accepts the local time is
                                    // enqueued with its own action, flow and parameters; the log
                                    // shows flows counted from one.
                                    DataBase.Models.Scheduler[] tasks = _timeTasks.Where(x => x.CheckDate(DateTime.Now)).ToArray();
                                    foreach (DataBase.Models.Scheduler task in tasks)
                                    {
                                        _queue.EnqueueJob(new SchedulerJob(task.ActionCode, task.FlowNumber, task.Parameters));
                                        _logger.Info(
                                            "В очередь добавлено задание [{0}-{1}]. Заданий в очереди {2}.",
                                            task.ActionCode,
                                            task.FlowNumber + 1,
                                            _queue.CountJobs());
                                    }
                                }

                                // The limit is checked after adding, so a pass that pushes the
                                // queue past it empties the queue, jobs from earlier passes
                                // included.
                                if (_queue.CountJobs() > _jobsLimit)
                                {
                                    _queue.ClearJobs();
                                    _logger.Error("Планировщик: превышен лимит заданий, список заданий очищен. Не все задания могут быть выполнены.");
                                }
                            }
                            else
                            {
                                int sleepTime = 0;
                                lock (deviceLock)
                                {
                                    if (_sequenceTasks.Count > 0)
                                    {
                                        using (IDbService db = _dbFactory())
                                        {
                                            // While no position is held (index -1), the pass
                                            // sleeps an extra 2000 ms, whether or not it advances.
                                            sleepTime = _currentSequenceIndex < 0 ? 2000 : 0;

                                            List<TaskData> allTasks = db.TaskData.SelectCurrentTasks();

                                            long curTime = (long) DateTime.UtcNow.Subtract(baseDateTime).TotalSeconds;
                                            // Advances when nothing runs. It also advances when
                                            // the sequence has more than one entry or single-task
                                            // sequences are allowed, the delay is positive, fewer
                                            // tasks run than workers, and each running task is a
                                            // started non-Validation task begun at least the delay
                                            // ago. Example: with a 60 s delay and one task started
                                            // at second 1000, the pass waits at 1059 and advances
                                            // at 1060.
                                            if ((allTasks.Count == 0 ||
                                                ((_sequenceTasks.Count > 1 || _supportSingleTaskSequence) &&
                                                 _startupOptions.NextSequentialTaskDelay.TotalSeconds > 0 && allTasks.Count < _logicThreads &&
                                                 allTasks.All(x =>
                                                     x.ActionCode != SchedulerAction.Validation && x.AnalysisStartedTime > 0 &&
                                                     curTime >= (x.AnalysisStartedTime + (long)_startupOptions.NextSequentialTaskDelay.TotalSeconds)))))
                                            {
                                                // Wraps around: with three entries, index 2 moves to
                                                // 3 and is reset to 0.
                                                _currentSequenceIndex++;
                                                if (_currentSequenceIndex >= _sequenceTasks.Count)
                                                    _currentSequenceIndex = 0;
                                                _currentSequenceFlow = _sequenceTasks[_currentSequenceIndex].FlowNumber & 0xFF;

                                                db.Bridge.UpdateLastSequenceFlow(_currentSequenceFlow);

                                                DataBase.Models.Scheduler task = _sequenceTasks[_currentSequenceIndex];
                                                _queue.EnqueueJob(new SchedulerJob(task.ActionCode, task.FlowNumber, task.Parameters));
                                                _logger.Info(
                                                    "В очередь добавлено задание [{0}-{1}]. Заданий в очереди {2}.",
                                                    task.ActionCode,
                                                    task.FlowNumber + 1,
                                                    _queue.CountJobs());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _currentSequenceFlow = -1;
                                        _currentSequenceIndex = -1;
                                    }
                                }

                                // Sequential passes sleep this 500 ms (plus 2000 ms with no
                                // position) before the common sleep below.
                                Thread.Sleep(500 + sleepTime);
                            }
                        }
                    }
                    else
                    {
                        // Stop-flow branch: nothing is scheduled, and StopFlow is enqueued only
                        // when the queue is empty.
                        using (IDbService db = _dbFactory())
                        {
                            List<TaskData> allTasks = db.TaskData.SelectCurrentTasks();

                            // Three seconds come off the clock, so running tasks must have started
                            // at least the delay plus 3 s ago: with delay 60 and a start at second
                            // 1000, StopFlow is enqueued from second 1063.
                            long curTime = (long)DateTime.UtcNow.Subtract(baseDateTime).TotalSeconds - 3L;
                            if (_queue.CountJobs() == 0)
                            {
                                if (allTasks.Count == 0 ||
                                    allTasks.All(x =>
                                        x.ActionCode != SchedulerAction.Validation && x.AnalysisStartedTime > 0 &&
                                        curTime >= (x.AnalysisStartedTime + (long)_startupOptions.NextSequentialTaskDelay.TotalSeconds)))
                                {
                                    _queue.EnqueueJob(
                                        new SchedulerJob(SchedulerAction.StopFlow, -1));
                                    // Cleared right after enqueuing, so one request yields one
                                    // StopFlow job.
                                    _stopFlowRequest = false;
                                    _logger.Info("В очередь добавлено задание на остановку потока.");
                                }
                            }
                        }
                    }

                    // Sleeps until about 100 ms past the next whole second: at .300 it sleeps 800
                    // ms, at .950 it sleeps 150 ms.
                    Thread.Sleep(1100 - DateTime.Now.Millisecond);
                }
                catch (Exception error)
                {
                    _logger.Error(error);
                }
            }
        }

        /// <summary>
        /// Stores the worker count and single-task flag, ensures options exist, loads the task
        /// lists and only then starts Run, so the lists are in place before the first pass.
        /// </summary>
        public void Start(int logicThreads, bool supportSingleTaskSequence)
        {
            _logicThreads = logicThreads;
            _supportSingleTaskSequence = supportSingleTaskSequence;

            if (_startupOptions == null)
            {
                using (IDbService db = _dbFactory())
                {
                    _startupOptions = db.Option.SelectStartupOptions();
                }
            }

            UpdateTasks();
            Task.Factory.StartNew(Run, _cts.Token);
        }

        /// <summary>
        /// Run sees the cancellation at the top of its next pass, after any sleep in progress.
        /// </summary>
        public void Stop()
        {
            _cts.Cancel();
        }

        /// <summary>
        /// Reloads the schedule, rebuilds both lists, finds the sequence position again by flow and
        /// raises or clears a stop-flow request.
        /// </summary>
        public void UpdateTasks()
        {
            using (IDbService db = _dbFactory())
            {
                // The query runs before the lock is taken, so Run is not held up by it.
                List<DataBase.Models.Scheduler> tasks = db.Scheduler.SelectScheduler();
                lock (deviceLock)
                {
                    if (_startupOptions == null)
                    {
                        _startupOptions = db.Option.SelectStartupOptions();
                    }

                    // Whether the current mode's list had entries before the reload; a null list
                    // on the first call counts as empty.
                    bool tasksExist = _startupOptions.IsSequentialMode ? _sequenceTasks?.Count > 0 : _timeTasks?.Count > 0;

                    _timeTasks = tasks.Where(x => x.IsActive && !x.IsSequential).ToList();
                    // Ordered by the same low byte of FlowNumber that is stored as the current
                    // flow.
                    _sequenceTasks = tasks.Where(x => x.IsActive && x.IsSequential).OrderBy(y => (y.FlowNumber & 0xFF)).ToList();

                    bool currentTasksExist = _startupOptions.IsSequentialMode ? _sequenceTasks?.Count > 0 : _timeTasks?.Count > 0;

                    // The first entry whose flow is at least the current one is sought. An equal
                    // flow keeps that entry; a larger one sets the index one before it, so the
                    // next advance lands on it. Example: flows [1, 4, 7] with current flow 5 give
                    // index 1 and flow 7; current flow 9 matches none and leaves index -1 with
                    // flow 9.
                    _currentSequenceIndex = -1;
                    if (_currentSequenceFlow >= 0)
                    {
                        for (int i = 0; i < _sequenceTasks.Count; i++)
                        {
                            int taskFlow = _sequenceTasks[i].FlowNumber & 0xFF;
                            if (taskFlow >= _currentSequenceFlow)
                            {
                                if (taskFlow == _currentSequenceFlow)
                                {
                                    _currentSequenceIndex = i;
                                    _currentSequenceFlow = _sequenceTasks[_currentSequenceIndex].FlowNumber & 0xFF;
                                }
                                else
                                {
                                    _currentSequenceIndex = i - 1;
                                    _currentSequenceFlow = taskFlow;
                                }
                                break;
                            }
                        }
                    }

                    db.Bridge.UpdateLastSequenceFlow(_currentSequenceFlow);

                    // With stop-on-idle, going from some tasks to none in the current mode raises
                    // a request and returns before the clearing check below.
                    if (_startupOptions.IsStopFlowOnIdle)
                    {
                        if (tasksExist && !currentTasksExist)
                        {
                            _stopFlowRequest = true;
                            return;
                        }
                    }

                    // A request is cleared only when the current mode has tasks and automation is
                    // on.
                    if (currentTasksExist && _startupOptions.IsAutomationEnabled)
                    {
                        _stopFlowRequest = false;
                    }
                }
            }
        }

        /// <summary>
        /// Forgets the position and persists -1, so the next sequential advance starts from the
        /// first entry.
        /// </summary>
        public void ResetSequenceIndex()
        {
            lock (deviceLock)
            {
                _currentSequenceIndex = -1;
                _currentSequenceFlow = -1;
                using (IDbService db = _dbFactory())
                {
                    db.Bridge.UpdateLastSequenceFlow(_currentSequenceFlow);
                }
            }
        }

        /// <summary>
        /// Acts only on changes of IsAutomationEnabled against the stored options, with a null
        /// stored value counting as disabled. Turning off raises a stop-flow request if the new
        /// options ask for stop-on-idle. Turning on clears the request only if the new mode has
        /// tasks. The new options are stored in every case.
        /// </summary>
        public void UpdateStartupOptions(StartupOptions startupOptions)
        {
            lock (deviceLock)
            {
                if (!startupOptions.IsAutomationEnabled)
                {
                    if (_startupOptions?.IsAutomationEnabled ?? false)
                    {
                        _logger.Info("Автоматизация отключена");
                        if (startupOptions.IsStopFlowOnIdle)
                        {
                            _stopFlowRequest = true;
                        }
                    }
                }

                if (startupOptions.IsAutomationEnabled)
                {
                    if (!(_startupOptions?.IsAutomationEnabled ?? false))
                    {
                        _logger.Info("Автоматизация включена");
                        bool tasksExist = startupOptions.IsSequentialMode ? _sequenceTasks?.Count > 0 : _timeTasks?.Count > 0;
                        if (tasksExist)
                        {
                            _stopFlowRequest = false;
                        }
                    }
                }
                _startupOptions = startupOptions;
            }
        }

        /// <summary>
        /// Written without deviceLock; Run reads it on its next pass.
        /// </summary>
        public void UpdateDeviceTask(uint deviceTask)
        {
            _deviceTask = deviceTask;
        }
    }
}

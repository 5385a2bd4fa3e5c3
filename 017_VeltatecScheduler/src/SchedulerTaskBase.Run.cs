/*
 * Runs a worker loop that takes queued scheduler jobs one at a time until cancellation is
 * requested, sleeping half a second whenever it is paused or the queue is empty. For each job that
 * has logic, it opens a TaskData row under a new process-wide id, runs the logic with that id, and
 * reports the flow's alarm state from the outcome. The row is deleted and the device task is
 * refreshed whether the run succeeded or failed. Ids come from a static counter, so workers on
 * different instances never reuse one another's rows.
 */
using System;
using System.Threading;
using Veltatec.DataBase.Models;
using Veltatec.Logic;

namespace Veltatec.Scheduler
{
    public partial class SchedulerTaskBase
    {
        // TaskData ids are shared by all workers.
        private static int _lastDataIndex;

        /// <summary>
        /// Takes one job at a time unless paused, runs its logic with the registration check on
        /// under a TaskData row of its own, and reports the flow's alarm state.
        /// </summary>
        private void Run()
        {
            while (!_cts.IsCancellationRequested)
            {
                // While paused, nothing is dequeued, so jobs stay in the queue until the pause
                // ends.
                SchedulerJob job = _isPaused ? null : _queue.DequeueJobs();
                if (job == null)
                {
                    Thread.Sleep(500);
                    continue;
                }

                // Jobs with no logic are dropped.
                ILogic action = GetAction(job);
                if (action == null)
                    continue;

                // Interlocked makes the static counter safe to share between worker threads; each
                // job gets the next id, e.g. 41 after 40.
                int dataIndex = Interlocked.Increment(ref _lastDataIndex);
                try
                {
                    // The row is written before UpdateDeviceTask and before the logic runs, so
                    // both see the job as current.
                    using (var db = _dbFactory())
                        db.TaskData.CreateTaskData(new TaskData { Id = dataIndex, ActionCode = job.Action, CurrentAction = job.Action.ToString() });
                    UpdateDeviceTask();
                    // The flow is logged one-based (Flow 0 prints as 1), along with the queue
                    // length left and the worker's thread id.
                    _logger.Info("Выполняется задание [{0}-{1}]. Заданий в очереди {2}. [{3}]", job.Action, job.Flow + 1, _queue.CountJobs(), Thread.CurrentThread.ManagedThreadId);
                    action.Run(job.Action.ToString(), dataIndex, true, _device, _preparation, _logger, _processor, _dbFactory,
                        _transferClient, _sensors, _veltatecInfoProvider, _externalParameterProvider, _cts);
                    // The alarm is cleared only when the logic returns normally.
                    SendAlarm(job.Flow, false);
                }
                catch (TimeoutException e)
                {
                    // Only a timeout raises the flow's alarm; any other exception is logged and
                    // leaves the alarm state untouched.
                    SendAlarm(job.Flow, true);
                    _logger.Error(e.Message);
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                }
                finally
                {
                    // Deletion errors are caught and logged so a database failure cannot end the
                    // loop; UpdateDeviceTask then runs on the remaining rows.
                    try
                    {
                        using (var db = _dbFactory())
                            db.TaskData.DeleteTaskDataById(dataIndex);
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e);
                    }
                    UpdateDeviceTask();
                }
            }
        }
    }
}

/*
 * Consumes scheduler jobs on a background task. It polls the injected queue, maps each job's
 * action code to a new logic object, and runs that object against the device, preparation,
 * processor and database factory. It also passes its own cancellation source, so a running action
 * can observe Stop. Jobs run one at a time, because the loop waits for each action to return
 * before it dequeues the next. Afterwards it reports the flow's alarm state over the transfer
 * client: cleared on success, raised on a TimeoutException, and left unchanged after any other
 * exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Flow.Device;
using Veltatec.Flow.Logic;
using Veltatec.Flow.Processor;
using Veltatec.Tools;

namespace Veltatec.Flow.Scheduler
{
    public class SchedulerTask : ISchedulerTask
    {
        private readonly ILogger _logger;
        private readonly IProcessor _processor;
        private readonly ITransferClient _transferClient;
        private readonly Func<IDbService> _dbFactory;
        private readonly ISchedulerQueue _queue;
        private readonly IDevice _device;
        private readonly IPreparation _preparation;
        private readonly CancellationTokenSource _cts;

        public SchedulerTask(ILogger logger, IProcessor processor, ITransferClient transferClient, Func<IDbService> dbFactory, ISchedulerQueue queue, IDevice device, IPreparation preparation)
        {
            _logger = logger;
            _processor = processor;
            _transferClient = transferClient;
            _dbFactory = dbFactory;
            _queue = queue;
            _device = device;
            _preparation = preparation;
            _cts = new CancellationTokenSource();
        }

        private void Run()
        {
            while (!_cts.IsCancellationRequested)
            {
                // Count and dequeue are separate locked calls, so a clear in between empties the
                // queue and the dequeue throws; the loop logs that and checks again.
                if (_queue.CountJobs() == 0)
                {
                    // While the queue is empty it polls every 500 ms, so a newly queued job can
                    // wait up to half a second to start.
                    Thread.Sleep(500);
                    continue;
                }

                SchedulerJob job;
                try
                {
                    job = _queue.DequeueJobs();
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                    continue;
                }

                // Unknown action codes give null, and such a job is dropped without a log entry.
                var action = GetAction(job);

                if (action != null)
                {
                    try
                    {
                        _logger.Info("Выполняется задание [{0}-{1}]. Заданий в очереди {2}. [{3}]", job.Action, job.Flow+1, _queue.CountJobs(), Thread.CurrentThread.ManagedThreadId);
                        // Blocks this loop until the action finishes, which serialises all jobs.
                        action.Run(_device, _preparation, _logger, _processor, _dbFactory, _cts);
                        // Sent only after a normal return, which clears any alarm that an earlier
                        // timeout raised on the same flow.
                        SendAlarm(job.Flow, false);
                    }
                    catch (TimeoutException e)
                    {
                        // Only a timeout raises the flow alarm; the exception message is logged
                        // without its stack trace.
                        SendAlarm(job.Flow, true);
                        _logger.Error(e.Message);
                    }
                    catch (Exception e)
                    {
                        // Other failures are logged in full but leave the flow's alarm state as it
                        // was.
                        _logger.Error(e);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh logic object for each job, so no state carries over between runs. Most
        /// actions receive the flow number, but Cooling receives only whether the flow is negative
        /// (-1 gives true, 0 gives false), and Conditioning receives nothing.
        /// </summary>
        private ILogic GetAction(SchedulerJob job)
        {
            if (job.Action == SchedulerAction.Analysis)
                return new AnalysisGost3137172008Logic(job.Flow);
            if (job.Action == SchedulerAction.Calibration)
                return new CalibrationGost3137172008Logic(job.Flow);
            if (job.Action == SchedulerAction.Cooling)
                return new CoolingLogic(job.Flow < 0);
            if (job.Action == SchedulerAction.Conditioning)
                return new ConditioningLogic();
            if (job.Action == SchedulerAction.AnalysisAbsoluteCalibration)
                return new AnalysisAbsoluteCalibrationLogic(job.Flow);
            if (job.Action == SchedulerAction.ChangeFlow)
                return new ChangeFlowLogic(job.Flow, false);
            if (job.Action == SchedulerAction.CalibrationStatic)
                return new CalibrationStaticLogic(job.Flow);
            return null;
        }

        private void SendAlarm(int flow, bool alarm)
        {
            try
            {
                // The flow and a 1 or 0 flag are sent as unsigned values, together with 1000 as
                // the last argument.
                _transferClient.Send("has", "alarm_flow", (uint)flow, (uint)(alarm ? 1 : 0), 1000);
            }
            catch (Exception e)
            {
                // Send failures are logged and swallowed, so a failed report never stops the job
                // loop or hides the action's own outcome.
                _logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
                _logger.Error(e.Message);
            }
        }
        
        public void Start()
        {
            // As with the scheduler, the token only prevents a start that comes after
            // cancellation; the loop itself checks the flag between jobs.
            Task.Factory.StartNew(Run, _cts.Token);
        }

        public void Stop()
        {
            // A running action holds the same source, so it can see this cancellation before the
            // loop does.
            _cts.Cancel();
        }
    }
}

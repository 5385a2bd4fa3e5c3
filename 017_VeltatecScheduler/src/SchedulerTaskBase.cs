/*
 * Base worker holding injected services, a pause flag and its own cancellation token. Start hands
 * Run to a background task with that token, and Stop cancels it. GetAction maps a job to its logic
 * and returns null unless a subclass overrides it. GetDeviceTask turns the current actions from
 * the database into the bit mask that CoreLogic extends and passes to the scheduler. The two
 * private senders report a flow alarm or a task change through the transfer client and log
 * failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.Device;
using Veltatec.Logic;
using Veltatec.Preparation;
using Veltatec.Processor;
using Veltatec.Sensor;
using Veltatec.Tools;

namespace Veltatec.Scheduler
{
    public partial class SchedulerTaskBase : ISchedulerTask
    {
        private readonly ILogger _logger;
        private readonly IProcessor _processor;
        private readonly ITransferClient _transferClient;
        private readonly Func<IDbService> _dbFactory;
        private readonly ISchedulerQueue _queue;
        private readonly IDevice _device;
        private readonly ISensorList _sensors;
        private readonly IPreparation _preparation;
        private readonly IVeltatecInfoProvider _veltatecInfoProvider;
        private readonly IExternalParameterProvider _externalParameterProvider;
        /// <summary>
        /// One per worker, so CoreLogic can stop each worker separately.
        /// </summary>
        private readonly CancellationTokenSource _cts;
        private bool _isPaused;

        /// <summary>
        /// Taken by the Paused setter; the getter reads without it.
        /// </summary>
        private readonly object deviceLock = new object();

        public SchedulerTaskBase(
            ILogger logger,
            IProcessor processor,
            ITransferClient transferClient,
            Func<IDbService> dbFactory,
            ISchedulerQueue queue,
            IDevice device,
            ISensorList sensors,
            IVeltatecInfoProvider veltatecInfoProvider,
            IPreparation preparation,
            IExternalParameterProvider externalParameterProvider)
        {
            _logger = logger;
            _processor = processor;
            _transferClient = transferClient;
            _dbFactory = dbFactory;
            _queue = queue;
            _device = device;
            _sensors = sensors;
            _preparation = preparation;
            _veltatecInfoProvider = veltatecInfoProvider;
            _cts = new CancellationTokenSource();
            _externalParameterProvider = externalParameterProvider;

            _isPaused = false;
        }

        public bool Paused
        {
            get { return _isPaused; }

            set
            {
                lock (deviceLock)
                {
                    _isPaused = value;
                }
            }
        }
        
        /// <summary>
        /// By default no job maps to any logic; subclasses override this.
        /// </summary>
        protected virtual ILogic GetAction(SchedulerJob job)
        {
            return null;
        }

        /// <summary>
        /// ORs one bit per recognised action and ignores others and duplicates: Extraction or
        /// Analysis set 0b100000, Filling sets 0b10, Purging sets 0b100. Example: [Filling,
        /// Analysis, Filling] gives 0b100010 (34), and an empty list gives 0.
        /// </summary>
        public virtual uint GetDeviceTask(List<DataBase.Models.SchedulerAction> currentTasks)
        {
            uint deviceTask = 0x0;

            foreach (DataBase.Models.SchedulerAction task in currentTasks)
            {
                switch (task)
                {
                    case DataBase.Models.SchedulerAction.Extraction:
                    case DataBase.Models.SchedulerAction.Analysis:
                        {
                            deviceTask |= 0b100000;
                            break;
                        }
                    case DataBase.Models.SchedulerAction.Filling:
                        {
                            deviceTask |= 0b10;
                            break;
                        }
                    case DataBase.Models.SchedulerAction.Purging:
                        {
                            deviceTask |= 0b100;
                            break;
                        }
                }
            }

            return deviceTask;
        }

        /// <summary>
        /// Flow and state go out as unsigned values, so flow -1 becomes 4294967295; a failed send
        /// is logged, not rethrown.
        /// </summary>
        private void SendAlarm(int flow, bool alarm)
        {
            try
            {
                _transferClient.Send("has", "alarm_flow", (uint)flow, (uint)(alarm ? 1U : 0U));
            }
            catch (Exception error)
            {
                _logger.Error("Ошибка отправки тайм-аута");
                _logger.Error(error.Message);
            }
        }

        /// <summary>
        /// Sends an update_task notice with zero arguments; failures are logged and swallowed as in
        /// SendAlarm.
        /// </summary>
        private void UpdateDeviceTask()
        {
            try
            {
                _transferClient.Send("has", "update_task", 0, 0);
            }
            catch (Exception error)
            {
                _logger.Error("Ошибка обновления заданий прибора");
                _logger.Error(error.Message);
            }
        }

        /// <summary>
        /// Each call starts another Run task with the same token.
        /// </summary>
        public void Start()
        {
            Task.Factory.StartNew(Run, _cts.Token);
        }

        public void Stop()
        {
            _cts.Cancel();
        }
    }
}

/*
 * Switches the preparation unit to a target flow after device initialization, optionally followed
 * by a purge. Step first runs InitDevice for the flow. SwitchFlow then polls every 100 ms,
 * resending the switch request periodically. Once the flow matches, it either ends or returns the
 * purge time, so Run sleeps through the purge before the next Step ends the task.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using System;

namespace Veltatec.Logic
{
    public class ChangeFlowLogic : BaseLogic
    {
        /// <summary>
        /// Passed to SwitchFlow as the purge flag.
        /// </summary>
        readonly bool _force;

        protected bool IsFlowSwitched;

        /// <summary>
        /// True once a switch had to be requested in this run. Only then is a purge started;
        /// otherwise flow data is refreshed.
        /// </summary>
        protected bool IsSwitchAttempted;

        protected readonly int NumberFlow;

        /// <summary>
        /// Poll counter for resending; the start value 255 makes the first call send the switch
        /// request at once.
        /// </summary>
        byte _cntCheck = 0xFF;

        public ChangeFlowLogic(int flow, bool force = true)
        {
            NumberFlow = flow;
            _force = force;
            IsFlowSwitched = false;
        }

        protected virtual int GetPurgeTime() =>
            (int)StartupOptions.PurgeTime.TotalMilliseconds;

        protected long SwitchFlow(int flow, bool purge)
        {
            if (IsFlowSwitched)
                return -1L;

            if (Preparation.State == PreparationState.Error)
            {
                IsFlowSwitched = false;

                Preparation.Finalization();

                OnLogicError("Ошибка при переключении потока", ErrorCodeBot.ErrorSwitchFlow);

                return -1L;
            }

            if (Preparation.CurrentFlow != flow)
            {
                IsSwitchAttempted = true;

                // Resends every 51 polls: the counter is 1 after sending, rises to 51 over the
                // next 50 calls, and at 51 the request goes out again, about every 5.1 s at 100 ms
                // per poll.
                if (_cntCheck > 50)
                {
                    _cntCheck = 0;
                    Preparation.SwitchToFlow(DataIndex, flow);
                }

                ++_cntCheck;

                return 100L;
            }

            _cntCheck = byte.MaxValue;

            IsFlowSwitched = true;

            if (!IsSwitchAttempted)
                Preparation.UpdateFlowData(DataIndex);

            if (purge && IsSwitchAttempted)
            {
                // The purge time in milliseconds is returned as the wait: 90000 ms stores 90 s in
                // the task data and makes Run sleep 90 s. The following Step returns -1 because
                // IsFlowSwitched is set.
                int val2 = GetPurgeTime();

                using (IDbService db = DbFactory())
                {
                    TaskData taskData = db.TaskData.SelectTaskDataById(DataIndex);
                    if (taskData != null)
                    {
                        taskData.CurrentStage = "Purge";
                        taskData.CurrentChromatogramCounter = "";
                        taskData.PurgeTime = val2 / 1000;
                        taskData.PurgeStartedTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                        db.TaskData.UpdateTaskData(taskData);
                    }
                    else
                        Logger.Error("Обновление этапа Продувка: задание {0} не найдено", LogicName);
                }

                if (val2 > 1000)
                    Logger.Info("{0}: Запуск продувки в течение {1} сек.", LogicName, val2 / 1000);

                return val2;
            }

            return -1L;
        }

        protected override long Step()
        {
            // Methods are installed on a flow change only when IsSetMethodsOnChangeFlow is set. A
            // false IsDeviceInit after InitDevice means the connection limit was hit.
            long dt = InitDevice(NumberFlow, StartupOptions.IsSetMethodsOnChangeFlow);
            if (dt >= 0L)
                return dt;

            if (!IsDeviceInit)
                return -1L;

            return SwitchFlow(NumberFlow, _force);
        }

        protected override void Initialization()
        {
            base.Initialization();
            IsFlowSwitched = false;
            IsSwitchAttempted = false;
            _cntCheck = byte.MaxValue;
        }
    }
}

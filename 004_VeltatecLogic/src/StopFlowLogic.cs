/*
 * Stops the preparation flow. Step connects and prepares every device without methods, requests
 * the stop once, then polls every 100 ms while the flow is stopping. The task ends when stopping
 * completes, or with an ErrorSwitchFlow report when preparation enters the error state or reports
 * a current flow below -1 while stopping.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.Logic
{
    public class StopFlowLogic : BaseLogic
    {
        protected bool IsStopRequested;

        public StopFlowLogic()
        {
            IsStopRequested = false;
        }

        protected override long Step()
        {
            long dt = InitDevice(-1, false);
            if (dt >= 0L)
                return dt;

            if (!IsDeviceInit)
                return -1L;

            if (Preparation.State == PreparationState.Error)
            {
                IsStopRequested = false;

                Preparation.Finalization();

                OnLogicError(string.Format("Ошибка при остановке потока. Выполнение задания {0} прервано", LogicName), ErrorCodeBot.ErrorSwitchFlow);

                return -1L;
            }

            if (!IsStopRequested)
            {
                Preparation.StopFlow();
                IsStopRequested = true;
            }

            if (Preparation.IsFlowStopping)
            {
                if (Preparation.CurrentFlow < -1)
                {
                    OnLogicError(string.Format("Ошибка при остановке потока. Выполнение задания {0} прервано", LogicName), ErrorCodeBot.ErrorSwitchFlow);
                    return -1L;
                }
                return 100L;
            }

            return -1L;
        }

        protected override void Initialization()
        {
            base.Initialization();
            IsStopRequested = false;
        }
    }
}

/*
 * Conditions every connected device used by the configured flow methods. Each Step first makes
 * sure the device is initialized. On the first pass it sets the conditioning method on each
 * connected device, then polls until all report ready, and finally waits ConditioningTime once
 * before returning -1 to finish. Initialization resets both flags so a new run repeats both
 * stages.
 */
using System.Linq;

namespace Veltatec.Logic
{
    public class ConditioningLogic : BaseLogic
    {
        private bool _isSetMethod;
        private bool _isConditioning;

        protected override long GetLogicTimeout()
        {
            // ConditioningTimeout is multiplied by 1000, so a setting of 600 becomes 600000.
            return BotOptions.ConditioningTimeout * 1000;
        }

        protected override long Step()
        {
            var res = InitDevice(-1, true);
            if (res >= 0)
                return res;
            
            if (!IsDeviceInit)
                return -1; // Не инициализировано

            var flows = BotOptions.FlowMethods.Select(x => x.Device).Distinct()
                .Where(x => Device.IsConnected(x)).ToList();
            if (flows.Count == 0)
                return -1; // Нет подключенных приборов

            if (!_isSetMethod)
            {
                Logger.Info("Кондиционирование прибора");

                var methodName = BotOptions.MethodConditioning;

                foreach (var i in flows)
                {
                    // The device number is shifted left by eight bits for method calls; for
                    // example, device 2 gives 512. The readiness check below uses the unshifted
                    // number.
                    var flow = i << 8;
                    if (Device.IsSetMethod(flow, methodName) != true)
                        Device.SetMethod(flow, methodName);
                }

                _isSetMethod = true;
            }

            foreach (var i in flows)
                if (!Device.IsReady(i))
                {
                    // The log shows the device number plus one, so device 0 is reported as 1.
                    Logger.Info("Прибор {0} не готов - ждем", i + 1);
                    return 30000;
                }

            if (!_isConditioning)
            {
                // Only the first call after all devices are ready waits. The next call finds
                // _isConditioning set and returns -1.
                Logger.Info("Кондиционирование прибора - ждем {0}", StartupOptions.ConditioningTime);
                
                _isConditioning = true;

                return (int)StartupOptions.ConditioningTime.TotalMilliseconds;
            }

            // Кондиционирование закончено
            return -1;
        }

        protected override void Initialization()
        {
            base.Initialization();

            _isSetMethod = false;
            _isConditioning = false;
        }

        protected override void Finalization()
        {
            base.Finalization();
            
            Logger.Info("Кондиционирование прибора завершено");
        }
    }
}

/*
 * Puts every connected device used by the flow methods into its cooling method and waits until all
 * report ready, optionally shutting the system down afterwards. Nothing is done when automation is
 * disabled or no device is connected.
 */
using System.Linq;
using Veltatec.Tools;

namespace Veltatec.Logic
{
    public class CoolingLogic : BaseLogic
    {
        private bool _isCooling;
        private readonly bool _isPowerOff;

        public CoolingLogic(bool powerOff = false)
        {
            _isPowerOff = powerOff;
        }

        protected override long Step()
        {
            var flows = BotOptions.FlowMethods.Select(x => x.Device).Distinct()
                .Where(x => Device.IsConnected(x)).ToList();
            if (!StartupOptions.IsAutomationEnabled || flows.Count == 0)
                return -1;

            if (!_isCooling)
            {
                Logger.Info("Охлаждение прибора - установка метода");

                var methodName = BotOptions.MethodCooling;

                foreach (var i in flows)
                {
                    // As in conditioning, the device number is shifted left by eight bits for
                    // method calls, while readiness uses the plain number.
                    var flow = i << 8;
                    if (Device.IsSetMethod(flow, methodName) != true)
                        Device.SetMethod(flow, methodName);
                }

                _isCooling = true;
            }

            foreach (var i in flows)
                if (!Device.IsReady(i))
                {
                    Logger.Info("Охлаждение прибора - ждем");
                    // One device that is not ready is enough to return 30000, and the whole
                    // readiness check repeats on a later call.
                    return 30000;
                }

            return -1;
        }

        protected override void Initialization()
        {
            base.Initialization();

            _isCooling = false;
        }

        protected override void Finalization()
        {
            base.Finalization();

            // Shutdown happens in Finalization only when the constructor was given powerOff true.
            if (_isPowerOff)
                HasSystem.Shutdown(1, 3u, false);
        }
    }
}

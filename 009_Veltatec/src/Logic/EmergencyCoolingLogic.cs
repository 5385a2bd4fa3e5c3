/*
 * Performs an emergency shutdown. Each Step gathers the distinct connected devices used by the
 * flow methods and, once per run, sets the cooling method on each device that does not already
 * report it. Step always returns -1, and Finalization then calls the system power-off, retrying
 * every three seconds until the call returns 0.
 */
using Veltatec.Tools;
using System.Threading;
using System.Linq;

namespace Veltatec.Logic
{
    public class EmergencyCoolingLogic : BaseLogic
    {
        /// <summary>
        /// Set after the cooling method has been sent once, and cleared again in Initialization.
        /// </summary>
        private bool _isCooling;

        public EmergencyCoolingLogic() : base()
        {
        }

        protected override long Step()
        {
            var devices = BotOptions.FlowMethods.Select(x => x.Device).Distinct().Where(x => Device.IsConnected(x))
                .ToList();
            // With no connected device nothing is sent, and _isCooling stays false.
            if (devices.Count == 0)
                return -1;

            if (!_isCooling)
            {
                Logger.Info("Охлаждение прибора - установка метода");
                var method = BotOptions.MethodCooling;
                foreach (var num in devices)
                {
                    // The device number is shifted into the high byte to form the value passed to
                    // IsSetMethod and SetMethod; for example, device 1 gives 256.
                    var flown = (int)(num << 8);
                    // A null answer counts as not set, so the method is sent.
                    if (!(Device.IsSetMethod(flown, method) ?? false))
                        Device.SetMethod(flown, method);
                }

                _isCooling = true;
            }

            return -1;
        }

        protected override void Initialization()
        {
            base.Initialization();
            _isCooling = false;
            Logger.Fatal("Запуск процедуры аварийного выключения из-за достижения установленного % от НКПР водорода");
        }

        protected override void Finalization()
        {
            base.Finalization();
            Logger.Fatal("Вызов системной функции выключения прибора");

            int result;
            // The loop has no attempt limit and blocks until Shutdown returns 0.
            while ((result = HasSystem.Shutdown(shutdownAction: HasSystem.Action.PowerOff)) != 0)
            {
                Logger.Fatal(
                    "Ошибка при вызове системной функции выключения прибора: {0}. Повторная попытка через 3 секунды.",
                    result);
                Thread.Sleep(3000);
            }
        }
    }
}

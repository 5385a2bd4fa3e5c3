/*
 * Adapts an IDevice to IPreparation, passing flow switching and the current flow straight through
 * to the device.
 */
namespace Veltatec.Flow.Device
{
    internal class VeltatecPreparation : IPreparation
    {
        private readonly IDevice _device;

        public VeltatecPreparation(IDevice device)
        {
            _device = device;
        }

        public int CurrentFlow => _device.CurrentFlow;

        public void SwitchToFlow(int number)
        {
            _device.SwitchToFlow(number);
        }
    }
}

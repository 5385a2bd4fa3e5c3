/*
 * Flow control that forwards switching, stopping, starting and task updates to the device's PUK
 * operations. It reads CurrentFlow and IsFlowStopping live from the device. Run and SetState
 * complete the preparation at once, and Finalization returns it to Ready.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Preparation
{
    public class VeltatecPUKPreparation : IPreparation
    {
        private readonly IDevice _device;
        public int CurrentFlow => _device.CurrentFlow;

        public bool IsFlowStopping => _device.IsFlowStopping;

        public VeltatecPUKPreparation(IDevice device)
        {
            _device = device;
            State = PreparationState.Ready;
        }

        public virtual System.DateTime CurrentChromatogramTime => System.DateTime.MinValue;
        /// <summary>
        /// The protected setter lets derived classes drive the lifecycle.
        /// </summary>
        public PreparationState State { get; protected set; }

        public virtual void Finalization()
        {
            if (State == PreparationState.Complete || State == PreparationState.Error)
                State = PreparationState.Ready;
        }

        public void SetCurrentChromatogramTime()
        {

        }

        public virtual void Run(System.Collections.Generic.Dictionary<PreparationParameters, int> parameters = null)
        {
            State = PreparationState.Complete;
        }

        public void SetStarted()
        {

        }

        public virtual void SetState(PreparationState state)
        {
            // The argument is ignored; any reported state becomes Complete.
            State = PreparationState.Complete;
        }

        public void SwitchToFlow(int dataIndex, int number)
        {
            // A device flow below -1 is treated as a fault. The state becomes Error, the device
            // flow is reset and the requested switch is not made. -1 itself passes through to the
            // switch.
            if (_device.CurrentFlow < -1)
            {
                State = PreparationState.Error;
                _device.ResetCurrentFlow();
            }
            else
            {
                _device.SwitchToFlowPUK(dataIndex, number);
            }
        }

        public void StopFlow()
        {
            _device.StopFlowPUK();
        }

        public void StartFlow(int flow)
        {
            _device.StartFlowPUK(flow);
        }

        public void UpdateFlowData(int dataIndex)
        {
            _device.UpdateFlowData(dataIndex);
        }
    }
}

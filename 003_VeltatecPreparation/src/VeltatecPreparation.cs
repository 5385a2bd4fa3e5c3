/*
 * Device-backed preparation whose lifecycle members are virtual so that ComplexPreparation can
 * replace them. By default Run and SetState complete at once and Finalization returns to Ready.
 * Flow switching goes through the device's non-PUK SwitchToFlow. StopFlow and StartFlow do
 * nothing, and IsFlowStopping stays false.
 */
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Preparation
{
    public class VeltatecPreparation : IPreparation
    {
        private readonly IDevice _device;
        public int CurrentFlow => _device.CurrentFlow;

        /// <summary>
        /// Set only in the constructor, so it always reads false.
        /// </summary>
        public bool IsFlowStopping { get; }

        public VeltatecPreparation(IDevice device)
        {
            _device = device;
            State = PreparationState.Ready;
            IsFlowStopping = false;
        }

        public virtual System.DateTime CurrentChromatogramTime => System.DateTime.MinValue;
        public PreparationState State { get; protected set; }

        public virtual void Finalization()
        {
            if(State == PreparationState.Complete || State == PreparationState.Error)
                State = PreparationState.Ready;
        }

        public virtual void SetCurrentChromatogramTime()
        {

        }

        public virtual void Run(System.Collections.Generic.Dictionary<PreparationParameters, int> parameters = null)
        {
            // Parameters are ignored here; ComplexPreparation overrides this to start an external
            // run.
            State = PreparationState.Complete;
        }

        public virtual void SetStarted()
        {

        }

        public virtual void SetState(PreparationState state)
        {
            State = PreparationState.Complete;
        }

        /// <summary>
        /// Not virtual, so ComplexPreparation switches flows exactly this way. A device flow below
        /// -1 sets Error and resets the device flow without switching.
        /// </summary>
        public void SwitchToFlow(int dataIndex, int number)
        {
            if (_device.CurrentFlow < -1)
            {
                State = PreparationState.Error;
                _device.ResetCurrentFlow();
            }
            else
            {
                _device.SwitchToFlow( dataIndex, number);
            }
        }

        public void StopFlow()
        {

        }

        public void StartFlow(int flow)
        {

        }

        public void UpdateFlowData(int dataIndex)
        {
            _device.UpdateFlowData(dataIndex);
        }
    }
}

/*
 * Declares a two-way device link that callers open with Start and close with Stop. They send
 * commands through the void methods and learn about device state only through the events, because
 * no command returns a result. Event arguments are positional ints, bools and floats.
 */
using System;

namespace Veltatec.Link
{
    public interface ILink
    {
        void Start();

        void Stop();

        event Action<int, bool> ConnectionChanged;
        event Action<int, bool> ReadyChanged;
        event Action<int> FlowChanged;        
        event Action<bool, int> AssayChanged;
        event Action<int, int> ErrorSended;
        event Action<int, int> DeviceModeChanged;
        event Action<int, float> SignalResponse;
        event Action<int, int> MethodChanged;
        event Action<float> AtmospherePressureResponse;
        event Action<int, int> ValveChanged;
        event Action<int, int> ValveDOChanged;
        event Action<int, int> ValveSwitched;
        event Action<int> RegistrationStatusResponse;
        event Action<int> MethodAssayTimeResponse;
        event Action<int, int> VeltatecVersionResponse;
        event Action<VeltatecGaseData> GaseDataReceived;
        event Action<int> VeltatecAccessLevelMessage;

        /// <summary>
        /// Commands identify their target by a device, channel, valve or flow number, except
        /// ChangeMethod and MethodAssayTimeRequest, which take a method name instead.
        /// </summary>
        void ConnectDevice(int device);
        void DisconnectDevice(int device);
        void Prepare(int device);
        void SwitchToFlow(int number);
        void StartAssay(int device, int channel);
        void SignalRequest(int channel);
        void ChangeMethod(int channel, string methodName);
        void AtmospherePressureRequest();
        void SetValveState(int valve, int state);
        void SetValveDOState(int valveDO, int state);
        void SetChannelFlow(int channel, int flow);
        void RegistrationStatusRequest();
        void MethodAssayTimeRequest(string methodName);
        void VeltatecVersionRequest();
    }
}

/*
 * Declares the two-way channel to the device: commands go out as method calls, and device
 * notifications come back through the events.
 */
using System;

namespace Veltatec.Flow.Link
{
    public interface ILink
    {        
        void Start();
        void Stop();
        event Action<bool> ConnectionChanged;
        event Action<bool> ReadyChanged;
        event Action<int> FlowChanged;
        /// <summary>
        /// In WindowsMessages the bool is true for a start message and false for a stop message,
        /// and the int is the channel.
        /// </summary>
        event Action<bool, int> AssayChanged;
        event Action<int> ErrorSended;
        event Action<int> DeviceModeChanged;
        event Action<int, float> SignalResponse;
        event Action<int, int> MethodChanged;
        event Action<float> AtmospherePressureResponse;
        void ConnectDevice();
        void DisconnectDevice();
        void Prepare();
        void SwitchToFlow(int number);
        void StartAssay(int channel);
        void SignalRequest(int channel);
        void ChangeMethod(int channel, string methodName);
        void AtmospherePressureRequest();
    }
}

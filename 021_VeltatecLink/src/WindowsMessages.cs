/*
 * Implements ILink over Windows message passing. Each notification and request kind gets a
 * session-wide message ID from RegisterWindowMessage, commands are broadcast with PostMessage to
 * every top-level window, and incoming messages are caught by a hidden form. Start runs that
 * form's message loop on a background task, and its WndProc hands every message to
 * Window_MessageReceived, which unpacks wParam and lParam and raises the matching event on that
 * thread. Stop cancels the shared token source, which closes the form and lets the task finish.
 * Commands can be posted without Start, but no event fires until the form is running.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Veltatec.Tools;

using Message = System.Windows.Forms.Message;
using Application = System.Windows.Forms.Application;
using Task = System.Threading.Tasks.Task;

namespace Veltatec.Link
{
    public class WindowsMessages : ILink
    {
        /// <summary>
        /// Shared by Start and Stop and never replaced, so once cancelled it stays cancelled: a
        /// Start after Stop schedules a task that never runs, and a new instance is needed to
        /// listen again.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Queues the message and returns at once, without waiting for any window to process it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns the same ID for the same string in every process of the session, which is how
        /// both sides of the link agree on IDs; registered IDs fall in 0xC000 through 0xFFFF, and 0
        /// means failure.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern uint RegisterWindowMessage(string lpString);
        /// <summary>
        /// HWND_BROADCAST: a post to it reaches every top-level window, including this class's own
        /// hidden form, which receives its own requests but has no branch that matches them.
        /// </summary>
        private static readonly IntPtr HwndBroadcast = new IntPtr(0xffff);

        /// <summary>
        /// Notification IDs, compared in Window_MessageReceived; the registered string, not the
        /// field name, decides which incoming messages match.
        /// </summary>
        private readonly uint _veltatecStartMessage = RegisterWindowMessage("VeltatecStartMessage");
        private readonly uint _veltatecStopMessage = RegisterWindowMessage("VeltatecStopMessage");
        private readonly uint _veltatecReadyMessage = RegisterWindowMessage("VeltatecReadyMessage");
        private readonly uint _veltatecConnectMessage = RegisterWindowMessage("VeltatecConnectMessage");
        private readonly uint _veltatecSignalMessage = RegisterWindowMessage("VeltatecSignalMessage");
        private readonly uint _veltatecSequenceMessage = RegisterWindowMessage("VeltatecSequenceMessage");
        private readonly uint _veltatecStreamMessage = RegisterWindowMessage("VeltatecStreamMessage");
        private readonly uint _veltatecErrorMessage = RegisterWindowMessage("VeltatecErrorMessage");
        private readonly uint _veltatecDeviceModeMessage = RegisterWindowMessage("VeltatecDeviceModeMessage");
        private readonly uint _veltatecMethodMessage = RegisterWindowMessage("VeltatecMethodMessage");
        private readonly uint _veltatecAtmospherePressureMessage = RegisterWindowMessage("VeltatecAtmospherePressureMessage");
        /// <summary>
        /// The valve fields register names containing Flap rather than Valve, so renaming a field
        /// is harmless but changing a string breaks matching.
        /// </summary>
        private readonly uint _veltatecValveMessage = RegisterWindowMessage("VeltatecFlapMessage");
        private readonly uint _veltatecValveDOMessage = RegisterWindowMessage("VeltatecFlapDOMessage");
        private readonly uint _veltatecValveSwitchMessage = RegisterWindowMessage("VeltatecFlapSwitchMessage");
        private readonly uint _veltatecKeyMessage = RegisterWindowMessage("VeltatecKeyMessage");
        private readonly uint _veltatecMethodAssayTimeMessage = RegisterWindowMessage("VeltatecMethodAssayTimeMessage");
        private readonly uint _veltatecVersionMessage = RegisterWindowMessage("VeltatecVersionMessage");
        private readonly uint _veltatecAccessLevelMessage = RegisterWindowMessage("VeltatecAccessLevelMessage");
        /// <summary>
        /// Posted by Prepare as a request, yet unlike the rest of this group it is not compared on
        /// receipt.
        /// </summary>
        private readonly uint _veltatecPrepareMessage = RegisterWindowMessage("VeltatecPrepareMessage");

        /// <summary>
        /// Request IDs, only posted by the command methods below and never compared on receipt.
        /// </summary>
        private readonly uint _veltatecConnectionRequestMessage = RegisterWindowMessage("VeltatecConnectRequestMessage");
        private readonly uint _veltatecStartRequestMessage = RegisterWindowMessage("VeltatecStartRequestMessage");
        private readonly uint _veltatecSignalRequestMessage = RegisterWindowMessage("VeltatecSignalRequestMessage");
        private readonly uint _veltatecSequenceRequestMessage = RegisterWindowMessage("VeltatecSequenceRequestMessage");
        private readonly uint _veltatecStreamRequestMessage = RegisterWindowMessage("VeltatecStreamRequestMessage");
        private readonly uint _veltatecMethodRequestMessage = RegisterWindowMessage("VeltatecMethodRequestMessage");
        private readonly uint _veltatecAtmospherePressureRequestMessage = RegisterWindowMessage("VeltatecAtmospherePressureRequestMessage");
        private readonly uint _veltatecValveRequestMessage = RegisterWindowMessage("VeltatecFlapRequestMessage");
        private readonly uint _veltatecValveDORequestMessage = RegisterWindowMessage("VeltatecFlapDORequestMessage");
        private readonly uint _veltatecKeyRequestMessage = RegisterWindowMessage("VeltatecKeyRequestMessage");
        private readonly uint _veltatecMethodAssayTimeRequestMessage = RegisterWindowMessage("VeltatecMethodAssayTimeRequestMessage");
        private readonly uint _veltatecChannelStreamRequestMessage = RegisterWindowMessage("VeltatecChannelStreamRequestMessage");
        private readonly uint _veltatecVersionRequestMessage = RegisterWindowMessage("VeltatecVersionRequestMessage");

        /// <summary>
        /// Creates only the token source; no window exists and no message is caught until Start
        /// runs.
        /// </summary>
        public WindowsMessages()
        {
            _cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Top-level form used only as a message sink: it is hidden right after being shown, yet as
        /// a top-level window it still receives broadcast posts.
        /// </summary>
        private class MessageHandler : System.Windows.Forms.Form
        {
            public event Action<Message> MessageReceived;

            /// <summary>
            /// Application.Run shows the form, so it is hidden on first display; hiding keeps the
            /// window handle, which goes on receiving messages.
            /// </summary>
            protected override void OnShown(EventArgs e)
            {
                Visible = false;
                base.OnShown(e);
            }

            /// <summary>
            /// Raises MessageReceived for every message before default handling, so the handler
            /// also sees ordinary system messages and must ignore unknown IDs.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                MessageReceived?.Invoke(m);
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Calling Start twice creates two hidden forms, so each broadcast notification then raises
        /// its event twice.
        /// </summary>
        public void Start()
        {
            Task.Factory.StartNew(() =>
            {
                // The form is created on the task's thread, so its message loop, WndProc and every
                // event this class raises run there, not on the caller's thread.
                MessageHandler messageHandler = new MessageHandler();
                messageHandler.MessageReceived += Window_MessageReceived;
                // Left as default if Load never fires, in which case the Dispose below does
                // nothing.
                CancellationTokenRegistration registration = default(CancellationTokenRegistration);
                // Registration waits for Load because the callback uses BeginInvoke, which needs
                // the window handle; if the token is already cancelled, the callback runs at once
                // and queues Close.
                messageHandler.Load += (sender, args) => registration = _cancellationTokenSource.Token.Register(
                    () => messageHandler.BeginInvoke(new Action(messageHandler.Close)));
                // Blocks until the form closes, normally after Stop has queued Close on this
                // thread.
                Application.Run(messageHandler);
                // Detaches the callback so a later cancellation cannot call BeginInvoke on the
                // closed form.
                registration.Dispose();

                while (!_cancellationTokenSource.IsCancellationRequested) ;
                // Reached only once the spin above sees cancellation; if the form closed for
                // another reason, the task keeps this thread busy until Stop is called.
                Application.Exit();

            }, _cancellationTokenSource.Token);
        }

        public void Stop()
        {
            // Cancelling before the task starts means the task never runs; after that, it closes
            // the form and ends its message loop.
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Every event is raised from Window_MessageReceived on the hidden form's thread;
        /// subscribers touching UI owned by another thread must marshal to it, and a slow handler
        /// delays all later messages.
        /// </summary>
        public event Action<int, bool> ConnectionChanged;
        public event Action<int, bool> ReadyChanged;
        public event Action<int> FlowChanged;
        public event Action<bool, int> AssayChanged;
        public event Action<int, int> ErrorSended;
        public event Action<int, int> DeviceModeChanged;
        public event Action<int, float> SignalResponse;
        public event Action<int, int> MethodChanged;
        public event Action<float> AtmospherePressureResponse;
        public event Action<int, int> ValveChanged;
        public event Action<int, int> ValveDOChanged;
        public event Action<int, int> ValveSwitched;
        public event Action<int> RegistrationStatusResponse;
        public event Action<int> MethodAssayTimeResponse;
        public event Action<int, int> VeltatecVersionResponse;
        public event Action<VeltatecGaseData> GaseDataReceived;
        public event Action<int> VeltatecAccessLevelMessage;

        /// <summary>
        /// Compares the message ID with each notification ID in turn and raises at most one event;
        /// unknown IDs, including the form's own system messages, pass through with no effect.
        /// </summary>
        private void Window_MessageReceived(Message m)
        {
            if (m.Msg == _veltatecStartMessage)
            {
                // Start and stop pack the channel as wParam << 8 | lParam: wParam 2 and lParam 3
                // give 0x0203 = 515, and lParam must stay below 256 for the two parts to stay
                // separate.
                OnAssayChanged(true, m.WParam.ToInt32() << 8 | m.LParam.ToInt32());

                return;
            }
            if (m.Msg == _veltatecStopMessage)
            {
                OnAssayChanged(false, m.WParam.ToInt32() << 8 | m.LParam.ToInt32());

                return;
            }
            if (m.Msg == _veltatecReadyMessage)
            {
                // Any lParam other than exactly 1 counts as false, including 2 or -1.
                OnReadyChanged(m.WParam.ToInt32(), m.LParam.ToInt32() == 1);

                return;
            }
            if (m.Msg == _veltatecConnectMessage)
            {
                OnConnectionChanged(m.WParam.ToInt32(), m.LParam.ToInt32() == 1);

                return;
            }
            if (m.Msg == _veltatecSignalMessage)
            {
                // Bits above the low byte of wParam must be zero: wParam 0x0005 passes with
                // channel 5, while 0x0105 fails and nothing is raised.
                if ((m.WParam.ToInt32() >> 8) == 0)
                {
                    // The 32 bits of lParam are reinterpreted as an IEEE 754 float rather than
                    // converted, so lParam 0x3F800000 yields 1.0f.
                    OnSignalResponse(m.WParam.ToInt32() & 0x00FF, BitConverter.ToSingle(BitConverter.GetBytes((uint)(int)m.LParam), 0));

                    return;
                }
            }
            else if (m.Msg == _veltatecSequenceMessage)
            {
            }
            else if (m.Msg == _veltatecStreamMessage)
            {
                // Together the two checks pass only when wParam is 0, since a negative wParam
                // keeps nonzero bits after the arithmetic shift; lParam 4 then gives
                // FlowChanged(4).
                if ((m.WParam.ToInt32() >> 8) == 0)
                {
                    if ((m.WParam.ToInt32() & 0x00FF) == 0)
                    {
                        OnFlowChanged(m.LParam.ToInt32());

                        return;
                    }
                }
            }
            else if (m.Msg == _veltatecErrorMessage)
            {
                // wParam and lParam pass through unchanged as device and error code.
                OnErrorSended(m.WParam.ToInt32(), m.LParam.ToInt32());
            }
            else if (m.Msg == _veltatecDeviceModeMessage)
            {
                OnDeviceModeChanged(m.WParam.ToInt32(), m.LParam.ToInt32());

                return;
            }
            else if (m.Msg == _veltatecMethodMessage)
            {
                OnMethodChanged(m.WParam.ToInt32(), m.LParam.ToInt32());
            }
            else if (m.Msg == _veltatecAtmospherePressureMessage)
            {
                // Requires wParam to be exactly 0; the pressure comes from lParam's bits, read as
                // a float the same way as the signal value.
                if (m.WParam.ToInt32() == 0)
                {
                    OnAtmospherePressureResponse(BitConverter.ToSingle(BitConverter.GetBytes((uint)(int)m.LParam), 0));

                    return;
                }
            }
            else if (m.Msg == _veltatecValveMessage)
            {
                // Same layout as signal messages: the high part of wParam must be zero and the low
                // byte is the valve number, with lParam as the state.
                if ((m.WParam.ToInt32() >> 8) == 0)
                {
                    OnValveChanged(m.WParam.ToInt32() & 0x00FF, m.LParam.ToInt32());

                    return;
                }
            }
            else if (m.Msg == _veltatecValveDOMessage)
            {
                // Unlike the valve message, the whole wParam is the number here, with no byte
                // check; the switch message below works the same way.
                OnValveDOChanged(m.WParam.ToInt32(), m.LParam.ToInt32());

                return;
            }
            else if (m.Msg == _veltatecValveSwitchMessage)
            {
                OnValveSwitched(m.WParam.ToInt32(), m.LParam.ToInt32());

                return;
            }
            else if (m.Msg == _veltatecKeyMessage)
            {
                // wParam is ignored; only lParam reaches RegistrationStatusResponse.
                OnRegistrationStatusResponse(m.LParam.ToInt32());

                return;
            }
            else if (m.Msg == _veltatecMethodAssayTimeMessage)
            {
                OnMethodAssayTimeResponse(m.LParam.ToInt32());

                return;
            }
            else if (m.Msg == _veltatecVersionMessage)
            {
                OnVeltatecVersionResponse(m.WParam.ToInt32(), m.LParam.ToInt32());

                return;
            }
            else if (m.Msg == 0x004A)
            {
                // Copies the header into a managed struct so its tag and size can be checked
                // before the payload is read.
                COPY_DATA data = (COPY_DATA)Marshal.PtrToStructure(m.LParam, typeof(COPY_DATA));

                // Accepts only the 0x13490001 tag with a non-null buffer at least as large as
                // VeltatecGaseData (4 + 112 * 4 = 452 bytes); anything else is dropped silently.
                if (data.dwData.ToInt64() == 0x13490001
                    && data.lpData != IntPtr.Zero
                    && data.cbData >= Marshal.SizeOf(typeof(VeltatecGaseData)))
                {
                    // Copies the payload, including the 112 floats, into managed memory, so
                    // subscribers keep valid data after this handler returns.
                    VeltatecGaseData gaseData = (VeltatecGaseData)Marshal.PtrToStructure(data.lpData, typeof(VeltatecGaseData));
                    OnGaseDataReceived(gaseData);
                }
            }
            else if (m.Msg == _veltatecAccessLevelMessage)
            {
                // Only lParam is used; wParam is ignored.
                OnVeltatecAccessLevelMessage(m.LParam.ToInt32());
            }
        }

        /// <summary>
        /// Wraps the ints in IntPtr and broadcasts, so every command method below returns before
        /// any window has acted on its message.
        /// </summary>
        private void PostMessage(uint msg, int wParam, int lParam)
        {
            PostMessage(HwndBroadcast, msg, new IntPtr(wParam), new IntPtr(lParam));
        }

        /// <summary>
        /// Protected virtual raisers let a subclass override one to filter or change an event; with
        /// no subscribers the null-conditional call does nothing.
        /// </summary>
        protected virtual void OnErrorSended(int device, int error)
        {
            ErrorSended?.Invoke(device, error);
        }

        protected virtual void OnDeviceModeChanged(int device, int deviceMode)
        {
            DeviceModeChanged?.Invoke(device, deviceMode);
        }

        protected virtual void OnSignalResponse(int channel, float value)
        {
            SignalResponse?.Invoke(channel, value);
        }

        protected virtual void OnAssayChanged(bool started, int channel)
        {
            AssayChanged?.Invoke(started, channel);
        }

        protected virtual void OnReadyChanged(int device, bool ready)
        {
            ReadyChanged?.Invoke(device, ready);
        }

        protected virtual void OnConnectionChanged(int device, bool connected)
        {
            ConnectionChanged?.Invoke(device, connected);
        }

        protected virtual void OnFlowChanged(int number)
        {
            FlowChanged?.Invoke(number);
        }

        protected virtual void OnMethodChanged(int channel, int value)
        {
            MethodChanged?.Invoke(channel, value);
        }

        protected virtual void OnAtmospherePressureResponse(float value)
        {
            AtmospherePressureResponse?.Invoke(value);
        }

        protected virtual void OnValveChanged(int valve, int state)
        {
            ValveChanged?.Invoke(valve, state);
        }

        protected virtual void OnValveDOChanged(int valveDO, int state)
        {
            ValveDOChanged?.Invoke(valveDO, state);
        }

        protected virtual void OnValveSwitched(int valve, int state)
        {
            ValveSwitched?.Invoke(valve, state);
        }

        protected virtual void OnRegistrationStatusResponse(int state)
        {
            RegistrationStatusResponse?.Invoke(state);
        }

        /// <summary>
        /// accessLevel comes from wParam and version from lParam of the version message.
        /// </summary>
        protected virtual void OnVeltatecVersionResponse(int accessLevel, int version)
        {
            VeltatecVersionResponse?.Invoke(accessLevel, version);
        }

        protected virtual void OnVeltatecAccessLevelMessage(int accessLevel)
        {
            VeltatecAccessLevelMessage?.Invoke(accessLevel);
        }

        protected virtual void OnMethodAssayTimeResponse(int time)
        {
            MethodAssayTimeResponse?.Invoke(time);
        }

        /// <summary>
        /// Each subscriber gets its own copy of the struct, but every copy shares one Data array,
        /// so a change one subscriber makes to it is seen by the rest.
        /// </summary>
        protected virtual void OnGaseDataReceived(VeltatecGaseData gaseData)
        {
            GaseDataReceived?.Invoke(gaseData);
        }

        /// <summary>
        /// Connect and disconnect share one request ID: lParam 1 asks to connect and 0 to
        /// disconnect, the same 1/0 form the connect notification uses.
        /// </summary>
        public void ConnectDevice(int device)
        {
            PostMessage(_veltatecConnectionRequestMessage, device, 1);
        }

        public void DisconnectDevice(int device)
        {
            PostMessage(_veltatecConnectionRequestMessage, device, 0);
        }

        /// <summary>
        /// wParam is fixed at 0 and the flow number goes in lParam; SetChannelFlow uses a different
        /// ID, with the channel in wParam.
        /// </summary>
        public void SwitchToFlow(int number)
        {
            PostMessage(_veltatecStreamRequestMessage, 0, number);
        }

        /// <summary>
        /// Device goes in wParam and channel in lParam, each whole, unlike the packed value that
        /// start notifications carry.
        /// </summary>
        public void StartAssay(int device, int channel)
        {
            PostMessage(_veltatecStartRequestMessage, device, channel);
        }

        /// <summary>
        /// Posts the prepare ID with the device in wParam and lParam fixed at 0.
        /// </summary>
        public void Prepare(int device)
        {
            PostMessage(_veltatecPrepareMessage, device, 0);
        }

        /// <summary>
        /// The channel goes in lParam here, whereas signal notifications carry it in the low byte
        /// of wParam.
        /// </summary>
        public void SignalRequest(int channel)
        {
            PostMessage(_veltatecSignalRequestMessage, 0, channel);
        }

        /// <summary>
        /// The method is sent as a checksum, not as text: the name is encoded in Windows code page
        /// 1251, Crc32.Compute runs over those bytes, and the result is cast to int to fit lParam.
        /// A null name makes GetBytes throw before anything is posted, and characters outside code
        /// page 1251 become the same replacement byte, so such names can share a checksum.
        /// </summary>
        public void ChangeMethod(int channel, string methodName)
        {
            byte[] data = Encoding.GetEncoding(1251).GetBytes(methodName);
            PostMessage(_veltatecMethodRequestMessage, channel, (int)Crc32.Compute(data));
        }

        /// <summary>
        /// Requests that need no data post wParam and lParam as 0.
        /// </summary>
        public void AtmospherePressureRequest()
        {
            PostMessage(_veltatecAtmospherePressureRequestMessage, 0, 0);
        }

        /// <summary>
        /// Valve goes in wParam and state in lParam, while the valve notification packs the valve
        /// number into wParam's low byte.
        /// </summary>
        public void SetValveState(int valve, int state)
        {
            PostMessage(_veltatecValveRequestMessage, valve, state);
        }

        public void SetValveDOState(int valveDO, int state)
        {
            PostMessage(_veltatecValveDORequestMessage, valveDO, state);
        }

        public void RegistrationStatusRequest()
        {
            PostMessage(_veltatecKeyRequestMessage, 0, 0);
        }

        /// <summary>
        /// Uses the same name-to-checksum step as ChangeMethod, with wParam fixed at 0.
        /// </summary>
        public void MethodAssayTimeRequest(string methodName)
        {
            byte[] data = Encoding.GetEncoding(1251).GetBytes(methodName);
            PostMessage(_veltatecMethodAssayTimeRequestMessage, 0, (int)Crc32.Compute(data));
        }

        /// <summary>
        /// Channel goes in wParam and flow in lParam, under a request ID separate from
        /// SwitchToFlow's.
        /// </summary>
        public void SetChannelFlow(int channel, int flow)
        {
            PostMessage(_veltatecChannelStreamRequestMessage, channel, flow);
        }

        public void VeltatecVersionRequest()
        {
            PostMessage(_veltatecVersionRequestMessage, 0, 0);
        }
    }
}

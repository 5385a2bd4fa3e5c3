/*
 * Implements ILink by exchanging registered window messages with another process. Outgoing
 * requests are broadcast with PostMessage. Incoming notifications reach a hidden form, whose
 * WndProc hands every message to window_MessageReceived; that method matches the message ID and
 * its packed parameters and raises the matching event. Start must be called before any
 * notification can arrive, because the form and its message loop are created there; Stop cancels
 * that task and closes the form. Events are raised on the form's thread, so subscribers run there.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Veltatec.Tools;

namespace Veltatec.Flow.Link
{
    public class WindowsMessages : ILink
    {
        #region Необходимые структуры и функции

        // ReSharper disable once InconsistentNaming
        private static readonly IntPtr HwndBroadcast = new IntPtr(0xffff);

        /// <summary>
        /// Exists only to own a message loop. It hides itself once shown, because Application.Run
        /// shows the form it is given.
        /// </summary>
        private class MessageHandler : Form
        {
            public event Action<Message> MessageReceived;

            protected override void OnShown(EventArgs e)
            {
                Visible = false;

                base.OnShown(e);
            }

            /// <summary>
            /// Every message, ordinary ones included, goes to subscribers first and then to default
            /// handling, so the form still behaves normally.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                MessageReceived?.Invoke(m);
                base.WndProc(ref m);
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        #endregion

        #region Поля

        private readonly CancellationTokenSource _cancellationTokenSource;

        private volatile MessageHandler _window;

        /// <summary>
        /// RegisterWindowMessage returns the same ID for the same string in every process of the
        /// session, which is how both sides agree on these values. The IDs are known only at run
        /// time, so they are compared in if-chains rather than switch cases.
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
        private readonly uint _veltatecPrepareMessage = RegisterWindowMessage("VeltatecPrepareMessage");

        /// <summary>
        /// window_MessageReceived matches none of these IDs, nor the prepare ID, so the hidden form
        /// ignores its own broadcasts.
        /// </summary>
        private readonly uint _veltatecConnectionRequestMessage = RegisterWindowMessage("VeltatecConnectRequestMessage");
        private readonly uint _veltatecStartRequestMessage = RegisterWindowMessage("VeltatecStartRequestMessage");
        private readonly uint _veltatecSignalRequestMessage = RegisterWindowMessage("VeltatecSignalRequestMessage");
        private readonly uint _veltatecSequenceRequestMessage = RegisterWindowMessage("VeltatecSequenceRequestMessage");
        private readonly uint _veltatecStreamRequestMessage = RegisterWindowMessage("VeltatecStreamRequestMessage");
        private readonly uint _veltatecMethodRequestMessage = RegisterWindowMessage("VeltatecMethodRequestMessage");
        private readonly uint _veltatecAtmospherePressureRequestMessage = RegisterWindowMessage("VeltatecAtmospherePressureRequestMessage");

        #endregion
        
        public WindowsMessages()
        {
            _cancellationTokenSource = new CancellationTokenSource();
        }

        public void Start()
        {
            // _window is set before Application.Run so that Stop can reach the form. If the token
            // is already cancelled, the task never runs and no form is created.
            Task.Factory.StartNew(() =>
            {
                var window = new MessageHandler();
                window.MessageReceived += window_MessageReceived;
                _window = window;
                Application.Run(window);
                // Application.Run returns once the form closes. Stop cancels before it closes the
                // form, so this wait normally ends at once.
                while (!_cancellationTokenSource.IsCancellationRequested)
                {
                }

                Application.Exit();
            }, _cancellationTokenSource.Token);
        }

        public void Stop()
        {
            _cancellationTokenSource.Cancel();
            var window = _window;
            if (window != null && window.IsHandleCreated)
            {
                // Close must run on the form's own thread, hence BeginInvoke. If the handle does
                // not exist yet, nothing is closed here.
                window.BeginInvoke(new Action(window.Close));
            }
        }

        /// <summary>
        /// Each branch checks the ID and the expected shape of WParam, raises one event and
        /// returns; unmatched messages fall through. For example, a start message with WParam 0 and
        /// LParam 2 raises AssayChanged(true, 2).
        /// </summary>
        private void window_MessageReceived(Message m)
        {
            if (m.Msg == _veltatecStartMessage && m.WParam.ToInt32() == 0)
            {
                OnAssayChanged(true, m.LParam.ToInt32());
                return;
            }
            if (m.Msg == _veltatecStopMessage && m.WParam.ToInt32() == 0)
            {
                OnAssayChanged(false, m.LParam.ToInt32());
                return;
            }
            if (m.Msg == _veltatecReadyMessage && m.WParam.ToInt32() == 0)
            {
                // Only LParam 1 means true, here and for connection below. Any other value is
                // reported as false.
                OnReadyChanged(m.LParam.ToInt32() == 1);
                return;
            }
            if (m.Msg == _veltatecConnectMessage && m.WParam.ToInt32() == 0)
            {
                OnConnectionChanged(m.LParam.ToInt32() == 1);
                return;
            }
            // The channel sits in the low byte of WParam and the higher bits must be zero. WParam
            // 0x0003 gives channel 3, while 0x0103 is ignored.
            if (m.Msg == _veltatecSignalMessage && (m.WParam.ToInt32() >> 8) == 0)
            {
                // The low 32 bits of LParam are reinterpreted as float bits, not converted, so
                // 0x3F800000 yields 1.0f.
                OnSignalResponse(m.WParam.ToInt32() & 0xff, BitConverter.ToSingle(BitConverter.GetBytes((uint)m.LParam), 0));
                return;
            }

            // Consumed without raising any event.
            if (m.Msg == _veltatecSequenceMessage)
            {
                return;
            }
            // Together these two tests require WParam to be exactly 0.
            if (m.Msg == _veltatecStreamMessage && (m.WParam.ToInt32() >> 8) == 0 && (m.WParam.ToInt32() & 0xff) == 0)
            {
                OnFlowChanged(m.LParam.ToInt32());
                return;
            }
            if (m.Msg == _veltatecErrorMessage && m.WParam.ToInt32() == 0)
            {
                OnErrorSended(m.LParam.ToInt32());
                return;
            }
            if (m.Msg == _veltatecDeviceModeMessage && m.WParam.ToInt32() == 0)
            {
                OnDeviceModeChanged(m.LParam.ToInt32());
                return;
            }
            if (m.Msg == _veltatecMethodMessage && (m.WParam.ToInt32() >> 8) == 0)
            {
                OnMethodChanged(m.WParam.ToInt32() & 0xff, m.LParam.ToInt32());
                return;
            }
            // Decoded like signal values; the message is dropped when WParam is nonzero.
            if (m.Msg == _veltatecAtmospherePressureMessage)
            {
                if (m.WParam.ToInt32() == 0)
                {
                    OnAtmospherePressureResponse(BitConverter.ToSingle(BitConverter.GetBytes((uint)m.LParam), 0));
                }
            }
        }

        private void PostMessage(uint msg, int wParam, int lParam)
        {
            PostMessage(HwndBroadcast, msg, new IntPtr(wParam), new IntPtr(lParam));
        }

        public event Action<bool> ConnectionChanged;

        /// <summary>
        /// Each On* method raises its event only when it has subscribers, and each is virtual so a
        /// subclass can intercept it.
        /// </summary>
        protected virtual void OnErrorSended(int error)
        {
            if (ErrorSended != null)
            {
                ErrorSended(error);
            }
        }

        protected virtual void OnDeviceModeChanged(int deviceMode)
        {
            if (DeviceModeChanged != null)
            {
                DeviceModeChanged(deviceMode);
            }
        }

        protected virtual void OnSignalResponse(int channel, float value)
        {
            if (SignalResponse != null)
            {
                SignalResponse(channel, value);
            }
        }

        protected virtual void OnAssayChanged(bool started, int channel)
        {
            if (AssayChanged != null)
            {
                AssayChanged(started, channel);
            }
        }

        protected virtual void OnReadyChanged(bool ready)
        {
            if (ReadyChanged != null)
            {
                ReadyChanged(ready);
            }
        }

        protected virtual void OnConnectionChanged(bool connected)
        {
            if (ConnectionChanged != null)
            {
                ConnectionChanged(connected);
            }
        }

        protected virtual void OnFlowChanged(int number)
        {
            if (FlowChanged != null)
            {
                FlowChanged(number);
            }
        }

        protected virtual void OnMethodChanged(int channel, int value)
        {
            if (MethodChanged != null)
            {
                MethodChanged(channel, value);
            }
        }

        protected virtual void OnAtmospherePressureResponse(float value)
        {
            if (AtmospherePressureResponse != null)
            {
                AtmospherePressureResponse(value);
            }
        }

        public event Action<bool> ReadyChanged;

        public event Action<int> FlowChanged;

        public event Action<bool, int> AssayChanged;

        public event Action<int> ErrorSended;

        public event Action<int> DeviceModeChanged;

        public event Action<int, float> SignalResponse;

        public event Action<int, int> MethodChanged;

        public event Action<float> AtmospherePressureResponse;

        public void ConnectDevice()
        {
            // Sends 1 to connect, and DisconnectDevice sends 0, matching the 1/0 encoding of the
            // connect notification.
            PostMessage(_veltatecConnectionRequestMessage, 0, 1);
        }

        public void DisconnectDevice()
        {
            PostMessage(_veltatecConnectionRequestMessage, 0, 0);
        }

        public void SwitchToFlow(int number)
        {
            PostMessage(_veltatecStreamRequestMessage, 0, number);
        }

        public void StartAssay(int channel)
        {
            PostMessage(_veltatecStartRequestMessage, 0, channel);
        }

        public void Prepare()
        {
            PostMessage(_veltatecPrepareMessage, 0, 0);
        }

        public void SignalRequest(int channel)
        {
            PostMessage(_veltatecSignalRequestMessage, 0, channel);
        }

        public void ChangeMethod(int channel, string methodName)
        {
            // A posted message carries only two integers, so the name travels as the Crc32
            // checksum of its code page 1251 bytes.
            uint crcMethodName = Crc32.Compute(Encoding.GetEncoding(1251).GetBytes(methodName));
            // The cast keeps the bits, so checksums above int.MaxValue become negative. Unlike the
            // other requests, the channel goes in WParam here.
            PostMessage(_veltatecMethodRequestMessage, channel, (int)crcMethodName);
        }
        public void AtmospherePressureRequest()
        {
            PostMessage(_veltatecAtmospherePressureRequestMessage, 0, 0);
        }
    }
}

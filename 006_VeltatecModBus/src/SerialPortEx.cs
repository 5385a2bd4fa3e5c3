using Microsoft.Win32.SafeHandles;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Veltatec.ModBus
{
    /// <summary>
    /// Serial port that can switch the request-to-send line to toggle mode and clears that mode
    /// again when disposed.
    /// </summary>
    public class SerialPortEx : SerialPort
    {
        public SerialPortEx() { }

        public SerialPortEx(string portName) : base(portName) { }

        public SerialPortEx(System.ComponentModel.IContainer container) : base(container) { }

        public SerialPortEx(
            string portName,
            int baudRate
        )
            : base(portName, baudRate)
        { }

        public SerialPortEx(
            string portName,
            int baudRate,
            Parity parity
        )
            : base(portName, baudRate, parity)
        { }

        public SerialPortEx(
            string portName,
            int baudRate,
            Parity parity,
            int dataBits
        )
            : base(portName, baudRate, parity, dataBits)
        { }

        public SerialPortEx(
            string portName,
            int baudRate,
            Parity parity,
            int dataBits,
            StopBits stopBits
        )
            : base(portName, baudRate, parity, dataBits, stopBits)
        { }

        /// <summary>
        /// Sets the RTS_CONTROL_TOGGLE value in the DCB structure.
        /// </summary>
        /// <remarks>
        /// Since the DCB structure is unavailable in the SerialPort object,
        /// extra steps must be taken to set this flag.
        /// </remarks>
        public void SetRtsControlToggle()
        {
            // BaseStream stays null until the port is opened, and the DCB it wraps exists only
            // then.
            if (BaseStream is null)
            {
                throw new InvalidOperationException("Cannot set RTS_CONTROL_TOGGLE until after the port has been opened.");
            }
            // The DCB and SetCommState exist on Windows only; elsewhere the driver keeps its own
            // RS-485 direction control.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            // Flag index 12 is the RTS control field of the DCB, and value 3 selects toggle mode.
            SetDcbFlag(12, 3);
            // Recorded so that closing only restores the DCB when this instance changed it.
            _rtsControlToggleSet = true;
        }

        /// <summary>
        /// Puts a v2 converter into master (polling) or slave (answering) mode: the port is opened
        /// with DTR set for master and cleared for slave, then closed again for its owner to open.
        /// </summary>
        public void ConfigureConverter(bool master)
        {
            Open();
            try
            {
                DtrEnable = master;
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Clears the RTS_CONTROL_TOGGLE value in the DCB structure.
        /// </summary>
        public void ClearRtsControlToggle()
        {
            // Does nothing on a closed port or when toggle mode was never set, so Dispose can
            // always call it.
            if (BaseStream != null && _rtsControlToggleSet)
            {
                SetDcbFlag(12, 0);
                _rtsControlToggleSet = false;
            }
        }

        /// <summary>
        /// Code adapted from http://msdn.microsoft.com/en-us/library/system.io.ports.serialstream.aspx
        /// </summary>
        private void SetDcbFlag(int flag, int value)
        {
            Stream serialStream = BaseStream;
            Type serialStreamType = serialStream.GetType();
            MethodInfo getDcbFlag = serialStreamType.GetMethod("GetDcbFlag", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo setDcbFlag = serialStreamType.GetMethod("SetDcbFlag", BindingFlags.NonPublic | BindingFlags.Instance);
            // The old value is kept so the in-memory DCB can be reverted if applying the change
            // fails.
            object previousFlagValue = getDcbFlag.Invoke(serialStream, new object[] { flag });
            setDcbFlag.Invoke(serialStream, new object[] { flag, value });

            // The logic below was copied from the setter of the BaudRate property.
            // Apparently, the call to SetCommState is necessary to apply the setting;
            // simply changing the value of the private _dcb field is not sufficient.
            try
            {
                // These private fields are looked up by name, so a missing field raises here and
                // goes to the revert below.
                FieldInfo handleField = serialStreamType.GetField("_handle", BindingFlags.NonPublic | BindingFlags.Instance) ?? throw new ArgumentNullException("_handle");
                SafeFileHandle handle = (SafeFileHandle)handleField.GetValue(serialStream);
                FieldInfo dcbFieldInfo = serialStreamType.GetField("dcb", BindingFlags.NonPublic | BindingFlags.Instance) ?? throw new ArgumentNullException("dcb");
                object dcb = dcbFieldInfo.GetValue(serialStream);
                // SetCommState takes a pointer to an unmanaged DCB, so the managed struct is
                // copied into a temporary buffer.
                IntPtr num = Marshal.AllocHGlobal(Marshal.SizeOf(dcb));
                try
                {
                    Marshal.StructureToPtr(dcb, num, fDeleteOld: false);
                    // On failure the Win32 error code is raised, so the port keeps its previous
                    // state.
                    if (!SetCommState(handle, num))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                }
                finally
                {
                    // Freed in every case so a failed call does not leak the buffer.
                    Marshal.FreeHGlobal(num);
                }
            }
            catch
            {
                // revert to previous value
                setDcbFlag.Invoke(serialStream, new object[] { flag, previousFlagValue });
                // The original exception is rethrown after the revert, so callers still see the
                // cause.
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears toggle mode while the stream is still open, before the base class closes
                // it.
                ClearRtsControlToggle();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// SetLastError lets the failure code be read through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetCommState", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetCommState(SafeFileHandle hFile, IntPtr lpDcb);

        private bool _rtsControlToggleSet;
    }
}

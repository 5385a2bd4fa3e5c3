/*
 * Runs a Modbus slave that answers a master on a background thread. Each subclass builds the slave
 * and its transport in InitializeModbusSlave and then calls Initialize, so its own fields must be
 * set first. The constructor turns the chosen byte order into two flags: one reverses bytes within
 * a word, the other reverses word order.
 */
using Modbus.Data;
using Modbus.Device;
using Veltatec.DataBase.Models;
using System.Threading;

namespace Veltatec.Modbus
{
    public abstract partial class ModbusBase
    {
        protected byte SlaveId;
        protected Thread SlaveThread;
        public abstract void InitializeModbusSlave();

        /// <summary>
        /// Creates the slave and the thread that runs its Listen loop.
        /// </summary>
        protected void Initialize()
        {
            InitializeModbusSlave();
            // Slave.Listen is bound here, so Slave must already exist; a background thread does
            // not keep the process alive.
            SlaveThread = new Thread(Slave.Listen) { IsBackground = true };
        }
        public bool ReverseBytes { get; protected set; }
        public bool ReverseWords { get; protected set; }
        public ModbusSlave Slave { get; protected set; }

        protected ModbusBase(byte id = 1, ByteOrder byteOrder = ByteOrder.CDAB)
        {
            SlaveId = id;
            // ABCD clears both flags and DCBA sets both; a value outside these four cases leaves
            // both false.
            switch (byteOrder)
            {
                case ByteOrder.BADC:
                    ReverseBytes = true;
                    ReverseWords = false;
                    break;
                case ByteOrder.CDAB:
                    ReverseBytes = false;
                    ReverseWords = true;
                    break;
                case ByteOrder.ABCD:
                    ReverseBytes = false;
                    ReverseWords = false;
                    break;
                case ByteOrder.DCBA:
                    ReverseBytes = true;
                    ReverseWords = true;
                    break;
            }
        }

        public DataStore Store => Slave.DataStore;

        public virtual void Start()
        {
            SlaveThread.Start();
        }

        public virtual void Stop()
        {
            // Cancelling the token ends Listen, and Join then waits for the thread; Join throws if
            // Start never ran.
            Slave.Cts.Cancel();
            SlaveThread.Join();
        }
    }
}

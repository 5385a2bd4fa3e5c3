/*
 * Serves the Modbus slave over TCP, listening on the given port on every local address. The
 * listener is created before Initialize so that CreateTcp can use it, and Start opens it before
 * the listening thread starts.
 */
using Modbus.Data;
using Modbus.Device;
using Veltatec.DataBase.Models;
using System.Net;
using System.Net.Sockets;

namespace Veltatec.Modbus
{
    public class ModbusTcp : ModbusBase
    {
        private readonly TcpListener _tcpListener;

        public ModbusTcp(int port, byte id = 1, ByteOrder byteOrder = ByteOrder.CDAB) : base(id, byteOrder)
        {
            _tcpListener = new TcpListener(IPAddress.Any, port);
            Initialize();
        }

        public override void InitializeModbusSlave()
        {
            Slave = ModbusTcpSlave.CreateTcp(SlaveId, _tcpListener);
            Slave.DataStore = DataStoreFactory.CreateDefaultDataStore();
        }

        public override void Start()
        {
            _tcpListener.Start();
            base.Start();
        }

        public override void Stop()
        {
            // Stops the listening thread first, then the listener, then closes any master
            // connections still open; the type check skips that step if Slave is not a TCP slave.
            base.Stop();
            _tcpListener.Stop();
            if (Slave is ModbusTcpSlave slave)
            {
                foreach (TcpClient master in slave.Masters)
                {
                    if (master.Connected)
                    {
                        master.Close();
                    }
                }
            }
        }
    }
}

/*
 * Serves the Modbus slave with RTU framing over a serial port supplied by the caller. The
 * constructor stores the port and the converter flag before calling Initialize, because
 * InitializeModbusSlave reads the port. Start prepares and opens the port before starting the
 * listening thread, and Stop ends the thread before closing the port.
 */
using Modbus.Data;
using Modbus.Device;
using Veltatec.DataBase.Models;
using Veltatec.ModBus;
using Veltatec.Tools;

namespace Veltatec.Modbus
{
    public class ModbusRtu : ModbusBase
    {
        private readonly SerialPortEx _serialPort;
        private readonly bool _configureConverter;

        public ModbusRtu(SerialPortEx serialPort, byte id = 1, ByteOrder byteOrder = ByteOrder.CDAB, bool configureConverter = false) : base(id, byteOrder)
        {
            _serialPort = serialPort;
            _configureConverter = configureConverter;
            Initialize();
        }

        public override void InitializeModbusSlave()
        {
            Slave = ModbusSerialSlave.CreateRtu(SlaveId, _serialPort);
            Slave.DataStore = DataStoreFactory.CreateDefaultDataStore();
        }

        public override void Start()
        {
            if (_configureConverter)
            {
                _serialPort.ConfigureConverter(false);
            }

            _serialPort.Open();

            // RTS toggling is set only when the converter is not configured and the port actually
            // opened.
            if (!_configureConverter && _serialPort.IsOpen)
            {
                _serialPort.SetRtsControlToggle();
            }

            base.Start();
        }

        public override void Stop()
        {
            base.Stop();
            if (_serialPort.IsOpen)
                _serialPort.Close();
        }
    }
}

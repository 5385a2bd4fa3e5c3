// Stand-in for NModbus4's masters (not served): Modbus TCP (MBAP) and RTU (CRC16) framing after the
// Modbus Application Protocol v1.1b3 and Modbus over Serial Line v1.02, with the calls the parts make.
// Masters and slaves log each frame they send (TX) and receive (RX) on the NLog logger "Modbus".
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;

namespace Modbus.Device
{
    /// <summary>
    /// Not disposable here; NModbus4's IModbusMaster is IDisposable and disposing it closes the
    /// transport.
    /// </summary>
    public interface IModbusMaster
    {
        bool[] ReadCoils(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
        bool[] ReadInputs(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
        ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
        ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints);
        void WriteSingleRegister(byte slaveAddress, ushort registerAddress, ushort value);
        void WriteMultipleCoils(byte slaveAddress, ushort startAddress, bool[] data);
        void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data);
    }

    internal static class Frame
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger("Modbus");

        public static void Log(string direction, IEnumerable<byte> frame) => Logger.Info("{0}: {1}", direction, string.Join(" ", frame.Select(x => x.ToString("X2"))));

        public static ushort Crc(IList<byte> b, int n)
        {
            var crc = 0xFFFF;
            for (var i = 0; i < n; i++)
            {
                crc ^= b[i];
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return (ushort)crc;
        }

        /// <summary>Address, PDU and CRC (low byte first).</summary>
        public static byte[] Rtu(byte address, byte[] pdu)
        {
            var f = new List<byte> { address };
            f.AddRange(pdu);
            var crc = Crc(f, f.Count);
            f.Add((byte)crc);
            f.Add((byte)(crc >> 8));
            return f.ToArray();
        }

        /// <summary>Reads exactly count bytes; a socket's read timeout (Mono: WouldBlock) comes out as TimeoutException.</summary>
        public static byte[] Read(Func<byte[], int, int, int> read, int count)
        {
            var b = new byte[count];
            for (var n = 0; n < count;)
            {
                int got;
                try
                {
                    got = read(b, n, count - n);
                }
                catch (IOException e) when (e.InnerException is SocketException s && s.SocketErrorCode is SocketError.TimedOut or SocketError.WouldBlock)
                {
                    throw new TimeoutException(e.Message, e);
                }
                if (got <= 0)
                    throw new IOException("Modbus: connection closed");
                n += got;
            }
            return b;
        }
    }

    public abstract class ModbusMaster : IModbusMaster
    {
        /// <summary>Sends the request PDU to the slave and returns the response PDU.</summary>
        protected abstract byte[] Transact(byte slaveAddress, byte[] pdu);

        /// <summary>
        /// No retry here: one failed or timed-out exchange throws at once, while NModbus4 retries,
        /// three times by default.
        /// </summary>
        private byte[] Execute(byte slaveAddress, byte functionCode, ushort address, ushort value, byte[] data = null)
        {
            var pdu = new List<byte> { functionCode, (byte)(address >> 8), (byte)address, (byte)(value >> 8), (byte)value };
            if (data != null)
            {
                pdu.Add((byte)data.Length);
                pdu.AddRange(data);
            }
            var response = Transact(slaveAddress, pdu.ToArray());
            if (response[0] == (functionCode | 0x80))
                throw new SlaveException(functionCode, response[1]);
            if (response[0] != functionCode)
                throw new IOException($"Modbus: response function {response[0]} to request {functionCode}");
            return response;
        }

        /// <summary>
        /// Point counts are not checked here; NModbus4 throws ArgumentException outside 1 to 2000
        /// bits or 1 to 125 registers.
        /// </summary>
        private byte[] ReadBlock(byte slaveAddress, byte functionCode, ushort address, ushort count, int byteCount)
        {
            var r = Execute(slaveAddress, functionCode, address, count);
            if (r[1] != byteCount || r.Length < byteCount + 2)
                throw new IOException($"Modbus: {r[1]} data bytes, expected {byteCount}");
            return r;
        }

        private bool[] ReadBits(byte slave, byte fc, ushort address, ushort count)
        {
            var r = ReadBlock(slave, fc, address, count, (count + 7) / 8);
            return Enumerable.Range(0, count).Select(i => (r[2 + i / 8] & (1 << (i % 8))) != 0).ToArray();
        }

        private ushort[] ReadRegisters(byte slave, byte fc, ushort address, ushort count)
        {
            var r = ReadBlock(slave, fc, address, count, count * 2);
            return Enumerable.Range(0, count).Select(i => (ushort)((r[2 + 2 * i] << 8) | r[3 + 2 * i])).ToArray();
        }

        public bool[] ReadCoils(byte slaveAddress, ushort startAddress, ushort numberOfPoints) => ReadBits(slaveAddress, 1, startAddress, numberOfPoints);
        public bool[] ReadInputs(byte slaveAddress, ushort startAddress, ushort numberOfPoints) => ReadBits(slaveAddress, 2, startAddress, numberOfPoints);
        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints) => ReadRegisters(slaveAddress, 3, startAddress, numberOfPoints);
        public ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints) => ReadRegisters(slaveAddress, 4, startAddress, numberOfPoints);

        public void WriteSingleRegister(byte slaveAddress, ushort registerAddress, ushort value) => Execute(slaveAddress, 6, registerAddress, value);

        public void WriteMultipleCoils(byte slaveAddress, ushort startAddress, bool[] data)
        {
            var bytes = new byte[(data.Length + 7) / 8];
            for (var i = 0; i < data.Length; i++)
                if (data[i])
                    bytes[i / 8] |= (byte)(1 << (i % 8));
            Execute(slaveAddress, 15, startAddress, (ushort)data.Length, bytes);
        }

        public void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data) =>
            Execute(slaveAddress, 16, startAddress, (ushort)data.Length, data.SelectMany(x => new[] { (byte)(x >> 8), (byte)x }).ToArray());
    }

    /// <summary>Modbus TCP master; timeouts are the TcpClient's ReceiveTimeout and SendTimeout.</summary>
    public class ModbusIpMaster : ModbusMaster
    {
        private readonly NetworkStream _stream;
        private ushort _transactionId;

        private ModbusIpMaster(TcpClient client) => _stream = client.GetStream();

        public static ModbusIpMaster CreateIp(TcpClient tcpClient) => new ModbusIpMaster(tcpClient);

        protected override byte[] Transact(byte slaveAddress, byte[] pdu)
        {
            var id = ++_transactionId;
            var adu = new byte[] { (byte)(id >> 8), (byte)id, 0, 0, (byte)((pdu.Length + 1) >> 8), (byte)(pdu.Length + 1), slaveAddress }.Concat(pdu).ToArray();
            Frame.Log("TX", adu);
            _stream.Write(adu, 0, adu.Length);
            while (true)
            {
                var header = Frame.Read(_stream.Read, 7);
                var body = Frame.Read(_stream.Read, Math.Max(((header[4] << 8) | header[5]) - 1, 0));
                Frame.Log("RX", header.Concat(body));
                // A late answer to an earlier request is skipped.
                if (((header[0] << 8) | header[1]) == id && body.Length > 1)
                    return body;
            }
        }
    }

    /// <summary>Modbus RTU master; timeouts are the SerialPort's ReadTimeout and WriteTimeout.</summary>
    public class ModbusSerialMaster : ModbusMaster
    {
        private readonly SerialPort _port;

        private ModbusSerialMaster(SerialPort port) => _port = port;

        public static ModbusSerialMaster CreateRtu(SerialPort serialPort) => new ModbusSerialMaster(serialPort);

        protected override byte[] Transact(byte slaveAddress, byte[] pdu)
        {
            var adu = Frame.Rtu(slaveAddress, pdu);
            _port.DiscardInBuffer();
            Frame.Log("TX", adu);
            _port.Write(adu, 0, adu.Length);
            // Address, function and the next byte; then the rest by the function code.
            var f = new List<byte>(Frame.Read(_port.Read, 3));
            var rest = (f[1] & 0x80) != 0 ? 2 : f[1] <= 4 ? f[2] + 2 : 5;
            f.AddRange(Frame.Read(_port.Read, rest));
            Frame.Log("RX", f);
            if (Frame.Crc(f, f.Count) != 0)
                throw new IOException("Modbus: CRC error in response");
            if (f[0] != slaveAddress)
                throw new IOException($"Modbus: response from slave {f[0]}, expected {slaveAddress}");
            return f.Skip(1).Take(f.Count - 3).ToArray();
        }
    }
}

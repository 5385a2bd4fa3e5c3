// Stand-in for NModbus4's slaves (not served): serve a DataStore over Modbus TCP and RTU, functions
// 1-6, 15 and 16 of the Modbus Application Protocol v1.1b3, with its exception responses; each frame
// received and sent is logged on the NLog logger "Modbus".
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Modbus.Data;

namespace Modbus.Device
{
    public abstract class ModbusSlave
    {
        protected ModbusSlave(byte unitId) => UnitId = unitId;

        protected byte UnitId { get; }
        public DataStore DataStore { get; set; }

        /// <summary>Cancelling it ends Listen.</summary>
        public CancellationTokenSource Cts { get; } = new CancellationTokenSource();

        /// <summary>Serves requests until Cts is cancelled.</summary>
        public abstract void Listen();

        private static byte[] Error(byte functionCode, byte code) => new[] { (byte)(functionCode | 0x80), code };

        /// <summary>Carries out a request PDU on the DataStore and returns the response PDU.</summary>
        protected byte[] Apply(byte[] pdu)
        {
            var fc = pdu[0];
            if (fc < 1 || fc > 6 && fc != 15 && fc != 16)
                return Error(fc, 1);
            if (pdu.Length < 5)
                return Error(fc, 3);
            var address = (ushort)((pdu[1] << 8) | pdu[2]);
            var count = (ushort)((pdu[3] << 8) | pdu[4]);
            var max = fc <= 2 ? 2000 : fc <= 4 ? 125 : fc == 15 ? 1968 : fc == 16 ? 123 : 0xFFFF;
            var bytes = fc == 15 ? (count + 7) / 8 : count * 2;
            if (count < 1 && fc != 5 && fc != 6 || count > max || fc == 5 && count != 0 && count != 0xFF00 ||
                fc >= 15 && (pdu.Length < 6 || pdu[5] != bytes || pdu.Length < 6 + bytes))
                return Error(fc, 3);
            if (fc != 5 && fc != 6 && address + count > 0x10000)
                return Error(fc, 2);
            var ds = DataStore;
            try
            {
                switch (fc)
                {
                    case 1:
                    case 2:
                        var bits = DataStore.ReadData<Collection<bool>, bool>(ds, fc == 1 ? ds.CoilDiscretes : ds.InputDiscretes, address, count, ds.SyncRoot, true);
                        var r = new byte[2 + (count + 7) / 8];
                        r[0] = fc;
                        r[1] = (byte)(r.Length - 2);
                        for (var i = 0; i < count; i++)
                            if (bits[i])
                                r[2 + i / 8] |= (byte)(1 << (i % 8));
                        return r;
                    case 3:
                    case 4:
                        var regs = DataStore.ReadData<Collection<ushort>, ushort>(ds, fc == 3 ? ds.HoldingRegisters : ds.InputRegisters, address, count, ds.SyncRoot, true);
                        return new[] { fc, (byte)(count * 2) }.Concat(regs.SelectMany(x => new[] { (byte)(x >> 8), (byte)x })).ToArray();
                    case 5:
                        DataStore.WriteData(ds, new[] { count != 0 }, ds.CoilDiscretes, address, ds.SyncRoot, true);
                        break;
                    case 6:
                        DataStore.WriteData(ds, new[] { count }, ds.HoldingRegisters, address, ds.SyncRoot, true);
                        break;
                    case 15:
                        DataStore.WriteData(ds, Enumerable.Range(0, count).Select(i => (pdu[6 + i / 8] & (1 << (i % 8))) != 0), ds.CoilDiscretes, address, ds.SyncRoot, true);
                        break;
                    default:
                        DataStore.WriteData(ds, Enumerable.Range(0, count).Select(i => (ushort)((pdu[6 + 2 * i] << 8) | pdu[7 + 2 * i])), ds.HoldingRegisters, address, ds.SyncRoot, true);
                        break;
                }
                return pdu.Take(5).ToArray();
            }
            catch (Exception)
            {
                return Error(fc, 4);
            }
        }
    }

    /// <summary>Modbus TCP slave on a listener that its owner starts; answers every unit identifier.</summary>
    public class ModbusTcpSlave : ModbusSlave
    {
        private readonly TcpListener _listener;
        private readonly List<TcpClient> _masters = new List<TcpClient>();

        private ModbusTcpSlave(byte unitId, TcpListener listener) : base(unitId) => _listener = listener;

        public static ModbusTcpSlave CreateTcp(byte unitId, TcpListener tcpListener) => new ModbusTcpSlave(unitId, tcpListener);

        public ReadOnlyCollection<TcpClient> Masters
        {
            get { lock (_masters) return _masters.ToList().AsReadOnly(); }
        }

        public override void Listen()
        {
            while (!Cts.IsCancellationRequested)
            {
                if (!_listener.Pending())
                {
                    Cts.Token.WaitHandle.WaitOne(50);
                    continue;
                }
                var client = _listener.AcceptTcpClient();
                lock (_masters)
                    _masters.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                while (!Cts.IsCancellationRequested)
                {
                    var header = Frame.Read(stream.Read, 7);
                    var request = Frame.Read(stream.Read, ((header[4] << 8) | header[5]) - 1);
                    Frame.Log("RX", header.Concat(request));
                    var response = Apply(request);
                    var adu = header.Take(4).Concat(new[] { (byte)((response.Length + 1) >> 8), (byte)(response.Length + 1), header[6] }).Concat(response).ToArray();
                    Frame.Log("TX", adu);
                    stream.Write(adu, 0, adu.Length);
                }
            }
            catch (Exception)
            {
                // The master closed the connection, or sent no valid frame.
            }
            finally
            {
                lock (_masters)
                    _masters.Remove(client);
                client.Close();
            }
        }
    }

    /// <summary>Modbus RTU slave on an open serial port; answers its own address, carries out broadcasts (0) silently.</summary>
    public class ModbusSerialSlave : ModbusSlave
    {
        private readonly SerialPort _port;

        private ModbusSerialSlave(byte unitId, SerialPort port) : base(unitId) => _port = port;

        public static ModbusSerialSlave CreateRtu(byte unitId, SerialPort serialPort) => new ModbusSerialSlave(unitId, serialPort);

        public override void Listen()
        {
            while (!Cts.IsCancellationRequested)
            {
                try
                {
                    if (_port.BytesToRead == 0)
                    {
                        Cts.Token.WaitHandle.WaitOne(10);
                        continue;
                    }
                    var f = new List<byte>(Frame.Read(_port.Read, 2));
                    if (f[1] >= 1 && f[1] <= 6)
                        f.AddRange(Frame.Read(_port.Read, 6));
                    else if (f[1] == 15 || f[1] == 16)
                    {
                        f.AddRange(Frame.Read(_port.Read, 5));
                        f.AddRange(Frame.Read(_port.Read, f[6] + 2));
                    }
                    else
                    {
                        // Unknown function: the frame ends at the line's silence.
                        while (Cts.Token.WaitHandle.WaitOne(20) == false && _port.BytesToRead > 0)
                            f.AddRange(Frame.Read(_port.Read, _port.BytesToRead));
                    }
                    if (f.Count < 4 || Frame.Crc(f, f.Count) != 0 || f[0] != UnitId && f[0] != 0)
                        continue;
                    Frame.Log("RX", f);
                    var response = Apply(f.Skip(1).Take(f.Count - 3).ToArray());
                    if (f[0] != 0)
                    {
                        var adu = Frame.Rtu(UnitId, response);
                        Frame.Log("TX", adu);
                        _port.Write(adu, 0, adu.Length);
                    }
                }
                catch (Exception)
                {
                    // A broken or timed-out frame: drop what is left of it.
                    Cts.Token.WaitHandle.WaitOne(50);
                    try { _port.DiscardInBuffer(); } catch (Exception) { }
                }
            }
        }
    }
}

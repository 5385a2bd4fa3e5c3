using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Modbus.Data;
using Modbus.Device;
using Veltatec.Communication;
using Veltatec.Tools;

namespace Veltatec.Tests
{
    /// <summary>Keeps what the parts log, formatted.</summary>
    public class ListLogger : ILogger
    {
        public readonly List<string> Lines = new List<string>();
        private void Add(string m, params object[] a) { lock (Lines) Lines.Add(a?.Length > 0 ? string.Format(m, a) : m); }
        public bool Has(string part) { lock (Lines) return Lines.Any(x => x.Contains(part)); }
        public void Debug(string message) => Add(message);
        public void Debug(string message, params object[] args) => Add(message, args);
        public void Error(string message) => Add(message);
        public void Error(string message, params object[] args) => Add(message, args);
        public void Error(Exception exception) => Add(exception.Message);
        public void Fatal(string message) => Add(message);
        public void Fatal(string message, params object[] args) => Add(message, args);
        public void Info(string message) => Add(message);
        public void Info(string message, params object[] args) => Add(message, args);
        public void Trace(string message) => Add(message);
        public void Trace(string message, params object[] args) => Add(message, args);
        public void Warning(string message) => Add(message);
        public void Warning(string message, params object[] args) => Add(message, args);
        public void SensorInfo(string message, params object[] args) => Add(message, args);
        public void ToggleModbusLogging(bool enable = true) { }
    }

    /// <summary>Keeps the messages sent to the service as "message wParam lParam".</summary>
    public class ListTransfer : ITransferClient
    {
        public readonly List<string> Sent = new List<string>();
        public void Send(string pipeName, string message, uint wParam = 0, uint lParam = 0) { lock (Sent) Sent.Add($"{message} {wParam} {lParam}"); }
    }

    /// <summary>A Modbus TCP slave (the NModbus4 stand-in) on 127.0.0.1 at a free port.</summary>
    public sealed class TestSlave : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly ModbusTcpSlave Slave;
        public DataStore Store => Slave.DataStore;
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public TestSlave()
        {
            _listener.Start();
            Slave = ModbusTcpSlave.CreateTcp(1, _listener);
            Slave.DataStore = DataStoreFactory.CreateDefaultDataStore();
            new Thread(Slave.Listen) { IsBackground = true }.Start();
        }

        /// <summary>A port where nothing listens.</summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            Slave.Cts.Cancel();
            _listener.Stop();
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MySql.Data.MySqlClient;
using Veltatec.Communication;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.Device;
using Veltatec.Link;
using Veltatec.Tools;
using Xunit;

namespace Veltatec.Tests
{
    // The device wired to the workstation stand-in and MariaDB as the Flow service wires it.
    [Collection("MariaDB")]
    public class DeviceTests : IDisposable
    {
        private class Transfer : ITransferClient
        {
            public readonly ConcurrentQueue<string> Sent = new ConcurrentQueue<string>();
            public void Send(string pipeName, string message, uint wParam = 0, uint lParam = 0) => Sent.Enqueue($"{pipeName} {message} {wParam}");
        }

        private readonly TempFolders _folders = new TempFolders();
        private readonly Transfer _transfer = new Transfer();
        private readonly Workstation _workstation;
        private readonly VeltatecDevice _device;

        public DeviceTests()
        {
            _workstation = new Workstation(_folders, new Dictionary<string, double> { { "Метан", 90 } }) { Delay = 10, TimeScale = 0.005 };
            _workstation.SaveMethod("Газ", 100, new Dictionary<string, double> { { "Метан", 40 } });
            _workstation.Start();
            _device = new VeltatecDevice(_workstation, new NLogFileLogger(), Open, _transfer, _folders);
        }

        public void Dispose()
        {
            _workstation.Stop();
            Directory.Delete(_folders.Root, true);
        }

        private static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        private static void Until(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < end);
                Thread.Sleep(10);
            }
        }

        private void ConnectAndPrepare()
        {
            _device.Connect(0);
            Until(() => _device.IsConnected(0));
            Assert.False(_device.IsReady(0));
            _device.Prepare(0);
            Until(() => _device.IsReady(0));
        }

        [Fact]
        public void AssayRunsWithMethodSetByNameChecksumAndStampsTask()
        {
            ConnectAndPrepare();
            var task = new TaskData { Id = 7 };
            using (var db = Open())
            {
                db.TaskData.DeleteTaskDataById(task.Id);
                db.TaskData.CreateTaskData(task);
            }
            _device.SetMethod(1, "Газ");
            Until(() => _device.IsSetMethod(1, "Газ") != null);
            Assert.True(_device.IsSetMethod(1, "Газ"));
            Assert.False(_device.IsSetMethod(1, "Газ2"));

            _device.StartAssay(task.Id, 1);
            Until(() => _device.IsAssayState(1) == StatusAssay.Running);
            Until(() => _device.IsAssayState(1) == StatusAssay.Stopped);
            Assert.Single(Directory.GetFiles(_folders.GetChromatogramStoragePath(), "Газ_*.stg"));
            using (var db = Open())
                Assert.True(db.TaskData.SelectTaskDataById(task.Id).AnalysisStartedTime > 0);
        }

        [Fact]
        public void FaultIsLoggedAndReportedUntilReadyAgain()
        {
            var since = DateTime.Now.AddSeconds(-1);
            ConnectAndPrepare();
            Assert.False(_device.HasErrors());

            _workstation.Fault(0, 89);
            Until(() => _transfer.Sent.Contains("has send_error 1"));
            Assert.True(_device.HasErrors());
            using (var db = Open())
            {
                Assert.Equal(19, db.Bridge.SelectDeviceMode());
                Assert.Equal(89, db.ErrorMessage.SelectLastError(since, ErrorMessageType.Device).ErrorCode);
            }

            _device.Prepare(0);
            Until(() => _device.IsReady(0));
            Assert.False(_device.HasErrors());
            Assert.Equal(new[] { "has clean_error 0", "has send_error 1", "has clean_error 0" }, _transfer.Sent.ToArray());
        }

        [Fact]
        public void RequestsAreAnsweredThroughProperties()
        {
            _device.GetRegistrationStatus();
            _device.ReadAtmospherePressure();
            _device.GetMethodAssayTime("Газ");
            Until(() => _device.RegistrationStatus >= 0 && _device.AtmospherePressure >= 0 && _device.MethodTimes["Газ"] > 0);
            Assert.NotEqual(1, _device.RegistrationStatus);
            Assert.Equal(101.325, _device.AtmospherePressure, 3);
            Assert.Equal(100, _device.MethodTimes["Газ"]);
        }
    }
}

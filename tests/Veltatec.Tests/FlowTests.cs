using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Modbus.Device;
using MySql.Data.MySqlClient;
using Veltatec.Communication;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Xunit;

namespace Veltatec.Tests
{
    // The built Veltatec.Flow.exe run as the README says (mono in a terminal, here script's pty), on its own empty
    // database veltatec_flow_test, with mosquitto and the workstation stand-in; stopped with Ctrl+C.
    public class FlowTests : IDisposable
    {
        /// <summary>
        /// The test's own database, dropped and created anew at the start of each run, so the first
        /// start always finds it empty.
        /// </summary>
        private const string Db = "Server=127.0.0.1;Port=3306;Database=veltatec_flow_test;Uid=veltatec;Pwd=veltatec";
        /// <summary>
        /// A fresh random folder per run; Dispose deletes it with everything the service wrote
        /// there.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly StringBuilder _output = new StringBuilder();
        private readonly PipeClient _client = new PipeClient();
        private Process _flow;

        public void Dispose()
        {
            // Still running only when the test failed before the Ctrl+C step; killing it keeps the
            // folder deletable and frees the Modbus port.
            if (_flow != null && !_flow.HasExited)
                _flow.Kill();
            _client.Dispose();
            Directory.Delete(_dir, true);
        }

        private static object Sql(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(Db))
            using (var command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                for (var i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Delete then insert keeps one row per name. The value is stored as ToString(), so true
        /// becomes "True", the form asserted below.
        /// </summary>
        private static void SetOption(string name, object value) =>
            Sql("DELETE FROM `option` WHERE name = @0; INSERT INTO `option` (id, name, value) VALUES (UUID(), @0, @1)", name, value.ToString());

        /// <summary>
        /// The condition is checked before the deadline, so a condition that turns true late still
        /// passes; past the deadline the Assert fails the test.
        /// </summary>
        private static void Until(Func<bool> condition, int seconds = 60)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end);
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// The service names its log by the current day. Until keeps polling when the file is
        /// missing because this returns "".
        /// </summary>
        private string Log()
        {
            var path = Path.Combine(_dir, "logs", DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            if (!System.IO.File.Exists(path))
                return "";
            // ReadWrite sharing lets the file be read while the running service still holds it
            // open for writing.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        private static string Old(string path)
        {
            Directory.CreateDirectory(path);
            // Mono takes a folder's creation time as the earlier of its change and write times.
            Directory.SetLastWriteTime(path, DateTime.Now.AddYears(-6));
            return path;
        }

        /// <summary>
        /// Unit id 1, one input register; both flags reverse bytes and words, as the slave's
        /// default order needs.
        /// </summary>
        private static ushort Read(int port, ushort address)
        {
            using (var client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 2000 })
                return ModbusIpMaster.CreateIp(client).ReadInputRegisters(1, address, 1).ConvertFromUshorts<ushort>(true, true);
        }

        /// <summary>
        /// Register 0 reads 1 once the slave is up. A refused connection or a timeout counts as not
        /// serving yet.
        /// </summary>
        private static bool Serves(int port)
        {
            try { return Read(port, 0) == 1; }
            catch (Exception) { return false; }
        }

        [Fact]
        public void ServiceMigratesAnEmptyDatabaseRunsJobsServesModbusMonitorsHydrogenAndStops()
        {
            CommunicationTests.StartBroker();
            Sql("DROP DATABASE IF EXISTS veltatec_flow_test; CREATE DATABASE veltatec_flow_test");
            // The built service sits beside the test output, with the test project's path segment
            // replaced by 009_Veltatec.
            var built = AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "Veltatec.Tests"), "009_Veltatec");
            Directory.CreateDirectory(_dir);
            foreach (var file in Directory.GetFiles(built))
                System.IO.File.Copy(file, Path.Combine(_dir, Path.GetFileName(file)));
            var configPath = Path.Combine(_dir, "Veltatec.Flow.exe.config");
            var config = XDocument.Load(configPath);
            var settings = config.Root.Element("appSettings");
            settings.Elements().First(x => (string)x.Attribute("key") == "connectionstring").SetAttributeValue("value", Db);
            // Legacy keys, for the first start to move into the options and sensors.
            settings.Add(new XElement("add", new XAttribute("key", "PollingRate"), new XAttribute("value", "5")),
                new XElement("add", new XAttribute("key", "MethodFlow1Channel1"), new XAttribute("value", "Газ")),
                new XElement("add", new XAttribute("key", "HydrogenSensorSlaveId"), new XAttribute("value", "7")));
            config.Save(configPath);
            // The folders, in the service user's registry (Mono keeps it under $HOME/.mono/registry).
            var registry = Directory.CreateDirectory(Path.Combine(_dir, "home/.mono/registry/CurrentUser/software/quanomex/veltatec")).FullName;
            System.IO.File.WriteAllText(Path.Combine(registry, "values.xml"), $"<values><value name=\"PathSaveCopy\" type=\"string\">{_dir}/chr</value>" +
                $"<value name=\"MethodPath\" type=\"string\">{_dir}/mtd</value></values>");
            // Cleanup should remove the dated folders, including one nested under archive. It
            // should keep archive itself and the future-dated folder (see the asserts after
            // start).
            var oldDeep = Old(Path.Combine(_dir, "chr/archive/2019-01-02"));
            var old = Old(Path.Combine(_dir, "chr/2019-01-01"));
            var oldPlain = Old(Path.Combine(_dir, "chr/archive"));
            var recent = Directory.CreateDirectory(Path.Combine(_dir, "chr/2030-01-01")).FullName;

            // -e passes the child's exit code through script, which the ExitCode check relies on;
            // /dev/null discards the typescript.
            var start = new ProcessStartInfo("script", "-qfec \"exec mono Veltatec.Flow.exe\" /dev/null")
            {
                WorkingDirectory = _dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            // Points Mono's registry at the values.xml written above.
            start.EnvironmentVariables["HOME"] = Path.Combine(_dir, "home");
            // Mono takes Ctrl+C only through a terminal driver (none with TERM=dumb), and writes
            // the Russian texts in UTF-8 only under a UTF-8 locale; exec keeps script's shell
            // (dash where SHELL is unset) from ending on the same Ctrl+C with 130.
            start.EnvironmentVariables["TERM"] = "xterm";
            start.EnvironmentVariables["LANG"] = "C.UTF-8";
            // Needed to read the Russian status lines that the UTF-8 locale makes the service
            // write.
            start.StandardOutputEncoding = System.Text.Encoding.UTF8;
            _flow = Process.Start(start);
            // Output events arrive on another thread, hence the lock shared with the polling
            // below.
            _flow.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _flow.BeginOutputReadLine();
            // Generous limit: the first start migrates the empty database before reporting that it
            // started.
            Until(() => { lock (_output) return _output.ToString().Contains("Veltatec.Flow запущен"); }, 120);

            Assert.Equal("True", Sql("SELECT value FROM `option` WHERE name = 'BotSettingsMigrated'"));
            Assert.Equal("5", Sql("SELECT value FROM `option` WHERE name = 'BotPollingRate'"));
            Assert.Contains("\"SlaveId\":\"7\"", (string)Sql("SELECT parameters FROM sensor WHERE type = @0", (int)SensorType.Hydrogen));
            Assert.Equal(7L, Sql("SELECT COUNT(*) FROM sensor"));
            Assert.DoesNotContain("PollingRate", System.IO.File.ReadAllText(configPath));
            Assert.Contains("connectionstring", System.IO.File.ReadAllText(configPath));
            Assert.True(System.IO.File.Exists(configPath + ".old"));
            // The stand-in gets the migrated flow method.
            Assert.True(System.IO.File.Exists(Path.Combine(_dir, "mtd/Газ.mtd")));
            // The rebuilt calculation libraries fail the integrity check.
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM errormessage WHERE errorcode = @0", (int)ErrorCodeBot.IntegrityCheckFailed));
            // Old folders are removed after the start message, so this waits rather than asserts
            // at once.
            Until(() => !Directory.Exists(old) && !Directory.Exists(oldDeep));
            Assert.True(Directory.Exists(oldPlain) && Directory.Exists(recent));

            // The web console's Modbus settings, then its reload message.
            var port = TestSlave.FreePort();
            SetOption("ModbusServerTcp", true);
            SetOption("ModbusTcpPort", port);
            // The options alone may not reach the running service; the reload message is resent
            // every second until the port answers.
            Until(() =>
            {
                if (Serves(port))
                    return true;
                _client.Send("has", "modbus_reload");
                Thread.Sleep(1000);
                return false;
            });

            _client.Send("has", "scheduler_runjob", (uint)SchedulerAction.AnalysisGost3137172008, 0);
            // The job starts and stops at the registration check (the stand-in is never registered).
            Until(() => Log().Contains("Программа не зарегистрирована") && Log().Contains("Выполнение задания Analysis3137172008 прервано."));

            // A constant hydrogen sensor at 5000 ppm, the limit at 10 % of the LFL (4000 ppm).
            var sensor = Guid.NewGuid();
            // 5000 ppm exceeds the 4000 ppm limit, so the alarm fires on the first check (rate 1).
            Sql("INSERT INTO sensor (id, name, type, ispolling, parameters) VALUES (@0, 'H2', @1, 1, '{\"Value\":\"5000\"}')", sensor.ToString(), (int)SensorType.Constant);
            SetOption("StartupHydrogenSourceId", sensor);
            SetOption("StartupEnableShutdownByHydrogenLevel", true);
            SetOption("StartupHydrogenLFLPercent", 10);
            SetOption("StartupHydrogenMonitoringRate", 1);
            _client.Send("has", "appsettings_changed");
            // The error log out of reach: the alarm still goes on to its signals.
            Sql("RENAME TABLE errormessage TO errormessage_off");
            _client.Send("has", "hydrogen_monitornig_changed");
            Until(() => Log().Contains("Для константных датчиков аварийное завершение работы отключено"));
            // Restored so that the alarm's error entry can be stored and found.
            Sql("RENAME TABLE errormessage_off TO errormessage");
            Until(() => Convert.ToInt64(Sql("SELECT COUNT(*) FROM errormessage WHERE errorcode = 200")) > 0);
            // The same code 200 must appear in input register 4 of the Modbus slave.
            Assert.Equal(200, Read(port, 4));

            // 0x03 through the pty becomes SIGINT; the service must then exit with 0.
            _flow.StandardInput.Write("\x03");
            _flow.StandardInput.Flush();
            Assert.True(_flow.WaitForExit(30000));
            Assert.Equal(0, _flow.ExitCode);
            lock (_output)
                Assert.Contains("Veltatec.Flow остановлен", _output.ToString());
            // A clean stop leaves this option set to True.
            Assert.Equal("True", Sql("SELECT value FROM `option` WHERE name = 'ProcessesIsExit'"));
        }
    }
}

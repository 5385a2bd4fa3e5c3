using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Veltatec.Communication;
using Veltatec.DataBase.Models;
using Veltatec.Logic;
using Veltatec.Scheduler;
using Xunit;

namespace Veltatec.Tests
{
    /// <summary>
    /// The online verification jobs on the logic rig (channel 1: propane on FID, mixture propane in helium),
    /// as the web console sends them and the scheduler maps them, against the verification server stand-in
    /// on a free loopback port; their results on the Verification pages.
    /// </summary>
    [Collection("MariaDB")]
    public class VerificationTests : IClassFixture<WebSite>, IDisposable
    {
        // Public keys of VerificationPGH10001Logic and VerificationDemoLogic (README, "Stand-ins").
        private const string PghKey = "5JmrBCuN4E+tJclA/3DGBHNTBwFi4F4rLB2uBGCPv1I=", DemoKey = "q8oNTFVk8343Vw/UzroC9Gzirysc1rLqNHAzVaS7BX8=";
        private const string Channel1 = "VerificationRunViewModel.FlowNumber=0 VerificationRunViewModel.Detector=FID_Carbon_Propane VerificationRunViewModel.Mixture=Propane_Helium VerificationRunViewModel.NumMixtures=1";
        private readonly LogicRig _rig;
        private readonly Guid[] _sensors = { Guid.NewGuid(), Guid.NewGuid() };
        private readonly List<Process> _servers = new List<Process>();
        private readonly string _mixtures = Path.GetTempFileName();
        private readonly Browser _browser;
        private readonly PipeServer _listener = new PipeServer();
        private readonly BlockingCollection<Tuple<string, uint, uint>> _sent = new BlockingCollection<Tuple<string, uint, uint>>();

        /// <summary>The Flow service's scheduler task, for its action map.</summary>
        private class Jobs : SchedulerTask
        {
            public Jobs() : base(null, null, null, null, null, null, null, null, null, null) { }
            public ILogic Logic(Tuple<string, uint, uint> job) => GetAction(new SchedulerJob((SchedulerAction)job.Item2, (int)job.Item3));
        }

        public VerificationTests(WebSite site)
        {
            using (var db = LogicRig.Open())
                foreach (var (id, value) in _sensors.Zip(new[] { 20.0, 101.3 }, Tuple.Create))
                    db.Sensor.CreateSensor(new Veltatec.DataBase.Models.Sensor(SensorType.Constant) { Id = id, Name = "V" + value, NameId = id.ToString(), IsPolling = true, Parameters = { ["Value"] = value.ToString() } });
            _rig = new LogicRig();
            _rig.Sensors.Init();
            _rig.Workstation.SaveMethod("ПИД-1 шум", 75, new Dictionary<string, double>());
            _rig.Workstation.SaveMethod("ПИД-1 поверка", 75, new Dictionary<string, double> { { "Пропан", 10 } });
            Mixture("V-17", 4);
            System.IO.File.WriteAllText(_mixtures, JsonConvert.SerializeObject(new[] { "V-17", "V-18" }.Select(n => new
                { number = n, date_until = DateTime.Now.AddYears(1), components = new[] { new { name = "propane", concentration = 4.0, uncertainty = 0.1 } } })));
            _browser = new Browser(site);
            _browser.LogIn("web-admin", "admin-pass");
            _listener.Listen("has", (message, w, l) => _sent.Add(Tuple.Create(message, w, l)));
            using (var probe = new PipeClient())
                for (var i = 0; !_sent.TryTake(out _, 300); i++)
                {
                    Assert.True(i < 50, "the broker does not deliver");
                    probe.Send("has", "probe");
                }
        }

        public void Dispose()
        {
            _servers.ForEach(x => x.Kill());
            _listener.Dispose();
            _rig.Dispose();
            System.IO.File.Delete(_mixtures);
            using (var db = LogicRig.Open())
                foreach (var id in _sensors)
                    db.Sensor.DeleteSensorById(id);
        }

        private static void Mixture(string number, double propane)
        {
            using (var db = LogicRig.Open())
            {
                var mixture = new Mixture { Id = Guid.NewGuid(), Name = "ПГС " + number, Number = number, Created = DateTime.Now, ExpiryDate = DateTime.Now.AddYears(1), IsActiveForVerification = 1 };
                db.Mixture.CreateMixture(mixture);
                db.MixtureConcentration.CreateMixtureConcentration(new MixtureConcentration { Id = Guid.NewGuid(), MixtureId = mixture.Id, NameId = "propane", Concentration = propane });
            }
        }

        /// <summary>Starts the stand-in with the given device key and points the options at it.</summary>
        private void Server(string key)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs/VerificationServer/bin")))
                dir = Path.GetDirectoryName(dir);
            var exe = Directory.GetFiles(Path.Combine(dir, "stubs/VerificationServer/bin"), "Veltatec.VerificationServer.exe", SearchOption.AllDirectories).First();
            var url = $"http://127.0.0.1:{TestSlave.FreePort()}/";
            var server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --url {url} --mixtures \"{_mixtures}\" --key {key}") { UseShellExecute = false, RedirectStandardOutput = true });
            _servers.Add(server);
            Assert.StartsWith("Listening", server.StandardOutput.ReadLine());
            _rig.Options(s => { }, b =>
            {
                b.VerificationServer = url;
                b.LogicTimeout = 150;
                b.VerificationOptions = new List<VerificationOptions> { new VerificationOptions() };
                b.VerificationOptions[0].Parameters["TemperatureSensorId"] = _sensors[0].ToString();
                b.VerificationOptions[0].Parameters["PressureSensorId"] = _sensors[1].ToString();
            });
        }

        private string Page(string path) => WebUtility.HtmlDecode(_browser.Page(path));

        /// <summary>Posts a form of the page; the scheduler_runjob messages it sends.</summary>
        private List<Tuple<string, uint, uint>> Post(string path, int count, string fields)
        {
            Assert.Equal(HttpStatusCode.Redirect, _browser.Post(path, path.StartsWith("Verification") ? "Verification" : path, fields.Split(' ')).StatusCode);
            var jobs = new List<Tuple<string, uint, uint>>();
            while (jobs.Count < count)
            {
                Assert.True(_sent.TryTake(out var job, 10000), path + " sent no job");
                if (job.Item1 == "scheduler_runjob")
                    jobs.Add(job);
            }
            return jobs;
        }

        /// <summary>Runs the job's logic behind the registration check; the result it stored, shown on the Verification pages.</summary>
        private VerificationResult Run(ILogic logic, params string[] details)
        {
            _rig.Run(logic, SchedulerAction.VerificationPGH10001);
            VerificationResult result;
            using (var db = LogicRig.Open())
                result = db.VerificationResult.SelectLastVerificationResult();
            Assert.Contains("/Verification/Details/" + result.Id, Page("Verification"));
            var page = Page("Verification/Details/" + result.Id);
            Assert.All(details, x => Assert.Contains(x, page));
            return result;
        }

        [Fact]
        public void ConsoleRunPassesDataOfTheMixtureAndStoresFailureWithItsReasonOffIt()
        {
            Server(PghKey);
            var job = Post("Verification/Verification", 1, "VerificationRunViewModel.ActionCode=VerificationPGH10001 " + Channel1).Single();
            Assert.Equal(Tuple.Create("scheduler_runjob", (uint)SchedulerAction.VerificationPGH10001, 0x02020100u), job);
            var result = Run(new Jobs().Logic(job), "V-17", "HayesepR");
            Assert.True(result.IsOk, string.Join("\n", _rig.Log.Lines));
            Assert.Equal((1, "propane", 4.0, 10), (result.ChannelNum, result.Component, result.Concentration, result.Times.Count));
            Assert.NotEqual(Guid.Empty, result.ServerId);

            Mixture("V-18", 4.5);
            result = Run(new Jobs().Logic(job), "Идентификационные данные не прошли проверку (S)");
            Assert.Equal(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.IdentificationError,
                "Ошибка проверки данных: Идентификационные данные не прошли проверку (S)"), result.FailureReasons.Single());
            Assert.False(result.IsOk);
        }

        [Fact]
        public void RequestSignedWithAnotherKeyIsRefusedAndStoredAsFailure()
        {
            Server(DemoKey);
            var result = Run(new VerificationPGH10001Logic(0x02020100), "Invalid signature");
            Assert.False(result.IsOk);
            Assert.Equal(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.NoConnection,
                "Ошибка получения ответа от сервера онлайн-поверки: Forbidden (Invalid signature)"), result.FailureReasons.Single());
        }

        /// <summary>Runs the method on the workstation and moves its chromatogram into the folder.</summary>
        private void Assay(string method, string folder)
        {
            var done = new ManualResetEventSlim();
            Action<bool, int> stopped = (started, key) => { if (!started) done.Set(); };
            _rig.Workstation.AssayChanged += stopped;
            _rig.Workstation.ChangeMethod(1, method);
            _rig.Workstation.StartAssay(0, 1);
            Assert.True(done.Wait(10000));
            _rig.Workstation.AssayChanged -= stopped;
            var file = Directory.GetFiles(_rig.Folders.GetChromatogramStoragePath()).Single();
            System.IO.File.Move(file, Path.Combine(Directory.CreateDirectory(folder).FullName, Path.GetFileName(file)));
        }

        [Fact]
        public void ConsoleDemoRunOnStoredChromatogramsStoresItsResult()
        {
            // The demo takes a null chromatogram and its "ver" chromatograms from C:\verification\<method>*\:
            // off Windows a folder of that name in the working directory.
            var root = Path.GetFullPath("C:\\verification\\");
            try
            {
                _rig.Workstation.ConnectDevice(0);
                var folder = Path.Combine(root, "ПИД-1 поверка 1");
                Assay("ПИД-1 шум", folder);
                Assay("ПИД-1 поверка", Path.Combine(folder, "ver"));
                Assay("ПИД-1 поверка", Path.Combine(folder, "ver"));
                Server(DemoKey);
                var job = Post("Verification/Verification", 1, "VerificationRunViewModel.ActionCode=VerificationPGH10001Demo " + Channel1).Single();
                var result = Run(new Jobs().Logic(job), "V-17");
                Assert.True(result.IsOk, string.Join("\n", _rig.Log.Lines));
                Assert.Equal(("propane", 2, 20, 101.3), (result.Component, result.Areas.Count, result.Temperature, result.Pressure));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void MeasurementCalibrationAndSchedulerFormsGiveJobsOfTheirLogics()
        {
            var jobs = Post("Verification/Measurement", 1, "MeasurementRunViewModel.ActionCode=AnalysisGost3137172008 MeasurementRunViewModel.FlowNumber=1")
                .Concat(Post("Verification/Calibration", 2, "CalibrationRunViewModel.ActionCode=CalibrationGost3137172008 CalibrationRunViewModel.FlowNumber=1 CalibrationRunCount=2"));
            Assert.Equal(new[] { typeof(AnalysisGost3137172008Logic), typeof(CalibrationGost3137172008Logic), typeof(CalibrationGost3137172008Logic) },
                jobs.Select(x => { Assert.Equal(1u, x.Item3); return new Jobs().Logic(x).GetType(); }));

            var fields = "IsSequential=False IsActive=true SecondStr=0 MinuteStr=0 HourStr=0 DayOfMonthStr=1 MonthStr=1 DayOfWeekStr=* FlowNumber=0 ChannelNum=1 Detector=FID_Carbon_Propane Mixture=Propane_Helium ActionCode=";
            foreach (var (action, logic) in new[] { (SchedulerAction.VerificationPGH10001, typeof(VerificationPGH10001Logic)), (SchedulerAction.VerificationPGH10001Demo, typeof(VerificationDemoLogic)) })
            {
                Post("Settings/SchedulerCreate", 0, fields + action);
                using (var db = LogicRig.Open())
                {
                    var task = db.Scheduler.SelectScheduler().Single(x => x.ActionCode == action);
                    db.Scheduler.DeleteSchedulerById(task.Id);
                    Assert.Equal(0x02020100, task.FlowNumber);
                    Assert.IsType(logic, new Jobs().Logic(Tuple.Create("", (uint)task.ActionCode, (uint)task.FlowNumber)));
                }
            }
        }
    }
}

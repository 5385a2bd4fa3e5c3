/*
 * Runs each scheduler logic end to end against a simulated workstation, the processor and a
 * MariaDB database. LogicRig builds the parts, rewrites the startup and bot options to short,
 * fixed values and clears the task table. Each test then hands one logic to Run, which registers
 * task 900 and calls the logic directly. The test checks the log lines, the task row Run returns,
 * the database and the messages the transfer captured. xUnit makes a new LogicTests for each test,
 * so every test gets a fresh rig and mixture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MySql.Data.MySqlClient;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.Device;
using Veltatec.Link;
using Veltatec.Logic;
using Veltatec.Preparation;
using Veltatec.Processor;
using Veltatec.Scheduler;
using Veltatec.Sensor;
using Xunit;

namespace Veltatec.Tests
{
    /// <summary>
    /// The parts a logic runs on, wired as the Flow service wires them: the device on the workstation
    /// stand-in with its natural gas (method "Газ" on device 1, channel 1 for flow 1), preparation through the device,
    /// sensors, the processor and MariaDB.
    /// </summary>
    internal sealed class LogicRig : IDisposable
    {
        public readonly TempFolders Folders = new TempFolders();
        public readonly ListLogger Log = new ListLogger();
        /// <summary>
        /// Records the messages sent to other processes so that tests can assert on them.
        /// </summary>
        public readonly ListTransfer Transfer = new ListTransfer();
        public readonly Workstation Workstation;
        public readonly VeltatecDevice Device;
        public readonly VeltatecPreparation Preparation;
        public readonly SensorList Sensors;
        public readonly UniversalExternalParameterProvider External;
        public readonly WorkProcessor Processor;

        public LogicRig(int delay = 10)
        {
            // These three method names are the ones Options assigns to flow 0, cooling and
            // conditioning, so each logic finds its method on the device.
            Workstation = new Workstation(Folders, new[] { "Газ", "Охлаждение", "Кондиционирование" }) { Delay = delay, TimeScale = 0.02 };
            Workstation.Start();
            Device = new VeltatecDevice(Workstation, Log, Open, Transfer, Folders);
            Preparation = new VeltatecPreparation(Device);
            Sensors = new SensorList(Log, Open, Transfer);
            Sensors.Init();
            External = new UniversalExternalParameterProvider(Log, Open, Sensors);
            Processor = new WorkProcessor(Log, Open, Transfer, Device, Folders);
            // Runs before any test starts a logic, so the short purge and conditioning times and
            // the bot options are in place; automation is switched on here.
            Options(s => s.IsAutomationEnabled = true);
            // Clears tasks left by an earlier test, so the task table starts empty.
            using (var db = Open())
                db.TaskData.ClearTasks();
        }

        public void Dispose()
        {
            Workstation.Stop();
            Directory.Delete(Folders.Root, true);
        }

        /// <summary>
        /// Each call opens a new database service, which callers dispose with using; the rig passes
        /// this method wherever a connection factory is expected.
        /// </summary>
        public static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        /// <summary>
        /// Polls condition every 20 ms and fails the test through Assert once the deadline passes.
        /// A condition that is already true returns at once without sleeping.
        /// </summary>
        public static void Until(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Every call first resets the purge, extra purge and conditioning times to one second,
        /// turns off the flow stops and clears the pressure source. Only then does it apply
        /// startup, so the caller's values win. Fields not reset here, such as IsAutomationEnabled,
        /// keep what the database holds. The bot options get fixed threads, queue size, timeouts,
        /// method names and one flow mapping before bot is applied.
        /// </summary>
        public void Options(Action<StartupOptions> startup, Action<BotOptions> bot = null)
        {
            using (var db = Open())
            {
                var s = db.Option.SelectStartupOptions();
                s.PurgeTime = s.PurgeTimeEx = s.ConditioningTime = TimeSpan.FromSeconds(1);
                s.IsStopFlowBeforeAnalysis = s.IsStopFlowOnIdle = false;
                s.PressureSourceId = Guid.Empty;
                startup(s);
                db.Option.UpdateStartupOptions(s);
                var b = db.Option.SelectBotOptions();
                b.LogicThreads = 2;
                b.LogicQueueSize = 20;
                b.LogicTimeout = b.ConditioningTimeout = 60;
                b.MethodCooling = "Охлаждение";
                b.MethodConditioning = "Кондиционирование";
                b.CalibrationSwitchToFlow = -1;
                b.FlowMethods = new List<FlowMethod> { new FlowMethod { Flow = 0, Device = 0, Channel = 0, Method = "Газ" } };
                bot?.Invoke(b);
                db.Option.UpdateBotOptions(b);
            }
        }

        /// <summary>
        /// Builds a scheduler task from the same parts that Run hands to a logic, but with the
        /// caller's logger and queue.
        /// </summary>
        public SchedulerTask Task(ListLogger log, ISchedulerQueue queue) =>
            new SchedulerTask(log, Processor, Transfer, Open, queue, Device, Sensors, Folders, Preparation, External);

        /// <summary>A test's own call, behind the registration check, under a task of its own as the workers make.</summary>
        public TaskData Run(ILogic logic, SchedulerAction action)
        {
            // Deletes the row first, so a test can call Run more than once with the same id.
            using (var db = Open())
            {
                db.TaskData.DeleteTaskDataById(900);
                db.TaskData.CreateTaskData(new TaskData { Id = 900, ActionCode = action, CurrentAction = action.ToString() });
            }
            // The row is read back only after this call returns, so it holds whatever the logic
            // wrote into it; the new token source is not cancelled here.
            logic.Run(action.ToString(), 900, false, Device, Preparation, Log, Processor, Open, Transfer, Sensors, Folders, External, new CancellationTokenSource());
            using (var db = Open())
                return db.TaskData.SelectTaskDataById(900);
        }
    }

    /// <summary>
    /// Tests in the MariaDB collection share one database, and xUnit runs them one at a time.
    /// </summary>
    [Collection("MariaDB")]
    public class LogicTests : IDisposable
    {
        private readonly LogicRig _rig = new LogicRig();
        /// <summary>
        /// An active mixture on flow 0 with a year of validity, which serves as the passport for
        /// the calibration logic.
        /// </summary>
        private readonly Mixture _mixture = new Mixture { Id = Guid.NewGuid(), Name = "ГСО", Created = DateTime.Now, ExpiryDate = DateTime.Now.AddYears(1), IsActive = 1, FlowNumber = 0 };

        /// <summary>
        /// Turns off global calibration, normalization, methane by difference and ignoring missing
        /// components, and sets the assay threshold to 0, so results rest on flow 0's own
        /// calibration.
        /// </summary>
        public LogicTests()
        {
            using (var db = LogicRig.Open())
            {
                var options = db.Option.SelectCalcOptions();
                options.IsGlobalCalibration = options.IsNormalization = options.IsMethaneByDifference = options.IsIgnoreMissingComponents = false;
                options.AssayThreshold = 0;
                db.Option.UpdateCalcOptions(options);
                db.Mixture.CreateMixture(_mixture);
                foreach (var c in new Dictionary<string, double> { { "nitrogen", 1.5 }, { "methane", 94 }, { "ethane", 3.5 }, { "propane", 1 } })
                    db.MixtureConcentration.CreateMixtureConcentration(new MixtureConcentration { Id = Guid.NewGuid(), MixtureId = _mixture.Id, NameId = c.Key, Concentration = c.Value });
            }
        }

        public void Dispose() => _rig.Dispose();

        [Fact]
        public void CalibrationStoresActiveCalibrationFromThreeChromatograms()
        {
            var since = DateTime.Now;
            _rig.Run(new CalibrationGost3137172008Logic(0), SchedulerAction.CalibrationGost3137172008);
            Assert.True(_rig.Log.Has("Градуировка удачна - завершена"));
            using (var db = LogicRig.Open())
            {
                // The Created check against since shows that this is this run's calibration and
                // not one left in the database.
                var calibration = db.Calibration.SelectCurrentCalibration(0, false, CalibrationFormula.ThreeParametric);
                Assert.True(calibration.Created >= since && calibration.IsOk);
                Assert.Equal(3, calibration.MixtureChromatograms.Single().Second.Count);
                // A window of ±1 % around 0.001.
                Assert.InRange(calibration.Coefficients.Single(x => x.NameId == "methane").Values["AverageCoefficient"], 0.00099, 0.00101);
                Assert.Equal("Calibration", db.Bridge.SelectLastActionType());
            }
        }

        [Fact]
        public void AnalysisRunsFromPurgeToStoredChromatogramAndFailedAssayEndsWithItsError()
        {
            using (var db = LogicRig.Open())
            {
                // Makes a good three-parametric calibration with coefficient 0.001 for all four
                // mixture components active on flow 0, so the analysis logic needs no calibration
                // run first.
                var calibration = new Calibration { Id = Guid.NewGuid(), Created = DateTime.Now, IsOk = true, FlowNumber = 0, Formula = CalibrationFormula.ThreeParametric,
                    MixtureChromatograms = new List<Pair<Guid, List<Guid>>> { new Pair<Guid, List<Guid>>(_mixture.Id, new List<Guid>()) } };
                calibration.Coefficients.AddRange(new[] { "nitrogen", "methane", "ethane", "propane" }.Select(n => new Coefficient
                    { Id = Guid.NewGuid(), CalibrationId = calibration.Id, NameId = n, IsOk = true, Formula = calibration.Formula, Values = new Dictionary<string, double> { { "AverageCoefficient", 0.001 } } }));
                db.Calibration.InsertCalibration(calibration);
                db.Calibration.SetActiveCalibration(calibration.Id, 0);
            }
            // Passes IsAutomationEnabled again because Options does not set it; the 2-second purge
            // is what the log line below matches.
            _rig.Options(s => { s.IsAutomationEnabled = true; s.PurgeTime = TimeSpan.FromSeconds(2); });
            var since = DateTime.Now;
            var task = _rig.Run(new AnalysisGost3137172008Logic(0), SchedulerAction.AnalysisGost3137172008);
            Assert.True(_rig.Log.Has("Запуск продувки в течение 2 сек."));
            Assert.Equal(new object[] { 0, "Processing", 200, 0 }, new object[] { task.AnalysingFlow, task.CurrentStage, task.AnalysisTime, task.PurgeTime });
            Assert.True(task.AnalysisStartedTime > 0);
            using (var db = LogicRig.Open())
            {
                var chromatogram = db.Chromatogram.SelectChromatogramWithPeaks(AssayType.Assay, 0);
                // One second of slack allows for a stored date that has lost its fraction of a
                // second.
                Assert.True(chromatogram.AssayDate >= since.AddSeconds(-1));
                Assert.InRange(chromatogram.Peaks.Single(x => x.NameId == "nitrogen").Concentration, 1.49, 1.51);
                Assert.InRange(chromatogram.Peaks.Single(x => x.NameId == "methane").Concentration, 93.9, 94.1);
                Assert.Equal("Measurement", db.Bridge.SelectLastActionType());
            }
            // No chromatogram file is left in the storage folder after a successful analysis.
            Assert.Empty(Directory.GetFiles(_rig.Folders.GetChromatogramStoragePath()));

            // Removes propane, which the active calibration lists, so the second analysis is
            // expected to be logged as incorrect, to send send_error and to store an
            // IncorrectAssay error dated after since.
            _rig.Workstation.Composition.Remove("Пропан");
            _rig.Run(new AnalysisGost3137172008Logic(0), SchedulerAction.AnalysisGost3137172008);
            Assert.True(_rig.Log.Has("Некорректное измерение"));
            lock (_rig.Transfer.Sent)
                Assert.Contains("send_error 0 0", _rig.Transfer.Sent);
            using (var db = LogicRig.Open())
                Assert.Equal((ushort)ErrorCodeBot.IncorrectAssay, db.ErrorMessage.SelectLastError(since, ErrorMessageType.Error).ErrorCode);
        }

        [Fact]
        public void ManualAnalysisStoresTheConcentrationsOfTheWorkstation()
        {
            var since = DateTime.Now;
            _rig.Run(new ManualAnalysisLogic(0), SchedulerAction.ManualAnalysis);
            using (var db = LogicRig.Open())
            {
                var chromatogram = db.Chromatogram.SelectChromatogramWithPeaks(AssayType.Assay, 0);
                Assert.True(chromatogram.AssayDate >= since.AddSeconds(-1));
                // Rounded to three decimals, the four stored concentrations must equal 1.5, 94,
                // 3.5 and 1 exactly.
                Assert.Equal(new[] { 1.5, 94, 3.5, 1 }, new[] { "nitrogen", "methane", "ethane", "propane" }.Select(n => Math.Round(chromatogram.Peaks.Single(x => x.NameId == n).Concentration, 3)));
            }
        }

        [Fact]
        public void ConditioningAndCoolingSetTheirMethodsAndEnd()
        {
            _rig.Run(new ConditioningLogic(), SchedulerAction.Conditioning);
            Assert.True(_rig.Log.Has("Кондиционирование прибора - ждем"));
            Assert.True(_rig.Log.Has("Кондиционирование прибора завершено"));
            // The method on the device is polled rather than checked once, because it may be set
            // after Run returns; cooling below is awaited the same way.
            LogicRig.Until(() => _rig.Device.IsSetMethod(0, "Кондиционирование") == true);

            _rig.Run(new CoolingLogic(), SchedulerAction.Cooling);
            Assert.True(_rig.Log.Has("Охлаждение прибора - установка метода"));
            LogicRig.Until(() => _rig.Device.IsSetMethod(0, "Охлаждение") == true);
        }
    }
}

/*
 * Runs WorkProcessor on chromatograms that the simulated workstation produces and checks what it
 * stores in MariaDB. Each test seeds a mixture and, where needed, an active calibration on flow 3,
 * runs one or more assays through Assay, then calls a processing method and reads the stored
 * chromatogram or calibration back. Peak areas follow the workstation's response times the
 * component's share, so expected concentrations can be worked out from the seeded coefficients.
 * Folders keeps storage under a random temporary root that Dispose removes, and Transfer drops
 * every message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MySql.Data.MySqlClient;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.Device;
using Veltatec.Link;
using Veltatec.Processor;
using Veltatec.Tools;
using Xunit;

namespace Veltatec.Tests
{
    // The processor on *.stg files that the workstation stand-in writes, storing in MariaDB.
    [Collection("MariaDB")]
    public class ProcessorTests : IDisposable
    {
        /// <summary>
        /// Storage paths under a random temporary folder, so each test instance gets its own
        /// chromatogram and method folders.
        /// </summary>
        private class Folders : RegistryVeltatecInfoProvider
        {
            public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            public override string GetChromatogramStoragePath() => Path.Combine(Root, "chrm");
            public override string GetMethodStoragePath() => Path.Combine(Root, "mtd");
        }

        /// <summary>
        /// Drops every message; none of these tests checks what is sent.
        /// </summary>
        private class Transfer : ITransferClient
        {
            public void Send(string pipeName, string message, uint wParam = 0, uint lParam = 0) { }
        }

        /// <summary>
        /// Flow 3 keeps these mixtures and calibrations apart from the flow 0 that the logic and
        /// Modbus tests use.
        /// </summary>
        private const int Flow = 3;
        private readonly Folders _folders = new Folders();
        private readonly Workstation _workstation;
        private readonly WorkProcessor _processor;

        public ProcessorTests()
        {
            using (var db = Open())
            {
                var options = db.Option.SelectCalcOptions();
                // With these off, a calibration component missing from an assay makes the assay a
                // defect, and concentrations come from the flow's own calibration alone.
                options.IsGlobalCalibration = options.IsNormalization = options.IsMethaneByDifference = options.IsIgnoreMissingComponents = false;
                db.Option.UpdateCalcOptions(options);
            }
            // Starts with an empty composition, which Assay replaces before each run.
            _workstation = new Workstation(_folders, new Dictionary<string, double>()) { Delay = 1, TimeScale = 0.001 };
            // The Газ method names six components with a number each; Assay uses it unless another
            // method is given.
            _workstation.SaveMethod("Газ", 200, new Dictionary<string, double> { { "Метан", 20 }, { "Этан", 50 }, { "Пропан", 80 }, { "Сульфид водорода", 110 }, { "Карбонил сульфид", 140 }, { "С6+", 170 } });
            _workstation.Start();
            // Device 0 is connected before the processor's device is built on top of the
            // workstation.
            _workstation.ConnectDevice(0);
            var logger = new NLogFileLogger();
            _processor = new WorkProcessor(logger, Open, new Transfer(), new VeltatecDevice(_workstation, logger, Open, new Transfer(), _folders), _folders);
        }

        public void Dispose()
        {
            _workstation.Stop();
            Directory.Delete(_folders.Root, true);
        }

        private static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        /// <summary>
        /// Switches channel 1 to method, sets composition and response, and blocks until the
        /// workstation reports that the assay has stopped. The handler is attached before
        /// StartAssay so that a quick stop is not missed. It waits up to 10 seconds and is detached
        /// afterwards so it cannot fire during later assays.
        /// </summary>
        private void Assay(double response, IDictionary<string, double> composition, string method = "Газ")
        {
            _workstation.ChangeMethod(1, method);
            var done = new ManualResetEventSlim();
            Action<bool, int> stopped = (started, channel) => { if (!started) done.Set(); };
            _workstation.Composition = composition;
            _workstation.Response = response;
            _workstation.AssayChanged += stopped;
            _workstation.StartAssay(0, 1);
            Assert.True(done.Wait(10000));
            _workstation.AssayChanged -= stopped;
        }

        private static Mixture CreateMixture(DbServiceMySQL db, params (string nameId, double c)[] concentrations)
        {
            // The flow's newest active mixture is the passport, and created is stored to the second: earlier tests' mixtures go.
            db.Database.Execute("UPDATE mixture SET isactive = 0 WHERE flownumber = @0", Flow);
            // Created is now, so after the update above this is the only active mixture, and so
            // the newest, for Flow.
            var mixture = new Mixture { Id = Guid.NewGuid(), Name = "ГСО", Created = DateTime.Now, ExpiryDate = DateTime.Now.AddYears(1), IsActive = 1, FlowNumber = Flow };
            db.Mixture.CreateMixture(mixture);
            foreach (var (nameId, c) in concentrations)
                db.MixtureConcentration.CreateMixtureConcentration(new MixtureConcentration { Id = Guid.NewGuid(), MixtureId = mixture.Id, NameId = nameId, Concentration = c });
            return mixture;
        }

        /// <summary>
        /// All coefficients share the one values dictionary and the calibration's formula. The
        /// calibration names the mixture with an empty chromatogram list and becomes the active one
        /// for Flow.
        /// </summary>
        private static Calibration CreateCalibration(IDbService db, CalibrationFormula formula, Mixture mixture, Dictionary<string, double> values, params string[] nameIds)
        {
            var calibration = new Calibration
            {
                Id = Guid.NewGuid(), Created = DateTime.Now, IsOk = true, FlowNumber = Flow, Formula = formula,
                MixtureChromatograms = new List<Pair<Guid, List<Guid>>> { new Pair<Guid, List<Guid>>(mixture.Id, new List<Guid>()) }
            };
            calibration.Coefficients.AddRange(nameIds.Select(n => new Coefficient
            {
                Id = Guid.NewGuid(), CalibrationId = calibration.Id, NameId = n, IsOk = true, Formula = formula, Values = values
            }));
            db.Calibration.InsertCalibration(calibration);
            db.Calibration.SetActiveCalibration(calibration.Id, Flow);
            return calibration;
        }

        /// <summary>
        /// Single throws when the name is missing or appears twice, which fails the test.
        /// </summary>
        private static double Concentration(Chromatogram chromatogram, string nameId) => chromatogram.Peaks.Single(x => x.NameId == nameId).Concentration;

        [Fact]
        public void Gost3137172008AssayIsStoredWithConcentrationsFromActiveCalibrationOrAsDefect()
        {
            Guid calibrationId;
            using (var db = Open())
                calibrationId = CreateCalibration(db, CalibrationFormula.ThreeParametric, CreateMixture(db, ("methane", 95), ("ethane", 3), ("propane", 2)),
                    new Dictionary<string, double> { { "AverageCoefficient", 0.001 } }, "methane", "ethane", "propane").Id;

            // With response 1000, methane 95 gives an area of 95000, and 95000 × 0.001 = 95,
            // inside the 94 to 96 window; ethane 3 gives 3000 × 0.001 = 3.
            Assay(1000, new Dictionary<string, double> { { "Метан", 95 }, { "Этан", 3 }, { "Пропан", 2 } });
            var id = Guid.NewGuid();
            // True marks a normal result, and no chromatogram file remains in the storage folder
            // afterwards.
            Assert.True(_processor.Gost3137172008AssayProcessing(Flow, id, DateTime.Now, AssayType.Assay));
            Assert.Empty(Directory.GetFiles(_folders.GetChromatogramStoragePath()));
            using (var db = Open())
            {
                var chromatogram = db.Chromatogram.SelectChromatogramWithPeaks(id);
                // The stored chromatogram points to the calibration made active above.
                Assert.Equal(calibrationId, chromatogram.CalibrationId);
                Assert.Equal(AssayType.Assay, chromatogram.AssayType);
                Assert.InRange(Concentration(chromatogram, "methane"), 94, 96);
                Assert.InRange(Concentration(chromatogram, "ethane"), 2.95, 3.05);
                Assert.NotEmpty(chromatogram.Properties);
            }

            // Propane of the calibration mixture missing: stored, but as a defect.
            Assay(1000, new Dictionary<string, double> { { "Метан", 97 }, { "Этан", 3 } });
            id = Guid.NewGuid();
            // Returns false while still storing the chromatogram, marked Defect and flagged for
            // missing components.
            Assert.False(_processor.Gost3137172008AssayProcessing(Flow, id, DateTime.Now, AssayType.Assay));
            using (var db = Open())
            {
                var chromatogram = db.Chromatogram.SelectChromatogramWithPeaks(id);
                Assert.Equal(AssayType.Defect, chromatogram.AssayType);
                Assert.True(chromatogram.IsMissingComponents);
            }
        }

        [Fact]
        public void Gost533672009AssayIsStoredWithConcentrationsAndSulphurFromPowerCalibrationOrAsDefect()
        {
            using (var db = Open())
                CreateCalibration(db, CalibrationFormula.Gost533672009, CreateMixture(db, ("hydrogen_sulphide", 2), ("carbonyl_sulfide", 1)),
                    new Dictionary<string, double> { { "K", 1000 }, { "N", 2 } }, "hydrogen_sulphide", "carbonyl_sulfide");

            // A = K * C ^ N: 4000 = 1000 * 2 ^ 2.
            Assay(1000, new Dictionary<string, double> { { "Сульфид водорода", 4 }, { "Карбонил сульфид", 1 } });
            var id = Guid.NewGuid();
            Assert.True(_processor.Gost533672009AssayProcessing(Flow, id, DateTime.Now, AssayType.Assay));
            using (var db = Open())
            {
                var chromatogram = db.Chromatogram.SelectChromatogramWithPeaks(id);
                // Hydrogen sulphide gives 4000 = 1000 × C², so C = 2; carbonyl sulfide gives an
                // area of 1000 = 1000 × C², so C = 1.
                Assert.InRange(Concentration(chromatogram, "hydrogen_sulphide"), 1.98, 2.02);
                Assert.InRange(Concentration(chromatogram, "carbonyl_sulfide"), 0.99, 1.01);
                // The sulphur property is expected to be derived from the hydrogen sulphide found.
                Assert.True(chromatogram.Properties.Single(x => x.NameId == "Gost533672009HydrogenSulphideSulphur").Value > 0);
            }

            // A chromatogram without peaks: stored, but as a defect.
            Assay(1000, new Dictionary<string, double>());
            id = Guid.NewGuid();
            // An empty composition gives no peaks, so the call returns false and the chromatogram
            // is stored as Defect.
            Assert.False(_processor.Gost533672009AssayProcessing(Flow, id, DateTime.Now, AssayType.Assay));
            using (var db = Open())
                Assert.Equal(AssayType.Defect, db.Chromatogram.SelectChromatogramWithPeaks(id).AssayType);
        }

        [Fact]
        public void Gost3137172020BAssayWithC6PlusPeakIsStoredAsNormal()
        {
            using (var db = Open())
                CreateCalibration(db, CalibrationFormula.GOST3137172020, CreateMixture(db, ("methane", 95), ("ethane", 3), ("propane", 1.5), ("n_hexane", 0.5)),
                    new Dictionary<string, double> { { "AverageCoefficient", 0.001 } }, "methane", "ethane", "propane", "c6plus");

            Assay(1000, new Dictionary<string, double> { { "Метан", 95 }, { "Этан", 3 }, { "Пропан", 1.5 }, { "С6+", 0.5 } });
            var id = Guid.NewGuid();
            // This method takes no assay type; the stored result is expected to be Normal.
            Assert.True(_processor.Gost3137172020BAssayProcessing(Flow, id, DateTime.Now));
            using (var db = Open())
            {
                var chromatogram = db.Chromatogram.SelectChromatogramWithPeaks(id);
                Assert.Equal(AssayType.Normal, chromatogram.AssayType);
                // The mixture's n_hexane 0.5 stands behind the c6plus coefficient, and a C6+ share
                // of 0.5 gives 500 × 0.001 = 0.5.
                Assert.InRange(Concentration(chromatogram, "c6plus"), 0.49, 0.51);
            }
        }

        [Fact]
        public void Gost3137172020BRefusesAMixtureOutOfRangeAndACalibrationWithoutC6PlusPeak()
        {
            // Ethane 24 % lies above the 0.001-15 % of table B.11 even widened by its 2 % tolerance.
            using (var db = Open())
                CreateMixture(db, ("methane", 75), ("ethane", 24), ("propane", 0.5), ("n_hexane", 0.5));
            // Checks the flow's newest mixture against method B's ranges; the ethane makes it
            // fail.
            Assert.False(_processor.Gost3137172020MixturesCheck(Veltatec.Evaluation.CalcLib31371720.MethodType.B, Flow));

            // A mixture without hexane, and chromatograms without a C6+ peak.
            using (var db = Open())
                CreateMixture(db, ("methane", 94), ("ethane", 3), ("propane", 2), ("c6plus", 0.5), ("c6plusstar", 0.5));
            var ids = new List<Guid>();
            for (var i = 0; i < 3; i++)
            {
                Assay(1000, new Dictionary<string, double> { { "Метан", 94 }, { "Этан", 3 }, { "Пропан", 2 } });
                // Each call turns the latest assay into a stored calibration chromatogram and
                // returns its id.
                ids.Add(_processor.ProcessingChromatogram(Flow, Guid.NewGuid(), Unit.Calibration, DateTime.Now));
            }
            // Refused, since the three chromatograms have no C6+ peak and the mixture has no
            // n_hexane.
            Assert.False(_processor.Gost3137172020BCalibrationAssayProcessing(Flow, ids));
        }

        [Fact]
        public void CalibrationFromThreeChromatogramsIsStoredWithCoefficientsAndSpread()
        {
            using (var db = Open())
                CreateMixture(db, ("methane", 95), ("ethane", 3), ("propane", 2));
            var ids = new List<Guid>();
            // Responses 1000, 1020 and 980 give methane coefficients of about 0.00100, 0.00098 and
            // 0.00102. Their average stays near 0.001, and their spread of about 0.00004, 4 % of
            // it, falls in the Delta window of 3.9 to 4.2.
            foreach (var response in new[] { 1000, 1020, 980 })
            {
                Assay(response, new Dictionary<string, double> { { "Метан", 95 }, { "Этан", 3 }, { "Пропан", 2 } });
                ids.Add(_processor.ProcessingChromatogram(Flow, Guid.NewGuid(), Unit.Calibration, DateTime.Now));
            }

            var isOk = _processor.Gost3137172008CalibrationAssayProcessing(Flow, ids);
            using (var db = Open())
            {
                var calibration = db.Calibration.SelectCalibrationByUsedChromatogramId(ids[0]);
                // The stored calibration must agree with what the call returned, whichever way
                // that went.
                Assert.Equal(isOk, calibration.IsOk);
                Assert.Equal(ids, calibration.MixtureChromatograms.Single().Second);
                var methane = calibration.Coefficients.Single(x => x.NameId == "methane");
                Assert.InRange(methane.Values["AverageCoefficient"], 0.00099, 0.00101);
                Assert.InRange(methane.Values["Delta"], 3.9, 4.2);
                // A coefficient is good exactly when its Delta does not exceed its
                // CalibrationCheck.
                Assert.Equal(methane.Values["Delta"] <= methane.Values["CalibrationCheck"], methane.IsOk);
            }
        }

        [Fact]
        public void StaticCalibrationLetsAPeakOutsideThePassportPass()
        {
            // On a flow of its own: the passport is the flow's newest active mixture.
            const int flow = Flow + 1;
            using (var db = Open())
            {
                // Created on Flow, which also deactivates Flow's older mixtures, then moved to
                // flow 4 by an update.
                var mixture = CreateMixture(db, ("methane", 95), ("ethane", 3));
                mixture.FlowNumber = flow;
                db.Mixture.UpdateMixture(mixture);
            }
            var ids = new List<Guid>();
            for (var i = 0; i < 3; i++)
            {
                // Propane 2 is assayed even though the passport lists only methane and ethane.
                Assay(1000, new Dictionary<string, double> { { "Метан", 95 }, { "Этан", 3 }, { "Пропан", 2 } });
                ids.Add(_processor.ProcessingChromatogram(flow, Guid.NewGuid(), Unit.Calibration, DateTime.Now));
            }

            // The static calibration is expected to accept propane's coefficient all the same.
            Assert.True(_processor.StaticCalibrationAssayProcessing(flow, ids));
            using (var db = Open())
                Assert.True(db.Calibration.SelectCalibrationByUsedChromatogramId(ids[0]).Coefficients.Single(x => x.NameId == "propane").IsOk);
        }

        [Fact]
        public void VerificationTakesNullSignalAndPeaksOfTheDetectorSubstanceByMethod()
        {
            const int channel = 2;
            // The method names are read from this object's Parameters; the same object is saved to
            // the bot options and later passed to VerificationProcessing.
            var options = new VerificationOptions { ChannelNum = channel };
            using (var db = Open())
            {
                var bot = db.Option.SelectBotOptions();
                bot.VerificationOptions = new List<VerificationOptions> { options };
                db.Option.UpdateBotOptions(bot);
                // The mixture is active for verification on channel 2 rather than for a flow, and
                // propane 0.5 is its one component.
                var mixture = new Mixture { Id = Guid.NewGuid(), Name = "ПГС", Created = DateTime.Now, ExpiryDate = DateTime.Now.AddYears(1), IsActiveForVerification = channel };
                db.Mixture.CreateMixture(mixture);
                db.MixtureConcentration.CreateMixtureConcentration(new MixtureConcentration { Id = Guid.NewGuid(), MixtureId = mixture.Id, NameId = "propane", Concentration = 0.5 });
            }
            Assert.True(_processor.CheckPGH10001VerificationMixture(channel, VerificationDetector.FID_Carbon_Propane));

            _workstation.SaveMethod(options.Parameters["NullMethod"], 100, new Dictionary<string, double>());
            // The null method has no components, and the measuring method has only propane.
            _workstation.SaveMethod(options.Parameters["Method"], 100, new Dictionary<string, double> { { "Пропан", 50 } });
            Assay(1000, new Dictionary<string, double>(), options.Parameters["NullMethod"]);
            // A null-method run has no propane peak, so it is refused as a verification assay,
            // while ProcessNullChromatogram accepts it.
            Assert.False(_processor.VerificationAssayProcessing(channel, Flow, VerificationDetector.FID_Carbon_Propane).Item2);
            Assert.True(_processor.ProcessNullChromatogram(channel, out _, out _));

            var result = new VerificationResult { ChannelNum = channel, Detector = VerificationDetector.FID_Carbon_Propane };
            // Runs at responses 1000 and 1010 give areas in the ratio 1.01. Their sample standard
            // deviation, 10 / √2 ≈ 7.07, divided by the mean 1005 is about 0.70 %, inside 0.69 to
            // 0.72.
            foreach (var response in new[] { 1000, 1010 })
            {
                Assay(response, new Dictionary<string, double> { { "Пропан", 0.5 } }, options.Parameters["Method"]);
                var assay = _processor.VerificationAssayProcessing(channel, Flow, result.Detector);
                Assert.True(assay.Item2);
                result.Chromatograms.Add(assay.Item1);
            }
            // Fills the result, passed by ref, with its component, concentration, volume, areas
            // and RSD from the two chromatograms.
            Assert.True(_processor.VerificationProcessing(options, ref result));
            Assert.Equal(("propane", 0.5, 1.0), (result.Component, result.Concentration, result.Volume));
            Assert.InRange(result.Areas[1] / result.Areas[0], 1.009, 1.011);
            Assert.InRange(result.AreaRSD, 0.69, 0.72);
        }

        [Fact]
        public void NoFilesGiveNoChromatogram()
        {
            // This instance has run no assay, so its new storage folder holds no files.
            // Assert.Throws requires exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => _processor.ProcessingChromatogram(Flow, Guid.NewGuid(), Unit.Calibration, DateTime.Now));
            Assert.Throws<Exception>(() => _processor.Gost3137172008AssayProcessing(Flow, Guid.NewGuid(), DateTime.Now, AssayType.Assay));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MySql.Data.MySqlClient;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.ReCalc.Processor;
using Veltatec.Tools;
using Xunit;

namespace Veltatec.Tests
{
    /// <summary>
    /// Shares the MariaDB collection with the other database tests, so xUnit never runs them in
    /// parallel.
    /// </summary>
    [Collection("MariaDB")]
    public class ReCalcTests : IDisposable
    {
        private class Folder : RegistryVeltatecInfoProvider
        {
            public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            public override string GetChromatogramStoragePath() => Path;
        }

        private readonly Folder _folder = new Folder();
        /// <summary>
        /// One service for the whole test: the processor's factory returns this same instance, and
        /// Dispose closes it.
        /// </summary>
        private readonly DbServiceMySQL _db = new DbServiceMySQL(new MySqlConnection());
        private readonly ReCalcProcessor _processor;
        /// <summary>
        /// Passport times are Unix-epoch seconds offset from this UTC instant. Chromatograms read
        /// back carry it as local time.
        /// </summary>
        private static readonly DateTime Batch = new DateTime(2024, 5, 6, 12, 0, 30, DateTimeKind.Utc);

        public ReCalcTests() => _processor = new ReCalcProcessor(new NLogFileLogger(), () => _db, _folder);

        public void Dispose()
        {
            _db.Dispose();
            Directory.Delete(_folder.Path, true);
        }

        // One file per channel, each with one peak of area 8 named by comment; seconds = the file's analysis time.
        private Chromatogram Read(Unit unit, params (string comment, int seconds)[] files)
        {
            foreach (var f in files)
                FileTests.Write(Path.Combine(_folder.Path, f.comment + ".stg"), ("Raw_data", FileTests.Raw), ("Time", FileTests.Time),
                    ("Table", FileTests.Bin(0x125FFE11u, 0xA2D28C45u, 4, 1, 2.0, 8.0, 0.0, f.comment, -1, 1, 0u, 0u)),
                    ("Passport", FileTests.Passport((uint)(Batch.AddSeconds(f.seconds) - new DateTime(1970, 1, 1)).TotalSeconds)));
            return _processor.GetChromatograms(0, unit, unit == Unit.mgpm3);
        }

        // The stored measurement to replace: one peak that the files do not have.
        private Chromatogram Stored(CalibrationFormula formula, Guid mixtureId, params (string nameId, double k, double n)[] coefficients)
        {
            // The same k serves as both AverageCoefficient and K, so one tuple fits either
            // formula.
            var calibration = new Calibration { Id = Guid.NewGuid(), Created = DateTime.Now, Formula = formula, MixtureChromatograms = { new Pair<Guid, List<Guid>>(mixtureId, new List<Guid>()) } };
            foreach (var c in coefficients)
                calibration.Coefficients.Add(new Coefficient { Id = Guid.NewGuid(), CalibrationId = calibration.Id, NameId = c.nameId, Values = { ["AverageCoefficient"] = c.k, ["K"] = c.k, ["N"] = c.n } });
            _db.Calibration.InsertCalibration(calibration);
            var old = new Chromatogram { Id = Guid.NewGuid(), AssayDate = new DateTime(2024, 5, 6, 15, 5, 0), CalibrationId = calibration.Id };
            // After re-calc only the files' peaks remain, as the asserts below check by count.
            old.AddPeak("nitrogen", 30, 100, 10, 5);
            _db.Chromatogram.InsertChromatogram(old);
            return _db.Chromatogram.SelectChromatogramWithPeaks(old.Id);
        }

        [Fact]
        public void NewestBatchOfFilesIsReadAndClearEmptiesTheFolder()
        {
            // Ethane 9 s before the newest file still belongs to the batch, propane 11 s before
            // does not, and the file with an empty comment yields no peak.
            var chromatogram = Read(Unit.Div, ("methane", 0), ("ethane", -9), ("propane", -11), ("", 0));
            Assert.Equal(new[] { "methane", "ethane" }, chromatogram.Peaks.Select(x => x.NameId));
            Assert.All(chromatogram.Peaks, x => Assert.Equal(8, x.Area, 9));
            Assert.Equal(Batch.ToLocalTime(), chromatogram.AssayDate);
            _processor.ClearChromatogramsDir();
            Assert.Empty(Directory.GetFiles(_folder.Path));
            // An empty folder gives null, not an empty chromatogram.
            Assert.Null(_processor.GetChromatograms(0, Unit.Div));
        }

        [Fact]
        public void Gost3137172008ReCalcReplacesStoredMeasurementUnderItsId()
        {
            var mixture = new Mixture { Id = Guid.NewGuid(), Name = "ГСО", Created = DateTime.Now, ExpiryDate = DateTime.Now.AddYears(1) };
            _db.Mixture.CreateMixture(mixture);
            foreach (var nameId in new[] { "methane", "ethane" })
                _db.MixtureConcentration.CreateMixtureConcentration(new MixtureConcentration { Id = Guid.NewGuid(), MixtureId = mixture.Id, NameId = nameId, Concentration = 50 });
            // Both areas are 8: 8 * 11.25 = 90 and 8 * 1.25 = 10, summing to 100. Sorted by name,
            // that is ethane 10, methane 90.
            var old = Stored(CalibrationFormula.GOST_3137172008, mixture.Id, ("methane", 11.25, 0), ("ethane", 1.25, 0));

            _processor.Gost3137172008AssayReCalc(old, Read(Unit.Div, ("methane", 0), ("ethane", 0)));

            var stored = _db.Chromatogram.SelectChromatogramWithPeaks(old.Id);
            // The assay date stays the stored one, not the files' time.
            Assert.Equal(old.AssayDate, stored.AssayDate);
            Assert.Equal(new[] { 10.0, 90.0 }, stored.Peaks.OrderBy(x => x.NameId).Select(x => Math.Round(x.Concentration, 9)));
            Assert.Equal(AssayType.Normal, stored.AssayType);
            Assert.True(stored.IsGasChecking);
            Assert.Contains(stored.Properties, x => x.NameId.StartsWith("Gost313692008") && x.Value > 0);
        }

        [Fact]
        public void Gost533672009ReCalcUsesPowerLawAndMarksAssayWithoutMixtureBad()
        {
            // The mixture id matches no stored mixture, so the assay ends up Bad.
            var old = Stored(CalibrationFormula.GOST_533672009_nonlinear, Guid.NewGuid(), ("hydrogen_sulphide", 0.5, 2));

            // C = (A / K) ^ (1 / N) = (8 / 0.5) ^ (1 / 2) = 4. The sulphur property scales it by
            // 32.07 / 34.08, sulphur's share of the H2S molar mass.
            _processor.Gost533672009AssayReCalc(old, Read(Unit.mgpm3, ("hydrogen_sulphide", 0)));

            var stored = _db.Chromatogram.SelectChromatogramWithPeaks(old.Id);
            Assert.Equal(4, stored.Peaks.Single().Concentration, 9);
            Assert.Equal(4 * 32.07 / 34.08, stored.GetProperty("Gost533672009HydrogenSulphideSulphur"), 9);
            Assert.Equal(AssayType.Bad, stored.AssayType);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Xunit;

namespace Veltatec.Tests.DataBase
{
    /// <summary>
    /// Migrates an emptied veltatec_test database once, as the Flow service does at start.
    /// </summary>
    public class MigratedDatabase
    {
        public MigratedDatabase()
        {
            using (var db = new DbServiceMySQL(new MySqlConnection()))
                db.Database.Execute("DROP DATABASE veltatec_test; CREATE DATABASE veltatec_test;");
            new MigrationService().Up();
            new DbMemory(new MySqlConnection()).Init(true, true);
        }
    }

    [CollectionDefinition("MariaDB")]
    public class MariaDbCollection : ICollectionFixture<MigratedDatabase> { }

    [Collection("MariaDB")]
    public class DataBaseTests
    {
        private static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        [Fact]
        public void EmptyDatabaseMigratesToLastVersionWithPeakColumnsInInsertOrderAndAModbusRtuLine()
        {
            using (var db = Open())
            {
                Assert.Equal(91, db.Database.ExecuteScalar<long>("SELECT MAX(Version) FROM VersionInfo"));
                var columns = db.Database.Fetch<string>("SELECT column_name FROM information_schema.columns WHERE table_schema = DATABASE() AND table_name = 'peak' ORDER BY ordinal_position");
                Assert.Equal("id chromatogramid area height concentration uconcentration flownumber assaydate assaytype time nameid width05h platescount rjmax relativecomponent ismassconcentration componentgroupid istransformed rawconcentration rawuconcentration baseconcentration baseuconcentration unit rawunit",
                    string.Join(" ", columns));
                Assert.NotEmpty(db.Option.SelectModbusOptions().ServerRtuId);
            }
        }
        [Fact]
        public void ChromatogramIsStoredWithPeaksPropertiesAndGroupSums()
        {
            var date = new DateTime(2024, 3, 5, 10, 0, 0);
            using (var db = Open())
            {
                db.ComponentGroup.CreateComponentGroup(new ComponentGroup
                {
                    Id = Guid.NewGuid(), Name = "C4", NameId = "c4sum",
                    ComponentGroupPeaks = { new ComponentGroupPeak { Id = Guid.NewGuid(), NameId = "n_butane" }, new ComponentGroupPeak { Id = Guid.NewGuid(), NameId = "iso_butane" } }
                });
                for (var i = 0; i < 3; i++)
                {
                    var chromatogram = new Chromatogram { Id = Guid.NewGuid(), AssayDate = date.AddHours(i), FlowNumber = 2, AtmospherePressure = float.NaN };
                    chromatogram.AddPeak("methane", 60.5, 1000, 50, 90 + i, unit: Unit.MoleFrac);
                    chromatogram.AddPeak("n_butane", 120, 30, 3, 1);
                    chromatogram.AddPeak("iso_butane", 110, 20, 2, 2);
                    chromatogram.AddProperty("Gost313692008IsMethaneByDifference", 1);
                    chromatogram.TransformedPeaks.Add(new Pair<TransformationFormula, List<string>>(TransformationFormula.FractionToPPM, new List<string> { "methane" }));
                    db.Chromatogram.InsertChromatogram(chromatogram);
                }
            }
            using (var db = Open())
            {
                var page = db.Chromatogram.SelectChromatogram(date, date.AddDays(1), 2, 1, 2);
                Assert.Equal(3, page.TotalItems);
                Assert.Equal(2, page.TotalPages);
                Assert.Equal(date.AddHours(2), page.Items[0].AssayDate);
                var read = db.Chromatogram.SelectChromatogramWithPeaks(page.Items[0].Id);
                Assert.Equal(0, read.AtmospherePressure);
                Assert.Equal(1, read.GetProperty("Gost313692008IsMethaneByDifference"));
                Assert.Equal(TransformationFormula.FractionToPPM, read.TransformedPeaks.Single().First);
                var sum = read.Peaks.Single(x => x.NameId == "c4sum");
                Assert.Equal(3, sum.Concentration);
                Assert.NotEqual(Guid.Empty, sum.ComponentGroupId);
                Assert.Equal(92, read.Peaks.Single(x => x.NameId == "methane").Concentration);
                Assert.Equal(Unit.MoleFrac, read.Peaks.Single(x => x.NameId == "methane").Unit);
                var range = db.Chromatogram.SelectChromatogramWithPeaks(date, date.AddDays(1), 2);
                Assert.Equal(3, range.Count);
                Assert.All(range, x => Assert.Equal(4, x.Peaks.Count));
                var middle = db.Chromatogram.SelectChromatogramMiddle(date, date.AddDays(1), 2);
                Assert.Equal(3, middle.Count);
                Assert.Equal(91, middle.Peaks.Single(x => x.NameId == "methane").AvgConcentration, 9);
                Assert.Equal(new[] { "iso_butane", "methane", "n_butane" }, db.Chromatogram.SelectUsedPeaks().OrderBy(x => x));
            }
        }

        [Fact]
        public void CalibrationWithCoefficientsIsActivatedPerFormula()
        {
            Calibration Make(bool isOk) => new Calibration
            {
                Id = Guid.NewGuid(), Created = DateTime.Now, IsOk = isOk, FlowNumber = 0, Formula = CalibrationFormula.GOST_3137172008,
                MixtureChromatograms = { new Pair<Guid, List<Guid>>(Guid.NewGuid(), new List<Guid> { Guid.NewGuid() }) }
            };
            using (var db = Open())
            {
                var first = Make(true);
                var bad = Make(false);
                foreach (var c in new[] { first, bad })
                {
                    c.Coefficients.Add(new Coefficient { Id = Guid.NewGuid(), CalibrationId = c.Id, NameId = "methane", IsOk = c.IsOk, Formula = c.Formula, Values = { ["AverageCoefficient"] = c.IsOk ? 1.25 : 3, ["Delta"] = 0.5 } });
                    db.Calibration.InsertCalibration(c);
                }
                db.Calibration.SetActiveCalibration(bad.Id);
                db.Calibration.SetActiveCalibration(first.Id);
                db.Calibration.SetInitialCalibration(first.Id);
                var current = db.Calibration.SelectCurrentCalibration(0, false, CalibrationFormula.GOST_3137172008);
                Assert.Equal(first.Id, current.Id);
                // A newer active calibration of the next flow is not this flow's.
                var next = Make(true);
                next.FlowNumber = 1;
                next.Created = DateTime.Now.AddHours(2);
                db.Calibration.InsertCalibration(next);
                db.Calibration.SetActiveCalibration(next.Id, 1);
                Assert.Equal(first.Id, db.Calibration.SelectCurrentCalibration(0, false, CalibrationFormula.GOST_3137172008).Id);
                db.Calibration.DeleteCalibration(next.Id);
                Assert.Equal(1.25, current.Coefficients.Single().Values["AverageCoefficient"]);
                Assert.False(db.Calibration.SelectCalibrationById(bad.Id).IsActive);
                Assert.Equal(first.Id, db.Calibration.SelectCalibrationByUsedChromatogramId(first.MixtureChromatograms[0].Second[0]).Id);
                Assert.Equal(1.25, db.Calibration.SelectInitialCoefficient("methane", 0));
                var history = db.Calibration.SelectCoefficientRLinear(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), "methane");
                Assert.Equal(new[] { 0.5, 0.5 }, history.Select(x => x.Second));
                Assert.Equal(1, db.Calibration.SelectCalibration(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), isActive: 1).TotalItems);
                db.Calibration.DeleteCalibration(bad.Id);
                Assert.Null(db.Calibration.SelectCalibrationById(bad.Id));
            }
        }

        [Fact]
        public void MixturesKeepOneActivePerNumberAndInUseOnesStay()
        {
            using (var db = Open())
            {
                Mixture Create(int isActive, bool forControl, bool isUsed)
                {
                    var mixture = new Mixture { Id = Guid.NewGuid(), Name = "ГСО", Created = DateTime.Now, ExpiryDate = DateTime.Now.AddYears(1), IsActive = isActive, IsActiveForControl = forControl, IsUsed = isUsed, FlowNumber = 3 };
                    db.Mixture.CreateMixture(mixture);
                    db.MixtureConcentration.CreateMixtureConcentration(new MixtureConcentration { Id = Guid.NewGuid(), MixtureId = mixture.Id, NameId = "methane", Concentration = 95.5, Uncertainty = 0.1 });
                    return mixture;
                }
                var old = Create(1, true, true);
                var current = Create(1, false, false);
                current.IsActiveForControl = true;
                db.Mixture.UpdateMixture(current);
                Assert.Equal(current.Id, db.Mixture.SelectActiveMixture(1, 3).Id);
                Assert.Equal(95.5, db.Mixture.SelectActiveMixtureForControl().Concentrations.Single().Concentration);
                Assert.Equal(0, db.Mixture.SelectMixtureById(old.Id).IsActive);
                Assert.Null(db.Mixture.SelectActiveMixture(0));
                db.Mixture.DeleteMixtureById(old.Id);
                db.Mixture.DeleteMixtureById(current.Id);
                Assert.NotNull(db.Mixture.SelectMixtureById(old.Id));
                Assert.Null(db.Mixture.SelectMixtureById(current.Id));
            }
        }

        [Fact]
        public void SchedulerRowsAreStoredAndFireOnTheirSchedule()
        {
            using (var db = Open())
            {
                var row = new Veltatec.DataBase.Models.Scheduler { Id = Guid.NewGuid(), SecondStr = "0", MinuteStr = "*/15", HourStr = "8-17", DayOfWeekStr = "1-5", ActionCode = SchedulerAction.Validation, FlowNumber = 1, Parameters = new CalibrationOptions { Formula = 19, NumPoints = 3 } };
                db.Scheduler.CreateScheduler(row);
                var read = db.Scheduler.SelectSchedulerById(row.Id);
                Assert.Equal(3, ((JObject)read.Parameters).ToObject<CalibrationOptions>().NumPoints);
                Assert.True(read.CheckDate(new DateTime(2024, 3, 5, 8, 45, 0)));
                Assert.False(read.CheckDate(new DateTime(2024, 3, 5, 8, 46, 0)));
                Assert.False(read.CheckDate(new DateTime(2024, 3, 9, 8, 45, 0)));
                read.IsActive = false;
                db.Scheduler.UpdateScheduler(read);
                Assert.False(db.Scheduler.SelectScheduler().Single(x => x.Id == row.Id).CheckDate(new DateTime(2024, 3, 5, 8, 45, 0)));
                db.Scheduler.DeleteSchedulerById(row.Id);
                Assert.Null(db.Scheduler.SelectSchedulerById(row.Id));
            }
        }

        [Fact]
        public void ErrorsAndInterventionsAreListedByFilter()
        {
            var start = DateTime.Now.AddMinutes(-1);
            using (var db = Open())
            {
                db.ErrorMessage.InsertLog(new ErrorMessage { ErrorType = ErrorMessageType.Bot, ErrorCode = 15 });
                var current = db.Bridge.SelectCurrentError();
                Assert.Equal(15 + 100000 * (int)ErrorMessageType.Bot, current.First);
                Assert.Equal(1, db.ErrorMessage.SelectErrorCount(start));
                Assert.Equal(15, db.ErrorMessage.SelectLog(start, DateTime.Now.AddMinutes(1)).Items.Single().ErrorCode);
                Assert.Null(db.ErrorMessage.SelectError(start, 1));

                db.Intervention.InsertIntervention(new Intervention { InterventionCode = InterventionCode.UserAdd, NewObjectValue = new Veltatec.DataBase.Models.Sensor(SensorType.Hydrogen) { Name = "H2" }, UserName = "admin" });
                db.Intervention.InsertIntervention(new Intervention { InterventionCode = InterventionCode.UserDelete, OldValue = 1, NewValue = 2 });
                var all = db.Intervention.SelectInterventionsPage(start, DateTime.Now.AddMinutes(1));
                Assert.Equal(2, all.TotalItems);
                var sensor = db.Intervention.SelectInterventions(start, DateTime.Now.AddMinutes(1), InterventionCode.UserAdd).Single();
                Assert.Equal("VolPPM", (string)((JObject)sensor.NewObjectValue)["Unit"]);
                Assert.Equal(2, db.Intervention.SelectInterventionCount(start));
            }
        }

        [Fact]
        public void LastAdministratorCanNeitherBeDeletedNorDemoted()
        {
            using (var db = Open())
            {
                var admin = db.User.CreateUser(new User { UserId = Guid.NewGuid(), UserName = "admin", Roles = "admin" });
                var oper = db.User.CreateUser(new User { UserId = Guid.NewGuid(), UserName = "operator", Roles = "user" });
                Assert.False(db.User.DeleteUserById(admin.UserId));
                admin.Roles = "user";
                Assert.False(db.User.UpdateUser(admin));
                Assert.True(db.User.DeleteUserById(oper.UserId));
                Assert.Equal("admin", db.User.SelectUserByName("admin").Roles);
            }
        }
    }
}

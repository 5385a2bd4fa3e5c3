/*
 * Integration tests that drive the settings pages of a running site through a logged-in Browser
 * and check the results against the MariaDB database. Each test seeds rows directly through
 * DbServiceMySQL and then either fetches pages and looks for expected HTML fragments, or posts
 * forms and checks the redirect, the stored rows or the validation message. The constructor runs
 * before each test: it sets the web options, makes sure the admin account exists and logs the
 * browser in, so every request is authenticated. The scheduler test also listens on a pipe channel
 * to see the messages the site sends when a job is saved or run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Xunit;

namespace Veltatec.Tests
{
    /// <summary>
    /// Settings pages of mixtures, scheduler, response tables, component groups and transformations.
    /// </summary>
    [Collection("MariaDB")]
    public class WebViewsMixtureTests : IClassFixture<WebSite>
    {
        /// <summary>
        /// One browser per test instance; it keeps the login session set up in the constructor.
        /// </summary>
        private readonly Browser _browser;

        /// <summary>
        /// Each call creates a new service; callers wrap it in using so it is disposed after the
        /// block.
        /// </summary>
        private static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        private string Page(string path) => _browser.Page(path);

        /// <summary>
        /// Posts name=value fields to the path; the second argument is the page the form comes
        /// from, which here is the same address.
        /// </summary>
        private HttpResponseMessage Post(string path, params string[] fields) => _browser.Post(path, path, fields);

        /// <summary>
        /// Returns the redirect target of a successful post; a post that is not redirected has no
        /// Location header, and reading OriginalString on null throws.
        /// </summary>
        private string PostTo(string path, params string[] fields) => Post(path, fields).Headers.Location.OriginalString;

        public WebViewsMixtureTests(WebSite site)
        {
            _browser = new Browser(site);
            using (var db = Open())
            {
                var options = db.Option.SelectWebOptions();
                // Enables the Cooling action, which the scheduler pages are expected to offer (the
                // run-job page must contain value="Cooling").
                options.Actions = new List<string> { "Cooling", "GenericCalibration" };
                db.Option.UpdateWebOptions(options);
                // Creates the account only when it is missing, so repeated runs against the same
                // database reuse it.
                if (db.User.SelectUserByName("settings-admin") == null)
                    db.User.CreateUser(new User { UserId = Guid.NewGuid(), UserName = "settings-admin", Roles = "admin", PasswordHash = Microsoft.AspNet.Identity.PasswordHasher.HashPassword("pass") });
            }
            // The password matches the one hashed just above.
            _browser.LogIn("settings-admin", "pass");
        }

        /// <summary>
        /// A mixture of methane and ethane, a calibration on it with three gas-checking chromatograms and a
        /// response table on them; the chromatograms, newest first.
        /// </summary>
        private static (Mixture, RelativeResponseTable, List<Chromatogram>) SeedMixtureAndTable(DbServiceMySQL db)
        {
            // Guids in the names keep the rows distinct from other data in the shared database.
            var mixture = new Mixture { Id = Guid.NewGuid(), Name = "Mix " + Guid.NewGuid(), Created = DateTime.Now, ExpiryDate = DateTime.Now.AddYears(1), IsActive = 1 };
            db.Mixture.CreateMixture(mixture);
            // Seeds two concentrations, methane 90 and ethane 10; the pages are later checked for
            // ethane.
            foreach (var c in new[] { ("methane", 90.0), ("ethane", 10.0) })
                db.MixtureConcentration.CreateMixtureConcentration(new MixtureConcentration { Id = Guid.NewGuid(), MixtureId = mixture.Id, NameId = c.Item1, Concentration = c.Item2, Uncertainty = 0.01 });
            var calibration = new Calibration { Id = Guid.NewGuid(), Created = DateTime.Now, FlowNumber = 0 };
            // AssayDate is now minus i minutes for i = 1..3, so index 0 is the newest
            // chromatogram.
            var chromatograms = Enumerable.Range(1, 3).Select(i => new Chromatogram
                { Id = Guid.NewGuid(), AssayDate = DateTime.Now.AddMinutes(-i), AssayType = AssayType.Calibration, IsGasChecking = true, CalibrationId = calibration.Id }).ToList();
            // The mixture is linked to the chromatogram ids before the calibration is inserted, so
            // the insert stores the link.
            calibration.MixtureChromatograms.Add(new Pair<Guid, List<Guid>>(mixture.Id, chromatograms.Select(x => x.Id).ToList()));
            db.Calibration.InsertCalibration(calibration);
            foreach (var chromatogram in chromatograms)
            {
                chromatogram.AddPeak("methane", 60, 9000, 50, 90);
                chromatogram.AddPeak("ethane", 90, 2000, 20, 10);
                db.Chromatogram.InsertChromatogram(chromatogram);
            }
            // Slots 1, 2 and 3 of the table hold chromatograms 0, 1 and 2.
            var table = new RelativeResponseTable { Id = Guid.NewGuid(), Name = "Table " + Guid.NewGuid(), Created = DateTime.Now,
                ChromatogramId1 = chromatograms[0].Id, ChromatogramId2 = chromatograms[1].Id, ChromatogramId3 = chromatograms[2].Id };
            db.RelativeResponseTable.CreateRelativeResponseTable(table);
            // Ethane relative to methane; the edit page is later expected to show methane
            // selected.
            var factor = new RelativeResponseFactor { Id = Guid.NewGuid(), RelativeResponseTableId = table.Id, NameId = "ethane", ByNameId = "methane",
                Values = { ["FactorK"] = 0.2, ["MultiplierK"] = 1 } };
            db.RelativeResponseFactor.CreateRelativeResponseFactor(factor);
            // Added to the in-memory table too, so callers can read ResponseFactors[0].Id without
            // reloading.
            table.ResponseFactors.Add(factor);
            return (mixture, table, chromatograms);
        }

        [Fact]
        public void SettingsPagesRenderFromDatabase()
        {
            Mixture mixture;
            RelativeResponseTable table;
            List<Chromatogram> chromatograms;
            // These fields render as "0 15 * * * *" on the delete page, which the test checks for.
            var scheduler = new Veltatec.DataBase.Models.Scheduler { Id = Guid.NewGuid(), ActionCode = SchedulerAction.Cooling, FlowNumber = 0, SecondStr = "0", MinuteStr = "15", HourStr = "*", DayOfMonthStr = "*", MonthStr = "*", DayOfWeekStr = "*" };
            // Ticks keep NameId distinct from earlier runs.
            var group = new ComponentGroup { Id = Guid.NewGuid(), Name = "C2+ " + Guid.NewGuid(), NameId = "c2plus" + DateTime.Now.Ticks, FlowNumber = -1,
                ComponentGroupPeaks = { new ComponentGroupPeak { Id = Guid.NewGuid(), NameId = "n_pentane" } } };
            var transformation = new ComponentTransformation(TransformationFormula.MassConcentrationToMassPPM) { Id = Guid.NewGuid(), Created = DateTime.Now, NameIds = { "methane" } };
            using (var db = Open())
            {
                (mixture, table, chromatograms) = SeedMixtureAndTable(db);
                db.Scheduler.CreateScheduler(scheduler);
                db.ComponentGroup.CreateComponentGroup(group);
                db.ComponentTransformation.CreateComponentTransformation(transformation);
            }
            // The initial value only gives the variable its Guid type; it is replaced on the next
            // line.
            var concentration = mixture.Id;
            // Reads the mixture back because the seeding method does not return the concentration
            // ids.
            using (var db = Open())
                concentration = db.Mixture.SelectMixtureById(mixture.Id).Concentrations.Single(x => x.NameId == "ethane").Id;
            // Maps each page path to an HTML fragment that page must contain when built from the
            // seeded rows.
            var pages = new Dictionary<string, string>
            {
                ["Settings/Mixture"] = mixture.Name, ["Settings/MixtureSelect"] = mixture.Name, ["Settings/MixtureCreate"] = "name=\"Ro\"",
                ["Settings/MixtureCopy/" + mixture.Id] = "value=\"ethane\"", ["Settings/MixtureEdit/" + mixture.Id] = "ConcentrationEdit/" + concentration,
                ["Settings/MixtureDelete/" + mixture.Id] = mixture.Name, ["Settings/ConcentrationCreate?mixtureId=" + mixture.Id] = "value=\"propane\"",
                ["Settings/ConcentrationEdit/" + concentration] = "selected=\"selected\" value=\"ethane\"", ["Settings/ConcentrationDelete/" + concentration] = concentration.ToString(),
                ["Settings/SchedulerCreate"] = "name=\"Mixtures[0].Concentrations[0].IsSelected\"", ["Settings/SchedulerEdit/" + scheduler.Id] = "value=\"15\"",
                ["Settings/SchedulerDelete/" + scheduler.Id] = "0 15 * * * *", ["Settings/SchedulerRunJob"] = "value=\"Cooling\"",
                ["Settings/RelativeResponseTableCreate"] = "name=\"IsManual\"", ["Settings/RelativeResponseTableDelete/" + table.Id] = table.Name,
                ["Settings/RelativeResponseTableSelectChromatogram?relativeResponseTableId=" + table.Id + "&chromatogramIndex=2"] = "chromatogramId=" + chromatograms[1].Id,
                ["Settings/ResponseFactorsEdit?relativeResponseTableId=" + table.Id] = "name=\"SelectedFactors[ethane]\"",
                ["Settings/ResponseFactorCreate?relativeResponseTableId=" + table.Id + "&calibrationType=Linear"] = "name=\"MultiplierK\"",
                ["Settings/ResponseFactorEdit/" + table.ResponseFactors[0].Id + "?calibrationType=Linear"] = "selected=\"selected\" value=\"methane\"",
                ["Settings/Details/" + chromatograms[0].Id] = "9000",
                ["Settings/ComponentGroup"] = group.Name, ["Settings/ComponentGroupCreate"] = "name=\"NameId\"",
                ["Settings/ComponentGroupEdit/" + group.Id] = "selected=\"selected\" value=\"n_pentane\"", ["Settings/ComponentGroupDelete/" + group.Id] = group.Name,
                ["Settings/ComponentTransformation"] = "ComponentTransformationEdit/" + transformation.Id, ["Settings/ComponentTransformationCreate"] = "value=\"MassConcentrationToMassPPM\"",
                ["Settings/ComponentTransformationEdit/" + transformation.Id] = "name=\"SelectedParameterBindings[Density]\"",
            };
            // Each failure names the page and the missing fragment.
            foreach (var page in pages)
                Assert.True(Page(page.Key).Contains(page.Value), page.Key + " lacks " + page.Value);
        }

        [Fact]
        public void MixtureIsCreatedWithConcentrationsAndBadValueIsShown()
        {
            var name = "Created " + Guid.NewGuid();
            // A successful create redirects to the edit page, whose last path segment is the new
            // mixture id.
            var edit = PostTo("Settings/MixtureCreate", "Name=" + name, "Number=7", "FlowNumber=1", "Ro=0", "HmolN=0");
            var id = edit.Split('/').Last();
            foreach (var c in new[] { "methane", "nitrogen" })
                Assert.Equal(edit, PostTo("Settings/ConcentrationCreate?mixtureId=" + id, "MixtureId=" + id, "NameId=" + c, "Concentration=5", "Uncertainty=1"));
            using (var db = Open())
            {
                var mixture = db.Mixture.SelectMixtureById(Guid.Parse(id));
                // Compared as strings so that one assertion covers text and numbers.
                Assert.Equal(new[] { name, "7", "1" }, new[] { mixture.Name, mixture.Number, mixture.FlowNumber.ToString() });
                Assert.Equal(new[] { "methane", "nitrogen" }, mixture.Concentrations.Select(x => x.NameId).OrderBy(x => x));
            }
            // A negative concentration is not saved; the form comes back with status 200 and no
            // redirect.
            var bad = Post("Settings/ConcentrationCreate?mixtureId=" + id, "MixtureId=" + id, "NameId=ethane", "Concentration=-1", "Uncertainty=1");
            Assert.Equal(HttpStatusCode.OK, bad.StatusCode);
            // The message is built from the resource with the field name and the range 0 to
            // 1000000, and compared with the decoded HTML because the page encodes it.
            Assert.Contains(string.Format(WebConsole.Resources.Resources.VmConcentrationConcentrationError, WebConsole.Resources.Resources.VmConcentrationConcentration, 0, 1000000), WebUtility.HtmlDecode(bad.Content.ReadAsStringAsync().Result));
        }

        [Fact]
        public void TimeJobIsScheduledAndRunJobIsSent()
        {
            var messages = new BlockingCollection<Tuple<string, uint, uint>>();
            // Every message arriving on channel "has" is queued with its two numeric parameters.
            new PipeServer().Listen("has", (message, w, l) => messages.Add(Tuple.Create(message, w, l)));
            var probe = new PipeClient();
            // Sends probes until one arrives within 300 ms, failing after 50 tries, so the later
            // waits do not fail just because delivery is not yet working.
            for (var i = 0; !messages.TryTake(out _, 300); i++)
            {
                Assert.True(i < 50, "the broker does not deliver");
                probe.Send("has", "probe");
            }
            // Waits up to 10 s for each message and skips others, such as leftover probes, until
            // one with the given name arrives.
            Tuple<string, uint, uint> Next(string name)
            {
                Tuple<string, uint, uint> sent;
                do Assert.True(messages.TryTake(out sent, 10000), name + " not sent"); while (sent.Item1 != name);
                return sent;
            }
            // The current second, 0 to 59, is also a valid minute value.
            var minute = DateTime.Now.Second.ToString();
            Assert.Equal("/Settings/Scheduler", PostTo("Settings/SchedulerCreate", "IsSequential=False", "IsActive=true", "SecondStr=0", "MinuteStr=" + minute,
                "HourStr=*/2", "DayOfMonthStr=*", "MonthStr=*", "DayOfWeekStr=*", "ActionCode=Cooling", "FlowNumber=3"));
            // Saving a scheduler must notify the listener with scheduler_update.
            Next("scheduler_update");
            using (var db = Open())
                Assert.Contains(db.Scheduler.SelectScheduler(), x => x.MinuteStr == minute && x.HourStr == "*/2" && x.ActionCode == SchedulerAction.Cooling && x.FlowNumber == 3 && !x.IsSequential);
            // Running a job redirects to the root and sends the action code and flow number 2 as
            // the message's two values.
            Assert.Equal("/", PostTo("Settings/SchedulerRunJob", "ActionCode=Cooling", "FlowNumber=2"));
            Assert.Equal(Tuple.Create("scheduler_runjob", (uint)SchedulerAction.Cooling, 2u), Next("scheduler_runjob"));
            // An empty SecondStr must fail validation; the response is checked for the error
            // marker on that field.
            var bad = Post("Settings/SchedulerCreate", "IsActive=true", "SecondStr=", "MinuteStr=0", "HourStr=*", "DayOfMonthStr=*", "MonthStr=*", "DayOfWeekStr=*", "ActionCode=Cooling", "FlowNumber=0");
            Assert.Contains("field-validation-error\" data-valmsg-for=\"SecondStr\"", bad.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ResponseTableIsCreatedFromChromatogram()
        {
            List<Chromatogram> chromatograms;
            using (var db = Open())
                chromatograms = SeedMixtureAndTable(db).Item3;
            // Creates a table without chromatograms; the redirect leads to its edit page.
            var edit = PostTo("Settings/RelativeResponseTableCreate", "Name=From chromatogram", "FlowNumber=0", "IsManual=false");
            var id = Guid.Parse(edit.Split('/').Last());
            // Takes the link that chooses a chromatogram for slot 1 from the edit page.
            var choose = WebUtility.HtmlDecode(Regex.Match(Page(edit.TrimStart('/')), "href=\"/(Settings/RelativeResponseTableSelectChromatogram[^\"]*chromatogramIndex=1[^\"]*)\"").Groups[1].Value);
            // The filter form posts to its own address, which carries the table and the slot.
            var filter = WebUtility.HtmlDecode(Regex.Match(Page(choose), "<form action=\"/(Settings/[^\"]*)\"").Groups[1].Value);
            // The range runs from one day before to one day after now, written as dd.MM.yyyy
            // H:mm:ss, with flow 0 to match the seeded chromatograms.
            var filtered = _browser.Post(filter, choose, "DateTimeRange.DateTimeFrom=" + DateTime.Now.AddDays(-1).ToString("dd.MM.yyyy H:mm:ss"),
                "DateTimeRange.DateTimeTo=" + DateTime.Now.AddDays(1).ToString("dd.MM.yyyy H:mm:ss"), "DateTimeRange.FlowNumber=0");
            var select = WebUtility.HtmlDecode(Page(filtered.Headers.Location.OriginalString.TrimStart('/')));
            // Finds the add link for the newest seeded chromatogram on the filtered list.
            var add = Regex.Match(select, "href=\"/(Settings/RelativeResponseTableAddChromatogram[^\"]*chromatogramId=" + chromatograms[0].Id + "[^\"]*)\"").Groups[1].Value;
            // Adding redirects back to the table's edit page.
            Assert.Equal(edit, _browser.Get(add).Headers.Location.OriginalString);
            using (var db = Open())
                Assert.Equal(chromatograms[0].Id, db.RelativeResponseTable.SelectRelativeResponseTableById(id).ChromatogramId1);
        }
    }
}

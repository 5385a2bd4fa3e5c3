/*
 * Seeds the test database once with a user, web options, a Windows-1251 log file, a mixture, two
 * analyses on flows 0 and 1, a calibration with its control, a control, an error, an intervention
 * and a verification, then checks that list, detail, filter and export endpoints show them. The
 * seeded ids live in static fields, because xUnit builds a new instance for each test while the
 * WebSite fixture and the database persist. Expected texts use the ru-RU forms the pages print:
 * decimal commas, ru date strings, and values rounded to the configured three digits where a page
 * rounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Microsoft.AspNet.Identity;
using Xunit;

namespace Veltatec.Tests
{
    /// <summary>
    /// Analyzes, Archive and Verification pages of the web console, from a database holding two analyses,
    /// a calibration, its control, a control, an error, an intervention and a verification.
    /// </summary>
    [Collection("MariaDB")]
    public class WebViewsAnalyzesTests : IClassFixture<WebSite>
    {
        /// <summary>
        /// Whole seconds, one minute in the past. For example, at 10:15:42.7 this gives 10:14:42,
        /// so times survive second-resolution formats unchanged and every seeded row precedes the
        /// range end of Now plus one minute.
        /// </summary>
        private static readonly DateTime Now = DateTime.Today.AddSeconds((int)(DateTime.Now - DateTime.Today).TotalSeconds - 60);
        private static readonly CultureInfo Ru = new CultureInfo("ru-RU");
        /// <summary>
        /// A null _c1 marks the database as not yet seeded.
        /// </summary>
        private static Chromatogram _c1, _c2;
        private static Guid _calibration, _calibrationControl, _control, _mixture, _intervention, _verification;
        private readonly Browser _browser;

        public WebViewsAnalyzesTests(WebSite site)
        {
            _browser = new Browser(site);
            // Tests of one class never run in parallel, so only the first instance runs Seed.
            if (_c1 == null)
                Seed();
            // Each test has a new Browser, so it logs in again.
            _browser.LogIn("views13", "views13-pass");
        }

        /// <summary>
        /// The 1234.5 figure is the one the Area report later expects as "1234,500"; 15.55 is
        /// expected on the details page as "15,55℃".
        /// </summary>
        private static Chromatogram Analysis(int flow, DateTime date, string nameId, double concentration)
        {
            var c = new Chromatogram { Id = Guid.NewGuid(), AssayDate = date, FlowNumber = flow, AssayType = AssayType.Measurement, IsGasChecking = true };
            c.AddPeak(nameId, 61.5, 1234.5, 56.7, concentration);
            c.AddProperty("Gost313692008BurnoutTemperature", 15.55);
            return c;
        }

        private static void Seed()
        {
            using (var db = new DbServiceMySQL(new MySqlConnection()))
            {
                // Created only when missing, with the admin role, so reruns reuse it.
                if (db.User.SelectUserByName("views13") == null)
                    db.User.CreateUser(new User { UserId = Guid.NewGuid(), UserName = "views13", Roles = "admin", PasswordHash = PasswordHasher.HashPassword("views13-pass") });
                var options = db.Option.SelectWebOptions();
                // Three digits: coefficient K 1.2346 is expected as "1,235" and Delta 0.4321 as
                // "0,432", while the verification Noise 0.0123 is expected in full as "0,0123".
                options.NumberOfDigits = 3;
                // Listing the property makes the burnout temperature appear on analysis details;
                // the action list offers GenericCalibration on the Verification page.
                options.Properties = new List<string> { "Gost313692008BurnoutTemperature" };
                options.Actions = new List<string> { "GenericCalibration" };
                db.Option.UpdateWebOptions(options);
                // A fixed directory reused across runs; the file is overwritten each time.
                var logs = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "veltatec-views-logs")).FullName;
                // Written in code page 1251, so the log details page must decode it to show the
                // text.
                System.IO.File.WriteAllText(Path.Combine(logs, "v13.log"), "строка журнала", System.Text.Encoding.GetEncoding(1251));
                db.Option.UpdateLogOptions(new LogOptions { FilePathVeltatec = logs, FilePathBot = logs, FilePathWeb = logs });
                _mixture = Guid.NewGuid();
                // IsActive = 1 and a one-year expiry keep the mixture listed on the Verification
                // page; its Name and Number are checked on detail pages.
                db.Mixture.CreateMixture(new Mixture { Id = _mixture, Name = "ГСО-v13", Created = Now, ExpiryDate = Now.AddYears(1), Number = "N-77", IsActive = 1 });
                db.MixtureConcentration.CreateMixtureConcentration(new MixtureConcentration { Id = Guid.NewGuid(), MixtureId = _mixture, NameId = "methane", Concentration = 95.125 });
                // The flows differ (0 and 1), so the Analyzes filter on FlowNumber=1 keeps only
                // _c2; _c1 is two hours old and _c2 one hour.
                _c1 = Analysis(0, Now.AddHours(-2), "methane", 94.321);
                _c2 = Analysis(1, Now.AddHours(-1), "ethane", 3.217);
                db.Chromatogram.InsertChromatogram(_c1);
                db.Chromatogram.InsertChromatogram(_c2);
                // Ties the mixture to _c1, so calibration details show both the mixture name and
                // _c1's 94,321.
                var chromatograms = new List<Pair<Guid, List<Guid>>> { new Pair<Guid, List<Guid>>(_mixture, new List<Guid> { _c1.Id }) };
                _calibration = Guid.NewGuid();
                db.Calibration.InsertCalibration(new Calibration { Id = _calibration, Created = Now.AddHours(-3), FlowNumber = 0, IsOk = true, MixtureChromatograms = chromatograms,
                    Coefficients = new List<Coefficient> { new Coefficient { Id = Guid.NewGuid(), CalibrationId = _calibration, NameId = "methane", IsOk = true, Values = new Dictionary<string, double> { ["K"] = 1.2346 } } } });
                _calibrationControl = Guid.NewGuid();
                db.Calibration.InsertCalibrationControl(new CalibrationControl { Id = _calibrationControl, CalibrationId = _calibration, CalibrationDate = Now.AddHours(-3), Created = Now.AddMinutes(-30), MixtureChromatograms = chromatograms,
                    ControlCoefficients = new List<CalibrationControlCoefficient> { new CalibrationControlCoefficient { Id = Guid.NewGuid(), CalibrationControlId = _calibrationControl, NameId = "methane", Values = new Dictionary<string, double> { ["Delta"] = 0.4321 } } } });
                _control = Guid.NewGuid();
                // Uses both analyses, so control details show _c2's 3,217 besides the mixture.
                db.Control.InsertControl(new Control { Id = _control, Created = Now.AddMinutes(-20), MixtureId = _mixture, ChromatogramId1 = _c1.Id, ChromatogramId2 = _c2.Id,
                    ControlConcentrations = new List<ControlConcentration> { new ControlConcentration { Id = Guid.NewGuid(), ControlId = _control, NameId = "methane", Concentration1 = 94.321, DeltaMixture = 0.789 } } });
                // Two days old: inside Range, which reaches three days back, but outside the
                // one-day filter posted later, which must hide code 4242.
                db.ErrorMessage.InsertLog(new ErrorMessage { ErrorDate = Now.AddDays(-2), ErrorType = ErrorMessageType.Veltatec, ErrorCode = 4242 });
                _intervention = Guid.NewGuid();
                // The details page is expected to show the display text of the MgM3 unit together
                // with the user name.
                db.Intervention.InsertIntervention(new Intervention { Id = _intervention, InterventionDate = Now.AddMinutes(-10), InterventionCode = InterventionCode.UploadComponentUnit,
                    InterventionValueType = InterventionValueType.Object, NewObjectValue = JObject.FromObject(new { NameId = "methane", Unit = "MgM3", FlowNumber = 3 }), UserName = "admin v13" });
                _verification = Guid.NewGuid();
                // Created = Now, so the Verification list is expected to show Now.ToString(Ru).
                db.VerificationResult.CreateVerificationResult(new VerificationResult { Id = _verification, Created = Now, IsOk = true, Component = "methane", Column = "Колонка-v13", Noise = 0.0123 });
            }
        }

        /// <summary>
        /// Decodes HTML entities so any character emitted as an entity compares as plain text.
        /// </summary>
        private string Page(string path) => WebUtility.HtmlDecode(_browser.Page(path));

        /// <summary>
        /// Spans three days back to one minute after Now, so every seeded row falls inside it.
        /// </summary>
        private static string Range => $"dateTimeFrom={Now.AddDays(-3):yyyy-MM-ddTHH:mm:ss}&dateTimeTo={Now.AddMinutes(1):yyyy-MM-ddTHH:mm:ss}";

        [Fact]
        public void PagesShowTheirRows()
        {
            // Each page must answer 200 and contain every listed text; a failure names the path
            // and the missing text.
            foreach (var (path, texts) in new[]
            {
                ("Analyzes?" + Range, new[] { "Хроматограммы", _c1.AssayDate.ToString(Ru) }),
                ("Analyzes/Details/" + _c1.Id, new[] { "94,321", "15,55℃" }),
                ("Analyzes/Calibration?" + Range, new[] { Now.AddHours(-3).ToString(Ru) }),
                ("Analyzes/CalibrationDetails/" + _calibration, new[] { "1,235", "ГСО-v13", "94,321" }),
                ("Analyzes/CalibrationControl?" + Range, new[] { Now.AddMinutes(-30).ToString(Ru) }),
                ("Analyzes/CalibrationControlDetails/" + _calibrationControl, new[] { "0,432", "ГСО-v13" }),
                ("Analyzes/Control", new[] { Now.AddMinutes(-20).ToString(Ru) }),
                ("Analyzes/ControlDetails/" + _control, new[] { "0,789", "ГСО-v13", "3,217" }),
                ("Analyzes/Mixture/" + _mixture, new[] { "N-77", "95,125" }),
                ("Analyzes/Middle", new[] { "name=\"DateRange.DateTimeFrom\"" }),
                ("Analyzes/Report", new[] { "name=\"GroupBy\"" }),
                ("Archive/ErrorMessage?" + Range, new[] { "4242" }),
                ("Archive/Intervention?" + Range, new[] { "admin v13" }),
                ("Archive/InterventionDetails/" + _intervention, new[] { "admin v13", "мг/м³" }),
                ("Archive/LogFileDetails?log=Veltatec&name=v13.log", new[] { "строка журнала" }),
                ("Archive/LogFilesWeb", new[] { "<table" }),
                ("Archive/LogFilesModbus", new[] { "<table" }),
                ("Verification", new[] { Now.ToString(Ru), "value=\"GenericCalibration\"", "ГСО-v13" }),
                ("Verification/Details/" + _verification, new[] { "Колонка-v13", "0,0123" }),
                ("Verification/UpdateMonitoring", new[] { "CurrentDeviceTime" }),
            })
            {
                var page = Page(path);
                foreach (var text in texts)
                    Assert.True(page.Contains(text), path + " lacks " + text);
            }
        }

        [Fact]
        public void FormPostsNarrowTheListsOrComeBackWithTheirMessage()
        {
            var to = Now.AddMinutes(1).ToString(Ru);
            // The post redirects to a filtered list; following its Location must show _c2, on flow
            // 1, and not _c1, on flow 0.
            var location = _browser.Post("Analyzes", "Analyzes", "DateTimeRange.DateTimeFrom=" + Now.AddDays(-1).ToString(Ru), "DateTimeRange.DateTimeTo=" + to, "DateTimeRange.FlowNumber=1").Headers.Location.OriginalString;
            var page = Page(location);
            Assert.Contains(_c2.AssayDate.ToString(Ru), page);
            Assert.DoesNotContain(_c1.AssayDate.ToString(Ru), page);
            // Filters by code, so the seeded upload intervention must still be listed.
            location = _browser.Post("Archive/Intervention", "Archive/Intervention", "InterventionDateTimeRange.DateTimeFrom=" + Now.AddDays(-1).ToString(Ru), "InterventionDateTimeRange.DateTimeTo=" + to,
                "InterventionDateTimeRange.InterventionCode=UploadComponentUnit").Headers.Location.OriginalString;
            Assert.Contains("admin v13", Page(location));
            location = _browser.Post("Archive/ErrorMessage", "Archive/ErrorMessage", "ErrorMessageDateTimeRange.DateTimeFrom=" + Now.AddDays(-1).ToString(Ru), "ErrorMessageDateTimeRange.DateTimeTo=" + to).Headers.Location.OriginalString;
            Assert.DoesNotContain("4242", Page(location));
            // A start date that is not a date makes the action re-render the form with a
            // validation error instead of redirecting.
            var invalid = _browser.Post("Analyzes/Calibration", "Analyzes/Calibration", "CalibrationDateTimeRange.DateTimeFrom=вчера", "CalibrationDateTimeRange.DateTimeTo=" + to,
                "CalibrationDateTimeRange.FlowNumber=-1", "CalibrationDateTimeRange.IsInitial=-1", "CalibrationDateTimeRange.IsOk=-1", "CalibrationDateTimeRange.IsActive=-1");
            Assert.Contains("field-validation-error", invalid.Content.ReadAsStringAsync().Result);
            var run = "CalibrationRunViewModel.";
            // Two selected mixtures that both select the methane concentration; the page must
            // refuse with the message checked below. Formula=18 is passed through as it stands.
            var fields = new List<string> { run + "ActionCode=GenericCalibration", run + "Formula=18", "CalibrationRunCount=1" };
            for (var i = 0; i < 2; i++)
                fields.AddRange(new[] { "Id=" + Guid.NewGuid(), "Name=ГСО-" + i, "IsSelected=true", "IsActive=1", "Concentrations[0].IsSelected=true", "Concentrations[0].NameId=methane" }
                    .Select(x => run + "Mixtures[" + i + "]." + x));
            // The token comes from the Verification page, which holds the calibration form.
            var calibration = _browser.Post("Verification/Calibration", "Verification", fields.ToArray());
            Assert.Contains("содержатся в нескольких смесях", calibration.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ExportsReturnFiles()
        {
            // Every export body is decoded as Windows-1251 before the search; for PDFs only the
            // ASCII header "%PDF" is checked, which decodes the same way.
            foreach (var (path, type, text) in new[]
            {
                ("Analyzes/ExportChromatogramToCsv?" + Range, "text/csv", "94,321"),
                ("Analyzes/ExportCalibrationsToCsv?" + Range, "text/csv", Now.AddHours(-3).ToString("dd.MM.yyyy HH:mm:ss")),
                ("Analyzes/ExportCalibrationControlsToCsv?" + Range, "text/csv", Now.AddMinutes(-30).ToString("dd.MM.yyyy HH:mm:ss")),
                ("Archive/ExportErrorsToCsv?" + Range, "text/csv", "4242"),
                ("Archive/ExportInterventionsToCsv?" + Range, "text/csv", "admin v13"),
                ("Analyzes/Details/" + _c1.Id + "?export=true", "application/pdf", "%PDF"),
                ("Analyzes/CalibrationDetails/" + _calibration + "?export=true", "application/pdf", "%PDF"),
                ("Analyzes/CalibrationControlDetails/" + _calibrationControl + "?export=true", "application/pdf", "%PDF"),
                ("Archive/InterventionDetails/" + _intervention + "?export=true", "application/pdf", "%PDF"),
                ("Verification/Details/" + _verification + "?export=true", "application/pdf", "%PDF"),
            })
            {
                var response = _browser.Get(path);
                // The null-conditional makes a missing content type fail Equal with null instead
                // of throwing.
                Assert.Equal(type, response.Content.Headers.ContentType?.MediaType);
                Assert.Contains(text, System.Text.Encoding.GetEncoding(1251).GetString(response.Content.ReadAsByteArrayAsync().Result));
            }
            // An Area report for flow 0 over the last day must list _c1's 1234.5 with three
            // decimals and a decimal comma.
            var report = _browser.Post("Analyzes/Report", "Analyzes/Report", "DateFrom=" + Now.AddDays(-1).ToString("d", Ru), "DateTo=" + Now.ToString("d", Ru), "FlowNumber=0", "GroupBy=0", "Area=true");
            Assert.Contains("1234,500", System.Text.Encoding.GetEncoding(1251).GetString(report.Content.ReadAsByteArrayAsync().Result));
            // The same form is posted twice: once for the HTML averages, which must show _c1's
            // 94,321, and once with export=true, which must return a PDF.
            var range = new[] { "DateRange.DateTimeFrom=" + Now.AddDays(-1).ToString(Ru), "DateRange.DateTimeTo=" + Now.AddMinutes(1).ToString(Ru), "DateRange.FlowNumber=0" };
            Assert.Contains("94,321", _browser.Post("Analyzes/Middle", "Analyzes/Middle", range).Content.ReadAsStringAsync().Result);
            Assert.Equal("application/pdf", _browser.Post("Analyzes/Middle", "Analyzes/Middle", range.Concat(new[] { "export=true" }).ToArray()).Content.Headers.ContentType.MediaType);
        }
    }
}

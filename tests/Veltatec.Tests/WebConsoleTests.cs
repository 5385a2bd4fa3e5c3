/*
 * Runs the web console as real processes (nginx in front of fastcgi-mono-server4, plus a mosquitto
 * broker when nothing listens on 1883) from a temporary site root whose Web.config points at the
 * test database, and drives it over HTTP. WebSite is the xUnit class fixture: its constructor
 * seeds the web-admin and web-operator users and waits until a page answers, and Dispose stops
 * nginx, kills the FastCGI server and deletes the root. Browser holds one HttpClient with a cookie
 * container, so a LogIn carries over to later calls on the same instance. WebConsoleTests checks
 * login and logoff, role refusal, pages rendered from database rows, a settings post that is
 * stored, logged and announced on the pipe, and a PDF export.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using MySql.Data.MySqlClient;
using Veltatec.Communication;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Microsoft.AspNet.Identity;
using Xunit;

namespace Veltatec.Tests
{
    /// <summary>
    /// The web console as README starts it (fastcgi-mono-server4 behind nginx, here on free ports of
    /// 127.0.0.1) from a copy of the site root whose Web.config names the test database.
    /// </summary>
    public class WebSite : IDisposable
    {
        /// <summary>
        /// Ends with a slash, so Browser's relative paths such as "Settings" resolve under it.
        /// </summary>
        public string Url { get; private set; }
        private readonly List<Process> _processes = new List<Process>();
        /// <summary>
        /// A fresh GUID per instance, so two fixtures never share config files, nginx temp files or
        /// the pid file.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "veltatec-web-" + Guid.NewGuid().ToString("N"));

        public WebSite()
        {
            // A constructor that throws leaves xUnit no object to dispose, so Dispose is called
            // here to stop whatever already started, then the exception is rethrown.
            try { Start(); }
            catch { Dispose(); throw; }
        }

        private void Start()
        {
            // Walks up from the test binary's directory until some parent holds
            // 019_VeltatecWebConsole/Web.config; past the filesystem root GetDirectoryName returns
            // null and Path.Combine throws.
            var site = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(Path.Combine(site, "019_VeltatecWebConsole/Web.config")))
                site = Path.GetDirectoryName(site);
            site = Path.Combine(site, "019_VeltatecWebConsole");
            Directory.CreateDirectory(_root);
            // nginx listens on the http port, which Url also uses, and forwards to mono on the
            // fastcgi port.
            int http = FreePort(), fastcgi = FreePort();
            Url = $"http://127.0.0.1:{http}/";
            // Only these entries are linked; Web.config and nginx.conf are written as rewritten
            // copies below. The ln call means this runs on a Unix-like system.
            foreach (var name in new[] { "bin", "Views", "Global.asax" })
                Run("ln", $"-s \"{Path.Combine(site, name)}\" \"{Path.Combine(_root, name)}\"").WaitForExit();
            // Group 1 keeps the key="connectionstring" value=" prefix and everything up to the
            // closing quote is replaced by the test's own connectionstring setting. "${1}" is used
            // instead of "$1" so a setting that starts with a digit is not read as part of the
            // group number.
            System.IO.File.WriteAllText(Path.Combine(_root, "Web.config"), Regex.Replace(System.IO.File.ReadAllText(Path.Combine(site, "Web.config")),
                "(key=\"connectionstring\" value=\")[^\"]*", "${1}" + ConfigurationManager.AppSettings["connectionstring"]));
            // Plain text replacements, so they take effect only where nginx.conf spells exactly
            // these default addresses and this temp path.
            System.IO.File.WriteAllText(Path.Combine(_root, "nginx.conf"), System.IO.File.ReadAllText(Path.Combine(site, "nginx.conf"))
                .Replace("127.0.0.1:8080", "127.0.0.1:" + http).Replace("127.0.0.1:9000", "127.0.0.1:" + fastcgi).Replace("/tmp/veltatec-web-nginx", _root + "/nginx"));
            // The rewritten config refers to this directory, so it has to exist before nginx
            // starts.
            Directory.CreateDirectory(_root + "/nginx");
            // The broker is started only when port 1883 is free. The relative .ci/mosquitto.conf
            // resolves because the working directory is the site's parent. The broker is not added
            // to _processes, so Dispose leaves it running.
            if (!Listening(1883))
                Run("mosquitto", "-d -c .ci/mosquitto.conf", Path.GetDirectoryName(site)).WaitForExit();
            // The FastCGI server is not waited for; it is kept in _processes so Dispose can kill
            // it.
            _processes.Add(Run("fastcgi-mono-server4", $"/applications=/:{_root} /socket=tcp:127.0.0.1:{fastcgi} /printlog=false"));
            // The nginx command is waited for and not tracked; Dispose stops it with -s stop
            // against the same prefix and config.
            Run("nginx", $"-p {_root} -c {_root}/nginx.conf").WaitForExit();
            // Users are created only when missing, so repeated runs against one database reuse
            // them. The password is the role plus "-pass", which WebConsoleTests.LogIn repeats.
            using (var db = new DbServiceMySQL(new MySqlConnection()))
                foreach (var role in new[] { "admin", "operator" })
                    if (db.User.SelectUserByName("web-" + role) == null)
                        db.User.CreateUser(new User { UserId = Guid.NewGuid(), UserName = "web-" + role, Roles = role, PasswordHash = PasswordHasher.HashPassword(role + "-pass") });
            // The first request starts the application, which migrates the database.
            using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(3) })
                for (var end = DateTime.Now.AddMinutes(3); ; Thread.Sleep(500))
                {
                    // Polls every 500 ms. A refused connection or a timeout surfaces from .Result
                    // as an AggregateException and is swallowed; any status other than 200 also
                    // retries. The three-minute per-request timeout leaves room for a first
                    // request that runs the migration.
                    try { if (client.GetAsync(Url + "Analyzes/Shewhart").Result.StatusCode == HttpStatusCode.OK) break; }
                    catch (AggregateException) { }
                    // Past the deadline this assertion throws, the constructor's catch runs
                    // Dispose, and fixture creation fails.
                    Assert.True(DateTime.Now < end, "the web console did not start");
                }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose a free port. The listener is stopped before returning, so
            // the port is free at that moment but not held for the caller.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// True only if a TCP connection to the loopback port opens; a refused connection raises
        /// SocketException and yields false.
        /// </summary>
        public static bool Listening(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// The working directory defaults to the temp folder, so commands do not depend on the test
        /// runner's current directory.
        /// </summary>
        private static Process Run(string file, string arguments, string directory = null) =>
            Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, WorkingDirectory = directory ?? Path.GetTempPath() });

        public void Dispose()
        {
            // The same prefix and config let nginx find its pid file under _root. The loop then
            // waits up to 50 × 100 ms = 5 s for that pid file to disappear before the root is
            // deleted.
            Run("nginx", $"-p {_root} -c {_root}/nginx.conf -s stop").WaitForExit();
            for (var i = 0; i < 50 && System.IO.File.Exists(_root + "/nginx.pid"); i++)
                Thread.Sleep(100);
            // Kill throws InvalidOperationException when the process has already exited; it is
            // swallowed so cleanup goes on.
            foreach (var process in _processes)
                try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { }
            // The root may not exist if Start failed before creating it, for example while
            // searching for the site directory.
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }
    }

    /// <summary>
    /// A user's browser on the site: keeps its session cookie and does not follow redirects.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// Redirects are not followed, so tests can assert the 302 status and its Location. The
        /// cookie container keeps the auth and anti-forgery cookies across calls on this Browser.
        /// </summary>
        private readonly HttpClient _client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() })
            { Timeout = TimeSpan.FromMinutes(2) };

        public Browser(WebSite site) => _client.BaseAddress = new Uri(site.Url);

        /// <summary>
        /// Blocks on .Result, so network failures surface as AggregateException.
        /// </summary>
        public HttpResponseMessage Get(string path) => _client.GetAsync(path).Result;

        /// <summary>
        /// Requires 200; a redirect, for example to the login page, fails with the path and status
        /// in the message.
        /// </summary>
        public string Page(string path)
        {
            var response = Get(path);
            Assert.True(response.StatusCode == HttpStatusCode.OK, path + ": " + response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Posts the fields ("name=value") with the anti-forgery token of the page's own form on tokenPage, if given
        /// (the last: the layout's log-off form comes first).</summary>
        public HttpResponseMessage Post(string path, string tokenPage, params string[] fields)
        {
            // Splits at the first '=' only, so a value may itself contain '='. A field without '='
            // gives a one-element array and x[1] throws.
            var form = fields.Select(x => x.Split(new[] { '=' }, 2)).Select(x => new KeyValuePair<string, string>(x[0], x[1])).ToList();
            // Reading tokenPage through the same client also obtains the anti-forgery cookie that
            // pairs with the token. A page without any token makes Last throw.
            if (tokenPage != null)
                form.Add(new KeyValuePair<string, string>("__RequestVerificationToken",
                    Regex.Matches(Page(tokenPage), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Cast<Match>().Last().Groups[1].Value));
            return Post(path, form);
        }

        /// <summary>
        /// FormUrlEncodedContent percent-encodes the values, including Cyrillic text and dates with
        /// spaces.
        /// </summary>
        public HttpResponseMessage Post(string path, IEnumerable<KeyValuePair<string, string>> form) => _client.PostAsync(path, new FormUrlEncodedContent(form)).Result;

        /// <summary>
        /// A successful login answers with a redirect and a failed one re-renders the form, so a
        /// Redirect status is the success test.
        /// </summary>
        public void LogIn(string user, string password) =>
            Assert.Equal(HttpStatusCode.Redirect, Post("Account/Login", "Account/Login", "UserName=" + user, "Password=" + password).StatusCode);
    }

    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so test classes that write to the
    /// shared database do not interleave.
    /// </summary>
    [Collection("MariaDB")]
    public class WebConsoleTests : IClassFixture<WebSite>
    {
        private readonly Browser _browser;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh Browser with no
        /// session, while the WebSite fixture is shared by the class.
        /// </summary>
        public WebConsoleTests(WebSite site) => _browser = new Browser(site);

        private static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        private void LogIn(string role) => _browser.LogIn("web-" + role, role + "-pass");

        /// <summary>
        /// A response without a redirect has no Location header, so the dereference throws and the
        /// test fails as it would on a wrong Location.
        /// </summary>
        private void AssertRefused(string path) => Assert.StartsWith("/Account/Login?ReturnUrl=", _browser.Get(path).Headers.Location.OriginalString);

        [Fact]
        public void LogInWithUserOfUserTableAndOut()
        {
            // The ReturnUrl from the query must carry over into the form's action.
            var login = _browser.Page("Account/Login?ReturnUrl=%2FSettings");
            Assert.Contains("action=\"/Account/Login?ReturnUrl=%2FSettings\"", login);
            Assert.Contains("name=\"Password\" type=\"password\"", login);
            // A wrong password must not redirect, and the next check confirms no session was
            // opened.
            Assert.NotEqual(HttpStatusCode.Redirect, _browser.Post("Account/Login", "Account/Login", "UserName=web-admin", "Password=wrong").StatusCode);
            AssertRefused("Settings");
            LogIn("admin");
            Assert.Contains("web-admin", _browser.Page("Settings"));
            Assert.Contains(WebConsole.Resources.Resources.HomeLabelDeviceMode, _browser.Page(""));
            // The token is taken from the Settings page, where the log-off form is part of the
            // layout.
            Assert.Equal(HttpStatusCode.Redirect, _browser.Post("Account/LogOff", "Settings").StatusCode);
            AssertRefused("Settings");
        }

        [Fact]
        public void AdminPagesAreRefusedToAnonymousAndOperator()
        {
            AssertRefused("Settings/Scheduler");
            LogIn("operator");
            // The operator can open Settings but is still refused the scheduler page.
            _browser.Page("Settings");
            AssertRefused("Settings/Scheduler");
        }

        [Fact]
        public void PagesRenderFromDatabase()
        {
            // A unique directory so the archive page lists exactly the created file; the file
            // stays empty because only its name is checked.
            var logs = Path.Combine(Path.GetTempPath(), "veltatec-logs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(logs);
            System.IO.File.WriteAllText(Path.Combine(logs, "flow-2026-01-02.log"), "");
            var scheduler = new Veltatec.DataBase.Models.Scheduler { Id = Guid.NewGuid(), ActionCode = SchedulerAction.Cooling, FlowNumber = 0 };
            using (var db = Open())
            {
                // All three log paths point to the same directory.
                db.Option.UpdateLogOptions(new LogOptions { FilePathVeltatec = logs, FilePathBot = logs, FilePathWeb = logs });
                var options = db.Option.SelectWebOptions();
                options.Components = new List<string> { "methane" };
                db.Option.UpdateWebOptions(options);
                var startup = db.Option.SelectStartupOptions();
                // 77 seconds is 60 + 17, expected on the page as 00:01:17.
                startup.PurgeTime = TimeSpan.FromSeconds(77);
                db.Option.UpdateStartupOptions(startup);
                db.Scheduler.CreateScheduler(scheduler);
            }
            LogIn("admin");
            Assert.Contains("00:01:17", _browser.Page("Settings"));
            Assert.Contains(scheduler.Id.ToString(), _browser.Page("Settings/Scheduler"));
            Assert.Contains("flow-2026-01-02.log", _browser.Page("Archive/LogFilesVeltatec"));
            Assert.Contains("value=\"methane\"", _browser.Page("Analyzes/Trends"));
            Assert.Contains("value=\"methane\"", _browser.Page("Analyzes/Shewhart"));
            // Reached only when every assertion passes; a failure leaves the directory in temp.
            // The database changes are not reverted.
            Directory.Delete(logs, true);
        }

        [Fact]
        public void SettingsPostIsStoredLoggedAndAnnounced()
        {
            var messages = new BlockingCollection<string>();
            // Probes are sent until one comes back, up to 50 waits of 300 ms, so the broker is
            // proven to deliver before the real action. Late probes are skipped by the final loop,
            // which waits for "send_intervention".
            new PipeServer().Listen("has", (message, w, l) => messages.Add(message));
            var probe = new PipeClient();
            for (var i = 0; !messages.TryTake(out _, 300); i++)
            {
                Assert.True(i < 50, "the broker does not deliver");
                probe.Send("has", "probe");
            }
            using (var db = Open())
            {
                var calc = db.Option.SelectCalcOptions();
                // Adds the component that the delete below removes.
                calc.ExternalComponents.Add(new ExternalComponent { NameId = "nitrogen", Concentration = 1, FlowNumber = 2, SourceId = Guid.Empty });
                db.Option.UpdateCalcOptions(calc);
            }
            // One second earlier so that whole-second timestamps at the boundary still fall inside
            // the query window.
            var start = DateTime.Now.AddSeconds(-1);
            LogIn("admin");
            // The token comes from the delete confirmation page at the same URL.
            var response = _browser.Post("Settings/ExternalComponentDelete?nameId=nitrogen&flowNumber=2", "Settings/ExternalComponentDelete?nameId=nitrogen&flowNumber=2",
                "NameId=nitrogen", "FlowNumber=2", "Concentration=1", "SourceId=" + Guid.Empty);
            Assert.Equal("/Settings/Calc", response.Headers.Location.OriginalString);
            using (var db = Open())
            {
                Assert.DoesNotContain(db.Option.SelectCalcOptions().ExternalComponents, x => x.NameId == "nitrogen");
                var intervention = Assert.Single(db.Intervention.SelectInterventions(start, DateTime.Now.AddSeconds(1), InterventionCode.OldExternalComponentDelete));
                // Only the first space-separated word of UserName is compared; the rest is not
                // checked.
                Assert.Equal("web-admin", intervention.UserName.Split(' ')[0]);
            }
            // Other programs on the shared broker may send to the same pipe.
            string sent;
            // Each wait lasts up to 10 s; TryTake returns false on timeout and the assertion
            // fails.
            do Assert.True(messages.TryTake(out sent, 10000)); while (sent != "send_intervention");
        }

        [Fact]
        public void TrendsExportIsPdf()
        {
            // No LogIn happens, so this holds only if Trends and its export answer anonymous
            // users. Export=true turns the response into a file.
            var response = _browser.Post("Analyzes/Trends", "Analyzes/Trends", "DateTimeFrom=01.01.2026 0:00:00", "DateTimeTo=02.01.2026 0:00:00",
                "FlowNumber=-1", "GroupBy=-1", "NameId=methane", "Export=true");
            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            // Every PDF begins with the four bytes "%PDF".
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(response.Content.ReadAsByteArrayAsync().Result, 0, 4));
        }
    }
}

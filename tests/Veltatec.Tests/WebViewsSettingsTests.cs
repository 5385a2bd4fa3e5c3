/*
 * Drives the web console's Settings pages through a logged-in Browser and checks the results
 * against the shared MariaDB database. SettingsSite gives the site a temporary method folder
 * through the registry and restores the setting afterwards. The test class constructor seeds
 * calculation, bot and Modbus options and a sensor, so that the edit and delete pages have rows to
 * address. Submit rebuilds a page's form the way a browser would send it and overrides only the
 * named fields. The tests then check the redirect or the validation message, the stored values and
 * the intervention log entries written since the test began.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Xunit;
using Resources = Veltatec.WebConsole.Resources.Resources;

namespace Veltatec.Tests
{
    /// <summary>
    /// The site of WebConsoleTests with a method folder (one method, "Analysis"), given to it as the
    /// workstation's setting MethodPath in the registry before the site starts.
    /// </summary>
    public class SettingsSite : WebSite, IDisposable
    {
        /// <summary>
        /// CreateSubKey opens the key, creating it if it is missing, on every access to this
        /// property.
        /// </summary>
        private static RegistryKey Key => Registry.CurrentUser.CreateSubKey(@"Software\Quanomex\Veltatec");
        /// <summary>
        /// Field initializers run before the WebSite base constructor, so MethodPath already points
        /// at the new folder when the site starts. The previous value is kept here for Dispose, and
        /// it is null if there was none.
        /// </summary>
        private readonly object _oldMethodPath = SetMethods(Path.Combine(Path.GetTempPath(), "veltatec-methods-" + Guid.NewGuid().ToString("N")));

        /// <summary>
        /// The single empty Analysis.mtd file makes "Analysis" the only method the site can offer.
        /// </summary>
        private static object SetMethods(string folder)
        {
            Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(Path.Combine(folder, "Analysis.mtd"), "");
            var old = Key.GetValue("MethodPath");
            Key.SetValue("MethodPath", folder);
            return old;
        }

        /// <summary>
        /// SettingsSite lists IDisposable again, so calls through the interface reach this method
        /// rather than the one it hides. The base is disposed first, so the site has stopped before
        /// its method folder is deleted.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            Directory.Delete((string)Key.GetValue("MethodPath"), true);
            if (_oldMethodPath == null) Key.DeleteValue("MethodPath"); else Key.SetValue("MethodPath", _oldMethodPath);
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection don't run in parallel, so these tests never change the
    /// shared database at the same time as the Mapper tests.
    /// </summary>
    [Collection("MariaDB")]
    public class WebViewsSettingsTests : IClassFixture<SettingsSite>, IDisposable
    {
        private readonly Browser _browser;
        /// <summary>
        /// This starts one second before construction, so interventions logged during the test fall
        /// inside the window that Logged reads.
        /// </summary>
        private readonly DateTime _start = DateTime.Now.AddSeconds(-1);
        private readonly DbServiceMySQL _db = new DbServiceMySQL(new MySqlConnection());
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own sensor, created
        /// by the constructor and deleted in Dispose.
        /// </summary>
        private readonly Guid _sensor = Guid.NewGuid();

        public WebViewsSettingsTests(SettingsSite site)
        {
            _browser = new Browser(site);
            var calc = _db.Option.SelectCalcOptions();
            // Each kind of entry is removed by its key before it is added again, so repeated runs
            // on the same database never hold duplicates.
            calc.ExternalComponents.RemoveAll(x => x.NameId == "nitrogen");
            calc.ExternalComponents.Add(new ExternalComponent { NameId = "nitrogen", Concentration = 1, FlowNumber = 2 });
            calc.ComponentUnits.RemoveAll(x => x.NameId == "methane");
            calc.ComponentUnits.Add(new ComponentUnit { NameId = "methane", Unit = Unit.Percent, FlowNumber = -1 });
            calc.ComponentRanges.RemoveAll(x => x.NameId == "methane" || x.NameId == "ethane");
            calc.ComponentRanges.Add(new ComponentRange { NameId = "methane", LowerRange = 1, UpperRange = 5, FlowNumber = 1 });
            calc.ComponentTimeBiases.RemoveAll(x => x.NameId == "methane");
            calc.ComponentTimeBiases.Add(new ComponentTimeBias { NameId = "methane", Method = "Analysis", Standard = 2 });
            _db.Option.UpdateCalcOptions(calc);
            var bot = _db.Option.SelectBotOptions();
            bot.FlowMethods.RemoveAll(x => x.Flow == 1);
            bot.FlowMethods.Add(new FlowMethod { Flow = 1, Device = 0, Channel = 2, Method = "Analysis" });
            bot.VerificationOptions.RemoveAll(x => x.ChannelNum == 3);
            bot.VerificationOptions.Add(new VerificationOptions { ChannelNum = 3 });
            _db.Option.UpdateBotOptions(bot);
            _db.Sensor.CreateSensor(new Veltatec.DataBase.Models.Sensor(SensorType.ModbusTcp) { Id = _sensor, Name = "pressure" });
            var modbus = _db.Option.SelectModbusOptions();
            // These eight lists run in parallel, with one element per RTU port. They are cleared
            // together and filled together so their indexes stay aligned: port 0 has id 1 and port
            // 1 has id 2.
            foreach (var list in new System.Collections.IList[] { modbus.ServerRtuEnable, modbus.ServerRtuId, modbus.RtuComPort, modbus.RtuComBaudRate,
                         modbus.RtuComDataBits, modbus.RtuComParity, modbus.RtuComStopBits, modbus.RtuByteOrder })
                list.Clear();
            for (var i = 0; i < 2; i++)
            {
                modbus.ServerRtuEnable.Add(true); modbus.ServerRtuId.Add((byte)(i + 1)); modbus.RtuComPort.Add("/dev/ttyS" + i); modbus.RtuComBaudRate.Add(9600);
                modbus.RtuComDataBits.Add(8); modbus.RtuComParity.Add(System.IO.Ports.Parity.Even); modbus.RtuComStopBits.Add(System.IO.Ports.StopBits.One);
                modbus.RtuByteOrder.Add(ByteOrder._4321);
            }
            _db.Option.UpdateModbusOptions(modbus);
            _browser.LogIn("web-admin", "admin-pass");
            Page("Settings");
        }

        /// <summary>
        /// Options stay as the tests left them; the next constructor resets the entries that these
        /// tests depend on.
        /// </summary>
        public void Dispose()
        {
            _db.Sensor.DeleteSensorById(_sensor);
            _db.Dispose();
        }

        private string Page(string path) => _browser.Page(path);

        /// <summary>
        /// Posts the page's form as a browser would send it unchanged, but for the given fields; gives
        /// the redirect's address, or the page shown again.
        /// </summary>
        private string Submit(string path, params string[] fields)
        {
            // The last post form on the page is used, so any earlier post form is skipped.
            var form = Regex.Matches(Page(path), "<form[^>]*method=\"post\"[^>]*>(.*?)</form>", RegexOptions.Singleline).Cast<Match>().Last().Groups[1].Value;
            string Attribute(string tag, string name) => WebUtility.HtmlDecode(Regex.Match(tag, " " + name + "=\"([^\"]*)\"").Groups[1].Value);
            // Inputs without a name are dropped, and checkboxes and radios are sent only when
            // checked, as a browser does.
            var values = Regex.Matches(form, "<input[^>]*>").Cast<Match>().Select(x => x.Value)
                .Where(x => Attribute(x, "name") != "" && (!Regex.IsMatch(x, "type=\"(checkbox|radio)\"") || x.Contains("checked=")))
                .Select(x => new KeyValuePair<string, string>(Attribute(x, "name"), Attribute(x, "value")))
                .Concat(Regex.Matches(form, "<select[^>]*>.*?</select>", RegexOptions.Singleline).Cast<Match>().SelectMany(x =>
                {
                    // An option's value attribute is used, or its text if it has none. If nothing
                    // is marked selected, the first option is sent. A select with no options sends
                    // nothing.
                    var options = Regex.Matches(x.Value, "<option([^>]*)>([^<]*)").Cast<Match>()
                        .Select(o => new { Selected = o.Value.Contains("selected="), Value = o.Groups[1].Value.Contains("value=") ? Attribute(o.Value, "value") : WebUtility.HtmlDecode(o.Groups[2].Value) }).ToList();
                    var chosen = options.Where(o => o.Selected).Select(o => o.Value).DefaultIfEmpty(options.Select(o => o.Value).FirstOrDefault()).Where(v => v != null);
                    return chosen.Select(v => new KeyValuePair<string, string>(Attribute(x.Value, "name"), v));
                }))
                .Concat(Regex.Matches(form, "<textarea[^>]*>([^<]*)</textarea>").Cast<Match>()
                    .Select(x => new KeyValuePair<string, string>(Attribute(x.Value, "name"), WebUtility.HtmlDecode(x.Groups[1].Value.TrimStart('\r', '\n')))))
                .ToList();
            // Splitting into at most two parts lets a value contain '='. A field with no '='
            // removes that name from the post without adding a value, while "Method=" sends an
            // empty value.
            var changes = fields.Select(x => x.Split(new[] { '=' }, 2)).ToList();
            values.RemoveAll(x => changes.Any(c => c[0] == x.Key));
            values.AddRange(changes.Where(x => x.Length == 2).Select(x => new KeyValuePair<string, string>(x[0], x[1])));
            var response = _browser.Post(path, values);
            // A redirect returns its Location, as in "/Settings/Calc". Any other status must be
            // 200, and then the page body is returned for Message to search.
            if (response.StatusCode == HttpStatusCode.Redirect)
                return response.Headers.Location.OriginalString;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// This gives the text of the field's validation message, or an empty string when there is
        /// none, which is why the tests use NotEmpty.
        /// </summary>
        private static string Message(string page, string field) => WebUtility.HtmlDecode(
            Regex.Match(page, "field-validation-error\" data-valmsg-for=\"" + Regex.Escape(field) + "\"[^>]*>([^<]+)<").Groups[1].Value);

        /// <summary>
        /// Assert.Single makes a missing entry fail, and so does a second entry of the same code in
        /// the window.
        /// </summary>
        private Intervention Logged(InterventionCode code) => Assert.Single(_db.Intervention.SelectInterventions(_start, DateTime.Now.AddSeconds(1), code));

        [Fact]
        public void EachPageRendersFromMigratedDatabase()
        {
            // The edit and delete addresses point at the nitrogen, methane, flow-method and sensor
            // rows that the constructor seeded.
            foreach (var path in new[] { "ButtonAction/RebootSystem", "SendError", "Modbus", "Calc", "ExternalComponentCreate",
                         "ExternalComponentEdit?nameId=nitrogen&flowNumber=2", "ComponentUnitCreate", "ComponentUnitEdit?nameId=methane&flowNumber=-1",
                         "ComponentRangeCreate", "ComponentRangeEdit?nameId=methane&flowNumber=1", "ComponentRangeDelete?nameId=methane&flowNumber=1",
                         "ComponentTimeBiasCreate", "ComponentTimeBiasEdit?nameId=methane&method=Analysis", "ComponentTimeBiasDelete?nameId=methane&method=Analysis",
                         "Console", "Startup", "Log", "Report", "SchewhartOptions", "PUK", "Bot", "FlowMethodCreate",
                         "FlowMethodEdit?flow=1&device=0&channel=2", "FlowMethodDelete?flow=1&device=0&channel=2", "SensorCreate",
                         "SensorEdit/" + _sensor, "SensorDelete/" + _sensor, "VerificationOptionsCreate", "VerificationOptionsEdit?channelNum=3" })
                Assert.Contains("<h2>", Page("Settings/" + path));
            // The sensor created in the constructor, named "pressure", must be listed on the Bot
            // page.
            Assert.Contains("pressure", Page("Settings/Bot"));
        }

        [Fact]
        public void OptionsPostIsStoredAndLoggedOrShownAgainWithItsMessage()
        {
            var startup = _db.Option.SelectStartupOptions();
            // The stored value is set to 1 minute first, so that posting 00:07:00 is always a
            // change.
            startup.PurgeTime = TimeSpan.FromMinutes(1);
            _db.Option.UpdateStartupOptions(startup);
            // HydrogenLFLPercent=0 is rejected, and the page is shown again with a message on that
            // field.
            Assert.NotEmpty(Message(Submit("Settings/Startup", "HydrogenLFLPercent=0", "HydrogenMonitoringRate=5"), "HydrogenLFLPercent"));
            Submit("Settings/Startup", "HydrogenLFLPercent=10", "HydrogenMonitoringRate=5", "PurgeTime=00:07:00");
            Assert.Equal(TimeSpan.FromMinutes(7), _db.Option.SelectStartupOptions().PurgeTime);
            // Seven minutes are logged as 420, that is 7 × 60 seconds.
            Assert.Equal(420, Logged(InterventionCode.UI_102).NewValue);
        }

        [Fact]
        public void ComponentSettingIsCreatedEditedDeletedAndLogged()
        {
            // A lower range of 5 above an upper range of 1 is rejected, with the message on
            // UpperRange.
            Assert.NotEmpty(Message(Submit("Settings/ComponentRangeCreate", "NameId=ethane", "FlowNumber=3", "LowerRange=5", "UpperRange=1"), "UpperRange"));
            Assert.Equal("/Settings/Calc", Submit("Settings/ComponentRangeCreate", "NameId=ethane", "FlowNumber=3", "LowerRange=1", "UpperRange=4"));
            Assert.Equal("/Settings/Calc", Submit("Settings/ComponentRangeEdit?nameId=ethane&flowNumber=3", "UpperRange=6"));
            Assert.Equal(6, _db.Option.SelectCalcOptions().ComponentRanges.Single(x => x.NameId == "ethane").UpperRange);
            Assert.Equal("/Settings/Calc", Submit("Settings/ComponentRangeDelete?nameId=ethane&flowNumber=3"));
            Assert.DoesNotContain(_db.Option.SelectCalcOptions().ComponentRanges, x => x.NameId == "ethane");
            foreach (var code in new[] { InterventionCode.OldComponentRangeCreate, InterventionCode.OldComponentRangeEdit, InterventionCode.OldComponentRangeDelete })
                Assert.Equal("web-admin", Logged(code).UserName.Split(' ')[0]);
        }

        [Fact]
        public void FlowMethodAndSensorAreStoredAndLoggedOrShownAgainWithTheirMessage()
        {
            // An empty Method is rejected, with the message on that field.
            Assert.NotEmpty(Message(Submit("Settings/FlowMethodCreate", "Flow=4", "Device=1", "Channel=3", "Method="), "Method"));
            // The redirect opens the Bot page on the tab of the new flow, 4.
            Assert.Equal("/Settings/Bot?selectedFlowMethodTab=4", Submit("Settings/FlowMethodCreate", "Flow=4", "Device=1", "Channel=3", "Method=Analysis"));
            var bot = _db.Option.SelectBotOptions();
            Assert.Single(bot.FlowMethods, x => x.Flow == 4 && x.Device == 1 && x.Channel == 3 && x.Method == "Analysis");
            // Copying a flow onto itself leaves its methods; the copy is posted with the Bot page's token.
            Assert.Equal(HttpStatusCode.Redirect, _browser.Post("Settings/FlowMethodsCopy", "Settings/Bot", "src=4", "dest=4").StatusCode);
            Assert.Single(_db.Option.SelectBotOptions().FlowMethods, x => x.Flow == 4);
            // The new flow-4 method is removed directly in the database, so later runs start
            // without it.
            bot.FlowMethods.RemoveAll(x => x.Flow == 4);
            _db.Option.UpdateBotOptions(bot);
            Logged(InterventionCode.InterventionFlowMethodInsert);

            // SetPoint 5 with SetPoint2 1 is rejected, with the message on SetPoint2.
            Assert.NotEmpty(Message(Submit("Settings/SensorEdit/" + _sensor, "SetPoint=5", "SetPoint2=1"), "SetPoint2"));
            Assert.Equal("/Settings/Bot", Submit("Settings/SensorEdit/" + _sensor, "Host=127.0.0.2", "Port=1502"));
            var sensor = _db.Sensor.SelectSensorById(_sensor);
            // Sensor parameters are stored as strings, so the port is compared as "1502".
            Assert.Equal(new[] { "127.0.0.2", "1502" }, new[] { sensor.Parameters["Host"], sensor.Parameters["Port"] });
            Logged(InterventionCode.SensorEdit);
        }

        [Fact]
        public void SchewhartResetStoresMigratedValues()
        {
            // Resetting by GET redirects back to the options page.
            Assert.Equal("/Settings/SchewhartOptions", _browser.Get("Settings/ResetSchewhartOptions").Headers.Location.OriginalString);
            var options = _db.Option.SelectSchewhartOptions();
            Assert.Equal(new[] { 15, 7, 14, 8 }, new[] { options.UsageMask, options.Criterion2Count, options.WERCriterion4Count, options.WERCriterion8OutOf });
        }

        [Fact]
        public void ModbusRtuPortIsStoredOrShownAgainWithItsMessage()
        {
            // Data bits of 9 fall outside 5..8. The expected text is built from the same resource
            // strings with those bounds.
            Assert.Equal(string.Format(Resources.VmModbusRtuComDataBitsError, Resources.VmModbusComDataBits, 5, 8), Message(Submit("Settings/Modbus", "ModbusRtu[1].RtuComDataBits=9"), "ModbusRtu[1].RtuComDataBits"));
            Submit("Settings/Modbus", "ModbusRtu[1].RtuComBaudRate=19200");
            var modbus = _db.Option.SelectModbusOptions();
            // Only port 1's baud rate changes. Port 0 keeps 9600, and the other lists keep the
            // values that Submit posted back unchanged.
            Assert.Equal(new[] { 9600, 19200 }, modbus.RtuComBaudRate);
            Assert.Equal(new[] { System.IO.Ports.Parity.Even, System.IO.Ports.Parity.Even }, modbus.RtuComParity.ToArray());
            Assert.Equal(ByteOrder._4321, modbus.RtuByteOrder[1]);
            // The remaining id is {1}, so deleting removed the last port, the one with id 2.
            Assert.Equal("/Settings/Modbus", _browser.Get("Settings/ModbusRtuDelete").Headers.Location.OriginalString);
            Assert.Equal(new byte[] { 1 }, _db.Option.SelectModbusOptions().ServerRtuId);
        }
    }
}

/*
 * Stores application settings as prefixed key/value rows and manages user accounts in the
 * database. OptionService builds each settings section by handing a fresh options object and a
 * section prefix to its key/value base class. It then fills each list property from its own key,
 * using a converter from stored text to element. Each Update method writes the same keys back with
 * the inverse converter, so the read and write converters of a list must stay mirror images.
 * BackupOptions gathers ten sections into one JSON string. UserService uses the database handle
 * kept by TableService and refuses deletes or updates that would leave no other admin.
 */
using Veltatec.DataBase.Models; using Veltatec.Tools; using Veltatec.DataBase.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;

namespace Veltatec.DataBase.Services
{
    /// <summary>
    /// Each section pairs a Select method that builds a new object with an Update method that
    /// writes it back under the same prefix and list keys; Processes has single-field writers
    /// instead of an Update method.
    /// </summary>
    public class OptionService : KeyValueService<Option>, IOptionService
    {
        public OptionService(IDbService dbService, NPoco.Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }
        /// <summary>
        /// Reads every section fresh from the database and serializes the result with Newtonsoft's
        /// default settings. Processes is not among the sections, so LastPingDate and IsExit are
        /// not part of the backup.
        /// </summary>
        public string BackupOptions()
        {
            var allOptions = new AllOptions()
            {
                BotOptions = SelectBotOptions(),
                CalcOptions = SelectCalcOptions(),
                LogOptions = SelectLogOptions(),
                ModbusOptions = SelectModbusOptions(),
                PUKOptions = SelectPUKOptions(),
                ReCalcOptions = SelectReCalcOptions(),
                ReportOptions = SelectReportOptions(),
                SchewhartOptions = SelectSchewhartOptions(),
                StartupOptions = SelectStartupOptions(),
                WebOptions = SelectWebOptions()
            };
            return JsonConvert.SerializeObject(allOptions);
        }

        public CalcOptions SelectCalcOptions()
        {
            var options = new CalcOptions();
            SelectOptionsWithPrefix(options, "Calc");
            // The list keys here are the bare property names, such as ExternalComponents, without
            // the Calc prefix used for scalar values. The element constructors receive the same
            // Culture that UpdateCalcOptions passes to ToString, so reading and writing use one
            // format.
            SelectOptionsListWithPrefix(options.ExternalComponents, nameof(options.ExternalComponents), x => new ExternalComponent(x, Culture));
            SelectOptionsListWithPrefix(options.ComponentUnits, nameof(options.ComponentUnits), x => new ComponentUnit(x));
            SelectOptionsListWithPrefix(options.ComponentRanges, nameof(options.ComponentRanges), x => new ComponentRange(x, Culture));
            SelectOptionsListWithPrefix(options.ComponentTimeBiases, nameof(options.ComponentTimeBiases), x => new ComponentTimeBias(x, Culture));
            return options;
        }
        public StartupOptions SelectStartupOptions()
        {
            var options = new StartupOptions();
            SelectOptionsWithPrefix(options, "Startup");
            return options;
        }
        public Processes SelectProcesses()
        {
            var options = new Processes();
            SelectOptionsWithPrefix(options, nameof(Processes));
            return options;
        }
        /// <summary>
        /// Stamps LastPingDate with local time from DateTime.Now, not UTC, so any code comparing it
        /// with the clock must also use local time.
        /// </summary>
        public void ProcessesPing()
        {
            UpdateSingleOptionsWithPrefix(nameof(Processes), nameof(Processes.LastPingDate), DateTime.Now);
        }
        /// <summary>
        /// ProcessesStart and ProcessesStop each write only the IsExit key, to false and to true
        /// respectively.
        /// </summary>
        public void ProcessesStart()
        {
            UpdateSingleOptionsWithPrefix(nameof(Processes), nameof(Processes.IsExit), false);
        }
        public void ProcessesStop()
        {
            UpdateSingleOptionsWithPrefix(nameof(Processes), nameof(Processes.IsExit), true);
        }
        public void UpdateStartupOptions(StartupOptions options)
        {
            UpdateOptionsWithPrefix(options, "Startup");
        }
        public WebOptions SelectWebOptions()
        {
            var options = new WebOptions();
            SelectOptionsWithPrefix(options, "Web");
            SelectOptionsListWithPrefix(options.Components, "WebComponents", x => x);
            SelectOptionsListWithPrefix(options.Properties, "WebProperties", x => x);
            // Each stored entry is split on '|' into at most three parts, so only the first two
            // separators count. For example, "3|Inlet|A|B" gives First 3, Second "Inlet" and Third
            // "A|B", which round-trips through the format used in UpdateWebOptions. An entry with
            // fewer than three parts makes the indexer throw, and a non-integer first part makes
            // int.Parse throw.
            SelectOptionsListWithPrefix(options.FlowNames, "WebFlowNames", x => new List<string> { x }.Select(y => y.Split(_listSeparator, 3)).Select(z => new Triple<int, string, string>() { First = int.Parse(z[0]), Second = z[1], Third = z[2] }).First());
            SelectOptionsListWithPrefix(options.Actions, "WebActions", x => x);
            return options;
        }
        public void UpdateWebOptions(WebOptions options)
        {
            UpdateOptionsWithPrefix(options, "Web");
            UpdateOptionsListWithPrefix(options.Properties, "WebProperties", x => x);
            UpdateOptionsListWithPrefix(options.Components, "WebComponents", x => x);
            // Joined with "|", the same character as _listSeparator; changing one without the
            // other breaks reading these entries back.
            UpdateOptionsListWithPrefix(options.FlowNames, "WebFlowNames", x => $"{x.First}|{x.Second}|{x.Third}");
            UpdateOptionsListWithPrefix(options.Actions, "WebActions", x => x);
        }
        public ModbusOptions SelectModbusOptions()
        {
            var options = new ModbusOptions();
            SelectOptionsWithPrefix(options, "Modbus");
            // Each serial parameter is a list under its own key. bool.Parse accepts True or False
            // in any letter case, and byte.Parse rejects ids above 255 with an OverflowException.
            // The enum parsers accept the member names that UpdateModbusOptions stores via
            // ToString.
            SelectOptionsListWithPrefix(options.ServerRtuEnable, "ModbusServerRtuEnable", x => bool.Parse(x));
            SelectOptionsListWithPrefix(options.ServerRtuId, "ModbusServerRtuId", x => byte.Parse(x));
            SelectOptionsListWithPrefix(options.RtuComPort, "ModbusRtuComPort", x => x);
            SelectOptionsListWithPrefix(options.RtuComBaudRate, "ModbusRtuComBaudRate", x => int.Parse(x));
            SelectOptionsListWithPrefix(options.RtuComDataBits, "ModbusRtuComDataBits", x => int.Parse(x));
            SelectOptionsListWithPrefix(options.RtuComParity, "ModbusRtuComParity", x => (Parity)Enum.Parse(typeof(Parity), x));
            SelectOptionsListWithPrefix(options.RtuComStopBits, "ModbusRtuComStopBits", x => (StopBits)Enum.Parse(typeof(StopBits), x));
            SelectOptionsListWithPrefix(options.RtuByteOrder, "ModbusRtuByteOrder", x => (ByteOrder)Enum.Parse(typeof(ByteOrder), x));
            return options;
        }
        public void UpdateCalcOptions(CalcOptions options)
        {
            UpdateOptionsWithPrefix(options, "Calc");
            UpdateOptionsListWithPrefix(options.ExternalComponents, nameof(options.ExternalComponents), x => x.ToString(Culture));
            UpdateOptionsListWithPrefix(options.ComponentUnits, nameof(options.ComponentUnits), x => x.ToString());
            UpdateOptionsListWithPrefix(options.ComponentRanges, nameof(options.ComponentRanges), x => x.ToString(Culture));
            UpdateOptionsListWithPrefix(options.ComponentTimeBiases, nameof(options.ComponentTimeBiases), x => x.ToString(Culture));
        }
        public void UpdateModbusOptions(ModbusOptions options)
        {
            UpdateOptionsWithPrefix(options, "Modbus");
            // Values are written with parameterless ToString, so bools appear as True or False and
            // enums as member names, matching the parsers in SelectModbusOptions.
            UpdateOptionsListWithPrefix(options.ServerRtuEnable, "ModbusServerRtuEnable", x => x.ToString());
            UpdateOptionsListWithPrefix(options.ServerRtuId, "ModbusServerRtuId", x => x.ToString());
            UpdateOptionsListWithPrefix(options.RtuComPort, "ModbusRtuComPort", x => x);
            UpdateOptionsListWithPrefix(options.RtuComBaudRate, "ModbusRtuComBaudRate", x => x.ToString());
            UpdateOptionsListWithPrefix(options.RtuComDataBits, "ModbusRtuComDataBits", x => x.ToString());
            UpdateOptionsListWithPrefix(options.RtuComParity, "ModbusRtuComParity", x => x.ToString());
            UpdateOptionsListWithPrefix(options.RtuComStopBits, "ModbusRtuComStopBits", x => x.ToString());
            UpdateOptionsListWithPrefix(options.RtuByteOrder, "ModbusRtuByteOrder", x => x.ToString());
        }
        public LogOptions SelectLogOptions()
        {
            var options = new LogOptions();
            SelectOptionsWithPrefix(options, "Log");
            return options;
        }
        public void UpdateLogOptions(LogOptions value)
        {
            UpdateOptionsWithPrefix(value, "Log");
        }
        public ReportOptions SelectReportOptions()
        {
            var options = new ReportOptions();
            SelectOptionsWithPrefix(options, "Report");
            return options;
        }
        public void UpdateReportOptions(ReportOptions options)
        {
            UpdateOptionsWithPrefix(options, "Report");
        }
        public SchewhartOptions SelectSchewhartOptions()
        {
            var options = new SchewhartOptions();
            SelectOptionsWithPrefix(options, "Schewhart");
            return options;
        }
        public void UpdateSchewhartOptions(SchewhartOptions value)
        {
            UpdateOptionsWithPrefix(value, "Schewhart");
        }
        public ReCalcOptions SelectReCalcOptions()
        {
            var options = new ReCalcOptions();
            SelectOptionsWithPrefix(options, "ReCalc");
            return options;
        }
        public void UpdateReCalcOptions(ReCalcOptions value)
        {
            UpdateOptionsWithPrefix(value, "ReCalc");
        }

        /// <summary>
        /// ValveNumbers takes an array, so the rows are collected in a temporary list first. Each
        /// stored entry is one row whose integers are separated by '|'; for example, "4|7|9"
        /// becomes {4, 7, 9}. Unlike the WebFlowNames parser, this split has no part limit.
        /// </summary>
        public PUKOptions SelectPUKOptions()
        {
            var options = new PUKOptions();
            SelectOptionsWithPrefix(options, "PUK");
            var list = new List<int[]>();
            SelectOptionsListWithPrefix(list, "PUKValveNumbers", x => x.Split(_listSeparator).Select(y => int.Parse(y)).ToArray());
            options.ValveNumbers = list.ToArray();
            return options;
        }
        public void UpdatePUKOptions(PUKOptions options)
        {
            UpdateOptionsWithPrefix(options, "PUK");
            // Each inner array becomes one entry by joining its numbers with "|", the inverse of
            // the split in SelectPUKOptions.
            UpdateOptionsListWithPrefix(options.ValveNumbers, "PUKValveNumbers", x => string.Join("|", x));
        }
        public BotOptions SelectBotOptions()
        {
            var options = new BotOptions();
            SelectOptionsWithPrefix(options, "Bot");
            // The keys are BotFlowMethod (singular) and BotVerificationOptions, the same names
            // UpdateBotOptions writes. Each FromString must accept whatever the matching element's
            // ToString produces.
            SelectOptionsListWithPrefix(options.FlowMethods, "BotFlowMethod", x => FlowMethod.FromString(x));
            SelectOptionsListWithPrefix(options.VerificationOptions, "BotVerificationOptions", x => VerificationOptions.FromString(x));
            return options;
        }
        public void UpdateBotOptions(BotOptions options)
        {
            UpdateOptionsWithPrefix(options, "Bot");
            UpdateOptionsListWithPrefix(options.FlowMethods, "BotFlowMethod", x => x.ToString());
            UpdateOptionsListWithPrefix(options.VerificationOptions, "BotVerificationOptions", x => x.ToString());
        }

        /// <summary>
        /// Used by the WebFlowNames and PUKValveNumbers parsers. The writers use a literal "|"
        /// string, so both must stay the same character.
        /// </summary>
        private static readonly char[] _listSeparator = new char[] { '|' };
    }

    /// <summary>
    /// Base for the table services. It keeps the service, the NPoco database and the culture passed
    /// in, as readonly fields that are set once in the constructor.
    /// </summary>
    public abstract class TableService
    {
        public readonly IDbService DbService;
        public readonly NPoco.Database Db;
        public readonly CultureInfo Culture;
        protected TableService(IDbService dbService, NPoco.Database db, CultureInfo culture)
        {
            DbService = dbService;
            Culture = culture;
            Db = db;
        }
    }
    public class UserService : TableService, IUserService
    {
        public UserService(IDbService dbService, NPoco.Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        /// <summary>
        /// The default is page 1 with 25 rows, ordered by username; page and itemsPerPage are
        /// passed straight to HPage.
        /// </summary>
        public NPoco.Page<User> SelectUsers(long page = 1, long itemsPerPage = 25)
        {
            return Db.HPage<User>(page, itemsPerPage, $"SELECT * FROM user ORDER BY username");
        }
        public User CreateUser(User user)
        {
            Db.Insert(user);
            return user;
        }
        public bool DeleteUserById(Guid userId)
        {
            // Counts users whose stored roles contain "admin" anywhere, since LIKE here is a
            // substring match, leaving out the target user. If none remain, the delete is refused
            // with false; this also refuses every delete when no admin exists at all. For example,
            // with admins A and B, deleting A still leaves B, so the delete proceeds.
            if (Db.Fetch<User>("WHERE roles LIKE '%admin%'").Where(x => x.UserId != userId).Count() < 1)
                return false;
            // True only when a row was actually removed, so an unknown id yields false.
            return Db.Delete<User>(userId) > 0;
        }
        public bool UpdateUser(User user)
        {
            // A user whose Roles contains "admin" is saved without the check. Otherwise the save
            // is refused when no other stored user has an admin role, which keeps the last admin
            // from losing the role through this method.
            if (!user.Roles.Contains("admin") && Db.Fetch<User>("WHERE roles LIKE '%admin%'").Where(x => x.UserId != user.UserId).Count() < 1)
                return false;
            // Returns false when no row with this user's key was updated.
            return Db.Update(user) > 0;
        }
        public User SelectUserById(Guid userId)
        {
            // Returns null when no user matches; SelectUserByName works the same way on UserName.
            return Db.Query<User>().FirstOrDefault(x => x.UserId == userId);
        }
        public User SelectUserByName(string userName)
        {
            return Db.Query<User>().FirstOrDefault(x => x.UserName == userName);
        }
    }
}

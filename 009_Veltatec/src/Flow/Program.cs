/*
 * Runs the service process from start to stop. Main upgrades the database schema, reads bot and
 * startup options (first moving legacy config-file settings into the database if that has not
 * happened yet), wires services in a LightInject container, starts sensors, Modbus, the bot and
 * periodic tasks, and then dispatches named messages from a pipe server until a console stop
 * request arrives. The botOptions and startup locals are shared state: local functions and the
 * message handler read them, and some messages reload them from the database. The static helpers
 * supply periodic task bodies, the database dump, PUKDO output updates and command pulses.
 */
using Chaos.NaCl;
using Veltatec.Calc;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.Device;
using Veltatec.Evaluation;
using Veltatec.Flow.Guardian;
using Veltatec.Flow.Helpers;
using Veltatec.Flow.Watchdog;
using Veltatec.Link;
using Veltatec.Logic;
using Veltatec.Mapper;
using Veltatec.Modbus;
using Veltatec.Preparation;
using Veltatec.Processor;
using Veltatec.Scheduler;
using Veltatec.Sensor;
using Veltatec.Tools;
using LightInject;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Veltatec.Flow
{
    using File = System.IO.File;
    using Sensor = Veltatec.DataBase.Models.Sensor;

    internal static class Program
    {
        /// <summary>
        /// Static field that keeps the console control delegate reachable for the whole process
        /// lifetime; once SetExitHandler returns, nothing else in managed code refers to it.
        /// </summary>
        private static ExitHandler.ConsoleCtrlDelegate _consoleCtrl;
        /// <summary>
        /// Static reference to the pipe message handler passed to server.Listen, kept for the
        /// process lifetime like the console delegate.
        /// </summary>
        private static Action<string, uint, uint> _transferMessageHandler;

        /// <summary>
        /// Startup is strictly ordered. Schema and memory tables are set up before options are
        /// read. Options are read before the container registrations that capture them. Sensor Init
        /// runs before the Modbus mapping, and Modbus starts before the integrity check that
        /// signals through it. Main then blocks on the exit event, and the code after that wait is
        /// the only shutdown path.
        /// </summary>
        private static void Main()
        {
            var logger = new NLogFileLogger();
            logger.Info("Запуск Veltatec.Flow");
            // Each call builds a new service on a new MySqlConnection, and every call in this file
            // wraps it in using, so connections are short-lived.
            Func<IDbService> dbFactory = () => new DbServiceMySQL(new MySqlConnection());
            // Schema migration and DbMemory initialisation run before the first options read
            // below, so SelectBotOptions works against the upgraded schema.
            new MigrationService().Up();
            new DbMemory(new MySqlConnection()).Init(true, true);
            BotOptions botOptions;
            StartupOptions startup;
            using (var db = dbFactory())
            {
                // SettingsMigrated false means legacy keys may still be in the exe config.
                // MigrateSettings writes them into the database together with the flag set to
                // true, so the next start skips this branch.
                if (!db.Option.SelectBotOptions().SettingsMigrated)
                    MigrateSettings(dbFactory);
                // Read again after the check, so botOptions holds the values MigrateSettings just
                // stored rather than the row read for the check.
                botOptions = db.Option.SelectBotOptions();
                startup = db.Option.SelectStartupOptions();
                // Marks this process as started; it is paired with ProcessesPing every minute and
                // ProcessesStop at shutdown.
                db.Option.ProcessesStart();
            }

            var info = new RegistryVeltatecInfoProvider();
            // Станция-заменитель вне Windows, с методами потоков, охлаждения и кондиционирования из настроек
            ILink StandIn() => new Workstation(info, botOptions.FlowMethods.Select(x => x.Method).Concat(new[] { botOptions.MethodCooling, botOptions.MethodConditioning }));

            var container = new ServiceContainer();
            // PerContainerLifetime as default makes every registration below a single shared
            // instance per container, so the GetInstance calls in Main and constructor injection
            // return the same objects. Only ISchedulerTask overrides this with PerRequestLifeTime.
            container.SetDefaultLifetime<PerContainerLifetime>();
            container.RegisterInstance<ILogger>(logger);
            container.RegisterInstance(dbFactory);
            container.RegisterInstance<IVeltatecInfoProvider>(info);
            container.RegisterInstance(Environment.OSVersion.Platform == PlatformID.Win32NT ? new WindowsMessages() : StandIn());
            container.Register<ITransferClient, PipeClient>();
            container.Register<ITransferServer, PipeServer>();
            container.Register<IDevice, VeltatecDevice>();
            // The factory reads botOptions.PreparationType when IPreparation is first resolved in
            // Main, and the per-container lifetime keeps that instance. Reloading botOptions on
            // appsettings_changed therefore does not switch the preparation type while the process
            // runs. Any type other than PUK, Net or Complex falls through to VeltatecPreparation.
            container.Register<IPreparation>(f => botOptions.PreparationType switch
            {
                PreparationType.PUK => new VeltatecPUKPreparation(f.GetInstance<IDevice>()),
                PreparationType.Net => new NetPreparation(logger, dbFactory),
                PreparationType.Complex => new ComplexPreparation(f.GetInstance<IDevice>(), f.GetInstance<ITransferClient>(), logger),
                _ => new VeltatecPreparation(f.GetInstance<IDevice>())
            });
            container.Register<ISensorList, SensorList>();
            container.Register<IExternalParameterProvider, UniversalExternalParameterProvider>();
            container.Register<IProcessor, WorkProcessor>();
            container.Register<ISchedulerQueue, SchedulerQueue>();
            container.Register<IScheduler, Scheduler.Scheduler>();
            // Per-request lifetime: each resolution of ISchedulerTask yields a new object, unlike
            // the shared instances registered above.
            container.Register<ISchedulerTask, SchedulerTask>(new PerRequestLifeTime());
            container.Register<IBot, CoreLogic>();
            container.Register<IModbus, Modbus.Modbus>();
            container.Register<IMapper, Mapper.Mapper>();
            container.Register<IGuardian, HasSecurity>();
            container.Register<IWatchdogWorker, SusiWorker>();
            container.Register<ITaskManager, TaskManager>();

            // Resolving here constructs the shared instances and their dependencies in this order.
            // These locals are the same objects that the container injects elsewhere.
            var device = container.GetInstance<IDevice>();
            var preparation = container.GetInstance<IPreparation>();
            var sensors = container.GetInstance<ISensorList>();
            var bot = container.GetInstance<IBot>();
            var modbus = container.GetInstance<IModbus>();
            var mapper = container.GetInstance<IMapper>();
            var watchdog = container.GetInstance<IWatchdogWorker>();
            var tasks = container.GetInstance<ITaskManager>();
            var server = container.GetInstance<ITransferServer>();
            // Cancelled at shutdown to end the version polling loop and any PUKDO reconnect loop
            // still running.
            var cts = new CancellationTokenSource();

            // Init must come before GetModbusMapping so the Modbus register map is built from the
            // loaded sensor list. The modbus_reload message repeats the Start with a fresh
            // mapping.
            sensors.Init();
            modbus.Start(sensors.GetModbusMapping());

            // Нарушение целостности: запись в протокол и сигнал ошибки
            void IntegrityFailure()
            {
                // Shared by the startup safety check and the integrity_failure message. It logs,
                // records a Bot error with IntegrityCheckFailed, and raises the error signal on
                // Modbus and the mapper. It does not stop the process; clean_error or
                // integrity_reset clear the signal.
                logger.Error("Проверка целостности не пройдена");
                using (var db = dbFactory())
                    db.ErrorMessage.InsertLog(new ErrorMessage { ErrorType = ErrorMessageType.Bot, ErrorCode = (ushort)ErrorCodeBot.IntegrityCheckFailed });
                modbus.SendError();
                mapper.SendError();
            }

            // Runs after Modbus has started, since the failure path sends its error through
            // Modbus. A failed check only raises the alarm: startup continues and the bot is still
            // started.
            if (!container.GetInstance<IGuardian>().SafetyCheck())
                IntegrityFailure();

            // The bot starts with the startup option that decides whether the flow is always
            // changed at start; the second argument is passed as false here.
            bot.Start(startup.IsAlwaysChangeFlowAtStart, false);

            try
            {
                // A failure to initialise the watchdog library is logged and ignored. The
                // 20-second CheckAndPing task is still scheduled and logs its own failures through
                // Every.
                watchdog.InitLib();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }

            // Wraps each periodic action so an exception is logged instead of escaping into the
            // task manager, and the task keeps its schedule. The first run is set one second after
            // Every is called, so a task rebuilt by UpdateSensorTask restarts its timing from that
            // moment.
            ITask Every(TimeSpan period, Action action) => new PeriodicTimeTask(period, () =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                }
            }, DateTime.Now.AddSeconds(1));

            // Hold the current sensor polling and hydrogen monitoring tasks, so the update
            // functions can remove the old task before adding its replacement.
            ITask sensorTask = null, hydrogenTask = null;
            void UpdateSensorTask()
            {
                tasks.RemoveTask(sensorTask);
                // PollingRate is in seconds and is read from the current botOptions; a value of 30
                // runs sensors.Update every 30 s.
                tasks.AddTask(sensorTask = Every(TimeSpan.FromSeconds(botOptions.PollingRate), sensors.Update));
            }
            void UpdateHydrogenTask()
            {
                tasks.RemoveTask(hydrogenTask);
                // The hydrogen sensor is looked up by HydrogenSourceId in the current sensor list.
                // If monitoring is disabled or no sensor has that id, no task is created,
                // hydrogenTask stays null and nothing is added.
                var sensor = sensors.GetSensor(startup.HydrogenSourceId);
                // HydrogenLFLPercent is passed by value into the closure, so a later change takes
                // effect only when this function runs again. That happens on appsettings_changed
                // and hydrogen_monitornig_changed, but not on update_startup.
                hydrogenTask = startup.EnableShutdownByHydrogenLevel && sensor != null
                    ? Every(TimeSpan.FromSeconds(startup.HydrogenMonitoringRate), HydrogenMonitoring(startup.HydrogenLFLPercent, sensor, bot, dbFactory, logger, modbus, mapper))
                    : null;
                if (hydrogenTask != null)
                    tasks.AddTask(hydrogenTask);
            }

            // Fixed background tasks: chromatogram folder cleanup once a day, a database liveness
            // ping each minute, and a watchdog check every 20 seconds.
            tasks.AddTask(Every(TimeSpan.FromDays(1), RemoveOldChromatograms(logger, info)));
            tasks.AddTask(Every(TimeSpan.FromMinutes(1), ProcessesPing(dbFactory)));
            tasks.AddTask(Every(TimeSpan.FromSeconds(20), watchdog.CheckAndPing));
            UpdateSensorTask();
            UpdateHydrogenTask();
            // Started after all initial tasks are added; later Add and Remove calls come from the
            // update functions during message handling.
            tasks.Start();

            // Version polling runs on the thread pool and is not awaited. It retries until the
            // device reports a version or cts is cancelled.
            Task.Run(() => GetVeltatecVersion(device, cts));

            // Listens under the name has. Each message carries a name and two uint parameters
            // whose meaning depends on the name, and names not listed in the switch are ignored.
            // An exception inside one case is caught and logged below, so one bad message does not
            // end the listener. Some cases reassign startup and botOptions, which the local update
            // functions read.
            server.Listen("has", _transferMessageHandler = (message, wParam, lParam) =>
            {
                try
                {
                    switch (message)
                    {
                        case "scheduler_runjob":
                            // wParam is the scheduler action code and lParam its integer argument,
                            // both cast from uint.
                            bot.EnqueueJob((SchedulerAction)wParam, (int)lParam);
                            break;
                        case "scheduler_update":
                            bot.UpdateScheduler();
                            break;
                        case "scheduler_resetsequence":
                            bot.SchedulerResetSequenceIndex();
                            break;
                        case "scheduler_clear":
                            bot.Clear();
                            break;
                        case "update_task":
                            // The device task returned by the bot is stored on Modbus first, and
                            // that same value is then handed to the mapper, so both hold one task.
                            modbus.CurrentDeviceTask = bot.UpdateDeviceTask();
                            mapper.UpdateDeviceTask(modbus.CurrentDeviceTask);
                            break;
                        case "update_startup":
                            // Reloads startup options and pushes them to the bot, Modbus and the
                            // mapper. The hydrogen task keeps its old limit and rate because
                            // UpdateHydrogenTask is not called here.
                            using (var db = dbFactory())
                                startup = db.Option.SelectStartupOptions();
                            bot.UpdateStartupOptions(startup);
                            modbus.StartupOptions = startup;
                            mapper.UpdateStartupOptions(startup);
                            break;
                        case "update_chromatogram":
                            // wParam, cast to int, is passed unchanged to both Modbus and the
                            // mapper.
                            modbus.Update((int)wParam);
                            mapper.Update((int)wParam);
                            break;
                        case "alarm_flow":
                            // The alarm flag is lParam != 0 (0 clears it, any other value sets it)
                            // for the flow given in wParam.
                            modbus.Alarm((int)wParam, lParam != 0);
                            mapper.Alarm((int)wParam, lParam != 0);
                            break;
                        case "send_error":
                            // Raises the error signal, then drives the PUKDO output to its error
                            // state (1) on a separate thread if it differs. A reboot is started in
                            // the background only when wParam is 1 and IsRebootOnPowerError is
                            // set. Reboot waits 60 seconds first, and this handler returns
                            // immediately.
                            modbus.SendError();
                            mapper.SendError();
                            UpdatePUKDOError(device, botOptions, 1, cts);
                            // 1 - авария сети 220 В
                            if (wParam == 1 && startup.IsRebootOnPowerError)
                                Task.Run(Reboot);
                            break;
                        case "clean_error":
                        case "integrity_reset":
                            // Both message names clear the error signal on Modbus and the mapper
                            // and drive the PUKDO output back to its non-error state (0).
                            modbus.CleanError();
                            mapper.CleanError();
                            UpdatePUKDOError(device, botOptions, 0, cts);
                            break;
                        case "send_intervention":
                            // Only Modbus receives interventions; the mapper is not told.
                            modbus.SendIntervention(wParam);
                            break;
                        case "send_command":
                            // Runs the 1000 ms command pulse on the thread pool so the handler is
                            // not blocked while the command is held.
                            Task.Run(() => SendCommand(modbus, mapper, (OutCommand)wParam, (int)lParam, 1000));
                            break;
                        case "preparation_started":
                            preparation.SetStarted();
                            break;
                        case "preparation_setstate":
                            // A wParam equal to the Filled status maps to Completed; any other
                            // value, including 0, maps to Started.
                            preparation.SetState(wParam == (uint)ModBus.PreparationStatus.Filled ? PreparationState.Completed : PreparationState.Started);
                            break;
                        case "preparation_settime":
                            preparation.SetCurrentChromatogramTime();
                            break;
                        case "system_access":
                            // The raw lParam value is stored on Modbus as it is.
                            modbus.SystemAccess = lParam;
                            break;
                        case "integrity_failure":
                            IntegrityFailure();
                            break;
                        case "sys_reboot":
                            // Reboot and power-off here take effect immediately, unlike the
                            // delayed Reboot used for power errors.
                            HasSystem.Shutdown(HasSystem.Action.Reboot);
                            break;
                        case "sys_poweroff":
                            HasSystem.Shutdown(HasSystem.Action.PowerOff);
                            break;
                        case "dump_database":
                            // Uses the dump directory from the current botOptions, so a changed
                            // PathDatabaseDumps applies after appsettings_changed. The dump tool
                            // is launched and not waited for.
                            RunDatabaseDump(logger, botOptions.PathDatabaseDumps);
                            break;
                        case "mapper_reboot":
                            mapper.RebootModules();
                            break;
                        case "modbus_reload":
                            // Stop comes before Start so Modbus is rebuilt with a mapping from the
                            // current sensor list; sensors are not re-initialised here.
                            modbus.Stop();
                            modbus.Start(sensors.GetModbusMapping());
                            break;
                        case "appsettings_changed":
                            // Reloads bot options and re-reads the sensor list. It then rebuilds
                            // both periodic tasks, so the new PollingRate applies and the hydrogen
                            // task looks up its sensor again in the refreshed list.
                            using (var db = dbFactory())
                                botOptions = db.Option.SelectBotOptions();
                            sensors.Init();
                            UpdateSensorTask();
                            UpdateHydrogenTask();
                            break;
                        case "hydrogen_monitornig_changed":
                            // The message name is matched exactly as written, so senders must use
                            // the same spelling. Only startup options are reloaded, and only the
                            // hydrogen task is rebuilt.
                            using (var db = dbFactory())
                                startup = db.Option.SelectStartupOptions();
                            UpdateHydrogenTask();
                            break;
                        case "validation_failure":
                            // Enqueues a Validation job with lParam as its argument, the same as
                            // scheduler_runjob with that action code would.
                            bot.EnqueueJob(SchedulerAction.Validation, (int)lParam);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Catches the failure of any single message, including database reads, so the
                    // listener keeps running.
                    logger.Error(ex);
                }
            });

            // exit is set by the stop request and releases Main; stopped is set at the very end of
            // shutdown.
            var exit = new ManualResetEvent(false);
            var stopped = new ManualResetEvent(false);
            // On Windows, the console control handler sets exit and then blocks until stopped is
            // set, so it does not return before cleanup has finished. The delegate returns true
            // only when both calls report success.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                ExitHandler.SetExitHandler(_consoleCtrl = type => exit.Set() && stopped.WaitOne());
            else
                Console.CancelKeyPress += (sender, e) =>
                {
                    // Cancelling the Ctrl+C event keeps the process alive, so Main can run its
                    // shutdown sequence instead of being terminated.
                    e.Cancel = true;
                    exit.Set();
                };

            logger.Info("Veltatec.Flow запущен");
            Console.WriteLine("Veltatec.Flow запущен, Ctrl+C - остановка");
            // Blocks the main thread until a stop request; meanwhile all work runs on other
            // threads.
            exit.WaitOne();

            // The server stops first so no new messages start work during shutdown; the periodic
            // tasks stop next.
            server.Stop();
            tasks.Stop();
            // Cancellation ends the version polling loop and the PUKDO reconnect loops at their
            // next check.
            cts.Cancel();
            bot.Stop();
            modbus.Stop();
            try
            {
                // A watchdog stop failure is logged, so the remaining steps still run, including
                // ProcessesStop and stopped.Set.
                watchdog.StopWDog();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            using (var db = dbFactory())
                db.Option.ProcessesStop();
            logger.Info("Veltatec.Flow остановлен");
            Console.WriteLine("Veltatec.Flow остановлен");
            // Releases the Windows console handler that is waiting on this event.
            stopped.Set();
        }

        /// <summary>
        /// Delayed reboot used after a power error. It prints a warning, waits 60000 ms, then calls
        /// HasSystem.Shutdown with the arguments shown. It runs on a thread-pool thread, so closing
        /// the program during the wait means the call is never made.
        /// </summary>
        private static void Reboot()
        {
            Console.WriteLine("Система будет перезагружена через 60 секунд, если не надо закройте программу");
            Thread.Sleep(60000);
            HasSystem.Shutdown(2, 0, true);
        }

        // Задача проверки/удаления старых файлов хроматограмм
        private static Action RemoveOldChromatograms(ILogger logger, IVeltatecInfoProvider chromatogramPath)
        {
            // Returns the cleanup body; the caller schedules it once a day through Every.
            return () =>
            {
                try
                {
                    logger.Trace("Задача проверки/удаления старых хроматограмм");
                    // The storage path is read on every run. The folder is created when missing,
                    // so enumeration has a directory to scan.
                    var dir = chromatogramPath.GetChromatogramStoragePath();
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    // The cutoff is five years and one month before now. A folder created five
                    // years and two months ago is deleted; one created exactly five years ago is
                    // kept.
                    var date = DateTime.Now.AddYears(-5).AddMonths(-1);
                    var sourceDir = new DirectoryInfo(dir);
                    // Searches every level below the storage folder for folder names containing a
                    // hyphen (pattern *-*); this task never deletes names without one.
                    var subDirs = sourceDir.GetDirectories("*-*", SearchOption.AllDirectories);
                    // Compares creation time, not last write time, against the cutoff computed
                    // above.
                    var delete = subDirs.Where(x => x.CreationTime < date);
                    foreach (var toDelete in delete)
                    {
                        logger.Info("Удаление папки <{0}> : {1}", toDelete.Name, toDelete.CreationTime);
                        // Deletes recursively, including all files and subfolders.
                        toDelete.Delete(true);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends this run, leaving deleted folders deleted; the next daily
                    // run scans again from the start.
                    logger.Error(ex);
                }
            };
        }

        // Задача отправки пинг-сигнала
        private static Action ProcessesPing(Func<IDbService> dbFactory)
        {
            // Each ping opens and disposes its own database service. An exception propagates to
            // the Every wrapper, which logs it and keeps the one-minute schedule.
            return () =>
            {
                using (var db = dbFactory())
                {
                    db.Option.ProcessesPing();
                }
            };
        }

        // экранирование значения для командной строки
        private static string EscapeArg(string value)
        {
            // Escapes embedded double quotes for a quoted Windows command-line argument: a run of
            // backslashes before a quote is doubled and the quote gets its own backslash, so a\"b
            // becomes a\\\"b. Null is treated as an empty string.
            var escaped = Regex.Replace(value ?? "", @"(\\*)""", @"$1$1\""");
            // Doubles trailing backslashes so they do not escape the closing quote the caller
            // adds: C:\dumps\ becomes C:\dumps\\.
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        /// <summary>
        /// Starts the database dump tool with connection data from the app config and a timestamped
        /// output file in dumpdir. It returns as soon as the process is launched, so the outcome of
        /// the dump itself is not observed here. Each precondition failure is logged and ends the
        /// method without throwing.
        /// </summary>
        private static void RunDatabaseDump(ILogger logger, string dumpdir)
        {
            logger.Info("Запуск экспорта базы данных");

            if (string.IsNullOrEmpty(dumpdir) || string.IsNullOrWhiteSpace(dumpdir))
            {
                logger.Error("Отсутствует или некорректно указан параметр PathDatabaseDumps");
                return;
            }

            // Makes the directory end with a backslash so the file name can be appended:
            // C:\tmp\dumps becomes C:\tmp\dumps\.
            if (dumpdir[dumpdir.Length - 1] != '\\') dumpdir += "\\";
            try
            {
                // A failure to create the directory is logged with its message and stops the dump.
                if (!Directory.Exists(dumpdir)) Directory.CreateDirectory(dumpdir);
            }
            catch (Exception ex)
            {
                logger.Error("Ошибка при создании каталога для экспорта: {0}", ex.Message);
                return;
            }

            // Candidate tool locations are tried in a fixed order and the first existing file
            // wins. If none exists, the dump is not started.
            string mysqlpath = @"C:\Program Files\MySQL\MySQL Server 5.6\bin\mysqldump.exe";
            if (!File.Exists(mysqlpath))
            {
                mysqlpath = @"C:\ProgramData\MySQL\MySQL Server\bin\mysqldump.exe";
                if (!File.Exists(mysqlpath))
                {
                    mysqlpath = @"C:\Program Files\MySQL\MySQL Server 5.7\bin\mysqldump.exe";
                    if (!File.Exists(mysqlpath))
                    {
                        logger.Error("Не найдена утилита mysqldump");
                        return;
                    }
                }
            }

            // A missing connectionstring key becomes empty and is reported the same way as a blank
            // one.
            string cstring = ConfigurationManager.AppSettings["connectionstring"] ?? "";
            if (string.IsNullOrEmpty(cstring) || string.IsNullOrWhiteSpace(cstring))
            {
                logger.Error("Отсутствует или некорректно указан параметр connectionstring в файле Veltatec.Flow.exe.config");
                return;
            }
            // Splits the connection string into key/value pairs: Server=h;Port=3306;Uid=u gives
            // Server to h, Port to 3306 and Uid to u. Empty segments, such as one after a trailing
            // semicolon, are dropped. Keys keep their case, so the lookups below need exactly
            // Server, Port, Uid, Pwd and Database.
            var d = cstring.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(item => item.Split(new[] { '=' })).ToDictionary(s => s[0], s => s[1]);

            // The file name uses local time as year-month-day_hour_minute_second followed by a
            // literal Z, so dump names sort in time order.
            string fname = string.Format("dump_{0}.sql", DateTime.Now.ToString("yyyy'-'MM'-'dd_HH'_'mm'_'ss'Z'"));
            string args;
            try
            {
                // Every value is escaped and quoted. A missing key throws KeyNotFoundException,
                // which the catch below reports as a bad connection string.
                args = string.Format("--single-transaction --quick -h \"{0}\" -P \"{1}\" -u \"{2}\" -p\"{3}\" \"{4}\" --result-file=\"{5}\"",
                    EscapeArg(d["Server"]), EscapeArg(d["Port"]), EscapeArg(d["Uid"]), EscapeArg(d["Pwd"]), EscapeArg(d["Database"]), EscapeArg(dumpdir + fname));
            }
            catch
            {
                logger.Error("Отсутствует или некорректно указан параметр connectionstring в файле Veltatec.Flow.exe.config");
                return;
            }
            logger.Info("Дождитесь окончания работы утилиты экспорта. База данных будет экспортирована в файл \"" + dumpdir + fname + "\"");
            // Shell execution with a normal window lets the operator watch the tool run; the
            // started process is not awaited.
            Process.Start(new ProcessStartInfo
            {
                CreateNoWindow = false,
                UseShellExecute = true,
                FileName = mysqlpath,
                WindowStyle = ProcessWindowStyle.Normal,
                Arguments = args
            });
        }

        // Задача опроса датчика водорода
        private static Action HydrogenMonitoring(double hydrogenLFLPercent,ISensor sensor, IBot bot, Func<IDbService> dbFactory, ILogger logger, IModbus modbus, IMapper mapper)
        {
            // Returns the hydrogen check body, run on each HydrogenMonitoringRate tick through
            // Every. The limit and the sensor object are fixed when the closure is built.
            return () =>
            {
                // обновление показаний датчика и калибровка
                try
                {
                    sensor.Update();
                }
                catch (Exception ex)
                {
                    logger.Error("Показание датчика '{0}' не обновлено", sensor.Name);
                    logger.Error(ex);
                    // A failed update ends this tick after logging the sensor name and the
                    // exception. A faulted sensor also ends the tick, just below, without raising
                    // any alarm. The next tick tries again.
                    return;
                }

                // если датчик неисправен
                if (sensor.Fault) return;

                // если достигнут лимит
                var lflppm = hydrogenLFLPercent / 100.0 * 4 * 10000;
                
                // The limit is converted to ppm as percent / 100 × 4 × 10000: 25 gives 0.25 × 4 ×
                // 10000 = 10000 ppm, so a reading of exactly 10000 already triggers. While the
                // reading stays at or above the limit, every tick repeats the log entry, the alarm
                // signals and the shutdown request.
                if (sensor.Param1 >= lflppm)
                {
                    // Both values are truncated to int only for the log text; the comparison uses
                    // the full double values.
                    logger.Fatal("Измеренная концентрация водорода {0} ppm достигла заданного лимита {1} ppm", (int)sensor.Param1, (int)lflppm);

                    // добавить авария в протокол
                    try
                    {
                        // Each reaction step has its own try, so a database failure does not stop
                        // the alarm signals, and a signal failure does not stop the shutdown
                        // request.
                        using (var db = dbFactory())
                        {
                            // A one-time command timeout of 3 keeps the protocol insert short
                            // during the alarm.
                            db.SetOneTimeCommandTimeout(3);
                            db.ErrorMessage.InsertLog(new ErrorMessage { ErrorType = ErrorMessageType.ChromatographError, ErrorCode = 200 });
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                    }

                    // передать управляющий сигнал аварии в хроматограф и устройство подготовки
                    try
                    {
                        modbus.SendError();
                        mapper.SendError();
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                    }

                    // если это обычный датчик
                    if (sensor.Type > SensorType.Switch)
                    {
                        // передать управляющий сигнал аварий в устройство подготовки
                        bot.EmergencyShutdown();
                    }
                    else
                    {
                        // Reached for sensor types declared at or below Switch in the enum; only
                        // types after Switch trigger EmergencyShutdown. This check therefore
                        // depends on the enum's declaration order.
                        logger.Error("Для константных датчиков аварийное завершение работы отключено во избежание бесконечного цикла авто-выключений сразу после старта прибора.");
                    }
                }
            };
        }

        // Перенос настроек из конфигурационного файла в базу данных
        private static void MigrateSettings(Func<IDbService> dbFactory)
        {
            // Opens the exe configuration separately for editing. Reads below still go through
            // ConfigurationManager.AppSettings, so a key removed from exeConfig can still be read
            // later in this method. Removals reach the file only at the final Save.
            var exeConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (File.Exists(exeConfig.FilePath + ".old"))
            {
                // Backup numbering: with .old, .old001 and .old002 present, the copy goes to
                // .old003. The search stops at 999, and once all numbers are used the overwrite
                // flag replaces .old999. A backup is made on every run of this method.
                int newver = 1;
                while (File.Exists(string.Format("{0}.old{1:D3}", exeConfig.FilePath, newver)) && newver < 999) newver++;
                File.Copy(exeConfig.FilePath, string.Format("{0}.old{1:D3}", exeConfig.FilePath, newver), true);
            }
            else
            {
                // First migration: the current config is copied to .old.
                File.Copy(exeConfig.FilePath, exeConfig.FilePath + ".old", true);
            }


            // Each setting takes the config value, or the default shown when the key is absent.
            // SettingsMigrated stays false here and is set just before the database write.
            var cfgbotopt = new BotOptions
            {
                SettingsMigrated = false,
                MethodCooling = SettingsHelpers.Get(ConfigurationManager.AppSettings, "MethodCooling", "Охлаждение"),
                MethodConditioning = SettingsHelpers.Get(ConfigurationManager.AppSettings, "MethodConditioning", "Кондиционирование"),
                LogicTimeout = SettingsHelpers.Get(ConfigurationManager.AppSettings, "LogicTimeout", 3600),
                ConditioningTimeout = SettingsHelpers.Get(ConfigurationManager.AppSettings, "ConditioningTimeout", 7200),
                LogicThreads = SettingsHelpers.Get(ConfigurationManager.AppSettings, "LogicThreads", 1),
                LogicQueueSize = SettingsHelpers.Get(ConfigurationManager.AppSettings, "LogicQueueSize", 20),
                NetPreparationHostName = SettingsHelpers.Get(ConfigurationManager.AppSettings, "NetPreparationHostName", "192.168.255.1"),
                NetPreparationPort = SettingsHelpers.Get(ConfigurationManager.AppSettings, "NetPreparationPort", 502),
                NetPreparationStartAddress = SettingsHelpers.Get(ConfigurationManager.AppSettings, "NetPreparationStartAddress", (ushort)0),
                NetPreparationFlowCount = SettingsHelpers.Get(ConfigurationManager.AppSettings, "NetPreparationFlowCount", 16U),
                NetPreparationLinear = SettingsHelpers.Get(ConfigurationManager.AppSettings, "NetPreparationLinear", true),
                PollingRate = SettingsHelpers.Get(ConfigurationManager.AppSettings, "PollingRate", 30),
                CalibrationSwitchToFlow = SettingsHelpers.Get(ConfigurationManager.AppSettings, "CalibrationSwitchToFlow", -1),
                PathDatabaseDumps = SettingsHelpers.Get(ConfigurationManager.AppSettings, "PathDatabaseDumps", @"C:\tmp\dumps\"),
                DeviceOwner = SettingsHelpers.Get(ConfigurationManager.AppSettings, "DeviceOwner", ""),
                VerificationServer = SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationServer", "https://verification.example/"),
            };

            try
            {
                // Removal failures are swallowed. Each removal block has its own try, so a failure
                // skips only the remaining keys of that block.
                exeConfig.AppSettings.Settings.Remove("MethodCooling");
                exeConfig.AppSettings.Settings.Remove("MethodConditioning");
                exeConfig.AppSettings.Settings.Remove("LogicTimeout");
                exeConfig.AppSettings.Settings.Remove("ConditioningTimeout");
                exeConfig.AppSettings.Settings.Remove("LogicThreads");
                exeConfig.AppSettings.Settings.Remove("LogicQueueSize");
                exeConfig.AppSettings.Settings.Remove("NetPreparationHostName");
                exeConfig.AppSettings.Settings.Remove("NetPreparationPort");
                exeConfig.AppSettings.Settings.Remove("NetPreparationStartAddress");
                exeConfig.AppSettings.Settings.Remove("NetPreparationFlowCount");
                exeConfig.AppSettings.Settings.Remove("NetPreparationLinear");
                exeConfig.AppSettings.Settings.Remove("PollingRate");
                exeConfig.AppSettings.Settings.Remove("CalibrationSwitchToFlow");
                exeConfig.AppSettings.Settings.Remove("PathDatabaseDumps");
                exeConfig.AppSettings.Settings.Remove("DeviceOwner");
                exeConfig.AppSettings.Settings.Remove("VerificationServer");
            }
            catch { }

            // Known Preparation names map to their types. Any other value, and a blank or missing
            // one, selects PreparationType.Veltatec.
            var cfgpreparation = ConfigurationManager.AppSettings["Preparation"];
            if (!string.IsNullOrWhiteSpace(cfgpreparation))
            {
                switch (cfgpreparation)
                {
                    case "NetPreparation":
                        cfgbotopt.PreparationType = PreparationType.Net;
                        break;
                    case "ComplexPreparation":
                        cfgbotopt.PreparationType = PreparationType.Complex;
                        break;
                    case "PUKPreparation":
                        cfgbotopt.PreparationType = PreparationType.Puk;
                        break;
                    default:
                        cfgbotopt.PreparationType = PreparationType.Veltatec;
                        break;
                }
            }
            else
            {
                cfgbotopt.PreparationType = PreparationType.Veltatec;
            }

            Guid g;
            // A device id that cannot be parsed is stored as Guid.Empty.
            if (!Guid.TryParse(SettingsHelpers.Get(ConfigurationManager.AppSettings, "Device", "ID", "00000000-0000-0000-0000-000000000000"), out g))
            {
                g = Guid.Empty;
            }
            cfgbotopt.DeviceID = g;

            try
            {
                exeConfig.AppSettings.Settings.Remove("Preparation");
                exeConfig.AppSettings.Settings.Remove("DeviceID");
            }
            catch { }

            // Scans 16 flows by 32 channels, 512 keys in all. Keys are 1-based and the stored
            // numbers are 0-based: MethodFlow3Channel5 becomes Flow 2, Channel 4. Device is always
            // 0, and empty values are skipped.
            for (int i = 0; i < 16; i++)
                for (int j = 0; j < 32; j++)
                {
                    var key = string.Format("MethodFlow{0}Channel{1}", i + 1, j + 1);
                    var cfgfm = ConfigurationManager.AppSettings[key];
                    if (!string.IsNullOrEmpty(cfgfm))
                    {
                        cfgbotopt.FlowMethods.Add(new FlowMethod
                        {
                            Flow = i,
                            Device = 0,
                            Channel = j,
                            Method = cfgfm
                        });
                        try
                        {
                            // Only keys that had a value are removed from the config.
                            exeConfig.AppSettings.Settings.Remove(key);
                        }
                        catch { }
                    }
                }

            // Seven sensors are prepared whatever their polling flag is. Each stores its config
            // flag in IsPolling and its connection parameters as strings, with the defaults shown.
            var cfgsens = new List<Sensor>();

            var cfgsnskey = "HydrogenSensor";
            cfgsens.Add(new Sensor
            {
                Name = "Водород",
                NameId = "",
                Type = SensorType.Hydrogen,
                Unit = Sensor.GetDefaultUnit(SensorType.Hydrogen),
                IsPolling = SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "", false),
                Parameters = new Dictionary<string, string>
                {
                    {"SlaveId", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "SlaveId", "126")},
                    {"PortName", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "PortName", "COM3")},
                    {"BaudRate", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "BaudRate", "9600")},
                    {"DataBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "DataBits", "8")},
                    {"Parity", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Parity", "None")},
                    {"StopBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "StopBits", "One")},
                    {"ReadTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ReadTimeout", "500")},
                    {"WriteTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "WriteTimeout", "500")},
                }
            });
            try
            {
                exeConfig.AppSettings.Settings.Remove(cfgsnskey);
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "SlaveId");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "PortName");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "BaudRate");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "DataBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Parity");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "StopBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ReadTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "WriteTimeout");
            }
            catch { }

            cfgsnskey = "TempSensor";
            // Same parameter layout as the hydrogen sensor, plus a Level parameter with default
            // 70.
            cfgsens.Add(new Sensor
            {
                Name = "Температура",
                NameId = "",
                Type = SensorType.Temperature,
                Unit = Sensor.GetDefaultUnit(SensorType.Temperature),
                IsPolling = SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "", false),
                Parameters = new Dictionary<string, string>
                {
                    {"SlaveId", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "SlaveId", "126")},
                    {"PortName", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "PortName", "COM3")},
                    {"BaudRate", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "BaudRate", "9600")},
                    {"DataBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "DataBits", "8")},
                    {"Parity", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Parity", "None")},
                    {"StopBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "StopBits", "One")},
                    {"ReadTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ReadTimeout", "500")},
                    {"WriteTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "WriteTimeout", "500")},
                    {"Level", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Level", "70")}

                }
            });
            try
            {
                exeConfig.AppSettings.Settings.Remove(cfgsnskey);
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "SlaveId");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "PortName");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "BaudRate");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "DataBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Parity");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "StopBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ReadTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "WriteTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Level");
            }
            catch { }

            cfgsnskey = "FlowmeterSensor";
            // Adds Level (default 10) and Timeout (default 30) to the common parameters.
            cfgsens.Add(new Sensor
            {
                Name = "Ротаметр",
                NameId = "",
                Type = SensorType.Flowmeter,
                Unit = Sensor.GetDefaultUnit(SensorType.Flowmeter),
                IsPolling = SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "", false),
                Parameters = new Dictionary<string, string>
                {
                    {"SlaveId", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "SlaveId", "126")},
                    {"PortName", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "PortName", "COM3")},
                    {"BaudRate", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "BaudRate", "9600")},
                    {"DataBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "DataBits", "8")},
                    {"Parity", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Parity", "None")},
                    {"StopBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "StopBits", "One")},
                    {"ReadTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ReadTimeout", "500")},
                    {"WriteTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "WriteTimeout", "500")},
                    {"Level", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Level", "10")},
                    {"Timeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Timeout", "30")}

                }
            });
            try
            {
                exeConfig.AppSettings.Settings.Remove(cfgsnskey);
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "SlaveId");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "PortName");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "BaudRate");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "DataBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Parity");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "StopBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ReadTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "WriteTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Level");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Timeout");
            }
            catch { }

            cfgsnskey = "KongPrima";
            // Adds RegisterType and ByteOrder parameters; the default SlaveId is 100.
            cfgsens.Add(new Sensor
            {
                Name = "КОНГ-Прима-2М, точка росы по углеводородам",
                NameId = "",
                Type = SensorType.HydrocarbonDewpoint,
                Unit = Sensor.GetDefaultUnit(SensorType.HydrocarbonDewpoint),
                IsPolling = SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "", false),
                Parameters = new Dictionary<string, string>
                {
                    {"SlaveId", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "SlaveId", "100")},
                    {"PortName", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "PortName", "COM3")},
                    {"BaudRate", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "BaudRate", "9600")},
                    {"DataBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "DataBits", "8")},
                    {"Parity", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Parity", "None")},
                    {"StopBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "StopBits", "One")},
                    {"ReadTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ReadTimeout", "500")},
                    {"WriteTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "WriteTimeout", "500")},
                    {"RegisterType", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "RegisterType", "InputRegister")},
                    {"ByteOrder", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ByteOrder", "_4321")}

                }
            });
            try
            {
                exeConfig.AppSettings.Settings.Remove(cfgsnskey);
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "SlaveId");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "PortName");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "BaudRate");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "DataBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Parity");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "StopBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ReadTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "WriteTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "RegisterType");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ByteOrder");
            }
            catch { }

            cfgsnskey = "FASW";
            // This key prefix produces two sensors, dew point and reduced dew point, both read
            // from the same settings; the keys are removed once, after both are built.
            cfgsens.Add(new Sensor
            {
                Name = "FAS-W, температура точки росы",
                NameId = "",
                Type = SensorType.DewPointTemperature,
                Unit = Sensor.GetDefaultUnit(SensorType.DewPointTemperature),
                IsPolling = SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "", false),
                Parameters = new Dictionary<string, string>
                {
                    {"SlaveId", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "SlaveId", "1")},
                    {"PortName", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "PortName", "COM3")},
                    {"BaudRate", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "BaudRate", "9600")},
                    {"DataBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "DataBits", "8")},
                    {"Parity", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Parity", "None")},
                    {"StopBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "StopBits", "One")},
                    {"ReadTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ReadTimeout", "500")},
                    {"WriteTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "WriteTimeout", "500")},
                    {"RegisterType", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "RegisterType", "InputRegister")},
                    {"ByteOrder", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ByteOrder", "_4321")}
                }
            });
            cfgsens.Add(new Sensor
            {
                Name = "FAS-W, приведённая температура точки росы",
                NameId = "",
                Type = SensorType.DewPointTemperatureReduced,
                Unit = Sensor.GetDefaultUnit(SensorType.DewPointTemperatureReduced),
                IsPolling = SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "", false),
                Parameters = new Dictionary<string, string>
                {
                    {"SlaveId", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "SlaveId", "1")},
                    {"PortName", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "PortName", "COM3")},
                    {"BaudRate", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "BaudRate", "9600")},
                    {"DataBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "DataBits", "8")},
                    {"Parity", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Parity", "None")},
                    {"StopBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "StopBits", "One")},
                    {"ReadTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ReadTimeout", "500")},
                    {"WriteTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "WriteTimeout", "500")},
                    {"RegisterType", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "RegisterType", "InputRegister")},
                    {"ByteOrder", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ByteOrder", "_4321")}

                }
            });
            try
            {
                exeConfig.AppSettings.Settings.Remove(cfgsnskey);
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "SlaveId");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "PortName");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "BaudRate");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "DataBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Parity");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "StopBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ReadTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "WriteTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "RegisterType");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ByteOrder");
            }
            catch { }

            cfgsnskey = "MIDA15";
            // Same layout as the previous entries, except for a default baud rate of 19200.
            cfgsens.Add(new Sensor
            {
                Name = "МИДА-15",
                NameId = "",
                Type = SensorType.Mida15,
                Unit = Sensor.GetDefaultUnit(SensorType.Mida15),
                IsPolling = SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "", false),
                Parameters = new Dictionary<string, string>
                {
                    {"SlaveId", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "SlaveId", "1")},
                    {"PortName", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "PortName", "COM3")},
                    {"BaudRate", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "BaudRate", "19200")},
                    {"DataBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "DataBits", "8")},
                    {"Parity", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "Parity", "None")},
                    {"StopBits", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "StopBits", "One")},
                    {"ReadTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ReadTimeout", "500")},
                    {"WriteTimeout", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "WriteTimeout", "500")},
                    {"RegisterType", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "RegisterType", "InputRegister")},
                    {"ByteOrder", SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgsnskey, "ByteOrder", "_4321")}
                }
            });
            try
            {
                exeConfig.AppSettings.Settings.Remove(cfgsnskey);
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "SlaveId");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "PortName");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "BaudRate");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "DataBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "Parity");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "StopBits");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ReadTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "WriteTimeout");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "RegisterType");
                exeConfig.AppSettings.Settings.Remove(cfgsnskey + "ByteOrder");
            }
            catch { }


            // Verification channels 0 to 31 (key suffixes Channel0 to Channel31) are migrated only
            // when their VerificationMethod value is non-empty. Numeric settings default to 1 and
            // the others to empty, and both sensor ids are set to Guid.Empty.
            for (int i = 0; i < 32; i++)
            {
                var key = string.Format("Channel{0}", i);
                var cfgverkey = "VerificationMethod";
                if (!string.IsNullOrEmpty(SettingsHelpers.Get(ConfigurationManager.AppSettings, cfgverkey, key, "")))
                {
                    cfgbotopt.VerificationOptions.Add(new VerificationOptions
                    {
                        ChannelNum = i,
                        Parameters = new Dictionary<string, string>
                        {
                            {"Method", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationMethod", key, "")},
                            {"NullMethod", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationNullMethod", key, "")},
                            {"Column", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationColumn", key, "")},
                            {"DeviceNum", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationDeviceNum", key, "")},
                            {"DetectorNum", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationDetectorNum", key, "")},
                            {"Volume", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationVolume", key, "1")},
                            {"Consumption", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationConsumption", key, "1")},
                            {"Division", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationDivision", key, "1")},
                            {"ValveTemp", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationValveTemp", key, "1")},
                            {"ValvePressure", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationValvePressure", key, "1")},
                            {"Voltage", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationVoltage", key, "1")},
                            {"Frequency", SettingsHelpers.Get(ConfigurationManager.AppSettings, "VerificationFrequency", key, "1")},
                            {"TemperatureSensorId", Guid.Empty.ToString()},
                            {"PressureSensorId", Guid.Empty.ToString()}

                        }
                    });
                    try
                    {
                        // Removes the channel's verification keys, including the Temperature,
                        // Pressure and Concentration keys, which are not carried into the options.
                        exeConfig.AppSettings.Settings.Remove(cfgverkey + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationNullMethod" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationColumn" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationDeviceNum" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationDetectorNum" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationVolume" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationConsumption" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationDivision" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationValveTemp" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationValvePressure" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationVoltage" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationFrequency" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationTemperature" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationPressure" + key);
                        exeConfig.AppSettings.Settings.Remove("VerificationConcentration" + key);

                    }
                    catch { }
                }
            }

            // The flag is written in the same options row as the migrated values, so Main skips
            // migration on later starts.
            cfgbotopt.SettingsMigrated = true;
            using (var db = dbFactory())
            {
                db.Option.UpdateBotOptions(cfgbotopt);
                foreach (var cfgsen in cfgsens)
                {
                    // Ids are assigned here, just before each insert, rather than when the sensors
                    // are built.
                    cfgsen.Id = Guid.NewGuid();
                    db.Sensor.CreateSensor(cfgsen);
                }
            }

            // The config is saved only after the database write has succeeded. If the write
            // throws, the file keeps its legacy keys and the migration can run again.
            // Full, not Modified: Mono drops the whole appSettings section on Modified when a removed key was absent.
            exeConfig.Save(ConfigurationSaveMode.Full);

        }

        // обновление состояния ПУК ДО
        private static void UpdatePUKDOError(IDevice device, BotOptions botOptions, int error, CancellationTokenSource cts)
        {
            // Only PUKDO types above None drive an output. The state comes from error: PUK uses it
            // directly (0 or 1), Ognestoyk adds 2 (giving 2 or 3), and other types above None keep
            // state 0.
            if (botOptions.PUKDOType > PUKDOType.None)
            {
                int state = 0;
                switch (botOptions.PUKDOType)
                {
                    case PUKDOType.PUK:
                        state = error;
                        break;
                    case PUKDOType.Ognestoyk:
                        state = 2 + error;
                        break;
                }

                // Writes only when the device reports a different state. The write runs on a new
                // thread because UpdatePUKDOState may loop while reconnecting, so the message
                // handler returns at once.
                if (device.GetPUKDOState(botOptions.PUKDOSettings) != state)
                {
                    var t = new Thread(() =>
                    {
                        UpdatePUKDOState(device, botOptions, state, cts);
                    });
                    t.Start();

                }
            }
        }

        // обновление состояния ПУК ДО
        private static void UpdatePUKDOState(IDevice device, BotOptions botOptions, int state, CancellationTokenSource cts)
        {
            // PUKDOSettings >> 8 drops the low 8 bits to get the value passed to IsConnected and
            // Connect: 0x0305 gives 3. Reconnects every 3 seconds until connected or cancelled;
            // SetPUKDO is then called in either case with the full settings value.
            while (!cts.IsCancellationRequested && !device.IsConnected(botOptions.PUKDOSettings >> 8))
            {
                device.Connect(botOptions.PUKDOSettings >> 8);
                Thread.Sleep(3000);
            }
            device.SetPUKDO(botOptions.PUKDOSettings, state);
        }

        // получение версии хроматографа
        private static void GetVeltatecVersion(IDevice device, CancellationTokenSource cts)
        {
            // Each cycle waits 500 ms, requests the version, then waits 10 s, about 10.5 s per
            // try. At least one request is always sent. The loop ends when VeltatecVersion is 0 or
            // more or cts is cancelled, checked only after the 10 s wait.
            do
            {
                Thread.Sleep(500);
                device.GetVeltatecVersion();
                Thread.Sleep(10000);
            } while (!cts.IsCancellationRequested && device.VeltatecVersion < 0);
        }

        // управляющие команды
        private static void SendCommand(IModbus modbus, IMapper mapper, OutCommand command, int flow, int delay)
        {
            // старт
            modbus.SendCommand(command, flow, true);
            // The set phase sends true to Modbus and then to the mapper. After the delay, the
            // release phase sends false in the same order, so each output is held for about delay
            // milliseconds.
            mapper.SendCommand(command, flow, true);

            //задержка на выполнение
            Thread.Sleep(delay);

            // стоп
            modbus.SendCommand(command, flow, false);
            mapper.SendCommand(command, flow, false);
        }
    }
}

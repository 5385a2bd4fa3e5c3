using System;
using System.Text;

using NLog;
using NLog.Config;
using NLog.Targets;

namespace Veltatec.Tools
{
    /// <summary>
    /// Logger of the Flow service and ReCalc: Info and above go to a daily file in &lt;program
    /// folder&gt;/logs, which the web console shows as the bot log (LogOptions.FilePathBot); sensor
    /// readings go to its "sensor" subfolder and, while switched on, the "Modbus*" loggers to its
    /// "modbus" subfolder.
    /// </summary>
    public class NLogFileLogger : ILogger
    {
        NLog.Logger Log { get; }
        NLog.Logger SensorLog { get; }
        readonly LoggingRule _modbusRule;
        readonly FileTarget _modbus = Target("/modbus");

        static FileTarget Target(string folder) => new FileTarget
        {
            // Date-stamped names list newest first in the web console.
            FileName = "${basedir}/logs" + folder + "/${shortdate}.log",
            Layout = "${longdate} ${level} ${message}",
            ConcurrentWrites = true,
            KeepFileOpen = false,
            Encoding = Encoding.UTF8
        };

        public NLogFileLogger()
        {
            var config = new LoggingConfiguration();
            // Rules are final and checked in order; the modbus one starts switched off and then
            // lets nothing through.
            _modbusRule = new LoggingRule("Modbus*", NLog.LogLevel.Info, _modbus) { Final = true };
            config.LoggingRules.Add(_modbusRule);
            config.LoggingRules.Add(new LoggingRule("Sensor", NLog.LogLevel.Info, Target("/sensor")) { Final = true });
            config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Info, Target("")));
            LogManager.Configuration = config;
            ToggleModbusLogging(false);
            Log = LogManager.GetLogger("Bot");
            SensorLog = LogManager.GetLogger("Sensor");
        }

        public void Debug(string message) => Log.Debug(message);

        public void Debug(string message, params object[] args) => Log.Debug(message, args);

        public void Error(string message) => Log.Error(message);

        public void Error(string message, params object[] args) => Log.Error(message, args);

        public void Error(Exception exception) => Log.Error(exception.ToString());

        public void Fatal(string message) => Log.Fatal(message);

        public void Fatal(string message, params object[] args) => Log.Fatal(message, args);

        public void Info(string message) => Log.Info(message);

        public void Info(string message, params object[] args) => Log.Info(message, args);

        public void Trace(string message) => Log.Trace(message);

        public void Trace(string message, params object[] args) => Log.Trace(message, args);

        public void Warning(string message) => Log.Warn(message);

        public void Warning(string message, params object[] args) => Log.Warn(message, args);

        public void SensorInfo(string message, params object[] args) => SensorLog.Info(message, args);

        public void ToggleModbusLogging(bool enable = true)
        {
            _modbusRule.Targets.Clear();
            if (enable)
                _modbusRule.Targets.Add(_modbus);
            LogManager.ReconfigExistingLoggers();
        }
    }
}

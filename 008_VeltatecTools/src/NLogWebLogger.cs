/*
 * Adapts NLog to the ILogger interface. The constructor builds a fresh configuration with one file
 * target and installs it globally, and each logging method forwards to one class logger. AddTarget
 * appends further targets at run time, each with its own Info rule.
 */
using System;
using System.Text;

using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Layouts;

namespace Veltatec.Tools
{
    public class NLogWebLogger : ILogger
    {
        NLog.Logger Log { get; }

        /// <summary>
        /// Assigning LogManager.Configuration is process-wide, so constructing another instance
        /// replaces the whole configuration, including targets added earlier through AddTarget.
        /// </summary>
        public NLogWebLogger()
        {
            var config = new LoggingConfiguration();
            var fileTarget = new FileTarget();
            config.AddTarget("file", fileTarget);

            fileTarget.FileName = "c:/weblogs/current.log";
            fileTarget.Layout = "${longdate} ${level} ${message}";
            fileTarget.ArchiveFileName = "c:/weblogs/{#}.log";
            // The live file is archived monthly or once it passes the size limit.
            // Date-and-sequence numbering lets several size-based archives from one month sit side
            // by side, and the int.MaxValue file cap means old archives are never deleted.
            fileTarget.ArchiveEvery = FileArchivePeriod.Month;
            fileTarget.ArchiveNumbering = ArchiveNumberingMode.DateAndSequence;
            fileTarget.MaxArchiveFiles = int.MaxValue;
            fileTarget.ArchiveAboveSize = 20971520; // 20MB
            // Concurrent writes together with KeepFileOpen off let several processes append to the
            // same file, at the cost of reopening it on each write.
            fileTarget.ConcurrentWrites = true;
            fileTarget.KeepFileOpen = false;
            fileTarget.Encoding = Encoding.UTF8;

            // Info is the minimum level, so Debug and Trace calls reach no target.
            var rule = new LoggingRule("*", NLog.LogLevel.Info, fileTarget);
            // Final is left off so that rules added later by AddTarget are still evaluated for
            // matching events.
            rule.Final = false;
            config.LoggingRules.Add(rule);

            LogManager.Configuration = config;
            Log = LogManager.GetCurrentClassLogger();
        }

        public void Debug(string message)
        {
            Log.Debug(message);
        }

        public void Debug(string message, params object[] args)
        {
            Log.Debug(message, args);
        }

        public void Error(string message)
        {
            Log.Error(message);
        }

        public void Error(string message, params object[] args)
        {
            Log.Error(message, args);
        }

        public void Error(Exception exception)
        {
            Log.Error(exception.ToString());
        }

        public void Fatal(string message)
        {
            Log.Fatal(message);
        }

        public void Fatal(string message, params object[] args)
        {
            Log.Fatal(message, args);
        }

        public void Info(string message)
        {
            Log.Info(message);
        }

        public void Info(string message, params object[] args)
        {
            Log.Info(message, args);
        }

        public void Trace(string message)
        {
            Log.Trace(message);
        }

        public void Trace(string message, params object[] args)
        {
            Log.Trace(message, args);
        }

        public void Warning(string message)
        {
            Log.Warn(message);
        }

        public void Warning(string message, params object[] args)
        {
            Log.Warn(message, args);
        }

        public void AddTarget(object target)
        {
            // Objects that aren't NLog Target instances are ignored without error.
            if (target is Target xtarget)
            {
                LogManager.Configuration.AddTarget(xtarget);

                var rule = new LoggingRule("*", NLog.LogLevel.Info, xtarget);
                LogManager.Configuration.LoggingRules.Add(rule);

                // Without this, the already-created Log keeps its cached target list and never
                // writes to the new target.
                LogManager.ReconfigExistingLoggers();
            }
        }

        /// <summary>
        /// Written at Info, the same as Info, so sensor messages look like any other Info line in
        /// the output.
        /// </summary>
        public void SensorInfo(string message, params object[] args)
        {
            Log.Info(message, args);
        }

        public void ToggleModbusLogging(bool enable = true)
        {
        }
    }
}

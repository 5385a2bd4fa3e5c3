/*
 * Declares the logging contract: levels from Trace to Fatal, each with a plain-message overload
 * and a message-with-arguments overload. It also has an exception overload for Error, a sensor
 * channel and a Modbus logging switch.
 */
using System;

namespace Veltatec.Tools
{
    public interface ILogger
    {
        void Debug(string message);
        void Debug(string message, params object[] args);
        void Error(string message);
        void Error(string message, params object[] args);
        void Error(Exception exception);
        void Fatal(string message);
        void Fatal(string message, params object[] args);
        void Info(string message);
        void Info(string message, params object[] args);
        void Trace(string message);
        void Trace(string message, params object[] args);
        void Warning(string message);
        void Warning(string message, params object[] args);
        void SensorInfo(string message, params object[] args);
        /// <summary>
        /// Called without an argument, this enables Modbus logging.
        /// </summary>
        void ToggleModbusLogging(bool enable = true);
    }
}

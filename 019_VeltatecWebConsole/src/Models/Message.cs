using Veltatec.DataBase.Models;

namespace Veltatec.WebConsole.Models
{
    /// <summary>
    /// Message dictionary modules (the error type part of DictMessage keys).
    /// </summary>
    public enum Message
    {
        // Sensor faults are raised by the Flow service (ErrorCodeBot).
        ModuleCodeSensorError = ErrorMessageType.Bot
    }
}

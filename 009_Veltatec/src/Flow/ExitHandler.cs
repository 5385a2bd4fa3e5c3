/*
 * Registers a caller-supplied delegate with the Windows console control-handler list through
 * kernel32. The process can then react to Ctrl+C, Ctrl+Break, close, logoff and shutdown events.
 */
using System.Runtime.InteropServices;

namespace Veltatec.Flow
{
    public static class ExitHandler
    {
        public delegate bool ConsoleCtrlDelegate(CtrlTypes ctrlType);

        [DllImport("kernel32.dll")]
        private static extern bool SetConsoleCtrlHandler(ConsoleCtrlDelegate handlerRoutine, bool add);

        public enum CtrlTypes : uint
        {
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT,
            CTRL_CLOSE_EVENT,
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT
        }

        /// <summary>
        /// The caller should keep its own reference to the delegate, because native code holds only
        /// a function pointer that the garbage collector does not track.
        /// </summary>
        public static void SetExitHandler(ConsoleCtrlDelegate handler)
        {
            SetConsoleCtrlHandler(handler, true);
        }
    }
}

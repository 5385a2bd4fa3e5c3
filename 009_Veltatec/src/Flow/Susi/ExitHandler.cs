/*
 * Registers a native console control handler, which is called for Ctrl+C, Ctrl+Break, console
 * close, logoff and shutdown.
 */
using System.Runtime.InteropServices;

namespace Veltatec.Flow.Susi
{
    public static class ExitHandler
    {
        [DllImport("Kernel32")]
        private static extern bool SetConsoleCtrlHandler(ConsoleCtrlDelegate handlerRoutine, bool add);
        public delegate bool ConsoleCtrlDelegate(CtrlTypes ctrlType);

        public enum CtrlTypes : uint
        {
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT,
            CTRL_CLOSE_EVENT,
            /// <summary>
            /// Values 3 and 4 are skipped, so CTRL_SHUTDOWN_EVENT is 6.
            /// </summary>
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT
        }

        /// <summary>
        /// Native code keeps the delegate beyond this call, so the caller must hold a reference to
        /// it.
        /// </summary>
        public static void SetExitHandler(ConsoleCtrlDelegate handler)
        {
            SetConsoleCtrlHandler(handler, true);
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Veltatec.Tools
{
    /// <summary>
    /// System calls shared by the Flow service and the Shell: power, clock, module identification.
    /// </summary>
    public static class HasSystem
    {
        public enum Action
        {
            PowerOff = 1,
            Reboot = 2
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int InitiateSystemShutdownEx(string lpMachineName, string lpMessage, uint dwTimeout,
            bool bForseAppsClosed, bool bReebootAfterShutdown, uint dwReason);

        public static int Shutdown(Action shutdownAction) => Shutdown((int)shutdownAction);

        /// <summary>
        /// Returns 0 on success, otherwise the Win32 error code.
        /// </summary>
        public static int Shutdown(int flag, uint timeout = 3, bool force = false)
        {
            // The shutdown privilege has to be enabled on the process token before the call. If it
            // cannot be enabled, nothing is attempted.
            if (!TokenAdjuster.EnablePrivilege("SeShutdownPrivilege", true))
            {
                return Marshal.GetLastWin32Error();
            }

            // A zero return from InitiateSystemShutdownEx means the call failed, but it is treated
            // as failure only when a Win32 error code is also set. The empty machine name targets
            // the local machine. Flag 2 requests a restart and any other value a plain shutdown.
            if (InitiateSystemShutdownEx("", "", timeout, force, flag == 2, 0) == 0
                && Marshal.GetLastWin32Error() != 0)
            {
                return Marshal.GetLastWin32Error();
            }
            return 0;
        }

        static class TokenAdjuster
        {
            [DllImport("advapi32.dll", SetLastError = true)]
            static extern bool OpenProcessToken(IntPtr process, uint access, out IntPtr token);

            [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            static extern bool LookupPrivilegeValue(string system, string name, out long luid);

            [DllImport("advapi32.dll", SetLastError = true)]
            static extern bool AdjustTokenPrivileges(IntPtr token, bool disableAll, ref TokenPrivileges state, int length, IntPtr previous, IntPtr returned);

            [StructLayout(LayoutKind.Sequential, Pack = 4)]
            struct TokenPrivileges
            {
                public int Count;
                public long Luid;
                public int Attributes;
            }

            public static bool EnablePrivilege(string name, bool enable)
            {
                // TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY; SE_PRIVILEGE_ENABLED = 2.
                if (!OpenProcessToken(Process.GetCurrentProcess().Handle, 0x28, out var token)) return false;
                var state = new TokenPrivileges { Count = 1, Attributes = enable ? 2 : 0 };
                return LookupPrivilegeValue(null, name, out state.Luid)
                    && AdjustTokenPrivileges(token, false, ref state, 0, IntPtr.Zero, IntPtr.Zero)
                    && Marshal.GetLastWin32Error() == 0;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        struct SystemTime
        {
            public ushort Year, Month, DayOfWeek, Day, Hour, Minute, Second, Milliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true, EntryPoint = "SetSystemTime")]
        static extern bool SetSystemTimeNative(ref SystemTime time);

        /// <summary>
        /// Local time: the Modbus map carries dates as local time counted from 1970.
        /// </summary>
        public static DateTime GetSystemTime() => DateTime.Now;

        public static bool SetSystemTime(DateTime time)
        {
            var t = time.ToUniversalTime();
            var st = new SystemTime
            {
                Year = (ushort)t.Year, Month = (ushort)t.Month, Day = (ushort)t.Day, Hour = (ushort)t.Hour,
                Minute = (ushort)t.Minute, Second = (ushort)t.Second, Milliseconds = (ushort)t.Millisecond
            };
            return SetSystemTimeNative(ref st);
        }

        /// <summary>
        /// Version and SHA-1 (hex digits, upper case unless asked otherwise) of a file in the
        /// program folder.
        /// </summary>
        public static string[] GetModuleInfo(string moduleName, bool upperCase = true)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, moduleName);
            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(System.IO.File.ReadAllBytes(path));
                return new[]
                {
                    FileVersionInfo.GetVersionInfo(path).FileVersion,
                    string.Concat(hash.Select(b => b.ToString(upperCase ? "X2" : "x2")))
                };
            }
        }

        /// <summary>
        /// Compares whether two lists of bytes are the same
        /// </summary>
        /// <param name="bytesLeft">first list</param>
        /// <param name="bytesRight">second list</param>
        /// <returns>true if they are</returns>
        public static bool ByteArrayCompare(byte[] bytesLeft, byte[] bytesRight)
        {
            // Get the length.
            int bLenRet = bytesLeft.Length;
            // A null array throws; two empty arrays compare equal.
            if (bLenRet != bytesRight.Length)
            {
                // If the lengths aren't equal, they can't match
                return false;
            }

            for (int i = 0; i < bLenRet; i++)
            {
                if (bytesLeft[i] != bytesRight[i])
                {
                    // Both aren't equal, so we return false
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the byte array into a string.
        /// </summary>
        /// <param name="data">bytes to return</param>
        /// <returns>string representation of bytes</returns>
        public static string BitToString(byte[] data)
        {
            StringBuilder builder = new StringBuilder();
            var wordCount = 0;

            foreach (byte value in data)
            {
                // A hyphen precedes every fifth byte; the counter resets to 1 because the current
                // byte opens the new group. Example: bytes 01..08 give "01020304-05060708"; an
                // empty array gives "".
                if (wordCount++ == 4)
                {
                    builder.Append("-");
                    wordCount = 1;
                }
                builder.Append(value.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}

using System;
using Microsoft.Win32;

namespace Veltatec.Shell.Tools
{
    /// <summary>
    /// Helper tool for licensing
    /// </summary>
    public static class KeyTool
    {
        // Registry location for our settings.
        private const string keyName = @"HKEY_CURRENT_USER\Software\Quanomex\Veltatec";

        /// <summary>
        /// Checks the registry for key and active status
        /// </summary>
        /// <returns>true if key is correct and veltatec is active</returns>
        public static bool CheckRegistryKey()
        {
            // GetValue returns null when the registry key itself is missing; missing values inside
            // it return the default 0.
            var testValue = Registry.GetValue(keyName, "", 0);
            if (testValue == null)
            {
                return false;
            }
            // The DWORD arrives as Int32; the later uint cast keeps the bit pattern.
            var key = Convert.ToInt32(Registry.GetValue(keyName, "Key", 0));
            var lastRun = Convert.ToInt32(Registry.GetValue(keyName, "LastRun", 0));

            return CheckKey((uint)key, (uint)lastRun);
        }

        /// <summary>
        /// Checks the key
        /// </summary>
        /// <param name="key">supplied key</param>
        /// <param name="lastrun">time of last run</param>
        /// <returns>true if still active and last run is correct</returns>
        private static bool CheckKey(uint key, uint lastrun)
        {
            if ((key == 0) || (lastrun == 0))
            {
                return false;
            }

            // After unmasking: bits 0-4 day, 5-8 month, 9-14 years since 2004, and the top byte
            // must equal the sum of the low three bytes modulo 256.
            key = key ^ 0xaa55aa55;

            if ((((key) & 0xFF) + ((key >> 8) & 0xFF) + ((key >> 16) & 0xFF) & 0xFF) != ((key >> 24) & 0xFF))
            {
                return false;
            }

            // Expire date
            var val1 = key & 0x1F;
            var val2 = (key >> 5) & 0xF;
            var val3 = ((key >> 9) & 0x3F) + 2004;
            // Permanent key 19.1.2004
            if (val1 == 19 && val2 == 1 && val3 == 2004)
            {
                return (true);
            }

            // LastRun is in seconds since the Unix epoch; a value in the future fails.
            if (lastrun > (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds))
            {
                return (false);
            }

            DateTime now = DateTime.Now;
            int year = now.Year;
            uint month = (uint)now.Month;
            uint day = (uint)now.Day;
            // Packed in the key's layout so integer order matches date order. Example: 14 March
            // 2025 gives (21<<9)|(3<<5)|14 = 10862.
            uint currtime = (uint)(((((year - 2004) << 9) | (month << 5) | (day))));
            uint expirytime = (((val3 - 2004) << 9) | (val2 << 5) | (val1));

            // The encoded day itself still passes; expiry starts the day after.
            if (expirytime < currtime)
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Sets key in registry and saves it
        /// </summary>
        /// <param name="key">key to set</param>
        /// <returns>true if successful</returns>
        public static bool SetRegistrykey(uint key)
        {
            var testValue = Registry.GetValue(keyName, "", 0);
            if (testValue == null)
            {
                return false;
            }
            var lastRun = Convert.ToInt32(Registry.GetValue(keyName, "LastRun", 0));
            // Validated against the stored LastRun before anything is written.
            if (KeyTool.CheckKey(key, (uint)lastRun))
            {
                Registry.SetValue(keyName, "Key", (int)key, RegistryValueKind.DWord);
                return true;
            }
            return false;
        }
    }
}

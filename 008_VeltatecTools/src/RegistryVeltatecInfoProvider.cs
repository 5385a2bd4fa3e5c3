/*
 * Reads storage paths and the latest device component record from the current user's registry.
 * When the key or value is absent, it falls back to fixed default paths or an empty string. The
 * methods are virtual, so a subclass can supply other sources.
 */
using Microsoft.Win32;

namespace Veltatec.Tools
{
    public class RegistryVeltatecInfoProvider : IVeltatecInfoProvider
    {
        public virtual string GetChromatogramStoragePath()
        {
            string pathToDataStore = @"C:\Chromatogramms";

            RegistryKey? veltatecKey = Registry.CurrentUser.OpenSubKey(@"Software\Quanomex\Veltatec");

            if (veltatecKey != null)
                pathToDataStore = (string)veltatecKey.GetValue("PathSaveCopy", @"C:\Chromatogramms");

            return pathToDataStore;
        }

        public virtual string GetMethodStoragePath()
        {
            string pathToDataStore = @"C:\Users\Public\Documents\Veltatec\Methods";

            RegistryKey? veltatecKey = Registry.CurrentUser.OpenSubKey(@"Software\Quanomex\Veltatec");

            if (veltatecKey != null)
                pathToDataStore = (string)veltatecKey.GetValue("MethodPath", @"C:\Users\Public\Documents\Veltatec\Methods");

            return pathToDataStore;
        }

        public virtual string GetDeviceComponents()
        {
            RegistryKey? key = Registry.CurrentUser.OpenSubKey(@"Software\Quanomex\Veltatec\SerialStoragehouse");

            if (key != null)
            {
                // Records are numbered from zero, so the newest is Record-{NumRecords-1}. For
                // example, NumRecords 3 reads Record-2. A missing key or a zero count returns an
                // empty string.
                int numRecords = (int)key.GetValue("NumRecords", 0);
                if (numRecords > 0)
                    return (string)key.GetValue(string.Format("Record-{0}", numRecords - 1), "");
            }

            return "";
        }
    }
}

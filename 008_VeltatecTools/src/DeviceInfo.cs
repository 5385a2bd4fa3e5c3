/*
 * Reads hardware identifiers through WMI queries on the CIMV2 namespace: the processor's ID and
 * name and a fixed disk's serial number. Each property re-runs its query through a searcher held
 * in a static field and takes only the first result. It returns an empty string when the query
 * yields nothing or anything throws.
 */
using System.Linq;
using System.Management;

namespace Veltatec.Tools
{
    public static class DeviceInfo
    {
        private static readonly ManagementObjectSearcher processorSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

        public static string ProcessorId
        {
            get
            {
                try
                {
                    // Only the first processor is read. A property with no value is null, so
                    // ToString throws and the catch returns an empty string.
                    foreach (var obj in processorSearcher.Get().Cast<ManagementObject>())
                        return obj["ProcessorId"].ToString();
                    return "";
                }
                catch
                {
                    return "";
                }
            }
        }

        public static string ProcessorName
        {
            get
            {
                try
                {
                    foreach (var obj in processorSearcher.Get().Cast<ManagementObject>())
                        return obj["Name"].ToString();
                    return "";
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The filter keeps only fixed hard disks, so removable media never supply the serial.
        /// </summary>
        private static readonly ManagementObjectSearcher driveSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DiskDrive WHERE MediaType = 'Fixed hard disk media'");

        public static string DriveSerialNumber
        {
            get
            {
                try
                {
                    foreach (var obj in driveSearcher.Get().Cast<ManagementObject>())
                        return obj["SerialNumber"].ToString();
                    return "";
                }
                catch
                {
                    return "";
                }
            }
        }
    }
}

/*
 * Device tasks numbered 0–5, with None = 0 as the default(DeviceTask) value.
 */
namespace Veltatec.DataBase.Models
{
    public enum DeviceTask
    {
        None = 0,
        Analysis = 1,
        Calibration = 2,
        Validation = 3,
        Maintenance = 4,
        Verification = 5
    }
}

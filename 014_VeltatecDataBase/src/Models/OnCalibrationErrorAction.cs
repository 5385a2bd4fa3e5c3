/*
 * Three actions 0–2; OnlyAutomationOff and PowerOff alias DisableAutomation (1) and ShutdownSystem
 * (2).
 */
namespace Veltatec.DataBase.Models
{
    public enum OnCalibrationErrorAction
    {
        ContinueWithPrevious = 0,
        DisableAutomation = 1,
        ShutdownSystem = 2,
        OnlyAutomationOff = DisableAutomation,
        PowerOff = ShutdownSystem,
    }
}

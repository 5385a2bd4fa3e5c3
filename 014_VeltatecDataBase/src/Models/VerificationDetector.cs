/*
 * Enumerates the detectors used in a verification operation; every member has a distinct integer
 * value.
 */
namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Детектор, использованный при выполении поверочной операции
    /// </summary>
    public enum VerificationDetector
    {
        FID_Carbon_Benzene,
        FID_Carbon_Heptane,
        FID_Carbon_Propane,
        TCD_Heptane,
        TCD_Propane,
        TCD_Nitrogen,
        TCD_Hydrogen,
        FPD_Hydrogen_Sulphide,
        CCD_Oxygen,
        /// <summary>
        /// Explicit values 9 to 17 follow CCD_Oxygen, which gets 8 implicitly.
        /// </summary>
        FIDChannelA = 9,
        FIDChannelB = 10,
        FPD = 11,
        ECD = 12,
        TCD1 = 13,
        TCD3 = 14,
        TCD4 = 15,
        MSD = 16,
        UnsupportedDetector = 17,
    }
}

/*
 * Lists verification gas mixtures; members take implicit values 0 to 7, so reordering them changes
 * their numbers.
 */
namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Поверочная смесь
    /// </summary>
    public enum VerificationMixture
    {
        Benzene_Nonane,
        Heptane_Nonane,
        Propane_Helium,
        Propane_Nitrogen,
        Nitrogen_Helium,
        Hydrogen_Nitrogen,
        Hydrogen_Sulphide,
        Oxygen_Argon,
    }
}

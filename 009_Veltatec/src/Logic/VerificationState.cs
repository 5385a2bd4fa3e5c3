/*
 * Verification phases, with explicit numeric values 0 through 4.
 */
namespace Veltatec.Logic
{
    public enum VerificationState
    {
        MixtureCheck = 0,
        Identification = 1,
        NullChromatogram = 2,
        AnalysisChromatograms = 3,
        VerificationResultWait = 4
    }
}

/*
 * Three numbered values: ManualMode 0, ForcePrepare 1, SampleIndex 2.
 */
namespace Veltatec.DataBase.Models
{
    public enum PreparationParameters
    {
        ManualMode = 0,
        ForcePrepare = 1,
        SampleIndex = 2,
    }
}

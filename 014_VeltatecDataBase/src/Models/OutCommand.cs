/*
 * Outgoing commands 0–4, with None aliasing Unknown as the default 0.
 */
namespace Veltatec.DataBase.Models
{
    public enum OutCommand
    {
        Unknown = 0,
        StartPreparation = 1,
        AnalysisEnded = 2,
        StartManualPreparation = 3,
        NewDataReady = 4,
        None = Unknown,
    }
}

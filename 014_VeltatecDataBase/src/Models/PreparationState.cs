/*
 * Preparation states 0–4; NotConfigured, None, Inactive and Ready all equal NotStarted (0), and
 * Run, Complete and FinalPreparation alias Started and Completed, so aliased names are
 * indistinguishable at run time.
 */
namespace Veltatec.DataBase.Models
{
    public enum PreparationState
    {
        NotStarted = 0,
        Starting = 1,
        Started = 2,
        Completed = 3,
        Error = 4,
        NotConfigured = NotStarted,
        None = NotStarted,
        Inactive = NotStarted,
        Ready = NotStarted,
        Run = Started,
        Complete = Completed,
        FinalPreparation = Completed,
        ErrorPreparation = Error,
    }
}

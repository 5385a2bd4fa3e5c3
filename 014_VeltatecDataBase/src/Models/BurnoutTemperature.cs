namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Stored as integers, so existing values must keep their numbers.
    /// </summary>
    public enum BurnoutTemperature
    {
        T0 = 0,
        T15 = 1,
        T15_55 = 2,
        T20 = 3,
        T25 = 4,
    }
}

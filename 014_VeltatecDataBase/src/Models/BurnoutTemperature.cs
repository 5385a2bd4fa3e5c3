/*
 * Five temperature values 0–4, each with a K-prefixed alias of the same number, so K293 equals T20
 * (3).
 */
namespace Veltatec.DataBase.Models
{
    public enum BurnoutTemperature
    {
        T0 = 0,
        T15 = 1,
        T15_55 = 2,
        T20 = 3,
        T25 = 4,
        K273 = T0,
        K288 = T15,
        K288_55 = T15_55,
        K293 = T20,
        K298 = T25,
    }
}

/*
 * Four temperature values 0–3 with K-prefixed aliases, e.g. K288_55 equals T15_55 (2).
 */
namespace Veltatec.DataBase.Models
{
    public enum MeasureTemperature
    {
        T0 = 0,
        T15 = 1,
        T15_55 = 2,
        T20 = 3,
        K273 = T0,
        K288 = T15,
        K288_55 = T15_55,
        K293 = T20,
    }
}

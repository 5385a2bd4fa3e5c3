/*
 * Comparison kinds with None = 0 and the rest numbered implicitly from LT = 1 to NRNG = 8; the
 * long names alias them, e.g. Between equals RNG (7).
 */
namespace Veltatec.DataBase.Models
{
    public enum SensorSafeZoneType
    {
        None = 0,
        /// <summary>
        /// Numbering is implicit, so inserting a member here shifts every later value by one.
        /// </summary>
        LT,
        GT,
        LTE,
        GTE,
        EQ,
        NEQ,
        RNG,
        NRNG,
        LessThan = LT,
        MoreThan = GT,
        LessThanOrEqual = LTE,
        MoreThanOrEqual = GTE,
        Equal = EQ,
        NotEqual = NEQ,
        Between = RNG,
        Outside = NRNG,
    }
}

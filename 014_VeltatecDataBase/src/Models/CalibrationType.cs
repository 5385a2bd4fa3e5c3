/*
 * Five calibration types 0–4; every alias resolves to Linear (0) or NonLinear (1), e.g. Exponent
 * equals NonLinear, while Gost352282024, Additive and Multiplicative have no aliases.
 */
namespace Veltatec.DataBase.Models
{
    public enum CalibrationType
    {
        Linear = 0,
        NonLinear = 1,
        Gost352282024 = 2,
        Additive = 3,
        Multiplicative = 4,
        NotLinear = NonLinear,
        Calibration = Linear,
        Normal = Linear,
        SimpleLinear = Linear,
        Single = Linear,
        Internal = Linear,
        External = Linear,
        Exponent = NonLinear,
        Linearization = NonLinear,
        Autonomous = NonLinear,
        BroadRe = NonLinear,
        HomoGlobin = NonLinear,
    }
}

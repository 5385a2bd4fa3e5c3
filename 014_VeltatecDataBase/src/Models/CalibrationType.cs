namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Stored as integers; keep existing numbers unchanged.
    /// </summary>
    public enum CalibrationType
    {
        Linear = 0,
        NonLinear = 1
    }
}

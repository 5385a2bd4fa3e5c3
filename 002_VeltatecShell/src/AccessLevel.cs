namespace Veltatec.Shell
{
    /// <summary>
    /// Access level granted by the password window
    /// </summary>
    public enum AccessLevel
    {
        /// <summary>
        /// Order matters: callers test level &gt; None to mean unlocked.
        /// </summary>
        None = 0,
        User = 1,
        Admin = 2,
    }
}

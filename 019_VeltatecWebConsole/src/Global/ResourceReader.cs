namespace Veltatec.WebConsole
{
    /// <summary>
    /// Imported by the editor templates (using static); they call none of its members.
    /// </summary>
    public static class ResourceReader
    {
    }
}

namespace WebConsole.UI
{
    /// <summary>
    /// Imported by the editor templates (using static); they call none of its members.
    /// </summary>
    public static class Utils
    {
    }
}

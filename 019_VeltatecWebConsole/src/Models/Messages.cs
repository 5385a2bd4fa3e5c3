/*
 * Builds the key from type and code, each padded to five digits (type 3 and code 12 give
 * DictMessage0000300012), falling back to a generic text.
 */
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models
{
    public static class Messages
    {
        public static string GetMessage(ushort errorType, ushort errorCode)
        {
            return Resources.Resources.ResourceManager.GetString(
                $"DictMessage{errorType:00000}{errorCode:00000}", Resources.Resources.Culture) ?? Resources.Resources.DictErrorMessageEmpty;
        }
    }
}

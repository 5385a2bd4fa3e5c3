/*
 * Looks up a localized scheduler action name by resource key, returning the action text unchanged
 * when no entry exists.
 */
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models
{
	public static class ActionNames
	{
		public static string GetActionName(string action)
		{
			return Resources.Resources.ResourceManager.GetString($"VmSchedulerActionName{action}", Resources.Resources.Culture) ?? action;
		}
	}
}

/*
 * Looks up a unit caption under a Unit_ key, returning the input unit when nothing matches.
 */
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models
{
	public static class UnitNames
	{
		public static string GetUnitName(string unit)
		{
			return Resources.Resources.ResourceManager.GetString($"Unit_{unit}", Resources.Resources.Culture) ?? unit;
		}
	}
}

/*
 * Returns the localized caption for a sensor unit, or the unit text unchanged when no resource
 * exists.
 */
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models
{
	public class SensorUnits
	{
		public static string GetUnit(string unit)
		{
			return Resources.Resources.ResourceManager.GetString($"SensorUnit_{unit}", Resources.Resources.Culture) ?? unit;
		}
	}
}

/*
 * Maps sensor type ids and safe-zone types to localized captions through prefixed resource keys.
 */
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models
{
	public static class SensorNames
	{
		public static string GetTypeName(int typeId)
		{
			// The id is padded to three digits, so 7 gives Sensor_007, and unknown ids share one
			// placeholder.
			return Resources.Resources.ResourceManager.GetString($"Sensor_{typeId:D3}", Resources.Resources.Culture)
				?? Resources.Resources.Sensor_Empty;
		}
		
		public static string GetSafeZoneTypeName(string type)
		{
			return Resources.Resources.ResourceManager.GetString($"SafeZoneType{type}", Resources.Resources.Culture)
				?? type;
		}
	}
}

/*
 * Looks up calibration formula captions by a resource key built from the formula's numeric value.
 */
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models
{
	public static class FormulaNames
	{
		public static string GetFormulaName(int formula)
		{
			return Resources.Resources.ResourceManager.GetString($"CalibrationFormula{formula}", Resources.Resources.Culture) ?? formula.ToString();
		}

		public static string GetFormulaName(CalibrationFormula formula)
		{
			// The key uses the int value, but the fallback is the enum member name rather than the
			// number.
			return Resources.Resources.ResourceManager.GetString($"CalibrationFormula{(int)formula}", Resources.Resources.Culture) ?? formula.ToString();
		}
	}
}

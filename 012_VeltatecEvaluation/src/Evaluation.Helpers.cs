/*
 * Static helpers for evaluating chromatograms. They translate component names through alias
 * tables, round and compare concentrations at set decimal places, and pick a tolerance value by
 * concentration band. They also rescale peak areas to a reference pressure and compute methane
 * content and an expanded uncertainty. The pressure correction and the methane calculation change
 * the peaks of the chromatogram passed in.
 */
using Veltatec.DataBase.Models;
using Veltatec.Evaluation.CalcLib31371720;
using System;
using System.Collections.Generic;
using System.Linq;
using Unit = Veltatec.DataBase.Models.Unit;

namespace Veltatec.Evaluation
{
	public static partial class Evaluation
	{

		public static string ToGost347232021Name(string name)
		{
			if (string.IsNullOrWhiteSpace(name)) return name;
			// If the alias lookup gives null, the name is returned unchanged. Null or blank names
			// skip the lookup entirely.
			return Gost347232021Aliases.Forward[name] ?? name;
		}

		public static string FromGost347232021Name(string name)
		{
			if (string.IsNullOrWhiteSpace(name)) return name;
			return Gost347232021Aliases.Reverse[name] ?? name;
		}

		public static string ToGost3137172020Name(this string name)
		{
			if (string.IsNullOrWhiteSpace(name)) return name;
			return Gost3137172020Aliases.Forward[name] ?? name;
		}

		public static string FromGost3137172020Name(string name)
		{
			if (string.IsNullOrWhiteSpace(name)) return name;
			return Gost3137172020Aliases.Reverse[name] ?? name;
		}

		/// <summary>
		/// Rounds to two significant digits when the leading two digits are below 30, otherwise to
		/// one. For example, 0.0123 gives 0.012, 25 stays 25, and 45 becomes 40 because Math.Round
		/// rounds midpoints to even.
		/// </summary>
		public static double INS_RoundGSO(double val)
		{
			if (Math.Abs(val) < 1e-15) return 0;
			var k = (int)Math.Log10(Math.Abs(val));
			var m = k;
			if (Math.Abs(val) > 1.0) m += 1;
			// Dividing by 10^(m-2) leaves the leading two digits of |val| as an integer. For
			// example, 0.0123 has k = m = -1, so 0.0123 / 10^-3 = 12.3.
			var p = (int)(val / Math.Pow(10.0, m - 2)) < 30 ? +1 : 0;
			p -= k;
			if (Math.Abs(val) < 1.0) p += 1;
			var x = Math.Pow(10.0, p);
			return Math.Round(val * x) / x;
		}

		/// <param name="conc"> 
		///   - значение концентрации,
		/// </param>
		/// <param name="limit">
		///   - значение границы,
		/// </param>
		/// <param name="zero"> 
		///   - знаков после запятой при округлении,
		/// </param>
		public static Int32 INS_ConcCompare(double conc, double limit, Int32 zero)
		{
			// The concentration is rounded to `zero` places before subtracting the limit. For
			// example, conc 1.2345, zero 2 and limit 1.23 round to 1.23, so the result is 0
			// (equal).
			var d = (int)Math.Round(conc*Math.Pow(10, zero))/Math.Pow(10, zero) - limit;
			if (Math.Abs(d) < 2.220446049250313e-16)
				return 0;
			if (d < 0)
				return -1;
			return +1;
		}

		/// <summary>
		/// Each bound uses its own rounding: conc rounded to zl places is checked against fl, and
		/// conc rounded to zr places against fr. Both bounds are inclusive.
		/// </summary>
		public static Boolean INS_ConcInRange(double conc, double fl, double fr, Int32 zl, Int32 zr)
		{
			if (Rnd(conc, zl) < fl)
				return false;
			if (Rnd(conc, zr) > fr)
				return false;
			return true;
		}

		static double Rnd(double x, Int32 n)
		{
			var y = x*Math.Pow(10, n);
			return Math.Round(y)/Math.Pow(10, n);
		}

		public static double INS_MixtureTolerance(double conc)
		{
			// Each band's upper boundary belongs to that band, so 0.01 gives 20 and anything above
			// 99 gives 0.05.
			if (conc <= 0.005) return 30;
			if (conc > 0.005 && conc <= 0.01) return 20;
			if (conc > 0.01 && conc <= 0.1) return 15;
			if (conc > 0.1 && conc <= 1) return 7;
			if (conc > 1 && conc <= 10) return 5;
			if (conc > 10 && conc <= 90) return 2;
			if (conc > 90 && conc <= 99) return 0.5;
			return 0.05;
		}

		public static void AreasPressureCorrection(ref Chromatogram chromatogram, bool concentrationsPressureCorrection = false)
		{
			if (chromatogram.AtmospherePressure > 0)
			{
				// If the pressure is 90% of the reference, values are scaled by about 1.111. A
				// non-positive pressure leaves every peak untouched. With concentration correction
				// on, BaseConcentration is overwritten with the corrected value.
				var multiplier = ReferencePressurekPa / chromatogram.AtmospherePressure;
				foreach (var peak in chromatogram.Peaks)
				{
					peak.Area *= multiplier;
					if (concentrationsPressureCorrection)
					{
						peak.Concentration *= multiplier;
						peak.BaseConcentration = peak.Concentration;
					}
				}
			}
		}

		public static void CalcMethane3137172020(ref Chromatogram chromatogram)
		{
			// The two arrays run in the same peak order: concentrations here, uncertainties below.
			// Both are keyed by the translated names.
			var fractions = 
				chromatogram.Peaks
					.Select(x => new Fraction_t { idx = ToGost3137172020Name(x.NameId), x = x.Concentration })
					.ToArray();

			var fractionsU =
				chromatogram.Peaks
					.Select(x => new Fraction_t { idx = ToGost3137172020Name(x.NameId), x = x.UConcentration })
					.ToArray();

			var methane = CalcLib31371720.CalcLib31371720.CalcMethane(fractions, (uint)fractions.Length);
			var methaneU = CalcLib31371720.CalcLib31371720.CalcMethaneU(fractionsU, (uint)fractionsU.Length);

			var methanePeak = chromatogram.Peaks.Find(x => x.NameId == MethaneNameId);
			if (methanePeak != null)
			{
				methanePeak.Concentration = methane;
				methanePeak.UConcentration = methaneU;
				methanePeak.BaseConcentration = methane;
				methanePeak.BaseUConcentration = methaneU;
			}
			else
			{
				// A missing methane peak is added, then found again so its uncertainty and base
				// values can be set.
				chromatogram.AddPeak(MethaneNameId, 0, 0, 0, methane, 0, 0, 0, Unit.E_molar, "");
				methanePeak = chromatogram.Peaks.Find(x => x.NameId == MethaneNameId);
				methanePeak.UConcentration = methaneU;
				methanePeak.BaseConcentration = methane;
				methanePeak.BaseUConcentration = methaneU;
			}
		}

		/// <summary>
		/// Характеристика абсолютной суммарной стандартной неопределенности результата анализа
		/// </summary>
		/// <param name="U0A"> 
		///   характеристика абсолютной случайной составляющей стандартной неопределенности результата измерений, %
		/// </param>   
		/// <param name="U0B_Pressure"> 
		///   характеристика абсолютной систематической составляющей стандартной неопределенности 
		///   результата измерений за счет погрешности измерений атмосферного давления, %
		/// </param>   
		/// <param name="mixtures"> 
		///   характеристика абсолютной систематической составляющей стандартной неопределенности 
		///   результата измерений за счет погрешности смеси сравнения, %
		/// </param>
		public static double CalcU0_3137172020_AnnexA(Peak peak, 
			double U0A,
			double U0B_Pressure,
			IEnumerable<Mixture> mixtures)
		{
			// The pressure term is divided by √3 and squared. Each non-null mixture with a
			// matching component of positive concentration adds its squared relative uncertainty
			// times 50.
			var u0b_Sample = U0B_Pressure / Math.Sqrt(3);
			u0b_Sample *= u0b_Sample;
			foreach (var m in mixtures)
				if (m != null)
				{
					var c = m.Concentrations.FirstOrDefault(x => x.NameId == peak.NameId);
					if (c != null)
						if (c.Concentration > 0)
						{
							var ucon = c.Uncertainty / c.Concentration * 50;
							u0b_Sample += ucon * ucon;
						}
				}
			// This is the root-sum-square times 2. For example, U0A = 1 with no pressure or
			// mixture terms gives 2.
			return 2.0 * Math.Sqrt(U0A * U0A + u0b_Sample);
		}
	}

}

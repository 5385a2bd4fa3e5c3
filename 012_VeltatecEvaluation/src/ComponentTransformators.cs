/*
 * Converts the concentrations of selected chromatogram peaks into other units.
 * ApplyTransformations first runs IdentityTransformation, which copies each peak's Concentration,
 * UConcentration and Unit into its Raw fields. It then hands each (formula, NameId list) pair from
 * TransformedPeaks to one converter, passing TransformationParameters or the temperature callback
 * where a formula needs them. Converters compute from the Raw fields, rewrite Concentration and
 * Unit of listed peaks, zero their uncertainty and set IsTransformed. They return 0 on success, or
 * -1, -2 or -3 for a missing parameter, a wrong source unit, or a zero divisor or missing table
 * value, and they set AssayType to Chromatography on failure.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltatec.Evaluation
{
	public static class ComponentTransformators
	{
		/// <summary>
		/// Одинарное преобразование - тождественное
		/// </summary>
		public static int IdentityTransformation(ref Chromatogram chromatogram)
		{
			// Marks every peak as untransformed and snapshots its current values into the Raw
			// fields; a peak that no formula lists keeps these values unchanged.
			foreach (var peak in chromatogram.Peaks)
			{
				peak.IsTransformed = false;
				peak.RawConcentration = peak.Concentration;
				peak.RawUConcentration = peak.UConcentration;
				peak.RawUnit = peak.Unit;
			}

			// Always returns 0, and ApplyTransformations ignores the result.
			return 0;
		}

		/// <summary>
		/// Тождественное преобразование, затем пересчёты хроматограммы из TransformedPeaks
		/// </summary>
		public static void ApplyTransformations(ref Chromatogram chromatogram, ILogger logger, Func<MeasureTemperature> measureTemperature)
		{
			// Must run before any converter, because the converters read RawConcentration and
			// RawUnit, which are set here.
			IdentityTransformation(ref chromatogram);
			// With no formulas listed, the chromatogram keeps only the identity values.
			if(chromatogram.TransformedPeaks == null) return;

			// Pairs run in list order. Each converter reads the Raw fields, so a later pair naming
			// the same NameId overwrites an earlier result instead of building on it.
			foreach(Pair<TransformationFormula, List<string>> peaks in chromatogram.TransformedPeaks)
			{
				// A formula with no matching case leaves retval at 0, so it is skipped with no log
				// entry.
				int retval = 0;
				switch(peaks.First)
				{
					case TransformationFormula.MassConcentrationToMassPercentage:
						logger.Info("Выполняется пересчёт компонентов \"Масс. конц. (г/м3) в масс. долю (%масс)\" с параметрами {0}", string.Join(", ", chromatogram.TransformationParameters));
						retval = MassConcentrationToMassPercentage(ref chromatogram, chromatogram.TransformationParameters, peaks.Second);
						break;
					case TransformationFormula.MassConcentrationToOrganicallyBoundChlorine:
						logger.Info("Выполняется пересчёт компонентов \"Масс. конц. (мг/л) в масс. долю органически связанного хлора (ppm)\" с параметрами {0}", string.Join(", ", chromatogram.TransformationParameters));
						retval = MassConcentrationToOrganicallyBoundChlorinePPM(ref chromatogram, chromatogram.TransformationParameters, peaks.Second);
						break;
					case TransformationFormula.MolarFractionToMassFraction:
						logger.Info("Выполняется пересчёт компонентов \"Молярная доля (%мол) в массовую долю (%масс)\"");
						retval = MolarFractionToMassFraction(ref chromatogram, peaks.Second);
						break;
					case TransformationFormula.MolarFractionToMassPPM:
						logger.Info("Выполняется пересчёт компонентов \"Молярная доля (%мол) в ppm (масс)\"");
						retval = MolarFractionToMassPPM(ref chromatogram, peaks.Second);
						break;
					case TransformationFormula.FractionToPPM:
						logger.Info("Выполняется пересчёт компонентов \"Проценты в PPM того же типа\"");
						retval = FractionToPPM(ref chromatogram, peaks.Second);
						break;
					case TransformationFormula.MassConcentrationToMassPPM:
						logger.Info("Выполняется пересчёт компонентов \"Масс. конц. (г/м3) в масс. долю (ppm)\" с параметрами {0}", string.Join(", ", chromatogram.TransformationParameters));
						retval = MassConcentrationToMassPPM(ref chromatogram, chromatogram.TransformationParameters, peaks.Second);
						break;
					case TransformationFormula.MassConcentrationToOBCNaphtaPPM:
						logger.Info("Выполняется пересчёт компонентов \"Масс. конц. (мг/л) в масс. долю орг. связ. хлора в пересчёте на нафту (ppm)\" с параметрами {0}", string.Join(", ", chromatogram.TransformationParameters));
						retval = MassConcentrationToOBCNaphtaPPM(ref chromatogram, chromatogram.TransformationParameters, peaks.Second);
						break;
					case TransformationFormula.MolarFractionToVolPPM_AGCC:
						logger.Info("Выполняется пересчёт компонентов \"Молярная доля (%мол) в ppm (об) АГХК\"");
						retval = MolarFractionToVolPPMAGCC(ref chromatogram, peaks.Second);
						break;
					case TransformationFormula.MolarFractionToVolPPM:
						logger.Info("Выполняется пересчёт компонентов \"Молярная доля (%мол) в ppm (об)\"");
						// The temperature callback is invoked only for the two molar-to-volume
						// formulas, once per such pair.
						retval = MolarFractionToVolPPM(ref chromatogram, peaks.Second, measureTemperature());
						break;
					case TransformationFormula.MolarFractionToVolFraction:
						logger.Info("Выполняется пересчёт компонентов \"Молярная доля (%мол) в объёмную долю (%об)\"");
						retval = MolarFractionToVolFraction(ref chromatogram, peaks.Second, measureTemperature());
						break;
					case TransformationFormula.MolarFractionToVolFractionLiquid:
						logger.Info("Выполняется пересчёт компонентов \"Молярная доля (%мол) в объёмную долю (%об) УВ в жидком состоянии\" с параметрами {0}", string.Join(", ", chromatogram.TransformationParameters));
						retval = MolarFractionToVolFractionLiquid(ref chromatogram, chromatogram.TransformationParameters, peaks.Second);
						break;
					case TransformationFormula.PPMToFraction:
						logger.Info("Выполняется пересчёт компонентов \"PPM в проценты того же типа\"");
						retval = PPMToFraction(ref chromatogram, peaks.Second);
						break;
				}
				// This only logs; the converter has already set AssayType. The loop goes on with
				// the next pair after a failure.
				if(retval == -1) logger.Error("Отсутствуют необходимые параметры для пересчёта. Измерение помечено как неверное.");
				else if(retval == -2) logger.Error("Исходные единицы измерения одного или нескольких компонентов неверны. Измерение помечено как неверное.");
				else if(retval == -3) logger.Error("В процессе пересчёта получен 0 в знаменателе. Измерение помечено как неверное.");
			}
		}

		/// <summary>
		/// Пересчёт из массовой концентрации в массовую долю
		/// </summary>
		public static int MassConcentrationToMassPercentage(ref Chromatogram chromatogram,
			Dictionary<string, double> values, List<string> nameIds)
		{
			// A missing Density and a density below double.Epsilon, zero or negative, both give
			// -1. This check and the unit check run before any peak is changed, so -1 or -2 leaves
			// listed peaks at their identity values.
			if (!values.TryGetValue("Density", out var density) || density < double.Epsilon)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -1;
			}

			// Only listed peaks must be in kg_m3; other peaks are never read here.
			if (chromatogram.Peaks.Any(x => nameIds.Contains(x.NameId) && x.RawUnit != Unit.kg_m3))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			// Scaling density by 10 gives Concentration = Raw / (10 × density). For example, Raw 5
			// with density 0.8 gives 5 / 8 = 0.625 %mass.
			density *= 10.0;
			foreach (var peak in chromatogram.Peaks)
			{
				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					peak.Concentration = peak.RawConcentration / density;
					peak.UConcentration = 0;
					peak.Unit = Unit.PercentMass;
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из массовой концентрации в массовое содержание
		/// </summary>
		public static int MassConcentrationToMassPPM(ref Chromatogram chromatogram,
			Dictionary<string, double> values, List<string> nameIds)
		{
			if (!values.TryGetValue("Density", out var density) || density < double.Epsilon)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -1;
			}

			if (chromatogram.Peaks.Any(x => nameIds.Contains(x.NameId) && x.RawUnit != Unit.kg_m3))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			foreach (var peak in chromatogram.Peaks)
			{
				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					// For example, Raw 2 with density 0.8 gives 2 × 1000 / 0.8 = 2500 ppm, which
					// is 10,000 times the 0.25 that the percentage conversion would give.
					peak.Concentration = peak.RawConcentration * 1000.0 / density;
					peak.UConcentration = 0;
					peak.Unit = Unit.Ppm;
				}
			}

			return 0;
		}

		/// <summary>
		/// Requires a positive Density and ug_l source units on listed peaks. Each result is the
		/// NameId's OrganicallyBoundChlorine coefficient times Raw, divided by density.
		/// </summary>
		public static int MassConcentrationToOrganicallyBoundChlorinePPM(ref Chromatogram chromatogram, Dictionary<string, double> values, List<string> nameIds)
		{
			if (!values.TryGetValue("Density", out var density) || density < double.Epsilon)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -1;
			}

			if (chromatogram.Peaks.Any(x => nameIds.Contains(x.NameId) && x.RawUnit != Unit.ug_l))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			foreach (var peak in chromatogram.Peaks)
			{
				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					peak.Concentration = ComponentTransformationsData.OrganicallyBoundChlorine.GetOrDefault(peak.NameId) * peak.RawConcentration / density;
					peak.UConcentration = 0;
					peak.Unit = Unit.Ppm;
				}
			}

			return 0;
		}

		/// <summary>
		/// Same rules as the chlorine conversion above, with the result further divided by
		/// NaphtaFraction. Both parameters must be present and positive, or the method returns -1.
		/// </summary>
		public static int MassConcentrationToOBCNaphtaPPM(ref Chromatogram chromatogram, Dictionary<string, double> values, List<string> nameIds)
		{
			// The || chain short-circuits, so NaphtaFraction is looked up only after density
			// passes.
			if (!values.TryGetValue("Density", out var density) || density < double.Epsilon ||
				!values.TryGetValue("NaphtaFraction", out var naphtaFraction) || naphtaFraction < double.Epsilon)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -1;
			}

			if (chromatogram.Peaks.Any(x => nameIds.Contains(x.NameId) && x.RawUnit != Unit.ug_l))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			foreach (var peak in chromatogram.Peaks)
			{
				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					// For example, coefficient 0.5, Raw 100, density 0.8 and NaphtaFraction 0.25
					// give 0.5 × 100 / 0.8 / 0.25 = 250 ppm.
					peak.Concentration = ComponentTransformationsData.OrganicallyBoundChlorine.GetOrDefault(peak.NameId) * peak.RawConcentration / density / naphtaFraction;
					peak.UConcentration = 0;
					peak.Unit = Unit.Ppm;
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из мольной доли в массовую долю
		/// </summary>
		public static int MolarFractionToMassFraction(ref Chromatogram chromatogram, List<string> nameIds)
		{
			// Every peak, listed or not, must be in PercentMole, because the mass sum below runs
			// over the whole chromatogram.
			if (chromatogram.Peaks.Any(x => x.RawUnit != Unit.PercentMole))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			double sumMass = 0;
			foreach (var peak in chromatogram.Peaks)
			{
				// Each mass share is molar mass times mole percent. The 0.01 × 0.001 factor
				// cancels in the later normalisation.
				var mass = ComponentTransformationsData.MolarMass.GetOrDefault(peak.NameId) * peak.RawConcentration * 0.01 * 0.001;
				sumMass += mass;

				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					peak.Concentration = mass;
					peak.UConcentration = 0;
					peak.Unit = Unit.PercentMass;
				}
			}

			// A zero total gives -3. By then listed peaks are already marked transformed and hold
			// their unnormalised mass.
			if (sumMass == 0)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -3;
			}
			else
			{
				// For example, two peaks at 50 %mol with molar masses 16 and 44 give 0.008 and
				// 0.022, a sum of 0.03, so 26.67 and 73.33 %mass. Listed peaks are shares of the
				// whole mixture, so they need not total 100.
				foreach (var peak in chromatogram.Peaks)
				{
					if (nameIds.Contains(peak.NameId))
						peak.Concentration *= 100.0 / sumMass;
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из мольной доли в содержание / массовую долю в ppm
		/// </summary>
		public static int MolarFractionToMassPPM(ref Chromatogram chromatogram, List<string> nameIds)
		{
			if (chromatogram.Peaks.Any(x => x.RawUnit != Unit.PercentMole))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			double sumMass = 0;
			foreach (var peak in chromatogram.Peaks)
			{
				var mass = ComponentTransformationsData.MolarMass.GetOrDefault(peak.NameId) * peak.RawConcentration * 0.01 * 0.001;
				sumMass += mass;

				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					peak.Concentration = mass;
					peak.UConcentration = 0;
					peak.Unit = Unit.Ppm;
				}
			}

			if (sumMass == 0)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -3;
			}
			else
			{
				// Same mass sum as MolarFractionToMassFraction; only the scale differs, 1,000,000
				// instead of 100. The earlier example therefore gives about 266,667 and 733,333
				// ppm.
				foreach (var peak in chromatogram.Peaks)
				{
					if (nameIds.Contains(peak.NameId))
						peak.Concentration *= 1000000.0 / sumMass;
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из мольной доли / объёмной доли в ppm
		/// </summary>
		public static int FractionToPPM(ref Chromatogram chromatogram, List<string> nameIds)
		{
			// Only listed peaks are checked, and any of three percent units is accepted; the guard
			// means one case of the switch below always matches.
			if (chromatogram.Peaks.Any(x => nameIds.Contains(x.NameId) &&
				x.RawUnit != Unit.PercentMole && x.RawUnit != Unit.PercentMass && x.RawUnit != Unit.PercentVolume))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			foreach (var peak in chromatogram.Peaks)
			{
				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					// Percent to ppm is a factor of 10,000, so 0.25 % becomes 2500.
					peak.Concentration = peak.RawConcentration * 10000.0;
					peak.UConcentration = 0;
					switch (peak.RawUnit)
					{
						case Unit.PercentMole:
							peak.Unit = Unit.PpmMole;
							break;
						case Unit.PercentVolume:
							peak.Unit = Unit.uml_m3;
							break;
						case Unit.PercentMass:
							peak.Unit = Unit.Ppm;
							break;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из мольной доли в объёмную долю в ppm (АГСС)
		/// </summary>
		public static int MolarFractionToVolPPMAGCC(ref Chromatogram chromatogram, List<string> nameIds)
		{
			// Here only listed peaks must be PercentMole, yet the mass sum below still includes
			// every peak.
			if (chromatogram.Peaks.Any(x => nameIds.Contains(x.NameId) && x.RawUnit != Unit.PercentMole))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			double sumMass = 0;
			foreach (var peak in chromatogram.Peaks)
			{
				var mass = ComponentTransformationsData.MolarMass.GetOrDefault(peak.NameId) * peak.RawConcentration * 0.01 * 0.001;
				sumMass += mass;

				// Listed peaks whose Density table value is 0 are skipped in all three passes, so
				// they keep IsTransformed false and their identity values.
				if (nameIds.Contains(peak.NameId) && ComponentTransformationsData.Density.GetOrDefault(peak.NameId) != 0)
				{
					peak.IsTransformed = true;
					peak.Concentration = mass;
					peak.UConcentration = 0;
					peak.Unit = Unit.uml_m3;
				}
			}

			if (sumMass == 0)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -3;
			}
			else
			{
				// Second pass: each mass fraction (mass / sumMass) divided by the component's
				// density gives a volume share, summed over the listed peaks only.
				double sumVol = 0;
				foreach (var peak in chromatogram.Peaks)
				{
					if (nameIds.Contains(peak.NameId) && ComponentTransformationsData.Density.GetOrDefault(peak.NameId) != 0)
					{
						peak.Concentration /= sumMass;
						peak.Concentration /= ComponentTransformationsData.Density.GetOrDefault(peak.NameId, 1);
						sumVol += peak.Concentration;
					}
				}

				if (sumVol == 0)
				{
					chromatogram.AssayType = AssayType.Chromatography;
					return -3;
				}
				else
				{
					// Volume shares are scaled so the listed peaks total 1,000,000. For example,
					// mass fractions 0.4 and 0.6 with densities 0.5 and 1.0 give 0.8 and 0.6, a
					// sum of 1.4, so about 571,429 and 428,571 ppm.
					foreach (var peak in chromatogram.Peaks)
					{
						if (nameIds.Contains(peak.NameId) && ComponentTransformationsData.Density.GetOrDefault(peak.NameId) != 0)
							peak.Concentration *= 1000000.0 / sumVol;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из мольной доли в объемную долю в ppm
		/// </summary>
		public static int MolarFractionToVolPPM(ref Chromatogram chromatogram, List<string> nameIds, MeasureTemperature temperature)
		{
			// Every peak must be PercentMole and needs a table factor below, since all peaks
			// contribute to the volume sum.
			if (chromatogram.Peaks.Any(x => x.RawUnit != Unit.PercentMole))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			// The MeasureTemperature value is used directly as a column index into the
			// per-component arrays.
			var t = (int)temperature;

			double concVol = 0;

			foreach (var peak in chromatogram.Peaks)
			{
				double d = 0;
				// ZTableDG1 gives the factor directly. A component found only in SummationCoeff
				// uses 1 − b², where b is its coefficient at that index. An index past the array
				// end, a NameId in neither table, or a factor of 0 returns -3.
				if (ComponentTransformationsData.ZTableDG1.TryGetValue(peak.NameId, out var a1))
				{
					if (a1.Length <= t)
					{
						chromatogram.AssayType = AssayType.Chromatography;
						return -3;
					}
					else
						d = a1[t];
				}
				else if (ComponentTransformationsData.SummationCoeff.TryGetValue(peak.NameId, out var a2))
				{
					if (a2.Length <= t)
					{
						chromatogram.AssayType = AssayType.Chromatography;
						return -3;
					}
					else
						d = 1.0 - a2[t] * a2[t];
				}
				else
				{
					chromatogram.AssayType = AssayType.Chromatography;
					return -3;
				}

				// These -3 exits can occur after earlier listed peaks have already received
				// unnormalised values and been marked transformed.
				if (d == 0)
				{
					chromatogram.AssayType = AssayType.Chromatography;
					return -3;
				}

				// For example, two peaks at 50 %mol with factors 0.99 (b = 0.1) and 0.98 give 49.5
				// and 49, a sum of 98.5.
				var conc = d * peak.RawConcentration;
				concVol += conc;

				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					peak.Concentration = conc;
					peak.UConcentration = 0;
					peak.Unit = Unit.uml_m3;
				}
			}

			if (concVol == 0)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -3;
			}
			else
			{
				// Scaling by 1,000,000 / sum turns that example into about 502,538 and 497,462
				// ppm.
				foreach (var peak in chromatogram.Peaks)
				{
					if (nameIds.Contains(peak.NameId))
						peak.Concentration *= 1000000.0 / concVol;
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из мольной доли в объёмную долю
		/// </summary>
		public static int MolarFractionToVolFraction(ref Chromatogram chromatogram, List<string> nameIds, MeasureTemperature temperature)
		{
			// Same factor lookup and exit rules as MolarFractionToVolPPM. Only the unit and the
			// final scale of 100 differ, so the two methods must change together.
			if (chromatogram.Peaks.Any(x => x.RawUnit != Unit.PercentMole))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			var t = (int)temperature;

			double concVol = 0;

			foreach (var peak in chromatogram.Peaks)
			{
				double d = 0;
				if (ComponentTransformationsData.ZTableDG1.TryGetValue(peak.NameId, out var a1))
				{
					if (a1.Length <= t)
					{
						chromatogram.AssayType = AssayType.Chromatography;
						return -3;
					}
					else
						d = a1[t];
				}
				else if (ComponentTransformationsData.SummationCoeff.TryGetValue(peak.NameId, out var a2))
				{
					if (a2.Length <= t)
					{
						chromatogram.AssayType = AssayType.Chromatography;
						return -3;
					}
					else
						d = 1.0 - a2[t] * a2[t];
				}
				else
				{
					chromatogram.AssayType = AssayType.Chromatography;
					return -3;
				}

				if (d == 0)
				{
					chromatogram.AssayType = AssayType.Chromatography;
					return -3;
				}

				var conc = d * peak.RawConcentration;
				concVol += conc;

				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					peak.Concentration = conc;
					peak.UConcentration = 0;
					peak.Unit = Unit.PercentVolume;
				}
			}

			if (concVol == 0)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -3;
			}
			else
			{
				// With the earlier example (49.5 and 49 out of 98.5), this gives about 50.25 and
				// 49.75 %vol.
				foreach (var peak in chromatogram.Peaks)
				{
					if (nameIds.Contains(peak.NameId))
						peak.Concentration *= 100.0 / concVol;
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из мольной доли в объёмную долю сжиженных газов
		/// </summary>
		public static int MolarFractionToVolFractionLiquid(ref Chromatogram chromatogram,
			Dictionary<string, double> values, List<string> nameIds)
		{
			// Temperature must be present and within −50 to 50, or the method returns -1. This
			// check comes before the unit check.
			if (!values.TryGetValue("Temperature", out var temperature) || Math.Abs(temperature) > 50.0)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -1;
			}

			// Maps temperature to a table column in 5-degree steps: −50 gives 0, 0 gives 10, 50
			// gives 20, and 12.4 gives round(12.48) = 12. Math.Round rounds halves to even, so
			// −47.5 (2.5) gives 2.
			int t = (int)Math.Round((temperature + 50.0) / 5.0, 0);

			if (chromatogram.Peaks.Any(x => x.RawUnit != Unit.PercentMole))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			double concVol = 0;

			foreach (var peak in chromatogram.Peaks)
			{
				var mass = ComponentTransformationsData.MolarMass.GetOrDefault(peak.NameId);
				double density = 0;

				// A component missing from Gost28656TableA1 keeps density 0 and triggers -3 below,
				// as does a zero molar mass, so every peak needs both values.
				if (ComponentTransformationsData.Gost28656TableA1.TryGetValue(peak.NameId, out var d))
				{
					if (d.Length <= t)
					{
						chromatogram.AssayType = AssayType.Chromatography;
						return -3;
					}

					density = d[t];
				}

				if (mass == 0 || density == 0)
				{
					chromatogram.AssayType = AssayType.Chromatography;
					return -3;
				}

				// Molar mass times mole percent over liquid density gives each volume share. For
				// example, 44.1 × 60 / 0.5 = 5292 and 58.12 × 40 / 0.56 ≈ 4151.4, a sum of about
				// 9443.4.
				var conc = mass * peak.RawConcentration / density;
				concVol += conc;

				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					peak.Concentration = conc;
					peak.UConcentration = 0;
					peak.Unit = Unit.PercentVolume;
				}
			}

			if (concVol == 0)
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -3;
			}
			else
			{
				// Scaling by 100 / sum gives about 56.04 and 43.96 %vol for that example.
				foreach (var peak in chromatogram.Peaks)
				{
					if (nameIds.Contains(peak.NameId))
						peak.Concentration *= 100.0 / concVol;
				}
			}

			return 0;
		}

		/// <summary>
		/// Пересчёт из содержания в ppm в мольную долю / объёмную долю
		/// </summary>
		public static int PPMToFraction(ref Chromatogram chromatogram, List<string> nameIds)
		{
			// Only listed peaks are checked. Any of three ppm units is accepted, and the switch
			// below maps each back to its percent unit, reversing FractionToPPM.
			if (chromatogram.Peaks.Any(x => nameIds.Contains(x.NameId) &&
				x.RawUnit != Unit.PpmMole && x.RawUnit != Unit.Ppm && x.RawUnit != Unit.uml_m3))
			{
				chromatogram.AssayType = AssayType.Chromatography;
				return -2;
			}

			foreach (var peak in chromatogram.Peaks)
			{
				if (nameIds.Contains(peak.NameId))
				{
					peak.IsTransformed = true;
					// Division by 10,000 turns 2500 ppm into 0.25 %.
					peak.Concentration = peak.RawConcentration / 10000.0;
					peak.UConcentration = 0;
					switch (peak.RawUnit)
					{
						case Unit.PpmMole:
							peak.Unit = Unit.PercentMole;
							break;
						case Unit.uml_m3:
							peak.Unit = Unit.PercentVolume;
							break;
						case Unit.Ppm:
							peak.Unit = Unit.PercentMass;
							break;
					}
				}
			}

			return 0;
		}
	}
}

/*
 * Calculates power-law calibrations and sample concentrations for the 35228-2024 assay method. The
 * calibration path takes the last three chromatograms measured on each of two calibration
 * mixtures. It fits A = K·C^N per component and stores one coefficient set per component,
 * activating the calibration only when every check passes. The assay path inverts that fit for
 * each peak, unless an external value overrides it. It then fills derived properties and
 * uncertainties, stores the chromatogram and notifies the transfer client. Both paths open their
 * own database service from `_dbFactory` and dispose it before returning.
 */
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Evaluation;
using Veltatec.File;
using Veltatec.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using Peak = Veltatec.DataBase.Models.Peak;

namespace Veltatec.Processor
{
	public partial class WorkProcessor : IProcessor
	{
		private static readonly char[] _fileNameSeparator = new char[1] { '_' };

		private static readonly string[] _exclude53367Components = new string[5] { "carbon_disulfide", "dimethyl_sulfide", "methyl_ethyl_sulfide", "diethyl_sulfide", "thiophene" };

		#region GOST 35228-2024
		public bool Gost352282024CalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2)
			=> PowerCalibrationAssayProcessing(currentFlow, param1, param2, CalibrationType.Gost352282024, CalibrationFormula.power);

		/// <summary>
		/// Returns false without writing anything if fewer than three chromatograms exist for
		/// either mixture, if their peak components differ, or if either mixture is not configured.
		/// Otherwise a calibration record is always inserted, even a failing one.
		/// </summary>
		private bool PowerCalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2, CalibrationType calibrationType, CalibrationFormula formula)
		{
			using (IDbService dbService = _dbFactory())
			{
				// Only the last three ids are used: with five ids, Skip(2) keeps ids 3–5; with two
				// ids, the list has two items and the method returns false.
				List<Chromatogram> paramChromatograms1 = param1.Skip(Math.Max(0, param1.Count - 3)).Take(3).Select((Guid guid) => dbService.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();
				if (paramChromatograms1.Count != 3)
				{
					return false;
				}

				List<Chromatogram> paramChromatograms2 = param2.Skip(Math.Max(0, param2.Count - 3)).Take(3).Select((Guid guid) => dbService.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();
				if (paramChromatograms2.Count != 3)
				{
					return false;
				}

				// Only peaks with an empty ComponentGroupId take part in the fit.
				List<Peak> peaks1 = paramChromatograms1.SelectMany((Chromatogram x) => x.Peaks).Where((Peak x) => x.ComponentGroupId == Guid.Empty).ToList();
				List<Peak> peaks2 = paramChromatograms2.SelectMany((Chromatogram x) => x.Peaks).Where((Peak x) => x.ComponentGroupId == Guid.Empty).ToList();

				List<string> nameIds1 = peaks1.Select((Peak x) => x.NameId).Distinct().ToList();
				List<string> nameIds2 = peaks2.Select((Peak x) => x.NameId).Distinct().ToList();

				// Both distinct NameId lists must hold the same set of components in any order, or
				// the calibration is rejected.
				if (nameIds1.Count != nameIds2.Count || nameIds1.Any((string x) => !nameIds2.Contains(x)))
				{
					_logger.Error("Компоненты хроматограмм отличаются");
					return false;
				}

				Mixture mixture = dbService.Mixture.SelectActiveMixture(1, currentFlow);
				if (mixture == null)
				{
					_logger.Error("Градуировочная смесь(баллон) №1 не задана в настройках");
					return false;
				}

				// The mixture is flagged as used and saved before the fit, so this stays saved
				// even when the calibration later fails.
				if (!mixture.IsUsed)
				{
					mixture.IsUsed = true;
					dbService.Mixture.UpdateMixture(mixture);
				}

				Mixture mixture2 = dbService.Mixture.SelectActiveMixture(2, currentFlow);
				if (mixture2 == null)
				{
					_logger.Error("Градуировочная смесь(баллон) №2 не задана в настройках");
					return false;
				}

				if (!mixture2.IsUsed)
				{
					mixture2.IsUsed = true;
					dbService.Mixture.UpdateMixture(mixture2);
				}

				// IsOk starts false and is set only after all components and leftover mixture
				// entries are checked.
				Calibration calibration = new Calibration
				{
					Id = Guid.NewGuid(),
					CalibrationType = calibrationType,
					FlowNumber = currentFlow,
					Created = DateTime.Now,
					IsOk = false,
					AtmospherePressure = _device.AtmospherePressure,
					Formula = formula,
					MixtureChromatograms = new List<Pair<Guid, List<Guid>>> {
						new Pair<Guid, List<Guid>>(mixture.Id, paramChromatograms1.ConvertAll((Chromatogram x) => x.Id)),
						new Pair<Guid, List<Guid>>(mixture2.Id, paramChromatograms2.ConvertAll((Chromatogram x) => x.Id))
					}
				};

				bool isOk = true;
				foreach (string nameId in nameIds1)
				{
					List<double> area1 = peaks1.Where((Peak x) => x.NameId == nameId).Select((Peak x) => x.Area).ToList();
					List<double> area2 = peaks2.Where((Peak x) => x.NameId == nameId).Select((Peak x) => x.Area).ToList();

					// Matched concentrations are removed from the in-memory mixtures, so whatever
					// remains after the loop lists components that have no peaks.
					MixtureConcentration concentration = mixture.Concentrations.Find((MixtureConcentration x) => x.NameId == nameId);
					MixtureConcentration concentration2 = mixture2.Concentrations.Find((MixtureConcentration x) => x.NameId == nameId);

					Coefficient coefficient;
					if (concentration != null && concentration2 != null)
					{
						mixture.Concentrations.Remove(concentration);
						mixture2.Concentrations.Remove(concentration2);

						double avg1 = area1.Average();
						double avg2 = area2.Average();

						// The spread is shown as a percent of the mean. For example, areas 98, 100
						// and 102 give (102−98)/100·100 = 4.
						double dev1 = (area1.Max() - area1.Min()) / avg1 * 100.0;
						double dev2 = (area2.Max() - area2.Min()) / avg2 * 100.0;

						double chk1 = Evaluation.Evaluation.GetU0X352282024(nameId, concentration.Concentration);
						// The tolerance for the second mixture is 80% of its uncertainty, which is
						// tighter than the one for the first.
						double chk2 = 0.8 * Evaluation.Evaluation.GetU0X352282024(nameId, concentration2.Concentration);

						isOk = isOk && dev1 <= chk1 && dev2 <= chk2;

						// A = K * C ^ N => lg A = lg K + N lg C.
						double calibrationN = Math.Log10(avg1 / avg2) / Math.Log10(concentration.Concentration / concentration2.Concentration);
						// Example: C1=10, C2=1, A1=1000, A2=100 gives N = lg(10)/lg(10) = 1 and K
						// = 100/1^1 = 100.
						double calibrationK = avg2 / Math.Pow(concentration2.Concentration, calibrationN);

						coefficient = new Coefficient
						{
							Id = Guid.NewGuid(),
							CalibrationId = calibration.Id,
							NameId = nameId,
							IsOk = dev1 <= chk1 && dev2 <= chk2,
							CalibrationType = calibrationType,
							Formula = formula,
							Values = new Dictionary<string, double> {
								{"K", calibrationK},
								{"N", calibrationN},
								{"A1", avg1},
								{"A2", avg2},
								{"DeltaA1", dev1},
								{"DeltaA2", dev2},
								{"CalibrationCheck1", chk1},
								{"CalibrationCheck2", chk2},
								{"C1", concentration.Concentration},
								{"C2", concentration2.Concentration}
							}
						};
					}
					else
					{
						// Components missing from either mixture record all-zero values and fail
						// the calibration.
						coefficient = new Coefficient
						{
							Id = Guid.NewGuid(),
							CalibrationId = calibration.Id,
							NameId = nameId,
							IsOk = false,
							CalibrationType = calibrationType,
							Formula = formula,
							Values = new Dictionary<string, double> {
								{"K", 0.0},
								{"N", 0.0},
								{"A1", 0.0},
								{"A2", 0.0},
								{"DeltaA1", 0.0},
								{"DeltaA2", 0.0},
								{"CalibrationCheck1", 0.0},
								{"CalibrationCheck2", 0.0},
								{"C1", 0.0},
								{"C2", 0.0}
							}
						};

						isOk = false;
					}

					calibration.Coefficients.Add(coefficient);

					if (!coefficient.IsOk)
					{
						Component component = Evaluation.Evaluation.GetComponentByNameId(coefficient.NameId);
						// All-zero deltas and checks mark the placeholder case above, so the log
						// reports it as missing from the mixture certificate, not as a failed
						// check.
						if (coefficient.Values["DeltaA1"] == 0 && coefficient.Values["CalibrationCheck1"] == 0 &&
							coefficient.Values["DeltaA2"] == 0 && coefficient.Values["CalibrationCheck2"] == 0)
						{
							_logger.Warning("Компонент {0} - '{1}' не найден в паспорте градуировочной смеси", coefficient.NameId, component != null ? component.Name : "Неизвестный");
						}
						else
						{
							_logger.Warning("Компонент {0} - '{1}' не прошел - A1: {2:0.#####} | {3:0.#####}; A2: {4:0.#####} | {5:0.#####}", coefficient.NameId, component != null ? component.Name : "Неизвестный", coefficient.Values["DeltaA1"], coefficient.Values["CalibrationCheck1"], coefficient.Values["DeltaA2"], coefficient.Values["CalibrationCheck2"]);
						}
					}
				}

				int remCount = 0;
				foreach (MixtureConcentration concentration in mixture.Concentrations)
				{
					Component component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);
					_logger.Warning("Градуировочный компонент {0} - '{1}' из баллона 1 не найден", concentration.NameId, component != null ? component.Name : "Неизвестный");
					remCount++;
				}

				foreach (MixtureConcentration concentration2 in mixture2.Concentrations)
				{
					Component component2 = Evaluation.Evaluation.GetComponentByNameId(concentration2.NameId);
					_logger.Warning("Градуировочный компонент {0} - '{1}' из баллона 2 не найден", concentration2.NameId, component2 != null ? component2.Name : "Неизвестный");
					remCount++;
				}

				// Any leftover mixture component, or any failing coefficient, leaves the
				// calibration inactive.
				calibration.IsOk = remCount == 0 && isOk;
				dbService.Calibration.InsertCalibration(calibration);
				if (calibration.IsOk)
				{
					CalcOptions options = dbService.Option.SelectCalcOptions();

					// With global calibration the active calibration is set for flow -1 instead of
					// the current flow.
					dbService.Calibration.SetActiveCalibration(calibration.Id, options.IsGlobalCalibration ? -1 : currentFlow);
				}

				return calibration.IsOk;
			}
		}


		/// <summary>
		/// Returns true when the stored chromatogram keeps a non-Regular assay type. Throws if no
		/// chromatogram can be obtained in mole units.
		/// </summary>
		public bool Gost352282024AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype)
		{
			Chromatogram chromatogram = GetChromatograms(currentFlow, id, Unit.Mole, assayDate) 
				?? throw new Exception("Не могу получить хроматограммы");

			using (IDbService dbService = _dbFactory())
			{
				CalcOptions calcOptions = dbService.Option.SelectCalcOptions();
				Calibration calibration;
				// A check assay uses the calibration of the flow three below: a check on flow 5
				// selects the calibration of flow 2.
				if (atype == AssayType.Check)
				{
					if (!calcOptions.IsGlobalCalibration && currentFlow < 3)
					{
						throw new Exception("При выборе раздельных градуировок контрольный баллон подключается к потоку N+3 относительно пробы");
					}

					calibration = dbService.Calibration.SelectCurrentCalibration(currentFlow - 3, calcOptions.IsGlobalCalibration, CalibrationFormula.power);
				}
				else
				{
					calibration = dbService.Calibration.SelectCurrentCalibration(currentFlow, calcOptions.IsGlobalCalibration, CalibrationFormula.power);
				}

				if (calibration == null)
				{
					_logger.Error("Нет градуировки, обработка продолжится без нее");
				}
				else
				{
					chromatogram.CalibrationId = calibration.Id;
				}

				List<ExternalComponent> externalComponents = GetExternalComponents(id, currentFlow);

				// An external value takes precedence over the calibration. A negative external
				// value leaves the peak's concentration unchanged but still consumes the entry.
				// Without a calibration or an external value, the concentration is not touched.
				foreach (Peak peak in chromatogram.Peaks)
				{
					ExternalComponent externalComponent = externalComponents.Find((ExternalComponent x) => x.NameId == peak.NameId);
					if (externalComponent != null)
					{
						if (externalComponent.Concentration >= 0)
						{
							peak.Concentration = externalComponent.Concentration;
						}

						externalComponents.Remove(externalComponent);
					}
					else if (calibration != null)
					{
						Coefficient coefficient = calibration.Coefficients.Find((Coefficient x) => x.NameId == peak.NameId);

						if (coefficient != null && coefficient.Values.ContainsKey("K") && coefficient.Values.GetOrDefault("N", 0.0) != 0)
						{
							// Inverts A = K·C^N: with K=100, N=1 and area 500, lg C = (lg 500 − lg
							// 100)/1, so C = 5.
							double val = (Math.Log10(peak.Area) - Math.Log10(coefficient.Values["K"])) / coefficient.Values["N"];
							peak.Concentration = Math.Pow(10, val);

							if (peak.Concentration < 0.0001)
							{
								peak.Concentration = 0.0;
							}
						}
						else
						{
							// A missing coefficient, a missing K, or an N of zero yields zero
							// instead of a division by N.
							peak.Concentration = 0.0;
						}
					}

					// Keeps the pre-transformation value, because MakeProperties352282024 and
					// ApplyTransformation may later change Concentration.
					peak.BaseConcentration = peak.Concentration;
				}

				// Only external components that matched no peak remain here. Negative ones are
				// dropped before the sum is checked against 100 within 1e-6.
				externalComponents = externalComponents.Where(x => x.Concentration >= 0).ToList();
				double concentrationSum = externalComponents.Sum(x => x.Concentration);

				if (Math.Abs(concentrationSum - 100) > 1e-6)
				{
					_logger.Warning("Сумма компонентов углеводородного состава {0:F6} не 100%", concentrationSum);
				}

				// This only logs a warning; processing continues.
				if (chromatogram.Peaks.Any(x => x.Concentration > 0.01))
				{
					_logger.Warning("Имеются компоненты с результатом измерения более верхней границы диапазона измерения молярной доли (0,0100 %). Вычисление значений массовой доли меркаптановой и общей серы проведено не будет.");
				}

				string error = Evaluation.Evaluation.MakeProperties352282024(externalComponents, ref chromatogram);
				if (!string.IsNullOrEmpty(error))
				{
					_logger.Error(error);
					// An error from property calculation downgrades the result to a Regular assay,
					// so the method returns false.
					atype = AssayType.Regular;
				}

				// The mixture is taken from the calibration's first mixture entry. If it cannot be
				// found, the assay is stored as Regular.
				Guid? mixtureId = calibration?.MixtureChromatograms?.FirstOrDefault()?.First;
				Mixture mixture = mixtureId.HasValue ? dbService.Mixture.SelectMixtureById(mixtureId.Value) : null;

				chromatogram.IsGasChecking = true;
				chromatogram.AssayType = mixture != null ? atype : AssayType.Regular;

				foreach (Peak peak in chromatogram.Peaks)
				{
					peak.UConcentration = Evaluation.Evaluation.GetUX352282024(peak.NameId, peak.Concentration);
					peak.BaseUConcentration = Evaluation.Evaluation.GetUX352282024(peak.NameId, peak.BaseConcentration);
					peak.RjMax = 0.0;
				}
				ApplyTransformation(ref chromatogram);

				dbService.Chromatogram.InsertChromatogram(chromatogram);
			}

			try
			{
				// Runs after the chromatogram is stored, and a failure is only logged, so the
				// stored result stands either way.
				_transferClient.Send("has", "update_chromatogram", (uint)currentFlow, 0u);
			}
			catch (Exception e)
			{
				_logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
				_logger.Error(e.Message);
			}

			return chromatogram.AssayType != AssayType.Regular;
		}

		#endregion

		/// <summary>
		/// Returns the configured external components for this flow, where a FlowNumber below zero
		/// applies to every flow. Entries with a SourceId get their concentration from the key
		/// "&lt;chromatogramId&gt;_&lt;SourceId&gt;"; the others keep their configured value.
		/// </summary>
		private List<ExternalComponent> GetExternalComponents(Guid chromatogramId, int currentFlow)
		{
			string parameterPrefix = chromatogramId.ToString() + "_";
			using (IDbService dbService = _dbFactory())
			{
				List<ExternalComponent> externalComponents = dbService.Option.SelectCalcOptions().ExternalComponents
					.Where((ExternalComponent x) => x.FlowNumber < 0 || x.FlowNumber == currentFlow).ToList();

				foreach (ExternalComponent externalComponent in externalComponents)
				{
					if (externalComponent.SourceId != Guid.Empty)
					{
						externalComponent.Concentration = dbService.Bridge.SelectExternalParameter(parameterPrefix + externalComponent.SourceId.ToString());
					}
				}

				return externalComponents;
			}
		}
	}
}

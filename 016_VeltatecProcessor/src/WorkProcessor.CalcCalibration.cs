/*
 * Builds a calibration from the last three chromatograms of a flow and the active cylinder
 * mixture, stores it, and activates it on success. Peaks with no component group are grouped by
 * name. Each name gets a Coefficient holding its per-run factors, their average and spread, and a
 * limit taken from the library's constant tables. Each matched mixture concentration is removed
 * from the in-memory list. Anything left afterwards is a cylinder component that never appeared on
 * the chromatograms, and it fails the calibration. Once the Calibration object exists, it is
 * always inserted, whether the run passes or fails.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Evaluation;
using Veltatec.Evaluation.CalcLib31371720;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltatec.Processor {
	using Evaluation = Veltatec.Evaluation.Evaluation;

	public partial class WorkProcessor : IProcessor {
		public bool Gost3137172020BCalibrationAssayProcessing(int currentFlow, List<Guid> param) {
			using (IDbService db = _dbFactory()) {
				// Only the last three ids are used. With fewer than three, the count check below
				// returns false before anything is written.
				List<Chromatogram> chroma_chromatogram = param.Skip(Math.Max(0, param.Count - 3)).Take(3).Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();

				if (chroma_chromatogram.Count != 3) {
					return false;
				}

				// отбираем все пики, отнесенные ПГ (используем как градуировочный состав)
				List<Peak> list_peaks_constituent = chroma_chromatogram.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
				// список названий пиков, содержащихся в хроматограммах
				List<string> nameIds = list_peaks_constituent.Select(x => x.NameId).Distinct().ToList();

				Mixture mixture = db.Mixture.SelectActiveMixture(1 /* баллон */, currentFlow);
				if (mixture == null) {
					_logger.Error("Градуировочная смесь(баллон) не задана в настройках");
					return false;
				}
				// The mixture is marked as used even if this calibration later fails.
				if (!mixture.IsUsed) {
					mixture.IsUsed = true;
					db.Mixture.UpdateMixture(mixture);
				}
				bool has_hexane = mixture.Concentrations.Any(x => x.NameId == "n_hexane");
				Calibration calibration = new Calibration {
					Id = Guid.NewGuid(), CalibrationType = CalibrationType.Calibration, FlowNumber = currentFlow, Created = DateTime.Now,
					IsOk = false, AtmospherePressure = _device.AtmospherePressure,
					Formula = CalibrationFormula.Gost3137172020B,
					MixtureChromatograms = new List<Pair<Guid, List<Guid>>>() {
						new Pair<Guid, List<Guid>>(mixture.Id, chroma_chromatogram.ConvertAll(x => x.Id))
					}
				};

				// Every chromatogram must have as many ungrouped peaks as there are distinct names
				// overall. A mismatch stores the failed calibration and stops.
				if (chroma_chromatogram.Any(x => x.Peaks.Count(y => y.ComponentGroupId == Guid.Empty) != nameIds.Count)) {
					db.Calibration.InsertCalibration(calibration);
					_logger.Error("Компонентный состав хроматограмм отличается");
					return false;
				}

				// In a non-hexane mixture any C6+ peak areas are also scored against the C6+*
				// concentration, which adds an extra component.
				if (!has_hexane && nameIds.Contains("c6plus")) {
					// The extra name takes its areas from the c6plus peaks (see the area query
					// below).
					nameIds.Add("c6plusstar");
				}

				// The B1 table is the main source of limits. The B2 table is only a fallback.
				GostTabl_t[] table_const = CalcLib31371720.GetDefaultConstTable(MethodType.B1);
				GostTabl_t[] table_const_hexane = CalcLib31371720.GetDefaultConstTable(MethodType.B2);

				bool is_ok = true;
				foreach (string nameId in nameIds) {
					List<double> veltatec_area;
					veltatec_area = list_peaks_constituent.Where(x => (x.NameId == nameId) || (!has_hexane && nameId == "c6plusstar" && x.NameId == "c6plus")).Select(x => x.Area).ToList();
					// In hexane mixtures, c6plus peaks are scored against the n_hexane
					// concentration.
					MixtureConcentration conc = mixture.Concentrations.Find( x => (x.NameId == nameId) || (has_hexane && nameId == "c6plus" && x.NameId == "n_hexane") );

					Coefficient coeff;
					if (conc != null) {
						// Removing the match leaves only unmatched concentrations for the final
						// loop. This changes the mixture object in memory only, and no later
						// update is made here.
						mixture.Concentrations.Remove(conc);
						double average_calibr_coeff = 0, equal_disperse_coeff = 0;
						// The average factor and its spread come back through the ref arguments.
						// The spread is stored as Delta.
						CalcLib31371720.CalcCalibFactorMCnt(veltatec_area.ToArray(), (uint)veltatec_area.Count, conc.Concentration, ref average_calibr_coeff, ref equal_disperse_coeff);

						double check_calibr_value = CalcLib31371720.CalcLimitValue(table_const, (uint)table_const.Length, Evaluation.ToGost3137172020Name(nameId), conc.Concentration);
						// A zero limit from the B1 table triggers the fallback. For concentrations
						// from 0.001 to 0.005 the B2 table is tried, with hexane-mixture c6plus
						// looked up as n_hexane. In every other case the limit stays 0, and Delta
						// must then be 0 or less to pass.
						if (Math.Abs(check_calibr_value) <= double.Epsilon) {
							if (conc.Concentration >= 0.001 && conc.Concentration <= 0.005) {
								if (has_hexane && nameId == "c6plus") {
									check_calibr_value = CalcLib31371720.CalcLimitValue(table_const_hexane, (uint)table_const_hexane.Length, Evaluation.ToGost3137172020Name("n_hexane"), conc.Concentration);
								}
								else {
									check_calibr_value = CalcLib31371720.CalcLimitValue(table_const_hexane, (uint)table_const_hexane.Length, Evaluation.ToGost3137172020Name(nameId), conc.Concentration);
								}
							}
						}

						is_ok = is_ok && equal_disperse_coeff <= check_calibr_value;
						coeff = new Coefficient {
							Id = Guid.NewGuid(), CalibrationId = calibration.Id, NameId = nameId, IsOk = equal_disperse_coeff <= check_calibr_value,
							CalibrationType = CalibrationType.Calibration,
							Formula = CalibrationFormula.Gost3137172020B,
							Values = new Dictionary<string, double>() {
								{ "Coefficient1", CalcLib31371720.CalcCalibFactorDiv(conc.Concentration, veltatec_area[0]) },
								{ "Coefficient2", CalcLib31371720.CalcCalibFactorDiv(conc.Concentration, veltatec_area[1]) },
								{ "Coefficient3", CalcLib31371720.CalcCalibFactorDiv(conc.Concentration, veltatec_area[2]) },
								{ "AverageCoefficient", average_calibr_coeff },
								{ "Delta", equal_disperse_coeff },
								{ "CalibrationCheck", check_calibr_value }
							}
						};
					}
					else {
						// A peak name with no concentration in the cylinder gets all-zero values
						// and fails.
						coeff = new Coefficient {
							Id = Guid.NewGuid(), CalibrationId = calibration.Id, NameId = nameId, IsOk = false,
							CalibrationType = CalibrationType.Calibration,
							Formula = CalibrationFormula.Gost3137172020B,
							Values = new Dictionary<string, double>() {
								{ "Coefficient1", 0.0 },
								{ "Coefficient2", 0.0 },
								{ "Coefficient3", 0.0 },
								{ "AverageCoefficient", 0.0 },
								{ "Delta", 0.0 },
								{ "CalibrationCheck", 0.0 }
							}
						};
						is_ok = false;
					}
					calibration.Coefficients.Add(coeff);
					if (!coeff.IsOk) {
						var comp = Evaluation.GetComponentByNameId(coeff.NameId);
						// A Delta and limit that are both zero are read as the not-in-passport
						// case.
						if (coeff.Values["Delta"] == 0.0 && coeff.Values["CalibrationCheck"] == 0.0) {
							_logger.Warning("Компонент {0} - '{1}' не найден в паспорте градуировочной смеси", coeff.NameId, comp != null ? comp.Name : "Неизвестный");
						}
						else {
							_logger.Warning("Компонент {0} - '{1}' не прошел - {2:0.#####} | {3:0.#####}", coeff.NameId, comp != null ? comp.Name : "Неизвестный", coeff.Values["Delta"], coeff.Values["CalibrationCheck"]);
						}
					}
				}

				CalcOptions options = db.Option.SelectCalcOptions();
				int total_not_ok_comps = 0;
				// Methane is skipped when it is computed by difference, because it then needs no
				// peak.
				foreach (MixtureConcentration conc in mixture.Concentrations) {
					if ((options.IsMethaneByDifference && conc.NameId == "methane")) continue;
					var comp = Evaluation.GetComponentByNameId(conc.NameId);
					_logger.Warning("Градуировочный компонент {0} - '{1}' из баллона отсутствует на хроматограмме", conc.NameId, comp != null ? comp.Name : "Неизвестный");
					++total_not_ok_comps;
				}

				// The calibration passes only if every coefficient passed and no cylinder
				// component was left unmatched.
				calibration.IsOk = (total_not_ok_comps == 0) && is_ok;
				db.Calibration.InsertCalibration(calibration);
				if (calibration.IsOk) {
					// -1 makes the calibration active globally, otherwise it applies only to this
					// flow.
					db.Calibration.SetActiveCalibration(calibration.Id, options.IsGlobalCalibration ? -1 : currentFlow);
				}

				return calibration.IsOk;
			}
		}
	}
}

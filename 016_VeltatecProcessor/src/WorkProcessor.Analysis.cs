/*
 * Checks calibration gas mixtures against tables of allowed concentrations and uncertainties
 * before they are used. The single-mixture check first sorts the mixture into one of two kinds by
 * whether n_hexane is present. Only if that kind fits the method does it test every component
 * against table B11 (hexane) or B13 (otherwise). The pair check requires each component's two
 * concentrations to fall together in one row of Table 3. Both checks keep going after a failure,
 * so every problem is logged before false is returned.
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
		/// <summary>
		/// A mixture with n_hexane must have neither C6+ form, and one without it must have both.
		/// Table lookups run only when these rules hold.
		/// </summary>
		private bool Gost3137172020MixtureConformityCheck(Mixture mixture, MethodType methodType) {
			bool result = true;
			bool has_hexane = false;
			bool has_c6plus = false;
			bool has_c6plusstar = false;
			foreach (MixtureConcentration c in mixture.Concentrations) {
				if (c.NameId == "n_hexane") {
					has_hexane = true;
				}
				else if (c.NameId == "c6plus") {
					has_c6plus = true;
				}
				else if (c.NameId == "c6plusstar") {
					has_c6plusstar = true;
				}
			}

			if (has_hexane) {
				// Является ИПГ

				if (has_c6plus | has_c6plusstar) {
					_logger.Error("В смеси {0} присутствует как н-гексан, так и С6+ (С6+*). Тип смеси не определён.", mixture.Name);
					result = false;
				}
			}
			else {
				// Является ПГМ
				if (methodType == MethodType.B1 || methodType == MethodType.B2) {
					_logger.Error("Смесь {0} определена как ПГМ. Для методов В1 и В2 необходимо использовать ИПГ", mixture.Name);
					result = false;
				}
				// The non-short-circuit & is enough here because both operands are plain flags.
				if (!(has_c6plus & has_c6plusstar)) {
					_logger.Error("В смеси {0} должны присутствовать и С6+, и С6+*.", mixture.Name);
					result = false;
				}
			}

			if (result) {
				// The hexane flag picks the table, so hexane mixtures are judged against B11 and
				// the others against B13.
				ComponentRangeB[] table_b = has_hexane ? Evaluation.Gost3137172020TableB11 : Evaluation.Gost3137172020TableB13;
				foreach (MixtureConcentration conc in mixture.Concentrations) {
					ComponentRangeB row = Array.Find(table_b, x => x.NameId == conc.NameId);

					bool exists = row != null;
					// The permitted uncertainty grows linearly with concentration. With invented
					// numbers Ua = 0.01, Ub = 0.002 and a concentration of 1.0, the limit is 0.012
					// before rounding. Components missing from the table get 0.
					double error_limit = exists ? Evaluation.INS_RoundGSO(conc.Concentration * row.Ua + row.Ub) : 0.0;

					bool conc_in_range = exists && Evaluation.INS_ConcInRange(conc.Concentration, row.Fl, row.Fr, row.Zl, row.Zr);
					// Only hexane mixtures get a second try with the concentration widened by its
					// tolerance percent. The result passes if the widened interval overlaps the
					// range.
					if (exists && !conc_in_range && has_hexane) {
						double tol = Evaluation.INS_MixtureTolerance(conc.Concentration);
						// Example: with tol = 5 and a concentration of 2.0, the widened bounds are
						// 2.1 and 1.9. The component then passes if 2.1 reaches the left bound and
						// 1.9 does not exceed the right bound.
						conc_in_range = (Evaluation.INS_ConcCompare(conc.Concentration * (1 + tol / 100.0), row.Fl, row.Zl) >= 0 && Evaluation.INS_ConcCompare(conc.Concentration * (1 - tol / 100.0), row.Fr, row.Zr) <= 0);
					}

					bool uncertainty = exists && conc.Uncertainty <= error_limit;
					
					// Once result is false it stays false, but the loop still runs so the
					// remaining components get logged.
					result = result && exists && conc_in_range && uncertainty;
					
					if (!exists) {
						_logger.Error("В смеси {0} компонент {1} отсутствует в таблицах приложения В.", mixture.Name, conc.NameId);
					}
					else {
						if (!conc_in_range) {
							_logger.Error("В смеси {0} компонент {1} [{2:0.#####}] вне диапазона {3:0.#####} - {4:0.#####}", mixture.Name, conc.NameId, conc.Concentration, row.Fl, row.Fr);
						}
						if (!uncertainty) {
							_logger.Error("В смеси {0} расширенная абсолютная неопределенность компонента {1} [{2:0.#####}] не соответствует нормативу {3:0.#####}", mixture.Name, conc.NameId, conc.Uncertainty, error_limit);
						}
					}
				}
			}

			return result;
		}

		private bool Gost3137172020MixtureTable3ConformityCheck(Mixture mixture1, Mixture mixture2, MethodType methodType) {
			bool result = true;

			// Precondition: every component of mixture1 must exist in mixture2, otherwise First
			// throws. Duplicate names resolve to their first entry.
			foreach (string nameId in mixture1.Concentrations.Select(x => x.NameId).ToList()) {
				MixtureConcentration conc1 = mixture1.Concentrations.First(x => x.NameId == nameId);
				MixtureConcentration conc2 = mixture2.Concentrations.First(x => x.NameId == nameId);
				ComponentRange3 row;
				// Under method B2, n_hexane is matched against the c6plus rows of Table 3.
				if (methodType == MethodType.B2 && nameId == "n_hexane") {
					row = Array.Find(Evaluation.Gost3137172020Table3, x => (x.NameId == "c6plus" && Evaluation.INS_ConcInRange(conc1.Concentration, x.G1l, x.G1r, x.Z1l, x.Z1r) && (Evaluation.INS_ConcInRange(conc2.Concentration, x.G2l, x.G2r, x.Z2l, x.Z2r))));
				}
				else {
					row = Array.Find(Evaluation.Gost3137172020Table3, x => (x.NameId == nameId && Evaluation.INS_ConcInRange(conc1.Concentration, x.G1l, x.G1r, x.Z1l, x.Z1r) && (Evaluation.INS_ConcInRange(conc2.Concentration, x.G2l, x.G2r, x.Z2l, x.Z2r))));
				}

				if (row == null) {
					string name = Evaluation.GetComponentByNameId(nameId)?.Name ?? nameId;

					// These three components can have several allowed row pairs, so the log lists
					// every combination instead of a single range.
					if (nameId == "oxygen" || nameId == "carbon_dioxide" || nameId == "nitrogen") {
						List<ComponentRange3> all_rows = Evaluation.Gost3137172020Table3.Where(x => x.NameId == nameId).ToList();
						_logger.Error("Указанные в смесях концентрации компонента {0} (ГСО №1 – {1:0.#####}, ГСО №2 – {2:0.#####}) недопустимы. Допустимые сочетания ГСО (Таблица 3): {3}", name, conc1.Concentration, conc2.Concentration, string.Join(" | ", all_rows.Select(x => string.Format("ГСО №1 от {0:0.#####} до {1:0.#####} включительно; ГСО №2 от {2:0.#####} до {3:0.#####} включительно", x.G1l, x.G1r, x.G2l, x.G2r))));
					}
					else {
						// For other components, only the first row with the matching name is used
						// to report which mixture is out of range.
						ComponentRange3 row_ = null;
                        if (methodType == MethodType.B2 && nameId == "n_hexane") {
                            row_ = Array.Find(Evaluation.Gost3137172020Table3, x => x.NameId == "c6plus");
                        }
                        else {
							row_ = Array.Find(Evaluation.Gost3137172020Table3, x => x.NameId == nameId);
                        }

						if (row_ != null) {
							if (!Evaluation.INS_ConcInRange(conc1.Concentration, row_.G1l, row_.G1r, row_.Z1l, row_.Z1r)) {
								_logger.Error("В смеси {0} компонент {1} [{2:0.#####}] вне диапазона {3:0.#####} - {4:0.#####} (Таблица 3)", mixture1.Name, name, conc1.Concentration, row_.G1l, row_.G1r);
							}
							if (!Evaluation.INS_ConcInRange(conc2.Concentration, row_.G2l, row_.G2r, row_.Z2l, row_.Z2r)) {
								_logger.Error("В смеси {0} компонент {1} [{2:0.#####}] вне диапазона {3:0.#####} - {4:0.#####} (Таблица 3)", mixture2.Name, name, conc2.Concentration, row_.G2l, row_.G2r);
							}
						}
						else {
							_logger.Error("Компонент {0} не был найден в таблице 3.", name);
						}
					}
					// A component without a matching row fails the whole check, whatever was
					// logged above.
					result = false;
				}
			}
			return result;
		}

	}
}

/*
 * Validates and computes chromatograph calibrations for two gas-analysis procedures, each method
 * working through its own database context from _dbFactory. For the first procedure, a check
 * method tests the last five chromatograms of one calibration cylinder for repeatable peak areas.
 * The processing method takes the last five chromatograms of each of two cylinders, fits
 * coefficients b and B per component, tests how well they reproduce the certified concentrations,
 * and stores a Calibration holding one Coefficient per component. For the second procedure, one
 * method keeps cylinder concentrations within a fixed range and another tests repeatability over
 * the last three chromatograms. Problems are reported through _logger and end in a false result,
 * and matched passport concentrations are removed from the loaded list so that whatever remains
 * marks cylinder components no chromatogram showed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.Calc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Evaluation;
using Veltatec.Tools;
using CalcLib31371720 = Veltatec.Evaluation.CalcLib31371720;

namespace Veltatec.Processor
{
    public partial class WorkProcessor : IProcessor
    {
        /// <summary>
        ///     Проверяет 5 последних хроматограмм ГСО(баллон 1 или 2)
        /// </summary>
        /// <param name="param">Список guid с хроматограммами</param>
        public bool Gost3137172020C2CalibrationAssayCheck(List<Guid> param, int currentFlow, bool firstMixture = true)
        {
            // Every lookup below goes through this one context, which the using block disposes on
            // any return path.
            using (var db = _dbFactory())
            {
                // Получаем 5 последних
                var chromatograms = param.Skip(Math.Max(0, param.Count - 5)).Take(5).Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();
                // Skip keeps only the tail of param: with 7 ids it skips 2 and takes the last 5;
                // with 3 ids it skips 0 and yields 3, so the method returns false here without
                // logging anything.
                if (chromatograms.Count != 5)
                {
                    return false;
                }

                // Only peaks without a component group take part, so grouped peaks are left out of
                // both the name list and the area lists.
                var peaks = chromatograms.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
                var nameIds = peaks.Select(x => x.NameId).Distinct().ToList();

                // The firstMixture flag chooses cylinder 1 or 2, and the active mixture is looked
                // up for the current flow.
                var mixture = db.Mixture.SelectActiveMixture(firstMixture ? 1 : 2, currentFlow);
                if (mixture == null)
                {
                    _logger.Error($"Градуировочная смесь(баллон) №{(firstMixture ? 1 : 2)} не задана в настройках");
                    return false;
                }

                var checkPassed = true;

                // A failed repeatability test only clears checkPassed, so later components are
                // still tested and logged; a wrong area count or a component missing from the
                // passport returns false at once and skips the rest.
                foreach (var nameId in nameIds)
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(nameId);
                    var areas = peaks.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                    // Exactly five areas are required: a component missing from one chromatogram
                    // gives four, and one detected twice in a chromatogram gives six, and both
                    // abort the check.
                    if (areas.Count != 5)
                    {
                        _logger.Warning("Компонент {0} присутствует только в {1} хроматограммах (должно быть 5)", component != null ? component.Name : "Неизвестный", areas.Count);
                        return false;
                    }

                    // A c6plus peak may also match the passport's n_hexane entry; Find returns the
                    // first entry in list order that meets either condition.
                    var concentration = mixture.Concentrations.Find(x => x.NameId == nameId || (nameId == "c6plus" && x.NameId == "n_hexane"));
                    if (concentration != null)
                    {
                        // Removing the matched entry from the loaded list lets the loop after this
                        // one treat anything left as a cylinder component with no peak, and stops
                        // a second peak name from claiming the same entry.
                        mixture.Concentrations.Remove(concentration);
                        // The relative standard deviation of the five areas is compared with the
                        // allowed value that GetAllowedValue returns for the certified
                        // concentration.
                        var areasRelative1 = CalcLib31371720.CalcLib31371720.AreasRelativeStandardDeviation(areas.ToArray(), (uint)areas.Count);
                        var check1 = CalcLib31371720.CalcLib31371720.GetAllowedValue(concentration.Concentration);
                        checkPassed = checkPassed && areasRelative1 <= check1;
                        if (areasRelative1 > check1)
                        {
                            _logger.Warning("Компонент {0} - '{1}' не прошел проверку по относительному размаху площадей - {2:0.#####} | {3:0.#####} ",
                                nameId,
                                component != null ? component.Name : "Неизвестный",
                                areasRelative1,
                                check1);
                        }
                    }
                    else
                    {
                        _logger.Warning("Компонент {0} не найден в паспорте градуировочной смеси", component != null ? component.Name : "Неизвестный");
                        return false;
                    }
                }

                // Each concentration still in the list had no matching peak, so it is logged and
                // counted; one leftover fails the check even when every repeatability test passed.
                var skippedMixtureComponent = 0;
                foreach (var concentration in mixture.Concentrations)
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);

                    _logger.Warning("Градуировочный компонент {0} - '{1}' из баллона отсутствует на хроматограммах", concentration.NameId, component != null ? component.Name : "Неизвестный");
                    skippedMixtureComponent++;
                }


                // True only when no passport component was left unmatched and every component met
                // its limit.
                return skippedMixtureComponent == 0 && checkPassed;
            }
        }


        /// <summary>
        /// Takes the chromatogram ids of cylinder 1 in param1 and of cylinder 2 in param2 and uses
        /// only the last five of each. Once the preliminary checks pass, the calibration is
        /// inserted into the database whether or not it is acceptable, and the return value says
        /// whether it was.
        /// </summary>
        public bool Gost3137172020C2CalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2)
        {
            using (var db = _dbFactory())
            {
                #region Checks

                // Получаем 5 последних
                var chromatogramsFirst = param1.Skip(Math.Max(0, param1.Count - 5)).Take(5).Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();
                // Unlike the single-cylinder check, this method does not demand five areas per
                // component; the area arrays passed to the library below carry whatever count the
                // peaks give.
                if (chromatogramsFirst.Count != 5)
                {
                    return false;
                }

                // Получаем 5 последних
                var chromatogramsSecond = param2.Skip(Math.Max(0, param2.Count - 5)).Take(5).Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();
                if (chromatogramsSecond.Count != 5)
                {
                    return false;
                }

                // Проверка совпадения компонентов
                var peaksFirst = chromatogramsFirst.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
                var peaksSecond = chromatogramsSecond.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();

                var nameIds1 = peaksFirst.Select(x => x.NameId).Distinct().ToList();
                var nameIds2 = peaksSecond.Select(x => x.NameId).Distinct().ToList();

                // Both lists are distinct, so equal counts plus containment mean the cylinders
                // show the same set of components: {methane, ethane} against {ethane, methane}
                // passes, {methane} against {methane, ethane} fails.
                if (nameIds1.Count != nameIds2.Count || nameIds1.Any(x => !nameIds2.Contains(x)))
                {
                    _logger.Error("Компоненты хроматограмм отличаются");
                    return false;
                }

                var mixture1 = db.Mixture.SelectActiveMixture(1, currentFlow);
                if (mixture1 == null)
                {
                    _logger.Error("Градуировочная смесь(баллон) №1 не задана в настройках");
                    return false;
                }

                // The IsUsed flag is saved as soon as the cylinder is found, so cylinder 1 is
                // marked used even when cylinder 2 turns out to be missing and the method then
                // returns false.
                if (!mixture1.IsUsed)
                {
                    mixture1.IsUsed = true;
                    db.Mixture.UpdateMixture(mixture1);
                }

                var mixture2 = db.Mixture.SelectActiveMixture(2, currentFlow);
                if (mixture2 == null)
                {
                    _logger.Error("Градуировочная смесь(баллон) №2 не задана в настройках");
                    return false;
                }

                if (!mixture2.IsUsed)
                {
                    mixture2.IsUsed = true;
                    db.Mixture.UpdateMixture(mixture2);
                }

                #endregion

                #region Processing

                // IsOk is set only after all components and leftover passport entries are
                // evaluated; each pair ties a cylinder id to the ids of the chromatograms used for
                // it.
                var resultCalib = new Calibration
                {
                    Id = Guid.NewGuid(),
                    CalibrationType = CalibrationType.Normal,
                    FlowNumber = currentFlow,
                    Created = DateTime.Now,
                    IsOk = false, // заполняем в конце
                    AtmospherePressure = _device.AtmospherePressure,
                    Formula = CalibrationFormula.Gost3137172020C2,
                    MixtureChromatograms = new List<Pair<Guid, List<Guid>>>
                    {
                        new Pair<Guid, List<Guid>>(mixture1.Id, chromatogramsFirst.ConvertAll(x => x.Id)),
                        new Pair<Guid, List<Guid>>(mixture2.Id, chromatogramsSecond.ConvertAll(x => x.Id))
                    }
                };


                var checkPassed = true;

                // Iterating nameIds1 alone suffices because the earlier check made it the same set
                // as nameIds2, so both area lists below are non-empty and Average has data.
                foreach (var nameId in nameIds1)
                {
                    var areasFirst = peaksFirst.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                    var areasSecond = peaksSecond.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();

                    // The c6plus to n_hexane fallback is applied to each cylinder separately.
                    var concentrationFirst = mixture1.Concentrations.Find(x => x.NameId == nameId || (nameId == "c6plus" && x.NameId == "n_hexane"));
                    var concentrationSecond = mixture2.Concentrations.Find(x => x.NameId == nameId || (nameId == "c6plus" && x.NameId == "n_hexane"));
                    Coefficient coef;
                    // A fit is made only when both cylinders certify the component; otherwise an
                    // all-zero coefficient is stored and the calibration fails.
                    if (concentrationFirst != null && concentrationSecond != null)
                    {
                        // Removed entries are what the leftover loops at the end rely on: anything
                        // not removed counts as a cylinder component without a peak.
                        mixture1.Concentrations.Remove(concentrationFirst);
                        mixture2.Concentrations.Remove(concentrationSecond);

                        // The repeatability figures of both cylinders are stored in the
                        // coefficient but take no part in its IsOk; only the concentration bias
                        // below decides it.
                        var areasRelative1 = CalcLib31371720.CalcLib31371720.AreasRelativeStandardDeviation(areasFirst.ToArray(), (uint)areasFirst.Count);
                        var check1 = CalcLib31371720.CalcLib31371720.GetAllowedValue(concentrationFirst.Concentration);

                        var areasRelative2 = CalcLib31371720.CalcLib31371720.AreasRelativeStandardDeviation(areasSecond.ToArray(), (uint)areasSecond.Count);
                        var check2 = CalcLib31371720.CalcLib31371720.GetAllowedValue(concentrationSecond.Concentration);

                        // CalcCalibFactorMVrb fills only b and sd, so B stays 0 and the first
                        // evaluation uses B equal to zero; only the fallback fit further down sets
                        // B.
                        double b = 0;
                        double B = 0;
                        var sd = 0d;

                        CalcLib31371720.CalcLib31371720.CalcCalibFactorMVrb(
                            areasFirst.ToArray(),
                            areasSecond.ToArray(),
                            (uint)areasFirst.Count,
                            concentrationFirst.Concentration,
                            concentrationSecond.Concentration,
                            ref b,
                            ref sd);


                        // Each fit is judged by recomputing both certified concentrations from the
                        // mean areas; bias is the relative error in percent, e.g. certified 0.005
                        // and computed 0.0051 give |0.005 - 0.0051| / 0.005 * 100 = 2, which must
                        // not exceed twice the allowed value for that concentration.
                        var concentrationCalc1a = CalcLib31371720.CalcLib31371720.CalcConcentrationMVrb(areasFirst.Average(), b, B);
                        var concentrationCalcBias1 = Math.Abs(concentrationFirst.Concentration - concentrationCalc1a) / concentrationFirst.Concentration * 100;
                        var concentrationCheck1 = 2 * CalcLib31371720.CalcLib31371720.GetAllowedValue(concentrationFirst.Concentration);

                        var concentrationCalc2a = CalcLib31371720.CalcLib31371720.CalcConcentrationMVrb(areasSecond.Average(), b, B);
                        var concentrationCalcBias2 = Math.Abs(concentrationSecond.Concentration - concentrationCalc2a) / concentrationSecond.Concentration * 100;
                        var concentrationCheck2 = 2 * CalcLib31371720.CalcLib31371720.GetAllowedValue(concentrationSecond.Concentration);

                        var check = concentrationCalcBias1 <= concentrationCheck1 && concentrationCalcBias2 <= concentrationCheck2;


                        // When the first fit fails and the cylinder 1 concentration is at most
                        // 0.007, oxygen, carbon dioxide and nitrogen get a second fit from
                        // CalcCalibFactorMVrbLS, which also sets B; its figures replace the first
                        // ones and alone decide check, while other components keep the failed
                        // result.
                        if (!check && concentrationFirst.Concentration <= 0.007)
                        {
                            if (nameId == "oxygen" || nameId == "carbon_dioxide" || nameId == "nitrogen")
                            {
                                CalcLib31371720.CalcLib31371720.CalcCalibFactorMVrbLS(
                                    areasFirst.ToArray(),
                                    areasSecond.ToArray(),
                                    (uint)areasFirst.Count,
                                    concentrationFirst.Concentration,
                                    concentrationSecond.Concentration,
                                    ref b,
                                    ref B,
                                    ref sd);

                                concentrationCalc1a = CalcLib31371720.CalcLib31371720.CalcConcentrationMVrb(areasFirst.Average(), b, B);
                                concentrationCalcBias1 = Math.Abs(concentrationFirst.Concentration - concentrationCalc1a) / concentrationFirst.Concentration * 100;
                                concentrationCheck1 = 2 * CalcLib31371720.CalcLib31371720.GetAllowedValue(concentrationFirst.Concentration);

                                concentrationCalc2a = CalcLib31371720.CalcLib31371720.CalcConcentrationMVrb(areasSecond.Average(), b, B);
                                concentrationCalcBias2 = Math.Abs(concentrationSecond.Concentration - concentrationCalc2a) / concentrationSecond.Concentration * 100;
                                concentrationCheck2 = 2 * CalcLib31371720.CalcLib31371720.GetAllowedValue(concentrationSecond.Concentration);

                                check = concentrationCalcBias1 <= concentrationCheck1 && concentrationCalcBias2 <= concentrationCheck2;
                            }
                        }

                        // A failing component clears checkPassed for the whole calibration, but
                        // the loop continues so that every component still gets a stored
                        // coefficient.
                        checkPassed &= check;

                        // These keys are what the coefficient stores and what the logging below
                        // reads back; the zero-filled dictionary in the else branch uses the same
                        // keys.
                        coef = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = resultCalib.Id,
                            NameId = nameId,
                            IsOk = check,
                            CalibrationType = CalibrationType.Normal,
                            Formula = CalibrationFormula.Gost3137172020C2,
                            Values = new Dictionary<string, double>
                            {
                                { "b", b },
                                { "B", B },
                                { "AreasRange1", areasRelative1 },
                                { "AreasRange2", areasRelative2 },
                                { "AreasCheck1", check1 },
                                { "AreasCheck2", check2 },
                                { "Concentration1", concentrationCalc1a },
                                { "Concentration2", concentrationCalc2a },
                                { "ConcentrationBias1", concentrationCalcBias1 },
                                { "ConcentrationBias2", concentrationCalcBias2 },
                                { "ConcentrationCheck1", concentrationCheck1 },
                                { "ConcentrationCheck2", concentrationCheck2 },
                                { "C1", concentrationFirst.Concentration },
                                { "C2", concentrationSecond.Concentration }
                            }
                        };
                    }
                    else
                    {
                        coef = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = resultCalib.Id,
                            NameId = nameId,
                            IsOk = false,
                            CalibrationType = CalibrationType.Normal,
                            Formula = CalibrationFormula.Gost3137172020C2,
                            Values = new Dictionary<string, double>
                            {
                                { "b", 0 },
                                { "B", 0 },
                                { "AreasRange1", 0 },
                                { "AreasRange2", 0 },
                                { "AreasCheck1", 0 },
                                { "AreasCheck2", 0 },
                                { "Concentration1", 0 },
                                { "Concentration2", 0 },
                                { "ConcentrationBias1", 0 },
                                { "ConcentrationBias2", 0 },
                                { "ConcentrationCheck1", 0 },
                                { "ConcentrationCheck2", 0 },
                                { "C1", 0 },
                                { "C2", 0 }
                            }
                        };

                        checkPassed = false;
                    }

                    // Coefficients are collected on the calibration and saved together with it by
                    // InsertCalibration at the end.
                    resultCalib.Coefficients.Add(coef);

                    // A C1 of zero marks the zero-filled coefficient from the else branch, so the
                    // message reports a component missing from the passport; otherwise it reports
                    // bias against limit for both cylinders.
                    if (!coef.IsOk)
                    {
                        var component = Evaluation.Evaluation.GetComponentByNameId(coef.NameId);
                        if (coef.Values["C1"] == 0 && coef.Values["C1"] == 0)
                        {
                            _logger.Warning("Компонент {0} - '{1}' не найден в паспорте градуировочной смеси", coef.NameId, component != null ? component.Name : "Неизвестный");
                        }
                        else
                        {
                            _logger.Warning("Компонент {0} - '{1}' не прошел проверку приемлемости значений коэффициента b по относительному отклонению вычисленной концентрации - x1: {2:0.#####} | {3:0.#####}; x2: {4:0.#####} | {5:0.#####}",
                                coef.NameId,
                                component != null ? component.Name : "Неизвестный",
                                coef.Values["ConcentrationBias1"],
                                coef.Values["ConcentrationCheck1"],
                                coef.Values["ConcentrationBias2"],
                                coef.Values["ConcentrationCheck2"]);
                        }
                    }
                }

                // Entries left in either cylinder's list had no matching peak; each is logged
                // under its cylinder and counted, and any one makes the calibration not
                // acceptable.
                var skippedMixtureComponent = 0;
                foreach (var concentration in mixture1.Concentrations)
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);
                    _logger.Warning("Градуировочный компонент {0} - '{1}' из баллона 1 не найден", concentration.NameId, component != null ? component.Name : "Неизвестный");
                    skippedMixtureComponent++;
                }

                foreach (var concentration in mixture2.Concentrations)
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);
                    _logger.Warning("Градуировочный компонент {0} - '{1}' из баллона 2 не найден", concentration.NameId, component != null ? component.Name : "Неизвестный");
                    skippedMixtureComponent++;
                }

                resultCalib.IsOk = skippedMixtureComponent == 0 && checkPassed;

                // Failed attempts are stored too, with all their coefficients; only an acceptable
                // calibration is made active.
                db.Calibration.InsertCalibration(resultCalib);
                if (resultCalib.IsOk)
                {
                    // With the global calibration option on, the calibration is made active under
                    // flow -1 instead of the current flow.
                    db.Calibration.SetActiveCalibration(resultCalib.Id, db.Option.SelectCalcOptions().IsGlobalCalibration ? -1 : currentFlow);
                }

                #endregion

                return resultCalib.IsOk;
            }
        }
        
        /// <summary>
        /// Passes the global calibration option from the calc options to the lookup together with
        /// the flow and formula, and reports whether a current calibration was found.
        /// </summary>
        public bool HasActiveCalibration(int currentFlow, CalibrationFormula calibrationFormula)
        {
            using (var db = _dbFactory())
            {
                var calcOptions = db.Option.SelectCalcOptions();
                return db.Calibration.SelectCurrentCalibration(currentFlow, calcOptions.IsGlobalCalibration, calibrationFormula) != null;
            }
        }

        /// <summary>
        ///     Проверяет концентрации компонентов градуировочных смесей (баллон 1 и, если не линейная градуировка, баллон 2)
        /// </summary>
        public bool Gost352282024MixturesCheck(int currentFlow, bool isLinear = false)
        {
            using (var db = _dbFactory())
            {
                // Cylinder 1 is always required and checked, whatever isLinear says.
                var mixture = db.Mixture.SelectActiveMixture(1, currentFlow);
                if (mixture == null)
                {
                    _logger.Error("Градуировочная смесь(баллон) №1 не задана в настройках");
                    return false;
                }

                var checkPassed = true;
                // Every out-of-range entry is logged before the method fails, so one call reports
                // all bad entries of cylinder 1; the bounds are inclusive, so 0.0001 and 0.01 pass
                // while 0.0100001 does not.
                foreach (var concentration in mixture.Concentrations)
                {
                    if (concentration.Concentration < 0.0001 || concentration.Concentration > 0.01)
                    {
                        var component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);

                        _logger.Error("Градуировочный компонент {0} - '{1}' из баллона 1: концентрация {2} вне диапазона 0.0001 – 0.01", concentration.NameId, component != null ? component.Name : "Неизвестный",
                            concentration.Concentration);
                        checkPassed = false;
                    }
                }

                // Cylinder 2 is not looked at when cylinder 1 already failed.
                if (!checkPassed)
                {
                    return false;
                }


                // A linear calibration needs only cylinder 1, so cylinder 2 must exist and is
                // checked only when isLinear is false.
                if (!isLinear)
                {
                    var mixture2 = db.Mixture.SelectActiveMixture(2, currentFlow);
                    if (mixture2 == null)
                    {
                        _logger.Error("Градуировочная смесь(баллон) №2 не задана в настройках");
                        return false;
                    }

                    foreach (var concentration in mixture2.Concentrations)
                    {
                        if (concentration.Concentration < 0.0001 || concentration.Concentration > 0.01)
                        {
                            var component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);

                            _logger.Error("Градуировочный компонент {0} - '{1}' из баллона 2: концентрация {2} вне диапазона 0.0001 – 0.01", concentration.NameId, component != null ? component.Name : "Неизвестный",
                                concentration.Concentration);
                            checkPassed = false;
                        }
                    }
                }


                return checkPassed;
            }
        }

        /// <summary>
        ///     Проверяет 3 последние хроматограммы ГСО(баллон 1 или 2)
        /// </summary>
        /// <param name="param">Список guid с хроматограммами</param>
        public bool Gost352282024CalibrationAssayCheck(List<Guid> param, int currentFlow, bool firstMixture = true)
        {
            // Works like the five-chromatogram check but over the last three, with a range-based
            // repeatability test instead of a standard deviation.
            using (var db = _dbFactory())
            {
                // Получаем 3 последние
                var chromatograms = param.Skip(Math.Max(0, param.Count - 3)).Take(3).Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();
                // With 5 ids the first 2 are skipped; with fewer than 3 the method returns false
                // without logging.
                if (chromatograms.Count != 3)
                {
                    return false;
                }

                var peaks = chromatograms.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
                var nameIds = peaks.Select(x => x.NameId).Distinct().ToList();

                var mixture = db.Mixture.SelectActiveMixture(firstMixture ? 1 : 2, currentFlow);
                if (mixture == null)
                {
                    _logger.Error($"Градуировочная смесь(баллон) №{(firstMixture ? 1 : 2)} не задана в настройках");
                    return false;
                }

                var checkPassed = true;

                foreach (var nameId in nameIds)
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(nameId);
                    var areas = peaks.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                    // A component missing from one of the three chromatograms, or found twice in
                    // one, gives a count other than 3 and aborts the check.
                    if (areas.Count != 3)
                    {
                        _logger.Warning("Компонент {0} присутствует только в {1} хроматограммах (должно быть 3)", component != null ? component.Name : "Неизвестный", areas.Count);
                        return false;
                    }

                    // There is no c6plus to n_hexane fallback here, so a c6plus peak needs its own
                    // passport entry.
                    var concentration = mixture.Concentrations.Find(x => x.NameId == nameId);
                    if (concentration != null)
                    {
                        // As in the other check, removal leaves only unmatched passport components
                        // for the loop at the end.
                        mixture.Concentrations.Remove(concentration);
                        // Repeatability is the range of the three areas relative to their mean in
                        // percent: areas 98, 100 and 102 give (102 - 98) / 100 * 100 = 4.
                        var areasRelative1 = (areas.Max() - areas.Min()) / areas.Average() * 100;
                        // The limit is GetU0X352282024 for this component and concentration,
                        // scaled by 1 for cylinder 1 and 0.8 for cylinder 2; a value of 5 lets
                        // cylinder 1 reach 5 but cylinder 2 only 4.
                        var check1 = (firstMixture ? 1 : 0.8) * Evaluation.Evaluation.GetU0X352282024(nameId, concentration.Concentration);
                        checkPassed = checkPassed && areasRelative1 <= check1;
                        if (areasRelative1 > check1)
                        {
                            _logger.Warning("Компонент {0} - '{1}' не прошел - {2:0.#####} | {3:0.#####}",
                                nameId,
                                component != null ? component.Name : "Неизвестный",
                                areasRelative1,
                                check1);
                        }
                    }
                    else
                    {
                        _logger.Warning("Компонент {0} не найден в паспорте градуировочной смеси", component != null ? component.Name : "Неизвестный");
                        return false;
                    }
                }

                // Any passport component left without a peak is logged and counted, and one such
                // leftover fails the check.
                var skippedMixtureComponent = 0;
                foreach (var concentration in mixture.Concentrations)
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);

                    _logger.Warning("Градуировочный компонент {0} - '{1}' из баллона отсутствует на хроматограмме", concentration.NameId, component != null ? component.Name : "Неизвестный");
                    skippedMixtureComponent++;
                }


                return skippedMixtureComponent == 0 && checkPassed;
            }
        }
    }
}

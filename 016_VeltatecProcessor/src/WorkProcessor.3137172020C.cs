/*
 * Processes one chromatogram under GOST 31371.7-2020 and checks a calibration against a certified
 * gas mixture. The assay method takes a stored chromatogram for a flow and turns peak areas into
 * molar fractions. Each fraction comes from externally supplied values or, failing that, from the
 * b and B coefficients of the current calibration. It then optionally normalizes, computes
 * uncertainties and range checks, adds extra components, computes methane and properties, saves
 * the result and notifies the transfer client. The control method compares the last three
 * chromatograms of a mixture with that calibration, first by area repeatability and then by
 * concentration bias. It stores a CalibrationControl record and, on a bias failure, deactivates
 * the calibration. Most problems lower the assay or control status instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using CalcLib31371720 = Veltatec.Evaluation.CalcLib31371720;

namespace Veltatec.Processor
{
    /// <summary>
    /// Обработка по ГОСТ 31371.7-2020 метод С.
    /// </summary>
    public partial class WorkProcessor : IProcessor
    {
        /// <summary>
        /// Returns true only when the saved chromatogram's AssayType is not WrongAssay. The atype
        /// argument is reused as a working status that any failed check below downgrades to
        /// WrongAssay; only a missing chromatogram or a bad control flow throws.
        /// </summary>
        public bool Gost3137172020C2AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = AssayType.Undefined)
        {
            // Выбираем хроматограмму.
            var chromatogram = GetChromatograms(currentFlow, id, Unit.percentage, assayDate, false, false, false)
                               ?? throw new Exception("Не могу получить хроматограммы");

            // One database context serves every read and the final insert, and is disposed when
            // the method returns.
            using var db = _dbFactory();

            // Проверяем наличие градуировки, выполняем нормализацию.
            var co = db.Option.SelectCalcOptions();

            Calibration? cf;
            // A control assay uses the calibration of the flow two below it, e.g. a control
            // cylinder on flow 3 is evaluated with the calibration of flow 1.
            if (atype == AssayType.Control)
            {
                // With separate calibrations, flows 0 and 1 have no flow two below them, so a
                // control assay there is rejected.
                if (!co.IsGlobalCalibration && currentFlow < 2)
                {
                    throw new Exception(
                        "При выборе раздельных градуировок контрольный баллон подключается к потоку N+2 относительно пробы");
                }
                cf = db.Calibration.SelectCurrentCalibration(currentFlow - 2, co.IsGlobalCalibration,
                    CalibrationFormula.Gost313692021Method1);
            }
            else
            {
                cf = db.Calibration.SelectCurrentCalibration(currentFlow, co.IsGlobalCalibration,
                    CalibrationFormula.Gost313692021Method1);
            }


            // Without a calibration the assay is still saved but marked wrong; peaks with no
            // external value then keep the concentration they already had.
            if (cf == null)
            {
                _logger.Error("Нет градуировки, обработка продолжится без нее. Измерение помечено как неверное.");
                atype = AssayType.WrongAssay;
            }
            else
            {
                chromatogram.CalibrationId = cf.Id;
            }

            // Stays true unless the oxygen, carbon dioxide or nitrogen range check below fails.
            chromatogram.IsGasChecking = true;
            // Выбираем выбранные компоненты.
            var components = GetExternalComponents(id, currentFlow);

            // Рассчитаем концентрацию компонентов по ГОСТ 31371.7-2020.
            foreach (var peak in chromatogram.Peaks)
            {
                // Externally supplied values take precedence over the calibration. A matched
                // component is removed even when its value is negative, so the list left
                // afterwards holds only components with no peak on the chromatogram.
                var c = components.Find(x => x.NameId == peak.NameId);
                if (c != null)
                {
                    if (c.Concentration >= 0)
                    {
                        peak.Concentration = c.Concentration;
                    }
                    components.Remove(c);
                }
                else if (cf != null)
                {
                    var cp = cf.Coefficients.Find(x => x.NameId == peak.NameId);
                    if (cp == null)
                    {
                        _logger.Error($"Не найден градуировочный коэффициент для компонента {peak.NameId}");
                        atype = AssayType.WrongAssay;
                        peak.Concentration = 0;
                    }
                    else
                    {
                        // Для кислорода, диоксида углерода и азота проверяем диапазоны молярной доли компонентов как в таблице 3.
                        if (peak.NameId == "oxygen" || peak.NameId == "carbon_dioxide" || peak.NameId == "nitrogen")
                        {
                            // Area threshold from the calibration coefficients. For example, b =
                            // 1000 and B = 5 give nc = 30. An area of 40 with C1 = 0.005, or an
                            // area of 20 with C1 = 0.01, is rejected and the peak is zeroed.
                            var nc = 0.025 * cp.Values["b"] + cp.Values["B"];
                            if (((peak.Area > nc) && (cp.Values["C1"] <= 0.007))
                                || ((peak.Area <= nc) && (cp.Values["C1"] > 0.007)))
                            {
                                _logger.Error(
                                    $"Диапазон молярной доли компонента {peak.NameId} не соответствует использованным для градуировки ГСО (Таблица 3)");
                                atype = AssayType.WrongAssay;
                                chromatogram.IsGasChecking = false;
                                peak.Concentration = 0;
                            }
                            else
                            {
                                peak.Concentration = CalcLib31371720.CalcLib31371720.CalcConcentrationMVrb(peak.Area,
                                    cp.Values["b"], cp.Values["B"]);
                            }
                        }
                        else
                        {
                            peak.Concentration =
                                CalcLib31371720.CalcLib31371720.CalcConcentrationMVrb(peak.Area, cp.Values["b"],
                                    cp.Values["B"]);
                        }
                    }
                }
                // Snapshot taken before normalization; the range checks below compare it with the
                // normalized value to tell whether normalization changed anything.
                peak.BaseConcentration = peak.Concentration;
            }

            // Negative external values are dropped, so they are neither subtracted from the total
            // nor added as peaks.
            components = components.Where(x => x.Concentration >= 0).ToList();

            if (co.IsNormalization && !co.IsMethaneByDifference)
            {
                // The peaks are normalized to 100 minus the external concentrations, e.g.
                // externals of 1.5 and 0.5 leave 98.0. This is skipped when methane is computed by
                // difference.
                var sum = components.Aggregate(100.0,
                    (current, component) => current - component.Concentration);
                Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, sum);
            }

            // Вызываем вычисление погрешности для каждого компонента.
            var ct = CalcLib31371720.CalcLib31371720.GetDefaultConstTable(CalcLib31371720.MethodType._31371720);
            bool isRangeError = false;
            bool isRangeOk = true;
            foreach (var peak in chromatogram.Peaks)
            {
                // The uncertainty is computed for both the normalized and the unnormalized
                // fraction, and RjMax is derived from the unnormalized one.
                peak.UConcentration = CalcLib31371720.CalcLib31371720.CalcU(ct, (uint)ct.Length,
                    Evaluation.Evaluation.ToGost3137172020Name(peak.NameId), peak.Concentration);
                peak.BaseUConcentration = CalcLib31371720.CalcLib31371720.CalcU(ct, (uint)ct.Length,
                    Evaluation.Evaluation.ToGost3137172020Name(peak.NameId), peak.BaseConcentration);

                peak.RjMax = 1.4 * peak.BaseUConcentration;

                // The range lookup below runs only when at least one of the two uncertainties is
                // not above double.Epsilon; otherwise the peak moves on.
                if (peak.UConcentration > double.Epsilon && peak.BaseUConcentration > double.Epsilon) continue;

                // Most components take the first table row with their name. Oxygen, carbon dioxide
                // and nitrogen have two rows split at 0.025: a fraction of 0.02 selects the row
                // whose upper bound is 0.025, and 0.03 selects the row whose lower bound is 0.025.
                var informationList2 = (peak.NameId != "carbon_dioxide" && peak.NameId != "oxygen" && peak.NameId != "nitrogen"
                                           ? ct.Where(x => x.idx == Evaluation.Evaluation.ToGost3137172020Name(peak.NameId))
                                           : ct.Where(x => x.idx == Evaluation.Evaluation.ToGost3137172020Name(peak.NameId) &&
                                                           ((peak.Concentration <= 0.025 && x.fr == 0.025) ||
                                                            (peak.Concentration > 0.025 && x.fl == 0.025))))
                    .Take(1).ToList();

                if (informationList2.Count > 0)
                {
                    // The chosen range is stored with the chromatogram. Fractions below the lower
                    // bound are set to zero, and fractions above the upper bound only raise the
                    // range error.
                    chromatogram.ComponentRanges[peak.NameId] = new Pair<double, double>(informationList2[0].fl, informationList2[0].fr);
                    if (peak.Concentration < informationList2[0].fl)
                    {
                        peak.Concentration = 0.0;
                    }
                    if (peak.BaseConcentration < informationList2[0].fl)
                    {
                        peak.BaseConcentration = 0.0;
                    }
                    if (peak.Concentration > informationList2[0].fr)
                    {
                        _logger.Error(
                            "Значение измеренной молярной доли компонента {0} ({1:0.#####}) вне допустимого диапазона {2:0.#####} – {3:0.#####} (Таблица 1)",
                            peak.NameId, peak.Concentration, informationList2[0].fl, informationList2[0].fr);
                        isRangeError = true;
                    }
                    // The unnormalized value is checked separately only when normalization
                    // actually changed it.
                    if (peak.Concentration != peak.BaseConcentration && peak.BaseConcentration > informationList2[0].fr)
                    {
                        _logger.Error(
                            "Значение ненормализованной молярной доли компонента {0} ({1:0.#####}) вне допустимого диапазона {2:0.#####} – {3:0.#####} (Таблица 1)",
                            peak.NameId, peak.BaseConcentration, informationList2[0].fl, informationList2[0].fr);
                        isRangeError = true;
                    }
                }
                else
                {
                    // A component with no row in the table counts as a range error as well.
                    _logger.Error($"Компонент {peak.NameId} отсутствует в Таблице 1");
                    isRangeError = true;
                }
            }

            if (isRangeError)
            {
                // Depending on the options, a range error either marks the assay wrong or keeps
                // its status but blocks the property calculation further down.
                if (!co.IsIgnoreMeasuringRange)
                {
                    atype = AssayType.WrongAssay;
                }
                else
                {
                    _logger.Warning("Выход из диапазона измерения проигнорирован согласно настройкам. ФХП по ГОСТ 31369-2021 рассчитаны не будут");
                    isRangeOk = false;
                }
            }

            // Выбираем смесь, использованную для градуировки.
            var mfc = cf?.MixtureChromatograms?.FirstOrDefault()?.First;
            // The mixture comes from the first mixture entry of the calibration; when it cannot be
            // found, the assay is stored as wrong.
            var mix = mfc != null ? db.Mixture.SelectMixtureById(mfc.Value) : null;

            // Remaining external components are appended as peaks with zero area. They take part
            // in the methane and property calculations but skipped the uncertainty loop above.
            foreach (var component in components)
            {
                chromatogram.AddPeak(component.NameId, 0.0, 0.0, 0.0, component.Concentration, 0.0, 0.0, 0.0, Unit.percentage, "");
            }

            // Рассчитываем характеристики.
            if (co.IsMethaneByDifference)
            {
                // Only the methane-by-difference mode is supported here; any other setting marks
                // the assay wrong but still saves it.
                Evaluation.Evaluation.CalcMethane3137172020(ref chromatogram);
            }
            else
            {
                _logger.Error("Вычисление метана по анализу по ГОСТ 31371.7-2020 метод В не поддерживается.");
                atype = AssayType.WrongAssay;
            }

            // Skipped when an ignored range error cleared isRangeOk.
            if (isRangeOk)
            {
                Evaluation.Evaluation.MakeProperties313692021(co.IsMethaneByDifference, co.BurnoutTemperature, co.MeasureTemperature, ref chromatogram, chromatogram.Peaks);
                Evaluation.Evaluation.MakeProperties347042020(ref chromatogram, chromatogram.Peaks);
            }

            // A missing calibration mixture overrides every other status.
            chromatogram.AssayType = mix == null ? AssayType.WrongAssay : atype;

            //конвертируем выходные данные
            ApplyTransformation(ref chromatogram);

            //Сохраняем хроматограмму в базу с компонентами.
            db.Chromatogram.InsertChromatogram(chromatogram);

            // The chromatogram is already saved, so a send failure is only logged and does not
            // change the return value.
            try
            {
                _transferClient.Send("has", "update_chromatogram", (uint)currentFlow, 0);
            }
            catch (Exception e)
            {
                _logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
                _logger.Error(e.Message);
            }
            
            return chromatogram.AssayType != AssayType.WrongAssay;
        }

        /// <summary>
        /// Returns 0 when the control passes, 1 when the input is unusable or the repeatability
        /// stage fails, and 2 when the calibration is missing, malformed or fails the bias stage.
        /// In the malformed and bias-failure cases the calibration is also marked as failed and
        /// deactivated.
        /// </summary>
        public int Gost3137172020C2CalibrationControlAssayProcessing(int currentFlow, List<Guid> param)
        {
            using var db = _dbFactory();
            // Uses only the last three ids, e.g. five ids skip the first two. With fewer than
            // three ids the count check returns 1.
            var chromatograms = param.Skip(Math.Max(0, param.Count - 3)).Take(3)
                .Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid))
                .ToList();

            if (chromatograms.Count != 3)
                return 1;

            // Only peaks with an empty ComponentGroupId are compared. Each chromatogram must have
            // as many of them as there are distinct names overall. For example, sets {methane,
            // nitrogen} and {methane, carbon_dioxide} give three names against two peaks each and
            // fail.
            var peaksMain = chromatograms.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
            var nameIds = peaksMain.Select(x => x.NameId).Distinct().ToList();

            if (chromatograms.Any(x => x.Peaks.Count(y => y.ComponentGroupId == Guid.Empty) != nameIds.Count))
            {
                _logger.Error("Компонентный состав хроматограмм отличается");
                return 1;
            }

            var co = db.Option.SelectCalcOptions();
            var calibration = db.Calibration.SelectCurrentCalibration(currentFlow, co.IsGlobalCalibration,
                CalibrationFormula.Gost313692021Method1);

            // Code 2 here means no active calibration exists for the flow.
            if (calibration == null)
            {
                _logger.Error("Не найдена активная градуировка по методу В2");
                //это значит, что градуировка не проводилась
                return 2;
            }
            
            // A calibration with fewer than two mixture entries is flagged and deactivated before
            // any comparison.
            if (calibration.MixtureChromatograms.Count < 2)
            {
                _logger.Error("Некорректная градуировка по методу В2 (менее 2 баллонов ГСО)");
                calibration.IsControlFailed = true;
                calibration.IsActive = false;
                db.Calibration.UpdateCalibration(calibration);
                return 2;
            }

            // Every compared component must have a calibration coefficient. This check also
            // guarantees that the coefficient lookup in the bias stage always finds one.
            bool coefficientsFound = true;
            foreach (var nameId in nameIds)
            {
                if (!calibration.Coefficients.Any(y => y.NameId == nameId))
                {
                    _logger.Error($"Отсутствует градуировочный коэффициент для компонента {nameId}");
                    coefficientsFound = false;
                }
            }

            if (!coefficientsFound)
            {
                calibration.IsControlFailed = true;
                calibration.IsActive = false;
                db.Calibration.UpdateCalibration(calibration);
                return 2;
            }

            // Only the first two calibration mixtures are searched for the one on this flow; the
            // log shows the flow number one-based.
            var mix = db.Mixture.SelectMixtureById(calibration.MixtureChromatograms[0].First);

            if ((mix == null) || (mix.FlowNumber != currentFlow))
            {
                mix = db.Mixture.SelectMixtureById(calibration.MixtureChromatograms[1].First);
                if ((mix == null) || (mix.FlowNumber != currentFlow))
                {
                    _logger.Error($"Ни одна из использовавшихся для градуировки смесей не найдена на потоке {currentFlow + 1}");
                    calibration.IsControlFailed = true;
                    calibration.IsActive = false;
                    db.Calibration.UpdateCalibration(calibration);
                    return 2;
                }
            }

            // The control record starts as failed; IsOk is set only after both stages have run.
            var cc = new CalibrationControl
            {
                Id = Guid.NewGuid(),
                CalibrationId = calibration.Id,
                CalibrationDate = calibration.Created,
                FlowNumber = currentFlow,
                Created = DateTime.Now,
                IsOk = false,
                Formula = calibration.Formula,
                MixtureChromatograms = new List<Pair<Guid, List<Guid>>>
                {
                    new Pair<Guid, List<Guid>>(mix.Id, chromatograms.ConvertAll(x => x.Id))
                }
            };
            // The copy is taken before the repeatability loop removes matched entries from
            // mix.Concentrations, so the bias stage can still find them.
            var mixFiltered = new List<MixtureConcentration>(mix.Concentrations);

            bool isControlOk = true;
            foreach (var nameId in nameIds)
            {
                var areas = peaksMain.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                // A c6plus peak is compared with the n_hexane entry of the mixture.
                var cm = mix.Concentrations.Find(x => x.NameId == nameId || ((nameId == "c6plus") && (x.NameId == "n_hexane")));
                CalibrationControlCoefficient coc;
                if (cm != null)
                {
                    mix.Concentrations.Remove(cm);
                    // The relative range of the three areas must not exceed 3.3 times the allowed
                    // value for the certified concentration.
                    var ar = CalcLib31371720.CalcLib31371720.AreasRelativeRange(areas.ToArray(), (uint)areas.Count);
                    var aar = 3.3 * CalcLib31371720.CalcLib31371720.GetAllowedValue(cm.Concentration);
                    isControlOk = isControlOk && (ar <= aar);

                    coc = new CalibrationControlCoefficient
                    {
                        Id = Guid.NewGuid(),
                        CalibrationControlId = cc.Id,
                        NameId = nameId,
                        IsOk = ar <= aar,
                        Formula = cc.Formula,
                        Values = new Dictionary<string, double>
                        {
                            {"AreasRange", ar}, {"AreasCheck", aar}
                        }
                    };
                }
                else
                {
                    // Zero values mark a component missing from the mixture; the warning below
                    // uses them to tell this case apart from a failed range check.
                    coc = new CalibrationControlCoefficient
                    {
                        Id = Guid.NewGuid(),
                        CalibrationControlId = cc.Id,
                        NameId = nameId,
                        IsOk = false,
                        Formula = cc.Formula,
                        Values = new Dictionary<string, double>
                        {
                            {"AreasRange", 0}, {"AreasCheck", 0}
                        }
                    };
                    isControlOk = false;
                }

                cc.ControlCoefficients.Add(coc);

                if (!coc.IsOk)
                {
                    // Used only to show a readable name in the warnings; "Неизвестный" is logged
                    // when no component with that id is found.
                    var c = Evaluation.Evaluation.GetComponentByNameId(coc.NameId);
                    if (coc.Values["AreasRange"] == 0 && coc.Values["AreasCheck"] == 0)
                    {
                        _logger.Warning("Компонент {0} - '{1}' не найден в паспорте градуировочной смеси", coc.NameId,
                            c != null ? c.Name : "Неизвестный");
                    }
                    else
                    {
                        _logger.Warning("Компонент {0} - '{1}' не прошел проверку по относительному размаху площадей - {2:0.#####} | {3:0.#####}",
                            coc.NameId,
                            c != null ? c.Name : "Неизвестный",
                            coc.Values["AreasRange"], coc.Values["AreasCheck"]);
                    }
                }

            }

            int noCalibrationComponents = 0;
            // Mixture entries left after removal were not seen on the chromatogram and fail the
            // control, except methane when it is computed by difference.
            foreach (var mc in mix.Concentrations)
            {
                if (!co.IsMethaneByDifference || (mc.NameId != "methane"))
                {
                    var c = Evaluation.Evaluation.GetComponentByNameId(mc.NameId);
                    _logger.Warning("Градуировочный компонент {0} - '{1}' из баллона отсутствует на хроматограмме",
                        mc.NameId, c != null ? c.Name : "Неизвестный");
                    noCalibrationComponents++;
                }
            }
            isControlOk = (noCalibrationComponents == 0) && isControlOk;

            // A repeatability failure is saved but returns 1 and leaves the calibration active.
            if (!isControlOk)
            {
                cc.IsOk = false;
                db.Calibration.InsertCalibrationControl(cc);
                return 1;
            }

            // This stage runs only when every component matched a mixture entry, so mc is never
            // null here.
            foreach (var nameId in nameIds)
            {
                var areas = peaksMain.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                var mc = mixFiltered.Find(x => x.NameId == nameId || ((nameId == "c6plus") && (x.NameId == "n_hexane")));

                var mco = calibration.Coefficients.Find(x => x.NameId == nameId);
                var aa = areas.Average();
                var c = CalcLib31371720.CalcLib31371720.CalcConcentrationMVrb(aa, mco.Values["b"], mco.Values["B"]);

                // Relative bias in percent, e.g. a certified 2.0 and a computed 1.96 give |2.0 −
                // 1.96| / 2.0 × 100 = 2.0. This is compared with 2.8 times the allowed value.
                var cb = Math.Abs(mc.Concentration - c) / mc.Concentration * 100.0;
                var acc = 2.8 * CalcLib31371720.CalcLib31371720.GetAllowedValue(mc.Concentration);

                isControlOk = isControlOk && (cb <= acc);

                // Every name got a control coefficient in the first loop, so the index is always
                // found.
                var iCoc = cc.ControlCoefficients.FindIndex(x => x.NameId == nameId);
                cc.ControlCoefficients[iCoc].Values["AreasAverage"] = aa;
                cc.ControlCoefficients[iCoc].Values["b"] = mco.Values["b"];
                cc.ControlCoefficients[iCoc].Values["B"] = mco.Values["B"];
                cc.ControlCoefficients[iCoc].Values["Concentration"] = c;
                cc.ControlCoefficients[iCoc].Values["C"] = mc.Concentration;
                cc.ControlCoefficients[iCoc].Values["ConcentrationBias"] = cb;
                cc.ControlCoefficients[iCoc].Values["ConcentrationCheck"] = acc;
                // The &= keeps a failure from the repeatability stage.
                cc.ControlCoefficients[iCoc].IsOk &= cb <= acc;
                if (cb > acc)
                {
                    var c2 = Evaluation.Evaluation.GetComponentByNameId(nameId);
                    _logger.Warning("Компонент {0} - '{1}' не прошел проверку по относительному отклонению вычисленной концентрации - {2:0.#####} | {3:0.#####}",
                        nameId,
                        c2 != null ? c2.Name : "Неизвестный",
                        cb, acc);
                }
            }

            cc.IsOk = isControlOk;
            db.Calibration.InsertCalibrationControl(cc);

            // A bias failure deactivates the calibration and returns 2; only a full pass returns
            // 0.
            if (!cc.IsOk)
            {
                calibration.IsControlFailed = true;
                calibration.IsActive = false;
                db.Calibration.UpdateCalibration(calibration);
            }
            return cc.IsOk ? 0 : 2;
        }
    }
}

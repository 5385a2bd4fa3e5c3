/*
 * Processes one chromatographic assay of a flow by GOST 31371-7:2020 and stores the result. It
 * loads the chromatogram and picks the calibration and relative response table. It then sets each
 * peak's concentration from external values or calibration coefficients, optionally normalizes,
 * and assigns uncertainties and range checks from two constant tables. Finally it checks the
 * calibration mixture, adds leftover external components and derives physical properties. Two
 * chromatograms travel together: the stored `chromatogram` and an auxiliary `res` that receives
 * only calibrated concentrations. `atype` is downgraded to BadMeasuringRange by failed checks, and
 * `cOk` blocks the property calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Veltatec.Calc;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Evaluation;
using Veltatec.Evaluation.CalcLib31371720;
using Veltatec.Tools;

namespace Veltatec.Processor
{
    public partial class WorkProcessor : IProcessor
    {
        /// <summary>
        /// Returns false when the stored assay type ends up as BadMeasuringRange and true
        /// otherwise. For a control-cylinder assay (KontrolnyyBallon), calibration data is taken
        /// from the flow two below `currentFlow`. Throws if no chromatogram can be read or if the
        /// flow number is invalid for a control cylinder.
        /// </summary>
        public bool Gost3137172020BAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = AssayType.Normal)
        {
            var chromatogram = GetChromatograms(currentFlow, id, Unit.Percent, assayDate, false, false, false);

            // Failing here happens before the database is opened, so nothing is stored and no
            // update is sent.
            if (chromatogram == null)
                throw new Exception("Не могу получить хроматограммы");

            // The context stays open for the whole calculation and is disposed only after the
            // chromatogram is inserted.
            using (var db = _dbFactory.Invoke())
            {
                var options = db.Option.SelectCalcOptions();

                Calibration calibration;
                RelativeResponseTable relativeResponseTable;

                // With separate calibrations, a control cylinder on flow N+2 uses the calibration
                // and response table of flow N. For example, flow 3 reads flow 1. Flows 0 and 1
                // are rejected because subtracting 2 would make the index negative. With a global
                // calibration, the response table is looked up with -1 instead of a flow number.
                if (atype == AssayType.KontrolnyyBallon)
                {
                    if (!options.IsGlobalCalibration && currentFlow < 2)
                    {
                        throw new Exception(
                            "При выборе раздельных градуировок контрольный баллон подключается к потоку N+2 относительно пробы");
                    }

                    calibration = db.Calibration.SelectCurrentCalibration(currentFlow - 2,
                        options.IsGlobalCalibration, CalibrationFormula.GOST3137172020);
                    relativeResponseTable = db.RelativeResponseTable.SelectActiveRelativeResponseTable(
                        CalibrationType.Linearization, options.IsGlobalCalibration ? -1 : currentFlow - 2);
                }
                else
                {
                    calibration = db.Calibration.SelectCurrentCalibration(currentFlow, options.IsGlobalCalibration,
                        CalibrationFormula.GOST3137172020);
                    relativeResponseTable = db.RelativeResponseTable.SelectActiveRelativeResponseTable(
                        CalibrationType.Linearization, options.IsGlobalCalibration ? -1 : currentFlow);
                }

                // A missing calibration is not fatal. Peaks without an external value then keep
                // the concentration read from the chromatogram, and `res` gets no calibrated
                // peaks.
                if (calibration == null)
                    _logger.Error("Нет градуировки, обработка продолжится без нее");
                else
                    chromatogram.CalibrationId = calibration.Id;

                var res = new Chromatogram();

                // When the calibration contains a c6plusstar coefficient, `res` collects every
                // calibrated peak. Its c6plus entry is then computed with the c6plusstar
                // coefficient, and `res` later replaces the chromatogram's own peaks in the
                // property calculation.
                var checkc6plusstar = calibration != null && calibration.Coefficients.Any(x => x.NameId == "c6plusstar");

                var relResponce = false;

                if (relativeResponseTable != null)
                {
                    // The first use of a table is persisted once, so later assays find IsUsed
                    // already set and skip the update.
                    if (!relativeResponseTable.IsUsed)
                    {
                        relativeResponseTable.IsUsed = true;

                        db.RelativeResponseTable.UpdateRelativeResponseTable(relativeResponseTable,
                            options.IsGlobalCalibration);
                    }

                    relResponce = true;
                    chromatogram.RelativeResponseTableId = relativeResponseTable.Id;
                }

                // Each matched external component is removed from this list. What remains
                // afterwards are components with no peak, which are appended as new peaks further
                // down.
                var externalComponents = GetExternalComponents(id, currentFlow);

                foreach (var peak in chromatogram.Peaks)
                {
                    var component = externalComponents.Find(x => x.NameId == peak.NameId);
                    if (component != null)
                    {
                        // A negative external value still claims the peak but leaves its
                        // concentration as read, without calibration.
                        if (component.Concentration >= 0)
                            peak.Concentration = component.Concentration;
                        externalComponents.Remove(component);
                    }
                    else
                    {
                        if (calibration != null)
                        {
                            var tetta = 0.0;
                            var mult = 0.0;
                            var byY = "";
                            // Relative response path: the peak is computed from the average
                            // coefficient of its reference component (ByNameId), scaled by FactorK
                            // times MultiplierK. For example, a reference coefficient of 2 with
                            // FactorK 1.5 and MultiplierK 1 passes 3 to CalcConcentrationMCnt.
                            if (relResponce == true)
                            {
                                var relativeResponseFactor =
                                    relativeResponseTable.ResponseFactors.Find(x => x.NameId == peak.NameId);
                                if (relativeResponseFactor != null)
                                {
                                    var coefY = calibration.Coefficients.Find(x => x.NameId == relativeResponseFactor.ByNameId);
                                    // A missing reference coefficient becomes -1, which sends the
                                    // peak to the direct calculation below.
                                    tetta = coefY?.Values["AverageCoefficient"] ?? -1;
                                    if (tetta <= 0)
                                    {
                                        _logger.Error(
                                            "Выбрано использование относит. коэфф. чувствит. для '{0}' по '{1}', но по '{1}' нет градуировки. Будет выполнен прямой расчёт.",
                                            peak.NameId, relativeResponseFactor.ByNameId);
                                    }
                                    else
                                    {
                                        mult = relativeResponseFactor.Values["FactorK"] *
                                               relativeResponseFactor.Values["MultiplierK"];
                                        byY = relativeResponseFactor.ByNameId;
                                    }
                                }
                            }

                            // If either factor is not positive, for example a zero FactorK, the
                            // peak falls back to its own coefficient even when a response factor
                            // exists.
                            if (tetta > 0 && mult > 0)
                            {
                                peak.Concentration =
                                    CalcLib31371720.CalcConcentrationMCnt(peak.Area,
                                        tetta * mult);
                                peak.RelativeComponent = byY;
                                // Relative-response peaks are added to `res` whether or not
                                // c6plusstar is calibrated.
                                res.AddPeak(
                                    peak.NameId,
                                    0, 0, 0, peak.Concentration, 0, 0, 0,
                                    Unit.Percent, "");
                            }
                            else
                            {
                                // Direct path: a peak with no coefficient of its own gets
                                // concentration 0. Here `res` is filled only when c6plusstar is
                                // calibrated.
                                var coef = calibration.Coefficients.Find(x => x.NameId == peak.NameId);
                                peak.Concentration = coef != null
                                    ? CalcLib31371720.CalcConcentrationMCnt(peak.Area,
                                        coef.Values["AverageCoefficient"])
                                    : 0;
                                if (checkc6plusstar)
                                {
                                    if (peak.NameId == "c6plus")
                                    {
                                        coef = calibration.Coefficients.Find(x => x.NameId == "c6plusstar");
                                        var cc6plusstar = coef != null
                                            ? CalcLib31371720.CalcConcentrationMCnt(peak.Area,
                                                coef.Values["AverageCoefficient"])
                                            : 0;
                                        res.AddPeak(
                                            peak.NameId,
                                            0, 0, 0, cc6plusstar, 0, 0, 0,
                                            Unit.Percent, "");
                                    }
                                    else
                                    {
                                        res.AddPeak(
                                            peak.NameId,
                                            0, 0, 0, peak.Concentration, 0, 0, 0,
                                            Unit.Percent, "");
                                    }
                                }
                            }
                        }
                    }

                    // Kept as the value before normalization, so the range and uncertainty checks
                    // below can test the unnormalized fraction as well.
                    peak.BaseConcentration = peak.Concentration;
                }

                // Negative external values are dropped here. They neither reduce the normalization
                // total nor get added as peaks.
                externalComponents = externalComponents.Where(x => x.Concentration >= 0).ToList();

                if (options.IsNormalization && !options.IsMethaneByDifference)
                {
                    // The share left for chromatographic peaks is 100 minus the external values.
                    // For example, externals of 0.5 and 1.2 give 98.3. Normalization is skipped
                    // when methane is taken by difference.
                    var emDelta = externalComponents.Aggregate(100.0, (current, component) => current - component.Concentration);
                    
                    Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, emDelta);
                    Evaluation.Evaluation.NormalizeChromatogram(ref res, emDelta);
                }

                // The log messages call these Table 1 and Table 2. table1 comes from the ConstA3
                // constants and table2 from ConstA2.
                var table1 = CalcLib31371720.GetDefaultConstTable(MethodType.Gost3137172020_ConstA3);
                var table2 = CalcLib31371720.GetDefaultConstTable(MethodType.Gost3137172020_ConstA2);

                var cOk = true;

                // For each stored peak, this loop sets its uncertainty, its range from the
                // selected table row, and RjMax, and flags a peak as bad when it has no row or
                // exceeds the row's upper bound.
                foreach (var peak in chromatogram.Peaks)
                {
                    List<GostTabl_t> tbl;

                    // The low band is [0.001, 0.005). It applies if either the normalized or the
                    // base fraction falls in it, but never to c6plus, carbon dioxide, oxygen or
                    // nitrogen. For example, a normalized 0.006 with a base of 0.0045 still uses
                    // table2.
                    if (!(peak.NameId == "c6plus" ||
                          peak.NameId == "carbon_dioxide" ||
                          peak.NameId == "oxygen" ||
                          peak.NameId == "nitrogen")
                        && ((peak.Concentration >= 0.001 &&
                             peak.Concentration < 0.005) ||
                            (peak.BaseConcentration >= 0.001 &&
                             peak.BaseConcentration < 0.005)))
                    {
                        // Согласно ГОСТ 31371-7:2020 при определении содержания компонентов с 
                        // концентрацией от 0,001 до 0,005 % используют таблицу 2. 
                        tbl = table2.Where(x => x.idx == peak.NameId.ToGost3137172020Name()).Take(1).ToList();

                        // The uncertainty lookup gets the whole table and the component's GOST
                        // name. `tbl` holds only the first matching row, which is used for the
                        // range bounds.
                        peak.UConcentration = CalcLib31371720.CalcU(table2, (uint)table2.Length,
                            peak.NameId.ToGost3137172020Name(), peak.Concentration);
                    }
                    else
                    {
                        tbl = table1.Where(x => x.idx == peak.NameId.ToGost3137172020Name()).Take(1).ToList();

                        peak.UConcentration = CalcLib31371720.CalcU(table1, (uint)table1.Length,
                            peak.NameId.ToGost3137172020Name(), peak.Concentration);
                    }


                    var bad = false;
                    GostTabl_t tab = new GostTabl_t();

                    // A component with no row in the selected table is flagged bad, and no range
                    // is recorded for it.
                    if (tbl.Count == 0)
                    {
                        _logger.Error(
                            "Компонент {0} отсутствует в Таблице 1", peak.NameId);
                        bad = true;
                    }
                    else
                    {
                        tab = tbl[0];

                        // The row's lower and upper bounds (fl, fr) are recorded per component on
                        // the stored chromatogram.
                        chromatogram.ComponentRanges[peak.NameId] =
                            new Pair<double, double>(pValueA: tab.fl, pValueB: tab.fr);
                    }

                    // The base uncertainty always tries table1 first. It falls back to table2 only
                    // when the result is zero and the base fraction is in the low band, excluding
                    // c6plus.
                    peak.BaseUConcentration = CalcLib31371720.CalcU(table1, (uint)table1.Length,
                        peak.NameId.ToGost3137172020Name(), peak.BaseConcentration);
                    if (Math.Abs(peak.BaseUConcentration) <= double.Epsilon &&
                        peak.BaseConcentration >= 0.001 &&
                        peak.BaseConcentration < 0.005 && peak.NameId != "c6plus")
                        peak.BaseUConcentration = CalcLib31371720.CalcU(table2, (uint)table2.Length,
                            peak.NameId.ToGost3137172020Name(), peak.BaseConcentration);

                    // For example, a base uncertainty of 0.05 gives RjMax 0.07.
                    peak.RjMax = 1.4 * peak.BaseUConcentration;

                    // A zero uncertainty is treated as the value lying outside the table. Below
                    // the lower bound the fraction is set to 0 without flagging. Above the upper
                    // bound the peak is flagged bad. The base value is checked separately only
                    // when it differs from the normalized one.
                    if (peak.UConcentration <= double.Epsilon || peak.BaseUConcentration <= double.Epsilon)
                    {
                        // Таблицы пригодны?
                        if (tbl.Count > 0)
                        {
                            // Любой из компонентов не соватв таблицу?
                            if (peak.Concentration < tab.fl)
                                peak.Concentration = 0;

                            if (peak.BaseConcentration < tab.fl)
                                peak.BaseConcentration = 0;

                            if (peak.Concentration > tab.fr)
                            {
                                _logger.Error(
                                    "Значение измеренной молярной доли компонента {0} ({1:0.#####}) вне допустимого диапазона {2:0.#####} – {3:0.#####} (Таблица 1)",
                                    peak.NameId, peak.Concentration, tab.fl, tab.fr);
                                bad = true;
                            }

                            if (peak.Concentration != peak.BaseConcentration &&
                                peak.BaseConcentration > tab.fr)
                            {
                                _logger.Error(
                                    "Значение ненормализованной молярной доли компонента {0} ({1:0.#####}) вне допустимого диапазона {2:0.#####} – {3:0.#####} (Таблица 1)",
                                    peak.NameId, peak.BaseConcentration, tab.fl, tab.fr);
                                bad = true;
                            }
                        }
                    }

                    // Without the ignore option, one bad peak marks the whole assay
                    // BadMeasuringRange, and the loop still continues for the other peaks. With
                    // the option, the assay keeps its type but the property calculation is
                    // skipped.
                    if (bad)
                    {
                        if (!options.IsIgnoreMeasuringRange)
                            atype = AssayType.BadMeasuringRange;
                        else
                        {
                            _logger.Warning(
                                "Выход из диапазона измерения проигнорирован согласно настройкам. ФХП по ГОСТ 31369-2021 рассчитаны не будут");
                            cOk = false;
                        }
                    }
                }

                // For the peaks of `res`, the same table choice and uncertainty steps are
                // repeated, including zeroing below the lower bound. This loop records no ranges,
                // sets no RjMax and flags nothing bad.
                foreach (var peak in res.Peaks)
                {
                    List<GostTabl_t> tbl;

                    if (!(peak.NameId == "c6plus" ||
                          peak.NameId == "carbon_dioxide" ||
                          peak.NameId == "oxygen" ||
                          peak.NameId == "nitrogen")
                        && ((peak.Concentration >= 0.001 &&
                             peak.Concentration < 0.005) ||
                            (peak.BaseConcentration >= 0.001 &&
                             peak.BaseConcentration < 0.005)))
                    {
                        // Согласно ГОСТ 31371-7:2020 при определении содержания компонентов с 
                        // концентрацией от 0,001 до 0,005 % используют таблицу 2. 
                        tbl = table2.Where(x => x.idx == peak.NameId.ToGost3137172020Name()).Take(1).ToList();

                        peak.UConcentration = CalcLib31371720.CalcU(table2, (uint)table2.Length,
                            peak.NameId.ToGost3137172020Name(), peak.Concentration);
                    }
                    else
                    {
                        tbl = table1.Where(x => x.idx == peak.NameId.ToGost3137172020Name()).Take(1).ToList();

                        peak.UConcentration = CalcLib31371720.CalcU(table1, (uint)table1.Length,
                            peak.NameId.ToGost3137172020Name(), peak.Concentration);
                    }

                    GostTabl_t tab = new GostTabl_t();

                    if (tbl.Count > 0)
                    {
                        tab = tbl[0];
                    }

                    peak.BaseUConcentration = CalcLib31371720.CalcU(table1, (uint)table1.Length,
                        peak.NameId.ToGost3137172020Name(), peak.BaseConcentration);
                    if (Math.Abs(peak.BaseUConcentration) <= double.Epsilon &&
                        peak.BaseConcentration >= 0.001 &&
                        peak.BaseConcentration < 0.005 && peak.NameId != "c6plus")
                        peak.BaseUConcentration = CalcLib31371720.CalcU(table2, (uint)table2.Length,
                            peak.NameId.ToGost3137172020Name(), peak.BaseConcentration);

                    if (peak.UConcentration <= double.Epsilon || peak.BaseUConcentration <= double.Epsilon)
                    {
                        // Таблицы пригодны?
                        if (tbl.Count > 0)
                        {
                            // Любой из компонентов не соватв таблицу?
                            if (peak.Concentration < tab.fl)
                                peak.Concentration = 0;

                            if (peak.BaseConcentration < tab.fl)
                                peak.BaseConcentration = 0;
                        }
                    }
                }

                // The mixture is the first mixture chromatogram entry of the calibration. With no
                // calibration or no entries, there is no mixture.
                var mId = calibration?.MixtureChromatograms?.FirstOrDefault()?.First;

                var mixture = mId == null ? null : db.Mixture.SelectMixtureById(mId.Value);
                // A null result is handled as a missing mixture. A non-empty result lists failing
                // components, where a first value above zero is the mixture fraction followed by
                // the allowed bounds, and any other first value means the component was not found.
                var tables = Evaluation.Evaluation.CheckChromatogram3137172020(chromatogram, mixture, table1, table2);
                if (tables != null)
                {
                    if (tables.Count > 0)
                    {
                        chromatogram.IsGasChecking = false;
                        atype = AssayType.BadMeasuringRange;
                        foreach (var pair in tables)
                        {
                            if (pair.Value[0] > 0)
                                _logger.Error(
                                    "Значение молярной доли компонента {0} ({1:0.#####}) в градуировочной смеси вне допустимого диапазона {2:0.#####} – {3:0.#####} (Таблица 2)",
                                    pair.Key, pair.Value[0], pair.Value[1], pair.Value[2]);
                            else
                                _logger.Error("Значение молярной доли компонента {0} в градуировочной смеси не найдено", pair.Key);
                        }
                    }
                    else
                    {
                        chromatogram.IsGasChecking = true;
                    }
                }
                else
                {
                    _logger.Error("Отсутствует градуировочная смесь. Невозможно проверить соответствие условиям Таблицы 2.");
                    chromatogram.IsGasChecking = false;
                    atype = AssayType.BadMeasuringRange;
                }

                // Leftover external components are appended to both chromatograms only now, so
                // they are never normalized or range-checked.
                foreach (var pair in externalComponents)
                {
                    chromatogram.AddPeak(pair.NameId, 0, 0, 0, pair.Concentration, 0, 0, 0,
                        Unit.Percent, "");
                    res.AddPeak(pair.NameId, 0, 0, 0, pair.Concentration, 0, 0, 0,
                        Unit.Percent, "");
                }

                // Methane by difference runs after the external components are added, so they
                // count toward it.
                if (options.IsMethaneByDifference)
                {
                    Evaluation.Evaluation.CalcMethane3137172020(ref chromatogram);
                    Evaluation.Evaluation.CalcMethane3137172020(ref res);
                }

                // Properties are computed only when no out-of-range result was ignored. With
                // c6plusstar calibrated, the peak list from `res` is used in place of the
                // chromatogram's own peaks.
                if (cOk)
                {
                    if (checkc6plusstar)
                    {
                        Evaluation.Evaluation.MakeProperties313692021(options.IsMethaneByDifference, options.BurnoutTemperature,
                            options.MeasureTemperature, ref chromatogram,
                            res.Peaks);
                        Evaluation.Evaluation.MakeProperties347042020(ref chromatogram, res.Peaks);
                    }
                    else
                    {
                        Evaluation.Evaluation.MakeProperties313692021(options.IsMethaneByDifference, options.BurnoutTemperature,
                            options.MeasureTemperature, ref chromatogram,
                            chromatogram.Peaks);
                        Evaluation.Evaluation.MakeProperties347042020(ref chromatogram, chromatogram.Peaks);
                    }
                }

                // Without a mixture the assay is always BadMeasuringRange, whatever the checks
                // above decided.
                chromatogram.AssayType = mixture != null ? atype : AssayType.BadMeasuringRange;

                // Every mixture component except c6plusstar needs a matching peak. n_hexane is
                // satisfied by a c6plus peak instead, so a mixture with n_hexane and a
                // chromatogram with only c6plus passes.
                if (!options.IsIgnoreMissingComponents && mixture != null)
                {
                    if (mixture.Concentrations.Any(it =>
                    it.NameId != "c6plusstar" && ((it.NameId != "n_hexane" &&
                            chromatogram.Peaks.Find(x => x.NameId == it.NameId) == null)
                        || (it.NameId == "n_hexane" &&
                            chromatogram.Peaks.Find(x => x.NameId == "c6plus") == null))))
                    {
                        chromatogram.IsMissingComponents = true;
                        chromatogram.AssayType = AssayType.BadMeasuringRange;
                    }
                }

                // Runs after all calculations and just before the insert, so the stored
                // chromatogram includes its result.
                ApplyTransformation(ref chromatogram);

                db.Chromatogram.InsertChromatogram(chromatogram);
            }

            // The update notice for this flow is sent after the database is closed. A failure is
            // only logged, so it does not change the return value or undo the insert.
            try
            {
                _transferClient.Send("has", "update_chromatogram", (uint)currentFlow);
            }
            catch (Exception exx)
            {
                _logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
                _logger.Error(exx.Message);
            }

            return chromatogram.AssayType != AssayType.BadMeasuringRange;
        }
    }
}

/*
 * Turns stored chromatograms into gas assay results and into calibrations, and saves them through
 * a database service created per call by the injected factory. The two assay methods load a
 * chromatogram and set its concentrations. They add externally supplied components, compute
 * physical properties and per-peak uncertainties, transform and insert the result, then notify the
 * transfer client on the flow number. The calibration method pools peak areas from the last three
 * chromatograms and compares them with the active calibration mixture. It stores a calibration of
 * coefficients and activates it only if every check passes. The constructor clears leftover
 * chromatogram files from storage before any processing runs.
 */
using Veltatec.Calc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Evaluation;
using Veltatec.Evaluation.CalcLib_34723_2021;
using Veltatec.File;
using Veltatec.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ILogger = Veltatec.Tools.ILogger;
using BurnoutTemperature = Veltatec.Calc.BurnoutTemperature;
using MeasureTemperature = Veltatec.Calc.MeasureTemperature;

namespace Veltatec.Processor
{
    public partial class WorkProcessor : IProcessor
    {
        private readonly IVeltatecInfoProvider _veltatecInfoProvider;
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly Communication.ITransferClient _transferClient;
        private readonly IDevice _device;
        private readonly string _searchPattern = "*.stg";
        /// <summary>
        /// One calculation-library instance created in the constructor and kept for the processor's
        /// lifetime; the methods shown here do not use it.
        /// </summary>
        private readonly CalcLib_34723_2021 calcLib_34723_2021;

        public WorkProcessor(ILogger logger, Func<IDbService> dbFactory, Communication.ITransferClient transferClient, IDevice device, IVeltatecInfoProvider veltatecInfoProvider)
        {
            _logger = logger;
            _dbFactory = dbFactory;
            _transferClient = transferClient;
            _device = device;
            _veltatecInfoProvider = veltatecInfoProvider;

            calcLib_34723_2021 = new CalcLib_34723_2021();

            // Any failure while preparing the storage folder is logged and swallowed, so the
            // processor is still constructed even if the folder cannot be created or cleared.
            try
            {
                var path = _veltatecInfoProvider.GetChromatogramStoragePath();
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                else
                {
                    // Only files matching _searchPattern ("*.stg") are deleted on start-up; other
                    // files and subfolders in the storage path are left in place.
                    foreach (var file in Directory.GetFiles(path, _searchPattern))
                    {
                        System.IO.File.Delete(file);
                        _logger.Trace("Удаление файла хроматограммы {0}", file);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        /// <summary>
        /// Returns true unless the stored chromatogram ends up as AssayType.NotCalculated. Reasons
        /// include no mixture linked to the calibration, a temperature option with no matching enum
        /// value, or a missing mixture component. A null chromatogram or a control-cylinder flow
        /// below 2 with separate calibrations throws instead.
        /// </summary>
        public bool Gost3137172008AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = AssayType.Assay)
        {
            var chromatogram = GetChromatograms(currentFlow, id, Unit.MolFraction, assayDate, false, false, false) ?? throw new Exception("Не могу получить хроматограммы");
            var gostwrapper = new Gost31369Wrapper();
            using (var dbService = _dbFactory())
            {
                var options = dbService.Option.SelectCalcOptions();
                Calibration calibration;
                RelativeResponseTable rrt;
                // A control cylinder uses the calibration and response table of the flow two below
                // its own, e.g. a cylinder on flow 3 reads flow 1; with a global calibration the
                // response table is looked up under -1.
                if (atype == AssayType.ControlCylinderAssay)
                {
                    if (!options.IsGlobalCalibration && currentFlow < 2) throw new Exception("При выборе раздельных градуировок контрольный баллон подключается к потоку N+2 относительно пробы");
                    calibration = dbService.Calibration.SelectCurrentCalibration(currentFlow - 2, options.IsGlobalCalibration, CalibrationFormula.ThreeParametric);
                    rrt = dbService.RelativeResponseTable.SelectActiveRelativeResponseTable(CalibrationType.Single, options.IsGlobalCalibration ? -1 : currentFlow - 2);
                }
                else
                {
                    calibration = dbService.Calibration.SelectCurrentCalibration(currentFlow, options.IsGlobalCalibration, CalibrationFormula.ThreeParametric);
                    rrt = dbService.RelativeResponseTable.SelectActiveRelativeResponseTable(CalibrationType.Single, options.IsGlobalCalibration ? -1 : currentFlow);
                }
                // With no calibration, peaks that are not external keep the concentration that
                // came with the chromatogram, and no mixture can be found later, so the result
                // becomes NotCalculated.
                if (calibration == null) _logger.Error("Нет градуировки, обработка продолжится без нее");
                else chromatogram.CalibrationId = calibration.Id;

                var isRRT = false;
                if (rrt != null)
                {
                    // The table is flagged as used on its first use only, so the update is written
                    // to the database once.
                    if (!rrt.IsUsed)
                    {
                        rrt.IsUsed = true;
                        dbService.RelativeResponseTable.UpdateRelativeResponseTable(rrt, options.IsGlobalCalibration);
                    }

                    isRRT = true;
                    chromatogram.RelativeResponseTableId = rrt.Id;
                }

                // External components take priority over calibrated values; each match is removed
                // from the list, so what remains afterwards are components with no peak, which get
                // added as new peaks further down.
                var extComponentList = GetExternalComponents(id, currentFlow);
                foreach (var item in chromatogram.Peaks)
                {
                    var ex = extComponentList.Find(x => x.NameId == item.NameId);
                    if (ex != null)
                    {
                        // A negative external concentration leaves the peak's existing value
                        // untouched, yet the component is still removed so it is not recalculated
                        // from the calibration.
                        if (ex.Concentration >= 0)
                            item.Concentration = ex.Concentration;
                        extComponentList.Remove(ex);
                    }
                    else if (calibration != null)
                    {
                        var k = 0d;
                        var relfactor = 0d;
                        var relname = "";
                        if (isRRT)
                        {
                            var relationship = rrt.ResponseFactors.Find(x => x.NameId == item.NameId);
                            if (relationship != null)
                            {
                                // A missing reference coefficient yields -1, which falls through
                                // to the direct calculation below after logging.
                                k = calibration.Coefficients.Find(x => x.NameId == relationship.ByNameId)?.Values["AverageCoefficient"] ?? -1;
                                if (k <= 0)
                                {
                                    _logger.Error("Выбрано использование относит. коэфф. чувствит. для '{0}' по '{1}', но по '{1}' нет градуировки. Будет выполнен прямой расчёт.", item.NameId, relationship.ByNameId);
                                }
                                else
                                {
                                    // Relative calculation example: area 2000, reference
                                    // AverageCoefficient 0.0005, FactorK 1.2 and MultiplierK 1
                                    // give 2000 × 0.0005 × 1.2 = 1.2.
                                    relfactor = relationship.Values["FactorK"] * relationship.Values["MultiplierK"];
                                    relname = relationship.ByNameId;
                                }
                            }
                        }
                        if (k > 0 && relfactor > 0)
                        {
                            item.Concentration = item.Area * k * relfactor;
                            item.RelativeComponent = relname;
                        }
                        else
                        {
                            // A component with no coefficient of its own in the calibration gets
                            // concentration 0.
                            var coeff = calibration.Coefficients.Find(x => x.NameId == item.NameId);
                            item.Concentration = coeff != null
                                ? Calibrator.CalcConcentration(item.Area, coeff.Values["AverageCoefficient"])
                                : 0d;
                        }
                    }

                    // BaseConcentration records the value before normalization, so its uncertainty
                    // can be computed separately later.
                    item.BaseConcentration = item.Concentration;
                    gostwrapper.AddComponent(item.NameId, item.Concentration);
                }

                // Negative external values are dropped here, so they neither reduce the
                // normalization total nor become new peaks.
                extComponentList = extComponentList
                        .Where(x => x.Concentration >= 0)
                        .ToList();
                if (options.IsNormalization)
                {
                    // The chromatogram is normalized to 100 minus the external components, e.g.
                    // externals of 0.5 and 1.2 give a target of 98.3.
                    var sumExtComps = extComponentList.Aggregate(100.0, (current, component) => current - component.Concentration);
                    Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, sumExtComps);
                }

                // The reference mixture is the first mixture id linked to the calibration; any
                // null along that chain leaves mixture null.
                var mixtureId = calibration?.MixtureChromatograms?.FirstOrDefault()?.First;
                var mixture = mixtureId.HasValue ? dbService.Mixture.SelectMixtureById(mixtureId.Value) : null;

                // The check runs before external components are added as peaks, so it sees only
                // measured peaks.
                chromatogram.IsGasChecking = Evaluation.Evaluation.CheckChromatogram(chromatogram, mixture);
                foreach (var ec in extComponentList)
                {
                    // External components become peaks carrying only concentration and unit; area
                    // and other measured values are zero.
                    chromatogram.AddPeak(ec.NameId, 0, 0, 0, ec.Concentration, 0, 0, 0, Unit.MolFraction, "");
                    gostwrapper.AddComponent(ec.NameId, ec.Concentration);
                }

                var isGost31369 = true;
                // The option values are matched by name onto the calculation enums; if either name
                // has no match, the property calculation is skipped and the assay is marked
                // NotCalculated.
                if (!Enum.TryParse(options.BurnoutTemperature.ToString(), out BurnoutTemperature burnout))
                {
                    _logger.Error("Расчёт ФХП для указанной температуры сгорания {0} по ГОСТ 31369-2008 невозможен", options.BurnoutTemperature.ToString());
                    atype = AssayType.NotCalculated;
                    isGost31369 = false;
                }
                if (!Enum.TryParse(options.MeasureTemperature.ToString(), out MeasureTemperature measure))
                {
                    _logger.Error("Расчёт ФХП для указанной температуры измерения {0} по ГОСТ 31369-2008 невозможен", options.MeasureTemperature.ToString());
                    atype = AssayType.NotCalculated;
                    isGost31369 = false;
                }
                if(isGost31369)
                    Evaluation.Evaluation.MakeProperties313692008(gostwrapper, options.IsMethaneByDifference, burnout, measure, ref chromatogram);

                // Without a reference mixture the result is NotCalculated even if the properties
                // were computed.
                chromatogram.AssayType = mixture != null ? atype : AssayType.NotCalculated;
                // Any mixture component with no peak, external peaks included, marks the
                // chromatogram incomplete unless the option says to ignore that.
                if (!options.IsIgnoreMissingComponents && mixture != null && mixture.Concentrations.Any(it => chromatogram.Peaks.Find(x => x.NameId == it.NameId) == null))
                {
                    chromatogram.IsMissingComponents = true;
                    chromatogram.AssayType = AssayType.NotCalculated;
                }
                var ismethanebydifference = chromatogram.GetProperty("Gost313692008IsMethaneByDifference") > 0;
                foreach (var peak in chromatogram.Peaks)
                {
                    peak.UConcentration = Evaluation.Evaluation.GetPeakUncertainty(peak.NameId, peak.Concentration, ismethanebydifference);
                    peak.BaseUConcentration = Evaluation.Evaluation.GetPeakUncertainty(peak.NameId, peak.BaseConcentration, ismethanebydifference);
                    var nameId = peak.NameId;
                    var mc = mixture?.Concentrations.Find(x => x.NameId == nameId);
                    if (mc != null)
                    {
                        // RjMax example: Uxw 0.1 and u0 0.05 give 0.01 − 0.005 = 0.005, √0.005 ≈
                        // 0.0707, × 1.4 ≈ 0.099. A zero or negative radicand gives 0, as do peaks
                        // absent from the mixture.
                        var Uxw = Evaluation.Evaluation.GetUX(nameId, mc.Concentration, false);
                        // A mixture uncertainty of 0 is treated as not entered, and a computed
                        // value is used instead.
                        var u0 = mc.Uncertainty == 0 ? Evaluation.Evaluation.GetUX(nameId, mc.Concentration, true) : mc.Uncertainty;
                        var radicand = Uxw * Uxw - 2 * u0 * u0;
                        peak.RjMax = radicand > 0 ? 1.4 * Math.Sqrt(radicand) : 0;
                    }
                    else peak.RjMax = 0;
                }
                // The transformation is the last step before insert, after every concentration,
                // property and uncertainty is set.
                ApplyTransformation(ref chromatogram);
                dbService.Chromatogram.InsertChromatogram(chromatogram);
            }
            try
            {
                // Notification happens after the database service is disposed; a failure is only
                // logged and does not change the return value.
                _transferClient.Send("has", "update_chromatogram", (uint)currentFlow, 0u);
            }
            catch (Exception e)
            {
                _logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
                _logger.Error(e.Message);
            }

            return chromatogram.AssayType != AssayType.NotCalculated;
        }

        /// <summary>
        /// Unlike the assay path, this uses the concentrations that come with the chromatogram
        /// (different retrieval flags) with no calibration or response table. The gas check is
        /// forced true, and the requested type is kept unless a temperature option fails to match.
        /// RjMax is always 0.
        /// </summary>
        public bool Gost3137172008AbsoluteCalibrationProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = AssayType.Assay)
        {
            var chromatogram = GetChromatograms(currentFlow, id, Unit.MolFraction, assayDate, false, true, true) ?? throw new Exception("Не могу получить хроматограммы");
            var gostwrapper = new Gost31369Wrapper();
            using (var dbService = _dbFactory())
            {
                var options = dbService.Option.SelectCalcOptions();

                var extComponentList = GetExternalComponents(id, currentFlow);

                // Peaks are added to the property input before normalization, so the properties
                // use the concentrations as retrieved rather than the normalized ones.
                foreach (var peak in chromatogram.Peaks)
                    gostwrapper.AddComponent(peak.NameId, peak.Concentration);

                extComponentList = extComponentList
                        .Where(x => x.Concentration >= 0)
                        .ToList();
                if (options.IsNormalization)
                {
                    var sumExtComps = extComponentList.Aggregate(100.0, (current, component) => current - component.Concentration);
                    Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, sumExtComps);
                }
                chromatogram.IsGasChecking = true;
                foreach (var ec in extComponentList)
                {
                    chromatogram.AddPeak(ec.NameId, 0, 0, 0, ec.Concentration, 0, 0, 0, Unit.MolFraction, "");
                    gostwrapper.AddComponent(ec.NameId, ec.Concentration);
                }
                var isGost31369 = true;
                if (!Enum.TryParse(options.BurnoutTemperature.ToString(), out BurnoutTemperature burnout))
                {
                    _logger.Error("Расчёт ФХП для указанной температуры сгорания {0} по ГОСТ 31369-2008 невозможен", options.BurnoutTemperature.ToString());
                    atype = AssayType.NotCalculated;
                    isGost31369 = false;
                }
                if (!Enum.TryParse(options.MeasureTemperature.ToString(), out MeasureTemperature measure))
                {
                    _logger.Error("Расчёт ФХП для указанной температуры измерения {0} по ГОСТ 31369-2008 невозможен", options.MeasureTemperature.ToString());
                    atype = AssayType.NotCalculated;
                    isGost31369 = false;
                }
                if (isGost31369)
                    Evaluation.Evaluation.MakeProperties313692008(gostwrapper, options.IsMethaneByDifference, burnout, measure, ref chromatogram);
                chromatogram.AssayType = atype;
                foreach (var peak in chromatogram.Peaks)
                {
                    var ismethanebydifference = chromatogram.GetProperty("Gost313692008IsMethaneByDifference") > 0;
                    peak.UConcentration = Evaluation.Evaluation.GetPeakUncertainty(peak.NameId, peak.Concentration, ismethanebydifference);
                    peak.BaseUConcentration = Evaluation.Evaluation.GetPeakUncertainty(peak.NameId, peak.BaseConcentration, ismethanebydifference);
                    peak.RjMax = 0;
                }
                ApplyTransformation(ref chromatogram);
                dbService.Chromatogram.InsertChromatogram(chromatogram);
            }

            try
            {
                _transferClient.Send("has", "update_chromatogram", (uint)currentFlow, 0u);
            }
            catch (Exception e)
            {
                _logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
                _logger.Error(e.Message);
            }

            return chromatogram.AssayType != AssayType.NotCalculated;
        }

        /// <summary>
        /// Builds a single-flow calibration from the last three chromatogram ids in param and
        /// returns whether it passed. Fewer than three ids or no active calibration mixture returns
        /// false without saving anything.
        /// </summary>
        public bool Gost3137172008CalibrationAssayProcessing(int currentFlow, List<Guid> param)
        {
            using (var dbService = _dbFactory())
            {
                // Example: with five ids this skips two and takes the last three; with two ids it
                // takes both, the count check fails and nothing is stored.
                var chromatograms =
                   param.Skip(Math.Max(0, param.Count - 3))
                       .Take(3)
                       .Select(guid => dbService.Chromatogram.SelectChromatogramWithPeaks(guid))
                       .ToList();
                if (chromatograms.Count != 3)
                {
                    return false;
                }

                var peaks =
                   chromatograms
                       .SelectMany(x => x.Peaks)
                       .Where(x => x.ComponentGroupId == Guid.Empty)
                       .ToList();
                // Only peaks whose ComponentGroupId equals Guid.Empty are pooled, and each
                // distinct name from them gets one coefficient.
                var namelist = peaks.Select(x => x.NameId).Distinct().ToList();
                var mixture = dbService.Mixture.SelectActiveMixture((int)CylinderType.Calibration, currentFlow);
                if (mixture == null)
                {
                    _logger.Error("Градуировочная смесь(баллон) не задана в настройках");
                    return false;
                }
                // The mixture is flagged as used on its first calibration only, before its
                // concentration list is trimmed below.
                if (!mixture.IsUsed)
                {
                    mixture.IsUsed = true;
                    dbService.Mixture.UpdateMixture(mixture);
                }
                var cal = new Calibration
                {
                    Id = Guid.NewGuid(),
                    CalibrationType = CalibrationType.Single,
                    FlowNumber = currentFlow,
                    Created = DateTime.Now,
                    IsOk = false,
                    AtmospherePressure = _device.AtmospherePressure,
                    Formula = CalibrationFormula.ThreeParametric,
                    MixtureChromatograms =
                        new List<Pair<Guid, List<Guid>>>
                        {
                            new Pair<Guid, List<Guid>>(mixture.Id,
                                chromatograms.ConvertAll(x => x.Id))
                        }
                };

                var isOk = true;
                foreach (var nameId in namelist)
                {
                    var areas = new List<double>();
                    foreach (var t in peaks.Where(x => x.NameId == nameId))
                    {
                        areas.Add(t.Area);
                    }

                    var mixtureconc = mixture.Concentrations.Find(x => x.NameId == nameId);
                    Coefficient coeff;
                    if (mixtureconc != null)
                    {
                        // Each matched concentration is removed from the mixture's in-memory list,
                        // so any entries left after the loop are mixture components that no
                        // chromatogram showed.
                        mixture.Concentrations.Remove(mixtureconc);
                        Calibrator.CalcCalibCoeff(areas, mixtureconc.Concentration, out var average, out var delta);
                        var Uxwrel = Evaluation.Evaluation.GetU0X(nameId, mixtureconc.Concentration, false);
                        // An entered absolute uncertainty is converted to percent of the
                        // concentration, e.g. 0.02 at 2.0 gives 1.
                        var u0b = mixtureconc.Uncertainty == 0
                            ? Evaluation.Evaluation.GetU0X(nameId, mixtureconc.Concentration, true)
                            : mixtureconc.Uncertainty / mixtureconc.Concentration * 100;
                        var radicand = Uxwrel * Uxwrel - 2 * u0b * u0b;
                        // Limit example: Uxwrel 2 and u0b 1 give 4 − 2 = 2, √2 ≈ 1.414, × 0.8 ≈
                        // 1.131, and the component passes if delta is at most that. A non-positive
                        // radicand sets the limit to -1, so a non-negative delta fails.
                        var rsd = radicand > 0 ? 0.8 * Math.Sqrt(radicand) : -1;
                        var iscalibrated = delta <= rsd;
                        if (rsd < 0)
                        {
                            var component = Evaluation.Evaluation.GetComponentByNameId(nameId);
                            _logger.Warning("Компонент {0} - '{1}': невозможно рассчитать предел допускаемых значений Rk* (формула 6) из-за отрицательного подкоренного значения (слишком большая неопределённость градуировочной смеси). Проверьте правильность ввода неопределённости в карточке смеси (должна быть указана абсолютная расширенная неопределённость из паспорта, не относительная)", nameId, component?.Name ?? "Неизвестный");
                        }

                        isOk = isOk && iscalibrated;
                        coeff = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = cal.Id,
                            NameId = nameId,
                            IsOk = iscalibrated,
                            CalibrationType = CalibrationType.Single,
                            Formula = CalibrationFormula.ThreeParametric,
                            Values = new Dictionary<string, double>
                            {
                                {"Coefficient1", areas.Count > 0 && areas[0] != 0 ? mixtureconc.Concentration / areas[0] : 0d},
                                {"Coefficient2", areas.Count > 1 && areas[1] != 0 ? mixtureconc.Concentration / areas[1] : 0d},
                                {"Coefficient3", areas.Count > 2 && areas[2] != 0 ? mixtureconc.Concentration / areas[2] : 0d},
                                {"AverageCoefficient", average},
                                {"Delta", delta},
                                {"CalibrationCheck", rsd}
                            }
                        };
                    }
                    else
                    {
                        // A peak component absent from the mixture gets an all-zero coefficient
                        // and fails the whole calibration.
                        coeff = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = cal.Id,
                            NameId = nameId,
                            IsOk = false,
                            CalibrationType = CalibrationType.Single,
                            Formula = CalibrationFormula.ThreeParametric,
                            Values = new Dictionary<string, double>
                            {
                                {"Coefficient1",0},
                                {"Coefficient2",0},
                                {"Coefficient3",0},
                                {"AverageCoefficient",0},
                                {"Delta",0},
                                {"CalibrationCheck",0}
                            }
                        };
                        isOk = false;
                    }

                    cal.Coefficients.Add(coeff);

                    if (!coeff.IsOk)
                    {
                        var component = Evaluation.Evaluation.GetComponentByNameId(coeff.NameId);
                        // The all-zero values written for components missing from the mixture pick
                        // the "not in mixture" message; other failures log delta and limit.
                        if (coeff.Values["Delta"] == 0 && coeff.Values["CalibrationCheck"] == 0)
                            _logger.Warning("Компонент {0} - '{1}' не найден в паспорте градуировочной смеси", coeff.NameId, component?.Name ?? "Неизвестный");
                        else
                            _logger.Warning("Компонент {0} - '{1}' не прошел - {2:0.#####} | {3:0.#####}", coeff.NameId, component?.Name ?? "Неизвестный", coeff.Values["Delta"], coeff.Values["CalibrationCheck"]);
                    }
                }

                var options = dbService.Option.SelectCalcOptions();
                var cnt = 0;
                foreach (var m in mixture.Concentrations)
                {
                    // With methane by difference, methane left in the mixture list is not counted
                    // as missing.
                    if (options.IsMethaneByDifference && m.NameId == "methane") continue;
                    var component = Evaluation.Evaluation.GetComponentByNameId(m.NameId);
                    _logger.Warning("Градуировочный компонент {0} - '{1}' из баллона отсутствует на хроматограмме", m.NameId, component?.Name ?? "Неизвестный");
                    cnt++;
                }

                // The calibration passes only if every coefficient passed and no mixture component
                // was missing; it is stored either way.
                cal.IsOk = cnt == 0 & isOk;

                dbService.Calibration.InsertCalibration(cal);
                // Only a passing calibration becomes active, under -1 for a global calibration or
                // the current flow otherwise.
                if (cal.IsOk)
                    dbService.Calibration.SetActiveCalibration(cal.Id, options.IsGlobalCalibration ? -1 : currentFlow);

                return cal.IsOk;
            }
        }
    }
}

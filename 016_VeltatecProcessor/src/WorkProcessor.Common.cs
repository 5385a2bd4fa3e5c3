/*
 * Turns chromatogram files from the storage directory into stored chromatograms, and from those
 * builds calibrations, control checks and verification results. GetFiles and GetChromatograms
 * read, merge and delete the files. The assay methods share CoefficientAssayProcessing, which sets
 * concentrations from the active calibration or external values, normalizes, applies
 * transformations, stores the chromatogram and signals the update. Calibration and control methods
 * take lists of chromatogram ids and use only the last few. Each database step opens its own
 * service from _dbFactory and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Veltatec.Calc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Evaluation;
using Veltatec.File;
using Veltatec.Tools;
using Peak = Veltatec.DataBase.Models.Peak;

namespace Veltatec.Processor
{
    /// <summary>
    ///     Номера баллонов градуировочных смесей
    /// </summary>
    public enum CylinderType
    {
        /// <summary>
        /// Used as the cylinder number when SelectActiveMixture looks up the calibration mixture.
        /// </summary>
        Calibration = 1
    }

    public partial class WorkProcessor
    {
        #region Хроматограммы

        /// <summary>
        ///     Собирает пики файлов хроматограмм (метода method, если он задан) в одну хроматограмму; прочитанные файлы удаляются.
        ///     Unit.Undefined - размерность каждого компонента из настроек.
        /// </summary>
        private Chromatogram GetChromatograms(int currentFlow, Guid id, Unit unit, DateTime assayDate, bool isMassConcentration = false,
            bool isPressureCorrection = false, bool isConcentrationsPressureCorrection = false, string method = null)
        {
            // Null for an empty directory or a listing error, which callers treat as having no
            // chromatogram.
            var files = GetFiles(method);
            if (files == null) return null;

            CalcOptions options;
            // Options are read once here, for the per-component units and the atmosphere pressure
            // switch.
            using (var db = _dbFactory())
                options = db.Option.SelectCalcOptions();

            var chromatogram = new Chromatogram
            {
                Id = id, AssayDate = assayDate, FlowNumber = currentFlow, IsMassConcentration = isMassConcentration,
                AtmospherePressure = _device.AtmospherePressure
            };
            _logger.Info("Зачитано {0} файла от {1}", files.Length, chromatogram.AssayDate);

            foreach (var fileName in files)
            {
                var doc = new VeltatecDoc(fileName);
                // One unreadable file aborts the whole chromatogram. Files already read stay
                // deleted, while this file and the rest stay on disk.
                if (!doc.ReadAll())
                {
                    _logger.Error("Ошибка чтения {0}", fileName);
                    return null;
                }
                // Deleted right after a good read, so a later run does not merge the same file
                // again.
                DeleteFile(fileName);

                // Only peaks with a comment are taken, and the comment is resolved as a component
                // name; a name that matches no component is logged and dropped.
                foreach (var peak in doc.Peaks.Where(x => !string.IsNullOrWhiteSpace(x.Comment)))
                {
                    var component = Evaluation.Evaluation.GetComponent(peak.Comment);
                    if (component == null)
                    {
                        _logger.Warning("Компонент '{0}' не найден", peak.Comment);
                        continue;
                    }
                    // An explicit unit applies to every peak. With Unit.Undefined, the first
                    // ComponentUnits entry for this component that is for all flows (negative) or
                    // for this flow wins, so list order decides between the two. No entry leaves
                    // Unit.Undefined.
                    var peakUnit = unit != Unit.Undefined ? unit
                        : options.ComponentUnits.Find(x => x.NameId == component.NameId && (x.FlowNumber < 0 || x.FlowNumber == currentFlow))?.Unit ?? Unit.Undefined;
                    chromatogram.AddPeak(component.NameId, peak.Time, peak.Area, peak.Height, peak.Concent, peak.Width05h, peak.PlatesCount, 0, peakUnit, "");
                }
            }

            // Area correction runs when the caller asks or the options enable it; only the
            // caller's flag decides whether concentrations are corrected too.
            if (isPressureCorrection || options.IsAtmospherePressure)
                Evaluation.Evaluation.AreasPressureCorrection(ref chromatogram, isConcentrationsPressureCorrection);

            // Duplicate component peaks are only reported and stay in the chromatogram.
            var duplicates = chromatogram.Peaks.GroupBy(x => x.NameId).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (duplicates.Count > 0)
                _logger.Warning("Дублированных пиков [{0}] в {1} | {2}", string.Join(", ", duplicates), chromatogram.Id, chromatogram.AssayDate);

            return chromatogram;
        }

        private string[] GetFiles(string method = null)
        {
            try
            {
                // With a method, only files whose name before the first separator equals it are
                // kept; otherwise every file matching the search pattern is kept.
                var files = Directory.GetFiles(_veltatecInfoProvider.GetChromatogramStoragePath(), _searchPattern)
                    .Where(x => method == null || Path.GetFileName(x).Split(_fileNameSeparator, 2)[0] == method).ToArray();
                // An empty result is returned as null, like an error, so callers check only for
                // null.
                if (files.Length > 0) return files;
                _logger.Error("Директория с хроматограммами пуста");
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
            return null;
        }

        private void DeleteFile(string fileName)
        {
            // Failures are logged and swallowed, so a file that can't be deleted does not stop
            // processing but stays on disk.
            try
            {
                System.IO.File.Delete(fileName);
                _logger.Info("Удаление файла {0}", fileName);
            }
            catch (Exception e)
            {
                _logger.Error("Ошибка удаления {0}", fileName);
                _logger.Error(e);
            }
        }

        public void DiscardChromatograms()
        {
            // GetFiles returns null when there is nothing, hence the empty fallback.
            foreach (var fileName in GetFiles() ?? new string[0])
                DeleteFile(fileName);
        }

        /// <summary>
        ///     Сохраняет хроматограмму без расчёта (для градуировки) и возвращает её id.
        /// </summary>
        public Guid ProcessingChromatogram(int currentFlow, Guid id, Unit unit, DateTime assayDate, bool isMassConcentration = false)
        {
            // Throws rather than returning an id when no chromatogram can be built. The peaks keep
            // the concentrations read from the files, and it is stored as a calibration
            // chromatogram.
            var chromatogram = GetChromatograms(currentFlow, id, unit, assayDate, isMassConcentration)
                               ?? throw new Exception("Не могу получить хроматограммы");
            chromatogram.AssayType = AssayType.Calibration;
            using (var db = _dbFactory())
                db.Chromatogram.InsertChromatogram(chromatogram);
            return chromatogram.Id;
        }

        private void ApplyTransformation(ref Chromatogram chromatogram)
        {
            using (var db = _dbFactory())
            {
                List<SensorData> sensors = null;
                // Each active transformation for the flow is recorded with its name ids. Each
                // bound parameter takes the Param1 of the sensor row whose Guid matches.
                foreach (var t in db.ComponentTransformation.SelectActiveComponentTransformations(chromatogram.FlowNumber))
                {
                    chromatogram.TransformedPeaks.Add(new Pair<TransformationFormula, List<string>>(t.TransformationFormula, t.NameIds));
                    foreach (var p in t.ParametersBinding)
                    {
                        // Sensor data is fetched at most once, and only when some transformation
                        // has a parameter.
                        sensors = sensors ?? db.Sensor.SelectSensorsData();
                        var sensor = sensors.Find(x => x.Guid == p.Value);
                        // An unbound (Guid.Empty) or unknown sensor leaves the parameter unset.
                        // When two transformations share a parameter name, the later one's value
                        // stays.
                        if (sensor != null) chromatogram.TransformationParameters[p.Key] = sensor.Param1;
                    }
                }

                // The temperature is passed as a delegate, so options are read only when a
                // transformation calls it, while this service is still open.
                ComponentTransformators.ApplyTransformations(ref chromatogram, _logger, () => db.Option.SelectCalcOptions().MeasureTemperature);
            }
        }

        private void UpdateChromatogram(int currentFlow)
        {
            try
            {
                // A failed send is only logged, because the chromatogram is already stored.
                _transferClient.Send("has", "update_chromatogram", (uint)currentFlow, 0u);
            }
            catch (Exception e)
            {
                _logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
                _logger.Error(e.Message);
            }
        }

        #endregion

        #region Измерения

        /// <summary>
        ///     Измерение по коэффициентам активной градуировки формулы formula (null - любой);
        ///     без concentration - по концентрациям из файлов, без градуировки.
        /// </summary>
        private bool CoefficientAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype, Unit unit, bool isMassConcentration,
            CalibrationFormula? formula, Func<List<Coefficient>, Peak, double> concentration, Action<Chromatogram> properties)
        {
            // No concentration function means absolute mode: pressure corrections are on, no
            // calibration is used, and file concentrations are kept.
            var absolute = concentration == null;
            var chromatogram = GetChromatograms(currentFlow, id, unit, assayDate, isMassConcentration, absolute, absolute)
                               ?? throw new Exception("Не могу получить хроматограммы");
            // Taken before external components are added, so a chromatogram with only external
            // values still counts as having no peaks.
            var noPeaks = chromatogram.Peaks.Count == 0;
            using (var db = _dbFactory())
            {
                var options = db.Option.SelectCalcOptions();
                // Gets the active calibration for the flow, or the global one when the options say
                // so, limited to formula unless formula is null.
                var calibration = absolute ? null : db.Calibration.SelectCurrentCalibration(currentFlow, options.IsGlobalCalibration, formula);
                if (calibration != null) chromatogram.CalibrationId = calibration.Id;
                else if (!absolute) _logger.Error("Нет градуировки, обработка продолжится без нее");

                // External values win over calibration. A non-negative one replaces the peak's
                // concentration and a negative one keeps the current value; either way it is
                // removed, so it is not added again as a new peak below.
                var externals = GetExternalComponents(id, currentFlow);
                foreach (var peak in chromatogram.Peaks)
                {
                    var ex = externals.Find(x => x.NameId == peak.NameId);
                    if (ex != null)
                    {
                        if (ex.Concentration >= 0) peak.Concentration = ex.Concentration;
                        externals.Remove(ex);
                    }
                    else if (calibration != null)
                    {
                        var coefficients = calibration.Coefficients.FindAll(x => x.NameId == peak.NameId);
                        // A peak with no coefficients gets 0, and without a calibration a peak
                        // keeps its file concentration.
                        peak.Concentration = coefficients.Count > 0 ? concentration(coefficients, peak) : 0;
                    }
                    // Base keeps the value from before normalization.
                    peak.BaseConcentration = peak.Concentration;
                }

                // Negative external values are dropped; the rest count in normalization and are
                // added as peaks without area.
                externals = externals.Where(x => x.Concentration >= 0).ToList();
                if (options.IsNormalization)
                    Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, externals.Aggregate(100.0, (current, c) => current - c.Concentration));
                foreach (var ec in externals)
                    chromatogram.AddPeak(ec.NameId, 0, 0, 0, ec.Concentration, 0, 0, 0, unit, "");

                properties?.Invoke(chromatogram);

                // The first mixture recorded on the calibration decides validity. With no
                // calibration or no stored mixture, a calibrated assay becomes Defect, while
                // absolute mode keeps atype.
                var mixtureId = calibration?.MixtureChromatograms?.FirstOrDefault()?.First;
                var mixture = mixtureId.HasValue ? db.Mixture.SelectMixtureById(mixtureId.Value) : null;
                chromatogram.IsGasChecking = true;
                chromatogram.AssayType = absolute || mixture != null ? atype : AssayType.Defect;
                foreach (var peak in chromatogram.Peaks)
                {
                    // Uncertainties are computed after normalization and properties, so they match
                    // the final values.
                    peak.UConcentration = Evaluation.Evaluation.GetUX(peak.NameId, peak.Concentration, false);
                    peak.BaseUConcentration = Evaluation.Evaluation.GetUX(peak.NameId, peak.BaseConcentration, false);
                    peak.RjMax = 0;
                }
                // Хроматограмма без пиков - брак
                if (noPeaks) chromatogram.AssayType = AssayType.Defect;
                // Runs before the insert, so the stored chromatogram includes the transformation
                // results.
                ApplyTransformation(ref chromatogram);
                db.Chromatogram.InsertChromatogram(chromatogram);
            }
            // Listeners are told only after the database service is closed.
            UpdateChromatogram(currentFlow);
            // True unless the result was marked Defect.
            return chromatogram.AssayType != AssayType.Defect;
        }

        // A = K * C ^ N => C = 10 ^ ((lg A - lg K) / N).
        private static double PowerConcentration(List<Coefficient> coefficients, Peak peak) =>
            Math.Pow(10, (Math.Log10(peak.Area) - Math.Log10(coefficients[0].Values["K"])) / coefficients[0].Values["N"]);

        /// <summary>
        /// Uses only the first coefficient's AverageCoefficient, which Calibrator.CalcConcentration
        /// applies to the area.
        /// </summary>
        private static double LinearConcentration(List<Coefficient> coefficients, Peak peak) =>
            Calibrator.CalcConcentration(peak.Area, coefficients[0].Values["AverageCoefficient"]);

        /// <summary>
        ///     Концентрация по градуировке GenericCalibrationAssayProcessing: кусочно-линейная C = K0 + K1 * A на участке площади,
        ///     однородная A = AverageCoefficient * C, остальные - кривая A(C) по K0..K3, обращённая делением отрезка пополам.
        /// </summary>
        private static double GenericConcentration(List<Coefficient> coefficients, Peak peak)
        {
            // Picks the coefficient whose area range holds the peak, with LowerRange inclusive,
            // UpperRange exclusive and a missing bound open; with no match, the first coefficient
            // is used.
            var c = coefficients.Find(x => peak.Area >= x.Values.GetOrDefault("LowerRange", double.MinValue)
                                           && peak.Area < x.Values.GetOrDefault("UpperRange", double.MaxValue)) ?? coefficients[0];
            // A homogeneous coefficient gives C = A / AverageCoefficient; for example, area 500
            // with coefficient 50 gives 10. A zero coefficient gives 0.
            if (c.Values.TryGetValue("AverageCoefficient", out var average))
                return average != 0 ? peak.Area / average : 0;
            var k = new[] { c.Values["K0"], c.Values["K1"], c.Values["K2"], c.Values["K3"] };
            // Piecewise linear: area 200 with K0 = 1 and K1 = 0.05 gives 11.
            if (c.Formula == CalibrationFormula.PiecewiseLinear)
                return k[0] + k[1] * peak.Area;
            var lib = new CCalcLib();
            double lo = 0, hi = 1;
            while (lib.GetYAtFormula((int)c.Formula, hi, k) < peak.Area && hi < 1e12) hi *= 10;
            // 100 halvings shrink the bracket far below double precision. An area the curve never
            // reaches by 1e12 returns a value near 1e12.
            for (var i = 0; i < 100; i++)
            {
                var mid = (lo + hi) / 2;
                if (lib.GetYAtFormula((int)c.Formula, mid, k) < peak.Area) lo = mid;
                else hi = mid;
            }
            return (lo + hi) / 2;
        }

        /// <summary>
        /// Wraps the ref call so it fits the Action&lt;Chromatogram&gt; parameter.
        /// </summary>
        private static void Properties533672009(Chromatogram chromatogram) => Evaluation.Evaluation.MakeProperties533672009(ref chromatogram);

        /// <summary>
        /// Power-law calibration, in mg/m3, as mass concentration with properties calculated.
        /// </summary>
        public bool Gost533672009AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype) =>
            CoefficientAssayProcessing(currentFlow, id, assayDate, atype, Unit.mg_m3, true, CalibrationFormula.Gost533672009, PowerConcentration, Properties533672009);

        /// <summary>
        /// Absolute mode: with no formula and no concentration function, the file concentrations
        /// are used.
        /// </summary>
        public bool Gost533672009AbsoluteCalibrationProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype) =>
            CoefficientAssayProcessing(currentFlow, id, assayDate, atype, Unit.mg_m3, true, null, null, Properties533672009);

        public bool Gost533672009LinearAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype) =>
            CoefficientAssayProcessing(currentFlow, id, assayDate, atype, Unit.mg_m3, true, CalibrationFormula.Gost533672009Linear, LinearConcentration, Properties533672009);

        /// <summary>
        /// Mole fractions, with no properties calculated.
        /// </summary>
        public bool Gost347232021AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype) =>
            CoefficientAssayProcessing(currentFlow, id, assayDate, atype, Unit.MoleFrac, false, CalibrationFormula.Gost347232021, PowerConcentration, null);

        public bool Gost347232021LinearAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default) =>
            CoefficientAssayProcessing(currentFlow, id, assayDate, atype, Unit.MoleFrac, false, CalibrationFormula.Gost347232021LinearCalibration, LinearConcentration, null);

        /// <summary>
        /// Accepts any active formula and takes units per component from the options;
        /// GenericConcentration picks the curve.
        /// </summary>
        public bool GenericAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default) =>
            CoefficientAssayProcessing(currentFlow, id, assayDate, atype, Unit.Undefined, false, null, GenericConcentration, null);

        /// <summary>
        ///     Измерение без градуировки, по концентрациям из файлов; результат сверяется с последним измерением (порог AssayThreshold, %).
        /// </summary>
        public bool AbsoluteCalibrationProcessing(int currentFlow, Guid id, DateTime assayDate)
        {
            // Always absolute: both pressure corrections are on and the file concentrations are
            // kept.
            var chromatogram = GetChromatograms(currentFlow, id, Unit.Undefined, assayDate, false, true, true)
                               ?? throw new Exception("Не могу получить хроматограммы");
            using (var db = _dbFactory())
            {
                var options = db.Option.SelectCalcOptions();
                // Only non-negative externals are added; unlike CoefficientAssayProcessing, none
                // of them replaces a measured peak.
                var externals = GetExternalComponents(id, currentFlow).Where(x => x.Concentration >= 0).ToList();
                if (options.IsNormalization)
                    Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, externals.Aggregate(100.0, (current, c) => current - c.Concentration));
                foreach (var ec in externals)
                    chromatogram.AddPeak(ec.NameId, 0, 0, 0, ec.Concentration, 0, 0, 0, Unit.Undefined, "");

                // Starts as Normal; CheckChromatogram may turn it into Defect.
                chromatogram.AssayType = AssayType.Normal;
                chromatogram.IsGasChecking = true;
                // Checked before the insert, so the Normal chromatogram it is compared against is
                // the previous one.
                CheckChromatogram(db, options.AssayThreshold, chromatogram);
                ApplyTransformation(ref chromatogram);
                db.Chromatogram.InsertChromatogram(chromatogram);
            }
            UpdateChromatogram(currentFlow);
            return chromatogram.AssayType != AssayType.Defect;
        }

        /// <summary>
        ///     Порог в процентах, около нуля - проверка выключена. Первое отклонение от последнего измерения больше порога
        ///     делает измерение нерассчитанным.
        /// </summary>
        private static void CheckChromatogram(IDbService db, double treshold, Chromatogram chr)
        {
            // A threshold below 0.001 in magnitude switches the check off.
            if (Math.Abs(treshold) < 0.001) return;
            var abs = db.Chromatogram.SelectChromatogramWithPeaks(AssayType.Normal);
            // Only components present in both are compared. With threshold 5 and a previous value
            // of 2.0, a new 2.2 gives |1 - 1.1| = 0.1 > 0.05, so the assay becomes Defect.
            if (abs != null && abs.Peaks.Any(a => chr.Peaks.Any(c => c.NameId == a.NameId && Math.Abs(1 - c.Concentration / a.Concentration) > treshold / 100)))
                chr.AssayType = AssayType.Defect;
        }

        #endregion

        #region Градуировки

        private bool StoreCalibration(IDbService db, Calibration calibration, bool isOk, List<MixtureConcentration> notFound, int currentFlow)
        {
            var options = db.Option.SelectCalcOptions();
            // notFound holds passport components that no peak matched. Each one fails the
            // calibration, except methane when it is calculated by difference.
            foreach (var m in notFound.Where(x => !(options.IsMethaneByDifference && x.NameId == "methane")))
            {
                var component = Evaluation.Evaluation.GetComponentByNameId(m.NameId);
                _logger.Warning("Градуировочный компонент {0} - '{1}' из баллона отсутствует на хроматограмме", m.NameId, component?.Name ?? "Неизвестный");
                isOk = false;
            }

            calibration.IsOk = isOk;
            // Stored even when it failed, but made active only when it passed, for flow -1 when
            // calibrations are global.
            db.Calibration.InsertCalibration(calibration);
            if (isOk)
                db.Calibration.SetActiveCalibration(calibration.Id, options.IsGlobalCalibration ? -1 : currentFlow);
            return isOk;
        }

        /// <summary>
        ///     Градуировка по трём последним хроматограммам смеси №1: коэффициенты C/A, их размах Delta (%) против check(компонент, C).
        ///     Пик, которого нет в паспорте смеси, статическую градуировку (Single) не проваливает.
        /// </summary>
        private bool SingleMixtureCalibration(int currentFlow, List<Guid> param, CalibrationType type, CalibrationFormula formula, Func<string, double, double> check)
        {
            using (var db = _dbFactory())
            {
                // Takes the last three ids, in list order; fewer than three fails.
                var chromatograms = param.Skip(Math.Max(0, param.Count - 3)).Take(3).Select(db.Chromatogram.SelectChromatogramWithPeaks).ToList();
                if (chromatograms.Count != 3) return false;

                // Gets mixture number 1 for this flow.
                var mixture = db.Mixture.SelectActiveMixture((int)CylinderType.Calibration, currentFlow);
                if (mixture == null)
                {
                    _logger.Error("Градуировочная смесь(баллон) не задана в настройках");
                    return false;
                }
                // Marked used as soon as it takes part in a calibration, even one that then fails.
                if (!mixture.IsUsed)
                {
                    mixture.IsUsed = true;
                    db.Mixture.UpdateMixture(mixture);
                }

                var calibration = new Calibration
                {
                    Id = Guid.NewGuid(), CalibrationType = type, FlowNumber = currentFlow, Created = DateTime.Now,
                    AtmospherePressure = _device.AtmospherePressure, Formula = formula,
                    MixtureChromatograms = new List<Pair<Guid, List<Guid>>> { new Pair<Guid, List<Guid>>(mixture.Id, chromatograms.ConvertAll(x => x.Id)) }
                };
                // Peaks in component groups take no part.
                var peaks = chromatograms.SelectMany(x => x.Peaks).Where(x => x.ComponentGroupId == Guid.Empty).ToList();
                var isOk = true;
                foreach (var nameId in peaks.Select(x => x.NameId).Distinct().ToList())
                {
                    var areas = peaks.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                    var mc = mixture.Concentrations.Find(x => x.NameId == nameId);
                    double average = 0, delta = 0, limit = 0;
                    if (mc != null)
                    {
                        // Removed from the in-memory passport, so whatever stays unmatched reaches
                        // StoreCalibration as not found.
                        mixture.Concentrations.Remove(mc);
                        Calibrator.CalcCalibCoeff(areas, mc.Concentration, out average, out delta);
                        limit = check(nameId, mc.Concentration);
                    }
                    // A component missing from the passport passes only in a static (Single)
                    // calibration; otherwise its spread must not exceed the limit from check.
                    var coeff = new Coefficient
                    {
                        Id = Guid.NewGuid(), CalibrationId = calibration.Id, NameId = nameId, IsOk = mc != null ? delta <= limit : type == CalibrationType.Single,
                        CalibrationType = type, Formula = formula,
                        Values = new Dictionary<string, double> { { "AverageCoefficient", average }, { "Delta", delta }, { "CalibrationCheck", limit } }
                    };
                    // Per-chromatogram factors C / A: with C = 10 and areas 100, 102, 98 they are
                    // 0.1, about 0.098 and about 0.102. A zero or absent area gives 0, and because
                    // areas are in peak order, a component missing from one chromatogram shifts
                    // the rest.
                    for (var i = 0; i < 3; i++)
                        coeff.Values["Coefficient" + (i + 1)] = mc != null && areas.Count > i && areas[i] != 0 ? mc.Concentration / areas[i] : 0d;
                    calibration.Coefficients.Add(coeff);
                    isOk &= coeff.IsOk;

                    if (!coeff.IsOk)
                    {
                        var component = Evaluation.Evaluation.GetComponentByNameId(nameId);
                        if (mc == null)
                            _logger.Warning("Компонент {0} - '{1}' не найден в паспорте градуировочной смеси", nameId, component?.Name ?? "Неизвестный");
                        else
                            _logger.Warning("Компонент {0} - '{1}' не прошел - {2:0.#####} | {3:0.#####}", nameId, component?.Name ?? "Неизвестный", delta, limit);
                    }
                }

                // Any failing coefficient or unmatched passport component fails the calibration.
                return StoreCalibration(db, calibration, isOk, mixture.Concentrations, currentFlow);
            }
        }

        /// <summary>
        /// One fixed limit for every component, 10 by default.
        /// </summary>
        public bool StaticCalibrationAssayProcessing(int currentFlow, List<Guid> param, double calibrationCheck = 10.0) =>
            SingleMixtureCalibration(currentFlow, param, CalibrationType.Single, CalibrationFormula.ThreeParametric, (nameId, c) => calibrationCheck);

        // ГОСТ Р 53367-2009 проверяется по нормативам сернистых компонентов ГОСТ 35228-2024.
        public bool Gost533672009LinearCalibrationAssayProcessing(int currentFlow, List<Guid> param) =>
            SingleMixtureCalibration(currentFlow, param, CalibrationType.Linear, CalibrationFormula.Gost533672009Linear, Evaluation.Evaluation.GetU0X352282024);

        /// <summary>
        /// Delegates to Gost352282024CalibrationAssayCheck with the same arguments.
        /// </summary>
        public bool Gost533672009CalibrationAssayCheck(List<Guid> param, int currentFlow, bool firstMixture = true) =>
            Gost352282024CalibrationAssayCheck(param, currentFlow, firstMixture);

        /// <summary>
        /// Power-law calibration built from two lists of chromatogram ids.
        /// </summary>
        public bool Gost533672009CalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2) =>
            PowerCalibrationAssayProcessing(currentFlow, param1, param2, CalibrationType.NonLinear, CalibrationFormula.Gost533672009);

        /// <summary>
        ///     Проверяет, что активные смеси 1..mixtureCount заданы, не просрочены и одного состава.
        /// </summary>
        public bool ActiveMixturesIdentityCheck(int currentFlow, int mixtureCount = 2)
        {
            using (var db = _dbFactory())
            {
                var mixtures = new List<Mixture>();
                // Mixtures are numbered from 1, and the first missing or expired one ends the
                // check.
                for (var i = 1; i <= mixtureCount; i++)
                {
                    var mixture = db.Mixture.SelectActiveMixture(i, currentFlow);
                    if (mixture == null)
                    {
                        _logger.Error("Градуировочная смесь(баллон) №{0} не задана в настройках", i);
                        return false;
                    }
                    if (mixture.ExpiryDate < DateTime.Now)
                    {
                        _logger.Error("У смеси {0} истёк срок годности ({1:u})", mixture.Name, mixture.ExpiryDate);
                        return false;
                    }
                    mixtures.Add(mixture);
                }

                // Compares sorted name id lists, so order does not matter but a repeated name id
                // does.
                var nameIds = mixtures[0].Concentrations.Select(x => x.NameId).OrderBy(x => x).ToList();
                if (mixtures.All(m => m.Concentrations.Select(x => x.NameId).OrderBy(x => x).SequenceEqual(nameIds)))
                    return true;
                _logger.Error("Смеси различаются по составу. Градуировка невозможна.");
                return false;
            }
        }

        /// <summary>
        ///     Проверяет последние NumPoints хроматограмм смеси currentMixture: все её компоненты на каждой,
        ///     размах площадей (%) не больше CalibrationChecks компонента (если задан).
        /// </summary>
        public bool GenericCalibrationAssayCheck(List<Guid> param, CalibrationOptions options, int currentMixture)
        {
            using (var db = _dbFactory())
            {
                // Takes the last NumPoints ids. Having fewer, or an id with no stored
                // chromatogram, fails before any component is checked.
                var chromatograms = param.Skip(Math.Max(0, param.Count - options.NumPoints)).Select(db.Chromatogram.SelectChromatogramWithPeaks).ToList();
                if (chromatograms.Count < options.NumPoints || chromatograms.Contains(null)) return false;

                var isOk = true;
                foreach (var nameId in options.Mixtures[currentMixture].Second)
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(nameId);
                    var areas = chromatograms.SelectMany(x => x.Peaks).Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                    // Each listed component must give as many areas as there are chromatograms;
                    // otherwise it fails and is skipped.
                    if (areas.Count != chromatograms.Count)
                    {
                        _logger.Warning("Компонент {0} присутствует только в {1} хроматограммах (должно быть {2})", component?.Name ?? nameId, areas.Count, chromatograms.Count);
                        isOk = false;
                        continue;
                    }
                    // Spread is the range over the mean, in percent; for example, areas 98, 100,
                    // 102 give 4 / 100 * 100 = 4.
                    var delta = (areas.Max() - areas.Min()) / areas.Average() * 100.0;
                    // A missing or zero check leaves the spread unlimited.
                    var check = options.CalibrationChecks.GetOrDefault(nameId, 0);
                    if (check > 0 && delta > check)
                    {
                        _logger.Warning("Компонент {0} - '{1}' не прошел - {2:0.#####} | {3:0.#####}", nameId, component?.Name ?? "Неизвестный", delta, check);
                        isOk = false;
                    }
                }
                return isOk;
            }
        }

        /// <summary>
        ///     Контроль по двум последним измерениям контрольной смеси: расхождение результатов не больше предела повторяемости,
        ///     отклонение среднего от паспорта не больше суммарной неопределённости.
        /// </summary>
        public bool Gost3137172008ControlAssayProcessing(int currentFlow, List<Guid> param)
        {
            using (var db = _dbFactory())
            {
                // Takes the last two ids, and both must have stored chromatograms.
                var chromatograms = param.Skip(Math.Max(0, param.Count - 2)).Select(db.Chromatogram.SelectChromatogramWithPeaks).ToList();
                if (chromatograms.Count != 2 || chromatograms.Contains(null)) return false;

                // The control mixture is looked up without the flow.
                var mixture = db.Mixture.SelectActiveMixtureForControl();
                if (mixture == null)
                {
                    _logger.Error("Контрольная смесь(баллон) не задана в настройках");
                    return false;
                }

                var control = new Control
                {
                    Id = Guid.NewGuid(), Created = DateTime.Now, IsOk = true, ChromatogramId1 = chromatograms[0].Id, ChromatogramId2 = chromatograms[1].Id,
                    MixtureId = mixture.Id, AtmospherePressure = _device.AtmospherePressure, FlowNumber = currentFlow
                };
                foreach (var mc in mixture.Concentrations)
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(mc.NameId);
                    var p1 = chromatograms[0].Peaks.Find(x => x.NameId == mc.NameId);
                    var p2 = chromatograms[1].Peaks.Find(x => x.NameId == mc.NameId);
                    // A component missing from either chromatogram fails the control and adds no
                    // concentration row.
                    if (p1 == null || p2 == null)
                    {
                        _logger.Warning("Компонент {0} - '{1}' из контрольного баллона отсутствует на хроматограмме", mc.NameId, component?.Name ?? "Неизвестный");
                        control.IsOk = false;
                        continue;
                    }

                    var ux = Evaluation.Evaluation.GetUX(mc.NameId, mc.Concentration, false);
                    // A zero passport uncertainty is replaced by the computed one.
                    var u0 = mc.Uncertainty == 0 ? Evaluation.Evaluation.GetUX(mc.NameId, mc.Concentration, true) : mc.Uncertainty;
                    // With ux = 0.05 and u0 = 0.02: the radicand is 0.0017, the repeatability
                    // limit 1.4 * 0.0412 ≈ 0.058, and the mixture limit √0.0029 ≈ 0.054. A
                    // radicand of 0 or less sets the limit to 0, so only equal results pass.
                    var radicand = ux * ux - 2 * u0 * u0;
                    var cc = new ControlConcentration
                    {
                        Id = Guid.NewGuid(), ControlId = control.Id, NameId = mc.NameId,
                        Concentration1 = p1.Concentration, Concentration2 = p2.Concentration,
                        AverageConcentration = (p1.Concentration + p2.Concentration) / 2,
                        DeltaConcentration = Math.Abs(p1.Concentration - p2.Concentration),
                        MaxDeltaConcentration = radicand > 0 ? 1.4 * Math.Sqrt(radicand) : 0,
                        MaxDeltaMixture = Math.Sqrt(ux * ux + u0 * u0)
                    };
                    cc.DeltaMixture = Math.Abs(cc.AverageConcentration - mc.Concentration);
                    // Both the repeatability and the passport deviation must hold.
                    cc.IsOk = cc.DeltaConcentration <= cc.MaxDeltaConcentration && cc.DeltaMixture <= cc.MaxDeltaMixture;
                    if (!cc.IsOk)
                        _logger.Warning("Компонент {0} - '{1}' не прошел - {2:0.#####} | {3:0.#####}; {4:0.#####} | {5:0.#####}", mc.NameId, component?.Name ?? "Неизвестный",
                            cc.DeltaConcentration, cc.MaxDeltaConcentration, cc.DeltaMixture, cc.MaxDeltaMixture);
                    control.IsOk &= cc.IsOk;
                    control.ControlConcentrations.Add(cc);
                }

                // Stored whether it passed or not.
                db.Control.InsertControl(control);
                return control.IsOk;
            }
        }

        #endregion

        #region Поверка

        private string VerificationMethod(int channel, string key)
        {
            using (var db = _dbFactory())
                return db.Option.SelectBotOptions().VerificationOptions.FirstOrDefault(x => x.ChannelNum == channel)?.Parameters?.Get(key, "NONE") ?? "NONE";
        }

        private static string VerificationComponent(VerificationDetector detector)
        {
            // DetectorData is indexed by the detector enum value.
            var substance = Evaluation.Evaluation.DetectorData[(int)detector].Substance;
            // Falls back to the substance text when no component has that name.
            return Evaluation.Evaluation.GetComponent(substance)?.NameId ?? substance;
        }

        public bool CheckPGH10001VerificationMixture(int channel, VerificationDetector verificationDetector)
        {
            var nameId = VerificationComponent(verificationDetector);
            using (var db = _dbFactory())
            {
                // Checks in order that a mixture is set for the channel, that it has not expired,
                // and that it holds the detector's component; the first failure is logged and
                // returns false.
                var mixture = db.Mixture.SelectActiveMixtureForVerification(channel);
                if (mixture == null)
                    _logger.Error("Поверочная смесь для канала {0} не задана в настройках", channel);
                else if (mixture.ExpiryDate < DateTime.Now)
                    _logger.Error("У смеси {0} истёк срок годности ({1:u})", mixture.Name, mixture.ExpiryDate);
                else if (mixture.Concentrations.All(x => x.NameId != nameId))
                    _logger.Error("В поверочной смеси {0} нет компонента {1}", mixture.Name, nameId);
                else
                    return true;
                return false;
            }
        }

        /// <summary>
        ///     Шум и дрейф нулевого сигнала по файлу нулевого метода канала.
        /// </summary>
        public bool ProcessNullChromatogram(int channel, out double noise, out double drift)
        {
            noise = drift = 0;
            // Reads the files of the channel's null method; noise and drift stay 0 on any failure.
            var files = GetFiles(VerificationMethod(channel, "NullMethod"));
            if (files == null) return false;

            // Only the last file in the listing is evaluated.
            var doc = new VeltatecDoc(files.Last());
            var data = new NoiseDriftData();
            var isOk = doc.ReadAll() && doc.CalculateNoiseDrift(ref data);
            // Every matching file is deleted, whether or not reading succeeded.
            foreach (var fileName in files)
                DeleteFile(fileName);
            if (!isOk)
            {
                _logger.Error("Ошибка чтения {0}", doc.File.FullName);
                return false;
            }

            noise = data.Noise;
            drift = data.Drift;
            _logger.Info("Шум нулевого сигнала {0:0.#####}, дрейф {1:0.#####}", noise, drift);
            return true;
        }

        public Tuple<Guid, bool> VerificationAssayProcessing(int channel, int currentFlow, VerificationDetector detector)
        {
            // Uses the files of the channel's method with a new id and the current time; no
            // chromatogram gives (Guid.Empty, false).
            var chromatogram = GetChromatograms(currentFlow, Guid.NewGuid(), Unit.Undefined, DateTime.Now, method: VerificationMethod(channel, "Method"));
            if (chromatogram == null) return Tuple.Create(Guid.Empty, false);

            var nameId = VerificationComponent(detector);
            var isOk = chromatogram.Peaks.Any(x => x.NameId == nameId);
            if (!isOk) _logger.Error("На хроматограмме нет пика поверочного компонента {0}", nameId);
            // Stored as a verification chromatogram even when the component peak is missing; the
            // returned flag reports that.
            chromatogram.AssayType = AssayType.Verification;
            using (var db = _dbFactory())
                db.Chromatogram.InsertChromatogram(chromatogram);
            return Tuple.Create(chromatogram.Id, isOk);
        }

        /// <summary>
        ///     Заполняет результат поверки: параметры канала, времена и площади пика поверочного компонента,
        ///     ОСКО, предел обнаружения и нормативы детектора. Температуру и давление задаёт логика поверки.
        /// </summary>
        public bool VerificationProcessing(VerificationOptions verificationOptions, ref VerificationResult verificationResult)
        {
            var r = verificationResult;
            var p = verificationOptions.Parameters;
            // Missing options take empty or zero defaults.
            r.Column = p.Get("Column", "");
            r.DeviceNum = p.Get("DeviceNum", "");
            r.DetectorNum = p.Get("DetectorNum", "");
            r.Volume = p.Get("Volume", 0d);
            r.Consumption = p.Get("Consumption", 0d);
            r.Division = p.Get("Division", 0d);
            r.ValveTemp = p.Get("ValveTemp", 0d);
            r.ValvePressure = p.Get("ValvePressure", 0d);
            r.Voltage = p.Get("Voltage", 0d);
            r.Frequency = p.Get("Frequency", 0d);
            r.Component = VerificationComponent(r.Detector);
            // Cleared so that a repeated call does not append to old values.
            r.Times.Clear();
            r.Areas.Clear();

            using (var db = _dbFactory())
            {
                // 0 when the channel has no verification mixture or the mixture lacks the
                // component.
                r.Concentration = db.Mixture.SelectActiveMixtureForVerification(r.ChannelNum)?.Concentrations.Find(x => x.NameId == r.Component)?.Concentration ?? 0;
                foreach (var id in r.Chromatograms)
                {
                    // Adds one time and one area per chromatogram, in Chromatograms order. The
                    // first id without the peak returns false and leaves the lists partly filled.
                    var peak = db.Chromatogram.SelectChromatogramWithPeaks(id)?.Peaks.Find(x => x.NameId == r.Component);
                    if (peak == null)
                    {
                        _logger.Error("На хроматограмме {0} нет пика поверочного компонента {1}", id, r.Component);
                        return false;
                    }
                    r.Times.Add(peak.Time);
                    r.Areas.Add(peak.Area);
                }
            }

            // The RSDs are reset before CalcRSD fills them from the lists.
            r.AreaRSD = r.TimeRSD = 0;
            Evaluation.Evaluation.CalcRSD(ref r);
            r.DetectionLimit = Evaluation.Evaluation.CalcLimitOfDetection(r);
            // The norms come from the detector's table entry and sit next to the measured values.
            var data = Evaluation.Evaluation.DetectorData[(int)r.Detector];
            r.NoiseCheck = data.Noise;
            r.DriftCheck = data.Drift;
            r.DetectionLimitCheck = data.Limit_of_detection;
            r.TimeRSDCheck = data.OSKO_time;
            r.AreaRSDCheck = data.OSKO_hight;
            verificationResult = r;
            return true;
        }

        #endregion
    }
}

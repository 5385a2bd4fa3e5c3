/*
 * Builds a new calibration for one flow from the chromatograms measured on calibration gas
 * mixtures, stores it, and activates it only when no component is left unprocessed.
 * GenericCalibrationAssayProcessing trims each mixture's chromatogram list to the last NumPoints
 * ids and loads those chromatograms with their peaks. For a partial run it also loads the active
 * calibration and the chromatograms that calibration was built from. Each component named in the
 * mixtures then gets one or more Coefficient records: either a CCalcLib fit for the single-pass
 * and least-squares formula values, or a chain of straight-line segments between mixtures sorted
 * by concentration for formula values of 19 and up. Both the options object and the dictionary
 * passed in are changed in place. Names removed from the mixtures' lists mark the components that
 * were processed, and any name still left at the end is reported as missing.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Evaluation;
using Veltatec.Tools;

#endregion

namespace Veltatec.Processor
{
    public partial class WorkProcessor
    {
        /// <summary>
        /// Returns true only when the new calibration was stored and made active. The early false
        /// returns all happen before any calibration is inserted. mixturesChromatograms maps a
        /// mixture id to the ids of the chromatograms measured on it, and the trimming below keeps
        /// the entries at the end of each list.
        /// </summary>
        public bool GenericCalibrationAssayProcessing(int currentFlow, CalibrationOptions options,
            Dictionary<Guid, List<Guid>> mixturesChromatograms)
        {
            // Receives the out result of KAbsolutClassic. It is read only in the single-pass
            // branch, right after that call.
            double average = 0;

            // curFormula is kept apart from options.Formula so that the formula switch below can
            // update both. Every branch test and every stored Formula value uses curFormula.
            var curFormula = options.Formula;
            var numPoints = options.NumPoints;
            using (var db = _dbFactory())
            {
                var chromatograms = new Dictionary<Guid, Chromatogram>();
                // The keys are snapshotted with ToArray, so the loop walks a fixed array while it
                // writes back into the dictionary. Each list keeps only its last numPoints ids:
                // with 5 ids and numPoints 3, Skip(2).Take(3) keeps the last three. With 2 ids
                // nothing is skipped and both stay, which then fails the count check below. The
                // caller's dictionary is changed in place.
                foreach (var mixch in mixturesChromatograms.Keys.ToArray())
                {
                    mixturesChromatograms[mixch] = mixturesChromatograms[mixch]
                        .Skip(Math.Max(0, mixturesChromatograms[mixch].Count - numPoints))
                        .Take(numPoints).ToList();
                }

                // Every kept id must load as a chromatogram with peaks, and each mixture must end
                // up with exactly numPoints of them. A missing chromatogram or a short list
                // returns false. All chromatograms are pooled in one dictionary by id, so later
                // lookups by chromatogram id work across mixtures.
                foreach (var list in mixturesChromatograms.Values)
                {
                    var mxchsIds = 0;
                    foreach (var chromatogram in list.Select(k => db.Chromatogram.SelectChromatogramWithPeaks(k)))
                    {
                        if (chromatogram != null)
                        {
                            chromatograms[chromatogram.Id] = chromatogram;
                            mxchsIds++;
                        }
                        else
                            return false;
                    }

                    // mxchsIds counts successful loads, not distinct ids, so a repeated id still
                    // counts toward numPoints.
                    if (mxchsIds != numPoints)
                        return false;
                }

                // Each mixture in the run is flagged as used and saved right away in its own
                // update, so the flag stays set even if a later step returns false.
                for (var i = 0; i < options.Mixtures.Length; i++)
                {
                    if (!options.Mixtures[i].First.IsUsed)
                    {
                        options.Mixtures[i].First.IsUsed = true;
                        db.Mixture.UpdateMixture(options.Mixtures[i].First);
                    }
                }

                //если одинаковые компоненты в разных баллонах у вид зависимости не пьезо в нфлхм, то вид зависимости кусочно-линейная
                if (options.Formula != 28)
                {
                    // Collects component names that occur more than once across all mixture name
                    // lists. The lists are flattened before grouping, so a name repeated inside
                    // one mixture's list is caught too. Example: lists {A, B} and {B, C} yield
                    // [B].
                    var sameCompInMix = options.Mixtures.Where(mix => mix.Second.Count > 0).SelectMany(mix => mix.Second)
                        .GroupBy(name => name)
                        .Where(grouping => grouping.Skip(1).Any())
                        .Select(grouping => grouping.Key)
                        .ToList();
                    if (sameCompInMix.Count > 0)
                    {
                        // Switching to 28 sends every component into the piecewise-linear branch
                        // below, because 28 is neither 18 nor under 19. It also changes the
                        // caller's options and the value the partial check compares against.
                        options.Formula = 28;
                        curFormula = options.Formula;
                        _logger.Warning(
                            "Обнаружены одинаковые компоненты в разных баллонах: {0}. Вид зависимости изменён на Кусочно-линейную",
                            string.Join(", ", sameCompInMix));
                    }
                }

                // curCalib and curCalibMixGasComps stay null unless IsPartial is set. The
                // piecewise branch and the final copy step read them only under IsPartial.
                Calibration curCalib = null;
                var calcOptions = db.Option.SelectCalcOptions();

                Pair<Mixture, List<string>>[] curCalibMixGasComps = null;
                // A partial run recalculates only the components named in the mixtures and carries
                // the rest over from the active calibration. That calibration must therefore exist
                // and use the same formula.
                if (options.IsPartial)
                {
                    curCalib = db.Calibration.SelectCurrentCalibration(currentFlow, calcOptions.IsGlobalCalibration,
                        null);

                    // The comparison uses options.Formula after any switch to 28 above. A
                    // duplicate-name switch can therefore make an otherwise matching partial run
                    // fail here.
                    if (curCalib == null || (int)curCalib.Formula != options.Formula)
                    {
                        if (curCalib == null)
                            _logger.Error("Активная градуировка не найдена");
                        else
                            _logger.Error(
                                "Вид зависимости у активной градуировки не совпадает с выбранным, частичная градуировка невозможна");

                        return false;
                    }

                    // Names of the components the active calibration already covers. They are used
                    // to filter each old mixture's components.
                    var curCalibNameIds = curCalib.Coefficients.Select(c => c.NameId).ToList();

                    List<Mixture> mixturesCurCalib;
                    List<Guid> mchIdsToSelect;
                    // Coefficients may carry their own mixture-to-chromatogram pairs. If any
                    // coefficient lacks them, the calibration-level MixtureChromatograms list is
                    // used for the whole calibration.
                    if (curCalib.Coefficients.Any(c => c.MixtureChromatograms == null))
                    {
                        //старая градуировка
                        var oldMixChrs = curCalib.MixtureChromatograms.SelectMany(mxchrs => mxchrs.Second)
                            .Distinct().ToList();
                        // Only chromatogram ids not already loaded for this run are fetched again.
                        // Mixtures here are loaded once per pair, without removing repeats.
                        mchIdsToSelect = oldMixChrs.Where(k => !chromatograms.Keys.Contains(k)).ToList();
                        mixturesCurCalib = curCalib.MixtureChromatograms
                            .Select(mxchr => db.Mixture.SelectMixtureById(mxchr.First)).ToList();
                    }
                    else
                    {
                        // Pairs from all coefficients are flattened. Chromatogram ids and mixture
                        // ids are each de-duplicated before loading, because several coefficients
                        // can reference the same mixture.
                        var oldMixChrs = curCalib.Coefficients.SelectMany(c => c.MixtureChromatograms).ToList();
                        mchIdsToSelect = oldMixChrs.SelectMany(mxchr => mxchr.Second).Distinct()
                            .Where(k => !chromatograms.Keys.Contains(k)).ToList();
                        mixturesCurCalib = oldMixChrs.Select(mxchr => mxchr.First).Distinct()
                            .Select(id => db.Mixture.SelectMixtureById(id)).ToList();
                    }


                    // Each old mixture is paired with those of its components that the active
                    // calibration has coefficients for. The piecewise branch uses these lists to
                    // bring the old mixtures back into a segment chain.
                    curCalibMixGasComps = mixturesCurCalib.Select(mix => new Pair<Mixture, List<string>>(mix,
                            mix.Concentrations.Select(c => c.NameId).Where(n => curCalibNameIds.Contains(n)).ToList()))
                        .ToArray();
                    // Old chromatograms join the same pool as the new ones. One that no longer
                    // loads ends the run with false.
                    foreach (var chromatogram in mchIdsToSelect.Select(id => db.Chromatogram.SelectChromatogramWithPeaks(id)))
                    {
                        if (chromatogram != null)
                            chromatograms[chromatogram.Id] = chromatogram;
                        else
                            return false;
                    }
                }

                // The component list is materialized here, before the loop removes names from the
                // mixtures' lists, so those removals don't shrink the set of components to
                // process.
                var allGasComponents =
                    options.Mixtures.SelectMany(mix => mix.Second).Distinct().ToList();
                // The calibration starts with IsOk and IsActive false, and IsOk is set only after
                // all components are processed. Formula values 0, 1 and 18 make the calibration
                // multiplicative; every other value makes it additive.
                var db0 = new Calibration
                {
                    Id = Guid.NewGuid(),
                    CalibrationType = curFormula == 0 || curFormula == 1 || curFormula == 18
                        ? CalibrationType.Multiplicative
                        : CalibrationType.Additive,
                    FlowNumber = currentFlow,
                    Created = DateTime.Now,
                    IsOk = false,
                    AtmospherePressure = _device.AtmospherePressure,
                    MixtureChromatograms = mixturesChromatograms.Select(kv => new Pair<Guid, List<Guid>>(kv.Key, kv.Value))
                        .ToList(),
                    IsActive = false,
                    IsFactory = false,
                    Formula = (CalibrationFormula)curFormula
                };
                // The single-pass and least-squares branches use this library instance. The
                // piecewise branch computes its coefficients inline.
                var evalLib = new CCalcLib();
                var isAllCalcsOk = true;
                // Holds one spread percentage per mixture of the current component, indexed by
                // calcIdx. Its size is the number of mixtures in the run, which bounds how many
                // mixtures one component can appear in.
                var concent = new double[mixturesChromatograms.Count];


                // Each component goes through exactly one of three branches, chosen by curFormula
                // and numPoints. Each branch removes the component's name from every mixture list
                // it used.
                foreach (var nameId in allGasComponents)
                {
                    var da = nameId;
                    // da is a loop-local copy of nameId that the lambdas below capture.
                    // coeffMixtureChrms holds fresh copies of the chromatogram id lists, so
                    // appending to them leaves mixturesChromatograms and db0's list unchanged.
                    var coeffMixtures = options.Mixtures.Where(mix => mix.Second.Contains(da))
                        .Select(mix => mix.First.Id).ToList();
                    var coeffMixtureChrms = mixturesChromatograms
                        .Where(mxChrm => coeffMixtures.Contains(mxChrm.Key))
                        .Select(mxchr => new Pair<Guid, List<Guid>>(mxchr.Key, mxchr.Value.ToList())).ToList();
                    var points = new List<Pair<double, double>>();

                    // A component with no entry in CalibrationChecks gets 0.
                    var calibrationCheckValue = options.CalibrationChecks.GetOrDefault(nameId, 0);
                    var calcIdx = 0;
                    // Formula 18, or a single point per mixture, goes through the single-pass fit.
                    // A mixture with no concentration entry for the component contributes points
                    // at concentration 0.
                    if (curFormula == 18 || numPoints == 1) //однородные однопроходные градуировки
                    {
                        foreach (var mixt in options.Mixtures.Where(mix => mix.Second.Contains(da)))
                        {
                            var concentration = mixt.First.Concentrations.Find(c => c.NameId == da);
                            var managingChMixt = coeffMixtureChrms.First(mxchrs => mixt.First.Id == mxchrs.First);
                            // Gathers every peak for this component from all kept chromatograms of
                            // the mixture; each peak becomes one (concentration, area) point.
                            var inputPeaks = managingChMixt.Second
                                .SelectMany(id => chromatograms[id].Peaks).Where(p => p.NameId == da).ToList();
                            points.AddRange(inputPeaks.Select(peak => new Pair<double, double>(
                                (double)(concentration?.Concentration ?? 0d), peak.Area)));

                            var areas = inputPeaks.Select(p => p.Area);
                            // Relative spread of the peak areas in percent: areas 98, 100 and 102
                            // give (102 - 98) / 100 * 100 = 4. With no matching peaks, Max throws
                            // InvalidOperationException and the method exits with that exception.
                            concent[calcIdx] =
                                (areas.Max() - areas.Min()) / areas.Average() * 100.0;
                            calcIdx++;

                            // Removing the name marks the component as found in this mixture, and
                            // names still left at the end are reported as missing. Remove takes
                            // out only one occurrence.
                            mixt.Second.Remove(nameId);
                        }

                        // Concentrations and areas are passed as two arrays in the same point
                        // order. The result arrives in average and is stored as
                        // AverageCoefficient.
                        evalLib.KAbsolutClassic(points.Count, points.Select(p => p.First).ToArray(),
                            points.Select(p => p.Second).ToArray(), out average);

                        var coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = db0.Id,
                            NameId = nameId,
                            IsOk = true,
                            CalibrationType = CalibrationType.Multiplicative,
                            Formula = (CalibrationFormula)curFormula,
                            Values =
                                new Dictionary<string, double>
                                {
                                    {"AverageCoefficient", average},
                                    {"CalibrationCheck", calibrationCheckValue}
                                },
                            MixtureChromatograms = coeffMixtureChrms
                        };
                        // Delta0, Delta1 and so on hold the spread of each mixture, in the order
                        // the mixtures were visited.
                        for (var i = 0; i < calcIdx; i++)
                            coefficient.Values["Delta" + i] = concent[i];

                        db0.Coefficients.Add(coefficient);
                    }
                    else if (curFormula < 19)
                    {
                        // Collects points the same way as the single-pass branch. This branch
                        // serves formulas below 19, other than 18, with more than one point per
                        // mixture.
                        foreach (var mixt in options.Mixtures.Where(mix => mix.Second.Contains(da)))
                        {
                            var concentration = mixt.First.Concentrations.Find(c => c.NameId == da);
                            var managingChMixt = coeffMixtureChrms.First(mxchrs => mixt.First.Id == mxchrs.First);
                            var inputPeaks = managingChMixt.Second
                                .SelectMany(id => chromatograms[id].Peaks).Where(p => p.NameId == da).ToList();
                            points.AddRange(inputPeaks.Select(peak => new Pair<double, double>(
                                (double)(concentration?.Concentration ?? 0d), peak.Area)));

                            var areas = inputPeaks.Select(p => p.Area);
                            concent[calcIdx] =
                                (areas.Max() - areas.Min()) / areas.Average() * 100.0;
                            calcIdx++;

                            mixt.Second.Remove(nameId);
                        }

                        var averageCoefficients = new double[4];

                        // KAbsolutLowSquare receives the formula number and fills the four-element
                        // array by ref. The four entries are stored as K0 to K3.
                        evalLib.KAbsolutLowSquare(((int)curFormula), points.Count,
                            points.Select(p => p.First).ToArray(), points.Select(p => p.Second).ToArray(),
                            ref averageCoefficients);

                        // Here only formulas 0 and 1 are multiplicative. This agrees with the
                        // calibration-level rule, because 18 never reaches this branch.
                        var coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = db0.Id,
                            NameId = nameId,
                            IsOk = true,
                            CalibrationType = curFormula < 2
                                ? CalibrationType.Multiplicative
                                : CalibrationType.Additive,
                            Formula = (CalibrationFormula)curFormula,
                            Values =
                                new Dictionary<string, double>
                                {
                                    {"K0", averageCoefficients[0]},
                                    {"K1", averageCoefficients[1]},
                                    {"K2", averageCoefficients[2]},
                                    {"K3", averageCoefficients[3]},
                                    {"CalibrationCheck", calibrationCheckValue}
                                },
                            MixtureChromatograms = coeffMixtureChrms
                        };
                        for (var i = 0; i < calcIdx; i++)
                            coefficient.Values["Delta" + i] = concent[i];

                        db0.Coefficients.Add(coefficient);
                    }

                    //Кусочно-линейная
                    else
                    {
                        // Piecewise-linear branch for formulas 19 and above, which includes 28
                        // after the duplicate-name switch. Each mixture holding the component
                        // becomes one segment.
                        var mixtures = options.Mixtures.Where(mix => mix.Second.Contains(da)).ToList();
                        var averageCoefficients = new double[4];

                        // In a partial run, if the active calibration has a different number of
                        // coefficients for this component than there are new mixtures for it, the
                        // old calibration mixtures are added so the chain spans old and new
                        // points. curCalib is non-null here, because a partial run without it has
                        // already returned false.
                        if (options.IsPartial &&
                            curCalib.Coefficients.Where(c => c.NameId == da).Count() != mixtures.Count)
                        {
                            // Takes the old mixtures whose component list holds any name other
                            // than this one. Their chromatogram pairs are then merged into
                            // coeffMixtureChrms from the other components' coefficients.
                            var mixOfOtherGas = curCalibMixGasComps.Where(mix => mix.Second.Any(gc => gc != da))
                                .ToList();
                            mixtures.AddRange(mixOfOtherGas);
                            var allGasSelected = false;
                            var tmpCurCalibMixIds = mixOfOtherGas.Select(mix => mix.First.Id).Distinct().ToList();
                            // Coefficients with their own pairs are merged pair by pair, either
                            // appending to an existing entry for the same mixture or adding the
                            // pair. Coefficients without pairs fall back to the calibration-level
                            // list.
                            foreach (var oldcoeff in curCalib.Coefficients.Where(c => c.NameId != da))
                            {
                                if (oldcoeff.MixtureChromatograms != null)
                                {
                                    foreach (var mxchr in oldcoeff.MixtureChromatograms)
                                    {
                                        var mxidx = coeffMixtureChrms.FindIndex(p => p.First == mxchr.First);
                                        if (mxidx >= 0)
                                        {
                                            var selMxchr =
                                                mxchr.Second.Where(m => tmpCurCalibMixIds.Contains(m))
                                                    .ToList();
                                            coeffMixtureChrms[mxidx]
                                                .Second.AddRange(selMxchr);
                                        }
                                        else
                                            coeffMixtureChrms.Add(mxchr);
                                    }
                                }
                                else
                                {
                                    // allGasSelected makes the calibration-level merge run at most
                                    // once per component, however many coefficients lack their own
                                    // pairs.
                                    if (allGasSelected == false)
                                    {
                                        var curCalibMix = mixOfOtherGas.Select(mix => mix.First.Id)
                                            .ToList();

                                        // Only calibration-level pairs whose mixture is not among
                                        // mixOfOtherGas are merged.
                                        foreach (var mxcCurCalib in curCalib.MixtureChromatograms.Where(
                                                     mxchrs => curCalibMix.FindIndex(
                                                         p => (p == mxchrs.First)) < 0))
                                        {
                                            var idxMxch = coeffMixtureChrms.FindIndex(p => p.First == mxcCurCalib.First);
                                            if (idxMxch >= 0)
                                                coeffMixtureChrms[idxMxch].Second.AddRange(mxcCurCalib.Second);
                                            else
                                                coeffMixtureChrms.Add(mxcCurCalib);
                                        }

                                        allGasSelected = true;
                                    }
                                }
                            }
                        }

                        // A single mixture gives a line through the origin: K0 = 0 and K1 =
                        // concentration / mean area. For example, concentration 10 with areas 4, 5
                        // and 6 gives K1 = 2. No LowerRange or UpperRange key is stored.
                        if (mixtures.Count == 1)
                        {
                            var concentration3 = mixtures[0].First.Concentrations.Find(c => c.NameId == da);
                            var managingChMixt3 = coeffMixtureChrms.First(mxchrs => mixtures[0].First.Id == mxchrs.First);
                            var inputPeaks3 = managingChMixt3.Second
                                .SelectMany(id => chromatograms[id].Peaks).Where(p => p.NameId == da)
                                .Select(p => p.Area)
                                .ToList();

                            concent[0] = (inputPeaks3.Max() - inputPeaks3.Min()) / inputPeaks3.Average() * 100.0;

                            mixtures[0].Second.Remove(nameId);
                            averageCoefficients[0] = 0.0;
                            averageCoefficients[1] = concentration3.Concentration / inputPeaks3.Average();
                            averageCoefficients[2] = 0.0;
                            averageCoefficients[3] = 0.0;

                            var coefficient = new Coefficient
                            {
                                Id = Guid.NewGuid(),
                                CalibrationId = db0.Id,
                                NameId = nameId,
                                IsOk = true,
                                CalibrationType = CalibrationType.Additive,
                                Formula = (CalibrationFormula)curFormula,
                                Values =
                                    new Dictionary<string, double>
                                    {
                                        {"K0", averageCoefficients[0]},
                                        {"K1", averageCoefficients[1]},
                                        {"K2", averageCoefficients[2]},
                                        {"K3", averageCoefficients[3]},
                                        {"CalibrationCheck", calibrationCheckValue},
                                        {"Delta0", concent[0]}
                                    },
                                MixtureChromatograms = coeffMixtureChrms
                            };
                            db0.Coefficients.Add(coefficient);
                        }
                        else
                        {
                            // Mixtures are sorted by ascending concentration of this component,
                            // with a missing entry sorted as 0, so consecutive mixtures bound
                            // consecutive segments.
                            mixtures = mixtures.OrderBy(mix => mix.First.Concentrations.Find(c => c.NameId == da)
                                                                   ?.Concentration ?? 0d)
                                .ToList();

                            var concentration1 = mixtures[0].First.Concentrations.Find(c => c.NameId == da);
                            var managingChMixt1 =
                                coeffMixtureChrms.First(mxchrs => mixtures[0].First.Id == mxchrs.First);
                            var inputPeaks1 = managingChMixt1.Second
                                .SelectMany(id => chromatograms[id].Peaks).Where(p => p.NameId == da)
                                .Select(p => p.Area).ToList();


                            var areasPeaksInRange = inputPeaks1;

                            // The lowest mixture gives the first segment through the origin, with
                            // K1 = concentration / mean area. Its mean area is stored as that
                            // segment's UpperRange.
                            var averagePeakArea1 = areasPeaksInRange.Average();
                            concent[0] =
                                (areasPeaksInRange.Max() - areasPeaksInRange.Min()) / averagePeakArea1 *
                                100.0;
                            mixtures[0].Second.Remove(nameId);
                            averageCoefficients[0] = 0.0;
                            averageCoefficients[1] = concentration1.Concentration /
                                                     averagePeakArea1;
                            averageCoefficients[2] = 0.0;
                            averageCoefficients[3] = 0.0;

                            var coefficient = new Coefficient
                            {
                                Id = Guid.NewGuid(),
                                CalibrationId = db0.Id,
                                NameId = nameId,
                                IsOk = true,
                                CalibrationType = CalibrationType.Additive,
                                Formula = (CalibrationFormula)curFormula,
                                Values =
                                    new Dictionary<string, double>
                                    {
                                        {"K0", averageCoefficients[0]},
                                        {"K1", averageCoefficients[1]},
                                        {"K2", averageCoefficients[2]},
                                        {"K3", averageCoefficients[3]},
                                        {"CalibrationCheck", calibrationCheckValue},
                                        {"Delta0", concent[0]},
                                        {"UpperRange", averagePeakArea1}
                                    },
                                MixtureChromatograms =
                                    coeffMixtureChrms.Where(mxchr => mxchr.First == mixtures[0].First.Id).ToList()
                            };
                            db0.Coefficients.Add(coefficient);

                            // upperRange carries the previous mixture's mean area and lowerRange
                            // the previous concentration. Each next segment is the line through
                            // (previous area, previous concentration) and (current area, current
                            // concentration).
                            var upperRange = averagePeakArea1;
                            var lowerRange = concentration1.Concentration;
                            // Covers the middle mixtures, index 1 to Count - 2. With two mixtures
                            // this loop is skipped and the last segment starts from the first
                            // mixture. The lambdas capture i and are run immediately by First and
                            // ToList; deferring them would see a later i.
                            for (var i = 1; i < mixtures.Count - 1; i++)
                            {
                                var concentration = mixtures[i].First.Concentrations.Find(c =>
                                    c.NameId == da);
                                var managingChMixt =
                                    coeffMixtureChrms.First(mxchrs => mixtures[i].First.Id == mxchrs.First);
                                var inputPeaks =
                                    managingChMixt.Second
                                        .SelectMany(id => chromatograms[id].Peaks)
                                        .Where(p => p.NameId == da)
                                        .Select(p => p.Area).ToList();

                                var averagePeakArea = inputPeaks.Average();

                                // concent[0] is reused for every segment, because each segment
                                // records only its own mixture's spread as Delta0.
                                concent[0] =
                                    (inputPeaks.Max() - inputPeaks.Min()) / averagePeakArea *
                                    100.0;

                                mixtures[i].Second.Remove(nameId);

                                // Slope between neighbouring points. Example: concentrations 10,
                                // 20 and 40 with mean areas 5, 8 and 12 give a first K1 = 2; this
                                // step then gives K1 = (20 - 10) / (8 - 5) = 3.33 and K0 = 10 -
                                // 3.33 * 5 = -6.67, with ranges 5 to 8. Equal mean areas make the
                                // divisor zero, which in double arithmetic gives infinity or NaN
                                // rather than an exception.
                                averageCoefficients[1] =
                                    ((double)(concentration?.Concentration ?? 0.0)
                                     - lowerRange)
                                    / (averagePeakArea - upperRange);
                                // K0 puts the line through the previous point, so neighbouring
                                // segments meet at the previous mean area.
                                averageCoefficients[0] = lowerRange - averageCoefficients[1] * upperRange;


                                averageCoefficients[2] = 0.0;
                                averageCoefficients[3] = 0.0;

                                coefficient = new Coefficient
                                {
                                    Id = Guid.NewGuid(),
                                    CalibrationId = db0.Id,
                                    NameId = nameId,
                                    IsOk = true,
                                    CalibrationType = CalibrationType.Additive,
                                    Formula = (CalibrationFormula)curFormula,
                                    Values =
                                        new Dictionary<string, double>
                                        {
                                            {"K0", averageCoefficients[0]},
                                            {"K1", averageCoefficients[1]},
                                            {"K2", averageCoefficients[2]},
                                            {"K3", averageCoefficients[3]},
                                            {"CalibrationCheck", calibrationCheckValue},
                                            {"Delta0", concent[0]},
                                            {"LowerRange", upperRange},
                                            {"UpperRange", averagePeakArea}
                                        },
                                    MixtureChromatograms =
                                        coeffMixtureChrms.Where(mxchr => mixtures[i].First.Id == mxchr.First).ToList()
                                };

                                db0.Coefficients.Add(coefficient);

                                // The current point becomes the start of the next segment.
                                upperRange = averagePeakArea;
                                lowerRange = (double)(concentration?.Concentration ?? 0.0);
                            }

                            // The highest mixture closes the chain and gets no UpperRange key.
                            var mixtureCount = mixtures.Count - 1;
                            var concentration2 = mixtures[mixtureCount].First.Concentrations.Find(c =>
                                c.NameId == da);
                            var managingChMixt2 =
                                coeffMixtureChrms.First(mxchrs => mixtures[mixtureCount].First.Id == mxchrs.First);
                            var inputPeaks2 = managingChMixt2.Second
                                .SelectMany(id => chromatograms[id].Peaks).Where(p => p.NameId == da)
                                .Select(p => p.Area).ToList();

                            var areasPeaksInRange2 = inputPeaks2;

                            var averagePeakArea2 = areasPeaksInRange2.Average();
                            concent[0] =
                                (areasPeaksInRange2.Max() - areasPeaksInRange2.Min()) / averagePeakArea2 *
                                100.0;

                            mixtures[mixtureCount].Second.Remove(nameId);

                            // Continuing the example, K1 = (40 - 20) / (12 - 8) = 5 and K0 = 20 -
                            // 5 * 8 = -20, with LowerRange 8.
                            averageCoefficients[1] =
                                ((double)(concentration2?.Concentration ?? 0.0)
                                 - lowerRange)
                                / (averagePeakArea2 - upperRange);
                            averageCoefficients[0] = lowerRange - averageCoefficients[1] * upperRange;

                            averageCoefficients[2] = 0.0;
                            averageCoefficients[3] = 0.0;

                            // Each segment keeps only the chromatogram pairs of its own mixture.
                            // The single-mixture case, by contrast, keeps all of
                            // coeffMixtureChrms.
                            coefficient = new Coefficient
                            {
                                Id = Guid.NewGuid(),
                                CalibrationId = db0.Id,
                                NameId = nameId,
                                IsOk = true,
                                CalibrationType = CalibrationType.Additive,
                                Formula = (CalibrationFormula)curFormula,
                                Values =
                                    new Dictionary<string, double>
                                    {
                                        {"K0", averageCoefficients[0]},
                                        {"K1", averageCoefficients[1]},
                                        {"K2", averageCoefficients[2]},
                                        {"K3", averageCoefficients[3]},
                                        {"CalibrationCheck", calibrationCheckValue},
                                        {"Delta0", concent[0]},
                                        {"LowerRange", upperRange}
                                    },
                                MixtureChromatograms =
                                    coeffMixtureChrms.Where(mxchr => mixtures[mixtureCount].First.Id == mxchr.First)
                                        .ToList()
                            };
                            db0.Coefficients.Add(coefficient);
                        }
                    }
                }


                // A partial run copies every coefficient of the active calibration whose component
                // was not recalculated. The Values dictionary is copied, but MixtureChromatograms
                // refers to the same list as the old coefficient.
                if (options.IsPartial)
                {
                    string[] newNameIds = db0.Coefficients.Select(c => c.NameId).ToArray();
                    foreach (var oldcoeff in
                             curCalib.Coefficients.Where(c => newNameIds.Contains(c.NameId) == false))
                    {
                        var newCoeff = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = db0.Id,
                            NameId = oldcoeff.NameId,
                            IsOk = true,
                            CalibrationType = oldcoeff.CalibrationType,
                            Formula = oldcoeff.Formula,
                            Values = new Dictionary<string, double>(oldcoeff.Values),
                            MixtureChromatograms = oldcoeff.MixtureChromatograms
                        };
                        db0.Coefficients.Add(newCoeff);
                        // Dropping the carried-over names from the mixture lists keeps them from
                        // being reported as missing below.
                        foreach (var t in options.Mixtures)
                            t.Second.Remove(oldcoeff.NameId);
                    }
                }

                // Any name still present in a mixture list was not consumed by a branch above,
                // such as the second copy of a name listed twice in one mixture. Each one is
                // logged with its component name, or with a fallback label when the lookup returns
                // null.
                var idx = 0;
                foreach (var mixtureName in options.Mixtures.SelectMany(mix => mix.Second))
                {
                    var component = Evaluation.Evaluation.GetComponentByNameId(mixtureName);
                    _logger.Warning("Градуировочный компонент {0} - '{1}' из баллона отсутствует на хроматограмме",
                        mixtureName, component != null ? component.Name : "Неизвестный");
                    idx++;
                }

                // One leftover name is enough to leave the calibration not OK.
                db0.IsOk = idx == 0 && isAllCalcsOk;
                // The calibration is inserted whether or not it is OK, so a failed run is still
                // stored, only inactive.
                db.Calibration.InsertCalibration(db0);

                // Only an OK calibration becomes active. The flow passed is -1 when calcOptions
                // selects a global calibration, and the current flow otherwise.
                if (db0.IsOk)
                    db.Calibration.SetActiveCalibration(db0.Id,
                        calcOptions.IsGlobalCalibration ? -1 : currentFlow);

                return db0.IsOk;
            }
        }
    }
}

/*
 * Runs and checks chromatograph calibrations from chromatograms and calibration mixtures stored in
 * the database. Each GOST 34723 method opens a context from _dbFactory, takes the last three
 * chromatogram GUIDs of each list, fetches the active mixture for the flow and passes them to the
 * shared calcLib_34723_2021 calculator. It then reads that calculator's component results and
 * messages back. Active messages are logged, and the two processing methods turn each result
 * component into a Coefficient of a new Calibration, which is inserted and made active only when
 * nothing failed. Gost3137172020MixturesCheck validates the active mixtures (expiry, composition,
 * 100% sum) before a GOST 31371.7 calibration.
 */
#region using

using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Evaluation;
using Veltatec.Evaluation.CalcLib_34723_2021;
using Veltatec.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using CalcLib31371720 = Veltatec.Evaluation.CalcLib31371720;

#endregion using

namespace Veltatec.Processor
{
    /// <summary>
    /// Represents work tasks.
    /// </summary>
    public partial class WorkProcessor : IProcessor
    {
        /// <summary>
        /// Verifies a non-linear calibration against one mixture without storing anything.
        /// firstMixture chooses mixture slot 1 or 2. The method returns true only when the
        /// calculator reports no active message other than M_CALIBRATION_TABLE_CONTINUE.
        /// </summary>
        public bool Gost347232021CalibrationAssayCheck(List<Guid> param, int currentFlow, bool firstMixture = true)
        {
            using (var db = _dbFactory.Invoke())
            {
                // Keeps at most the last three GUIDs. With 5 GUIDs, Skip(2).Take(3) yields items 3
                // to 5. With 2 GUIDs, Skip(0) yields only 2, and the count check below returns
                // false without logging anything.
                var chromatograms = param.Skip(Math.Max(0, param.Count - 3)).Take(3)
                    .Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid))
                    .ToList();

                if (chromatograms.Count != 3)
                {
                    return false;
                }

                // Queries the same three GUIDs a second time. Each result gets a fresh Id in the
                // loop below, and this list goes to RunCalc as its second chromatogram set.
                var rawChromatograms = param.Skip(Math.Max(0, param.Count - 3)).Take(3)
                    .Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid))
                    .ToList();

                foreach (var rawChromatogram in rawChromatograms)
                {
                    rawChromatogram.Id = Guid.NewGuid();
                }

                // The mixture is looked up per flow number in slot 1 or 2, as chosen by
                // firstMixture. The same slot number appears in the error text.
                var mixture = db.Mixture.SelectActiveMixture(firstMixture ? 1 : 2, currentFlow);

                if (mixture == null)
                {
                    _logger.Error($@"Градуировочная смесь(баллон) №{(firstMixture ? 1 : 2)} не задана в настройках");
                    return false;
                }

                // Looks up the same active mixture again and gives it a new Id. This second object
                // is passed to RunCalc beside the first one.
                var mixtureRaw = db.Mixture.SelectActiveMixture(firstMixture ? 1 : 2, currentFlow);
                mixtureRaw.Id = Guid.NewGuid();

                // The non-linear detector mode matches Gost347232021CalibrationAssayProcessing,
                // which this check runs for one mixture slot.
                var settings = new CalcSettings
                {
                    isNonLinearDetector = true
                };

                calcLib_34723_2021.RunCalc(chromatograms, rawChromatograms, null, mixture, mixtureRaw, settings);

                var resultComponentsList = calcLib_34723_2021.GetResultComponentsList().Where(x => x.gradSegments.Count > 0).ToList();
                // Only active messages count, and M_CALIBRATION_TABLE_CONTINUE is left out. If any
                // other message remains, every one is logged and the method returns false.
                var resultListMessages = calcLib_34723_2021.GetResultMessages().Where(x => x.m_isActive && x.msgID != IdCalcMsg.M_CALIBRATION_TABLE_CONTINUE).ToList();

                if (resultListMessages.Count > 0)
                {
                    foreach (var message in resultListMessages)
                    {
                        _logger.Error(message.msgText);

                        // Ra messages name each failing component with its Ra value and the norm
                        // it was compared to, both printed with up to five decimals.
                        if (message.msgID == IdCalcMsg.M_NOT_PASSED_RA && message.objects.Count > 0)
                        {
                            foreach (var itemObj in message.objects)
                            {
                                if (itemObj.comp != null)
                                {
                                    // The mixData index follows the slot: firstMixture true reads
                                    // mixData[0], and false reads mixData[1].
                                    _logger.Warning($"Компонент {itemObj.comp.name ?? ""} - '{itemObj.comp.intName}' не прошел - {itemObj.comp.mixData[(!firstMixture ? 1 : 0)].Ra:0.#####} | {itemObj.comp.mixData[(!firstMixture ? 1 : 0)].Ra_norm:0.#####}");
                                }
                            }
                        }
                        else if (message.msgID == IdCalcMsg.M_NOT_PASSED_RK && message.objects.Count > 0)
                        {
                            foreach (var itemObj in message.objects)
                            {
                                if (itemObj.comp != null)
                                {
                                    // Rk messages print the component's Rk and Rk_norm instead of
                                    // per-mixture data.
                                    _logger.Warning($"Компонент {itemObj.comp.name ?? ""} - '{itemObj.comp.intName}' не прошел - {itemObj.comp.Rk:0.#####} | {itemObj.comp.Rk_norm:0.#####}");
                                }
                            }
                        }
                        else if (message.objects.Count > 0)
                        {
                            // Any other message that carries objects is reduced to one warning
                            // listing the names of the peaks, components, mixture and
                            // chromatograms involved.
                            var listStr = new List<string>();

                            foreach (var itemObj in message.objects)
                            {
                                // A peak name takes precedence, so an object that has both a peak
                                // and a component adds only the peak name.
                                if (itemObj.peak != null)
                                {
                                    listStr.Add(itemObj.peak.name);
                                }
                                else if (itemObj.comp != null)
                                {
                                    listStr.Add(itemObj.comp.name);
                                }

                                if (itemObj.mix != null)
                                {
                                    // The name comes from the local mixture, whatever object
                                    // itemObj.mix refers to.
                                    listStr.Add(mixture.Name);
                                }

                                if (itemObj.chrm != null)
                                {
                                    // A chromatogram is named only if its gradMix name equals this
                                    // mixture's Id as a string. Chromatograms of other mixtures,
                                    // or without gradMix, are skipped.
                                    if (itemObj.chrm.gradMix?.name == mixture.Id.ToString())
                                    {
                                        listStr.Add(itemObj.chrm.name);
                                    }
                                }
                            }

                            if (listStr.Count > 0)
                            {
                                _logger.Warning(string.Join(", ", listStr));
                            }
                        }
                    }

                    // Reached only after every filtered message has been logged. Any single
                    // remaining message fails the check.
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gost347232021LinearCalibrationAssayProcessing - Градуировка в линейной области 
        /// </summary>
        /// <param name="currentFlow">current flow number</param>
        /// <param name="param">Chromatograms</param>
        public bool Gost347232021LinearCalibrationAssayProcessing(int currentFlow, List<Guid> param)
        {
            // Linear calibration from the last three chromatograms of mixture 1. The method always
            // inserts a Calibration record, even a failed one. It activates that record and
            // returns true only if the calculator reported no filtered message and every result
            // component was found in the mixture.
            using (var db = _dbFactory.Invoke())
            {
                // Same last-three selection as the check method. Fewer than three GUIDs returns
                // false before any database change.
                var chromatograms = param.Skip(Math.Max(0, param.Count - 3)).Take(3)
                    .Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid))
                    .ToList();

                if (chromatograms.Count != 3)
                {
                    return false;
                }

                var mixture = db.Mixture.SelectActiveMixture(1, currentFlow);

                if (mixture == null)
                {
                    _logger.Error($@"Градуировочная смесь(баллон) не задана в настройках");
                    return false;
                }

                // The mixture is marked as used and saved before the calculation runs. The flag
                // therefore stays set even when the calibration fails.
                if (!mixture.IsUsed)
                {
                    mixture.IsUsed = true;
                    db.Mixture.UpdateMixture(mixture);
                }

                // Linear mode passes no second chromatogram set and no second mixture to RunCalc.
                var settings = new CalcSettings
                {
                    isNonLinearDetector = false
                };

                // Cleared by any filtered calculator message, or by a result component that has no
                // concentration in the mixture.
                var isNoError = true;

                calcLib_34723_2021.RunCalc(chromatograms, null, null, mixture, null, settings);

                // Components whose average coefficient still equals minDBL get no Coefficient. The
                // same sentinel is turned into 0 for single K values below.
                var resultComponentsList = calcLib_34723_2021.GetResultComponentsList().Where(x => x.avK != calcLib_34723_2021.minDBL).ToList();
                var resultListMessages = calcLib_34723_2021.GetResultMessages().Where(x => x.m_isActive && x.msgID != IdCalcMsg.M_CALIBRATION_TABLE_CONTINUE).ToList();

                // Starts as not OK. MixtureChromatograms links the mixture Id to the Ids of the
                // three chromatograms actually used.
                var calibration = new Veltatec.DataBase.Models.Calibration
                {
                    Id = Guid.NewGuid(),
                    CalibrationType = CalibrationType.Linear,
                    FlowNumber = currentFlow,
                    Created = DateTime.Now,
                    IsOk = false,
                    AtmospherePressure = _device.AtmospherePressure,
                    Formula = CalibrationFormula.Gost347232021LinearCalibration,
                    MixtureChromatograms = new List<Pair<Guid, List<Guid>>>
                    {
                        new Pair<Guid, List<Guid>>(mixture.Id, chromatograms.ConvertAll(x => x.Id))
                    }
                };

                if (resultListMessages.Count > 0)
                {
                    foreach (var message in resultListMessages)
                    {
                        // Message logging follows the check method, but Ra values always come from
                        // mixData[0] because only mixture 1 takes part.
                        _logger.Error(message.msgText);

                        if (message.msgID == IdCalcMsg.M_NOT_PASSED_RA && message.objects.Count > 0)
                        {
                            foreach (var itemObj in message.objects)
                            {
                                if (itemObj.comp != null)
                                {
                                    _logger.Warning($"Компонент {itemObj.comp.name ?? ""} - '{itemObj.comp.intName}' не прошел - {itemObj.comp.mixData[0].Ra:0.#####} | {itemObj.comp.mixData[0].Ra_norm:0.#####}");
                                }
                            }
                        }
                        else if (message.msgID == IdCalcMsg.M_NOT_PASSED_RK && message.objects.Count > 0)
                        {
                            foreach (var itemObj in message.objects)
                            {
                                if (itemObj.comp != null)
                                {
                                    _logger.Warning($"Компонент {itemObj.comp.name ?? ""} - '{itemObj.comp.intName}' не прошел - {itemObj.comp.Rk:0.#####} | {itemObj.comp.Rk_norm:0.#####}");
                                }
                            }
                        }
                        else if (message.objects.Count > 0)
                        {
                            var listStr = new List<string>();

                            foreach (var itemObj in message.objects)
                            {
                                if (itemObj.peak != null)
                                {
                                    listStr.Add(itemObj.peak.name);
                                }
                                else if (itemObj.comp != null)
                                {
                                    listStr.Add(itemObj.comp.name);
                                }

                                if (itemObj.mix != null)
                                {
                                    listStr.Add(mixture.Name);
                                }

                                if (itemObj.chrm != null)
                                {
                                    // Unlike the check method, every chromatogram object adds its
                                    // name here, with no gradMix filter.
                                    listStr.Add(itemObj.chrm.name);
                                }
                            }

                            if (listStr.Count > 0)
                            {
                                _logger.Warning(string.Join(", ", listStr));
                            }
                        }
                    }

                    // Messages make the calibration fail, but coefficients are still built and the
                    // record is still inserted below.
                    isNoError = false;
                }


                // One Coefficient per result component, all tied to the new calibration through
                // CalibrationId.
                foreach (var rescomp in resultComponentsList)
                {
                    // Components are matched to mixture concentrations by NameId equal to the
                    // calculator's component name.
                    var concenration = mixture.Concentrations.Find(x => x.NameId == rescomp.name);

                    Coefficient coefficient;
                    if (concenration != null)
                    {
                        // Removing the match from the in-memory list means a later result
                        // component with the same name finds nothing. That component falls into
                        // the zero branch and fails the calibration.
                        mixture.Concentrations.Remove(concenration);

                        // The coefficient's IsOk comes from Rk_ok, while calibration.IsOk depends
                        // only on messages and missing concentrations. Any K entry equal to minDBL
                        // is stored as 0, and AverageCoefficient, Delta and CalibrationCheck hold
                        // avK, Rk and Rk_norm.
                        coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = calibration.Id,
                            NameId = rescomp.name,
                            IsOk = rescomp.Rk_ok,
                            CalibrationType = CalibrationType.Linear,
                            Formula = CalibrationFormula.Gost347232021LinearCalibration,
                            Values = new Dictionary<string, double>
                            {
                                {"Coefficient1", rescomp.K[0] == calcLib_34723_2021.minDBL ? 0 : rescomp.K[0]},
                                {"Coefficient2", rescomp.K[1] == calcLib_34723_2021.minDBL ? 0 : rescomp.K[1]},
                                {"Coefficient3", rescomp.K[2] == calcLib_34723_2021.minDBL ? 0 : rescomp.K[2]},
                                {"AverageCoefficient", rescomp.avK},
                                {"Delta", rescomp.Rk},
                                {"CalibrationCheck", rescomp.Rk_norm},
                            },
                        };
                    }
                    else
                    {
                        // A component the mixture does not list is still recorded, with all six
                        // values set to 0 and IsOk false.
                        coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = calibration.Id,
                            NameId = rescomp.name,
                            IsOk = false,
                            CalibrationType = CalibrationType.Linear,
                            Formula = CalibrationFormula.Gost347232021LinearCalibration,
                            Values = new Dictionary<string, double>
                            {
                                {"Coefficient1", 0},
                                {"Coefficient2", 0},
                                {"Coefficient3", 0},
                                {"AverageCoefficient", 0},
                                {"Delta", 0},
                                {"CalibrationCheck", 0},
                            },
                        };

                        isNoError = false;
                    }

                    // Coefficients are attached to the calibration object before it is inserted,
                    // so they are part of the InsertCalibration call.
                    calibration.Coefficients.Add(coefficient);
                }

                calibration.IsOk = isNoError;

                // Inserted whether or not it passed, so failed calibrations are kept as well.
                db.Calibration.InsertCalibration(calibration);

                if (calibration.IsOk)
                {
                    // With IsGlobalCalibration set, the calibration is activated under flow -1
                    // instead of the current flow number.
                    db.Calibration.SetActiveCalibration(calibration.Id, db.Option.SelectCalcOptions().IsGlobalCalibration ? -1 : currentFlow);
                }

                return calibration.IsOk;
            }
        }

        /// <summary>
        /// Gost347232021CalibrationAssayProcessing
        /// </summary>
        /// <param name="currentFlow">current flow number</param>
        /// <param name="param1">Chromatograms of mixture 1</param>
        /// <param name="param2">Chromatograms of mixture 2</param>
        public bool Gost347232021CalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2)
        {
            // Non-linear calibration from two mixtures. param1 supplies the last three
            // chromatograms of mixture 1 and param2 those of mixture 2. Both sets and both
            // mixtures must be present, and the result is stored and activated under the same
            // rules as the linear method.
            using (var db = _dbFactory.Invoke())
            {
                var chromatograms = param1.Skip(Math.Max(0, param1.Count - 3)).Take(3)
                    .Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid))
                    .ToList();

                if (chromatograms.Count != 3)
                {
                    return false;
                }

                // Mixture 2's chromatograms use the same last-three selection, and fewer than
                // three again returns false before any database change.
                var rawChromatograms = param2.Skip(Math.Max(0, param2.Count - 3)).Take(3)
                    .Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid))
                    .ToList();

                if (rawChromatograms.Count != 3)
                {
                    return false;
                }

                var mixture = db.Mixture.SelectActiveMixture(1, currentFlow);

                if (mixture == null)
                {
                    _logger.Error($@"Градуировочная смесь(баллон) №1 не задана в настройках");
                    return false;
                }

                // Both mixtures are marked as used and saved before the calculation, so a later
                // failure leaves them flagged.
                if (!mixture.IsUsed)
                {
                    mixture.IsUsed = true;
                    db.Mixture.UpdateMixture(mixture);
                }

                // Mixture 2 is only looked up after mixture 1 has already been marked as used. A
                // missing mixture 2 therefore still leaves mixture 1 flagged.
                var mixtureRaw = db.Mixture.SelectActiveMixture(2, currentFlow);

                if (mixtureRaw == null)
                {
                    _logger.Error($@"Градуировочная смесь(баллон) №2 не задана в настройках");
                    return false;
                }

                if (!mixtureRaw.IsUsed)
                {
                    mixtureRaw.IsUsed = true;
                    db.Mixture.UpdateMixture(mixtureRaw);
                }

                var settings = new CalcSettings
                {
                    isNonLinearDetector = true
                };

                var isNoError = true;

                calcLib_34723_2021.RunCalc(chromatograms, rawChromatograms, null, mixture, mixtureRaw, settings);

                // Only components with at least one calibration segment are kept, which guarantees
                // that gradSegments[0] read below exists.
                var resultComponentsList = calcLib_34723_2021.GetResultComponentsList().Where(x => x.gradSegments.Count > 0).ToList();
                var resultListMessages = calcLib_34723_2021.GetResultMessages().Where(x => x.m_isActive && x.msgID != IdCalcMsg.M_CALIBRATION_TABLE_CONTINUE).ToList();

                // MixtureChromatograms holds two pairs: mixture 1 with its three chromatogram Ids,
                // then mixture 2 with its three.
                var calibration = new Veltatec.DataBase.Models.Calibration
                {
                    Id = Guid.NewGuid(),
                    CalibrationType = CalibrationType.NotLinear,
                    FlowNumber = currentFlow,
                    Created = DateTime.Now,
                    IsOk = false,
                    AtmospherePressure = _device.AtmospherePressure,
                    Formula = CalibrationFormula.Gost347232021NonLinearCalibration,
                    MixtureChromatograms = new List<Pair<Guid, List<Guid>>>
                    {
                        new Pair<Guid, List<Guid>>(mixture.Id, chromatograms.ConvertAll(x => x.Id)),
                        new Pair<Guid, List<Guid>>(mixtureRaw.Id, rawChromatograms.ConvertAll(x => x.Id))
                    }
                };

                if (resultListMessages.Count > 0)
                {
                    foreach (var message in resultListMessages)
                    {
                        _logger.Error(message.msgText);

                        if (message.msgID == IdCalcMsg.M_NOT_PASSED_RA && message.objects.Count > 0)
                        {
                            foreach (var itemObj in message.objects)
                            {
                                if (itemObj.comp != null)
                                {
                                    // Ra failures are printed from mixData[0] in this method.
                                    _logger.Warning($"Компонент {itemObj.comp.name ?? ""} - '{itemObj.comp.intName}' не прошел - {itemObj.comp.mixData[0].Ra:0.#####} | {itemObj.comp.mixData[0].Ra_norm:0.#####}");
                                }
                            }
                        }
                        else if (message.msgID == IdCalcMsg.M_NOT_PASSED_RK && message.objects.Count > 0)
                        {
                            foreach (var itemObj in message.objects)
                            {
                                if (itemObj.comp != null)
                                {
                                    _logger.Warning($"Компонент {itemObj.comp.name ?? ""} - '{itemObj.comp.intName}' не прошел - {itemObj.comp.Rk:0.#####} | {itemObj.comp.Rk_norm:0.#####}");
                                }
                            }
                        }
                        else if (message.objects.Count > 0)
                        {
                            var listStr = new List<string>();

                            foreach (var itemObj in message.objects)
                            {
                                if (itemObj.peak != null)
                                {
                                    listStr.Add(itemObj.peak.name);
                                }
                                else if (itemObj.comp != null)
                                {
                                    listStr.Add(itemObj.comp.name);
                                }

                                if (itemObj.mix != null)
                                {
                                    // An object's mixture is identified by comparing its name with
                                    // mixture 1's Id string. Any other mixture object is reported
                                    // under mixture 2's name.
                                    if (itemObj.mix.name == mixture.Id.ToString())
                                    {
                                        listStr.Add(mixture.Name);
                                    }
                                    else
                                    {
                                        listStr.Add(mixtureRaw.Name);
                                    }
                                }

                                if (itemObj.chrm != null)
                                {
                                    listStr.Add(itemObj.chrm.name);
                                }
                            }

                            if (listStr.Count > 0)
                            {
                                _logger.Warning(string.Join(", ", listStr));
                            }
                        }
                    }

                    // As in the linear method, messages fail the calibration but do not stop the
                    // coefficients from being built and stored.
                    isNoError = false;
                }


                foreach (var rescomp in resultComponentsList)
                {
                    // The component must appear in both mixtures. If either lookup fails, the zero
                    // branch is taken and the calibration is marked not OK.
                    var concentration = mixture.Concentrations.Find(x => x.NameId == rescomp.name);
                    var concentrationRaw = mixtureRaw.Concentrations.Find(x => x.NameId == rescomp.name);

                    Coefficient coefficient;
                    if (concentration != null && concentrationRaw != null)
                    {
                        // Both matches are removed from the in-memory lists, so a duplicate
                        // component name later in the loop finds nothing and fails.
                        mixture.Concentrations.Remove(concentration);
                        mixtureRaw.Concentrations.Remove(concentrationRaw);

                        // IsOk comes from Ra_ok. K and N are the first segment's coef_e and
                        // coef_n. A1/A2, DeltaA1/DeltaA2 and CalibrationCheck1/2 come from
                        // mixData[0] and mixData[1], and C1/C2 are the matched concentrations of
                        // mixtures 1 and 2.
                        coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = calibration.Id,
                            NameId = rescomp.name,
                            IsOk = rescomp.Ra_ok,
                            CalibrationType = CalibrationType.NotLinear,
                            Formula = CalibrationFormula.Gost347232021NonLinearCalibration,
                            Values = new Dictionary<string, double>
                            {
                                {"K", rescomp.gradSegments[0].coef_e},
                                {"N", rescomp.gradSegments[0].coef_n},
                                {"A1", rescomp.mixData[0].avA},
                                {"A2", rescomp.mixData[1].avA},
                                {"DeltaA1", rescomp.mixData[0].Ra},
                                {"DeltaA2", rescomp.mixData[1].Ra},
                                {"CalibrationCheck1", rescomp.mixData[0].Ra_norm},
                                {"CalibrationCheck2", rescomp.mixData[1].Ra_norm},
                                {"C1", concentration.Concentration},
                                {"C2", concentrationRaw.Concentration}
                            },
                        };
                    }
                    else
                    {
                        // Missing in either mixture: all ten values are 0 and the coefficient is
                        // not OK.
                        coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            CalibrationId = calibration.Id,
                            NameId = rescomp.name,
                            IsOk = false,
                            CalibrationType = CalibrationType.NotLinear,
                            Formula = CalibrationFormula.Gost347232021NonLinearCalibration,
                            Values = new Dictionary<string, double>
                            {
                                {"K", 0},
                                {"N", 0},
                                {"A1", 0},
                                {"A2", 0},
                                {"DeltaA1", 0},
                                {"DeltaA2", 0},
                                {"CalibrationCheck1", 0},
                                {"CalibrationCheck2", 0},
                                {"C1", 0},
                                {"C2", 0}
                            },
                        };

                        isNoError = false;
                    }

                    calibration.Coefficients.Add(coefficient);
                }

                calibration.IsOk = isNoError;

                // Inserted even when isNoError is false, and activated only on success, under flow
                // -1 when calibration is global.
                db.Calibration.InsertCalibration(calibration);

                if (calibration.IsOk)
                {
                    db.Calibration.SetActiveCalibration(calibration.Id, db.Option.SelectCalcOptions().IsGlobalCalibration ? -1 : currentFlow);
                }

                return calibration.IsOk;
            }
        }

        /// <summary>
        /// Validates the active calibration mixtures for the chosen 31371.7 method before
        /// calibrating, and returns whether all checks passed. Failures mostly clear bRes and log
        /// an error, and later checks on the same mixture run only while bRes is still true.
        /// Mixture 2 is examined only for the Another and Difference methods.
        /// </summary>
        public bool Gost3137172020MixturesCheck(CalcLib31371720.MethodType methodType, int currentFlow)
        {
            bool bRes = true;

            using (var db = _dbFactory.Invoke())
            {
                var calcOptions = db.Option.SelectCalcOptions();
                
                // The Difference method is refused at once unless the options enable methane by
                // difference.
                if (methodType == CalcLib31371720.MethodType.Difference && !calcOptions.IsMethaneByDifference)
                {
                    _logger.Error("Вычисление метана по анализу по ГОСТ 31371.7-2020 метод В не поддерживается.");
                    return false;
                }

                // Mixture 1 is required for every method. If it is missing, the error is logged
                // and none of the mixture 1 checks run.
                var sScale1 = db.Mixture.SelectActiveMixture(1, currentFlow);

                if (sScale1 == null)
                {
                    _logger.Error("Не указана смесь №1 для градуировки.");
                    bRes = false;
                }
                else
                {
                    // A mixture counts as expired when its ExpiryDate is earlier than the current
                    // local time.
                    if (sScale1.ExpiryDate < DateTime.Now)
                    {
                        bRes = false;
                        _logger.Error("У смеси {0} истёк срок годности ({1:u})", sScale1.Name, sScale1.ExpiryDate);
                    }
                    if (bRes && methodType == CalcLib31371720.MethodType.Difference)
                    {
                        // Under the Difference method, a mixture 1 that lists a component named
                        // "methane" is rejected with the same not-supported error.
                        if (sScale1.Concentrations.Any(x => x.NameId == "methane"))
                        {
                            bRes = false;
                            _logger.Error("Вычисление метана по анализу по ГОСТ 31371.7-2020 метод В не поддерживается.");
                        }                        
                    }
                    // The 100% sum check is skipped when methane by difference is enabled.
                    if (bRes && !calcOptions.IsMethaneByDifference)
                    {
                        bRes &= Gost3137172020MixtureSumCheck(sScale1);
                    }
                    if (bRes)
                    {
                        bRes &= Gost3137172020MixtureConformityCheck(sScale1, methodType);
                    }
                }

                // Mixture 2 is only considered when mixture 1 passed all of its checks.
                if (bRes)
                {
                    if (methodType == CalcLib31371720.MethodType.Another || methodType == CalcLib31371720.MethodType.Difference)
                    {
                        var sScale2 = db.Mixture.SelectActiveMixture(2, currentFlow);

                        if (sScale2 == null)
                        {
                            _logger.Error("Не указана смесь №2 для градуировки.");
                            // A missing mixture 2 returns immediately. An expired one only clears
                            // bRes and still goes through the composition comparison.
                            return false;
                        }
                        else
                        {
                            if (sScale2.ExpiryDate < DateTime.Now)
                            {
                                bRes = false;
                                _logger.Error("У смеси {0} истёк срок годности ({1:u})", sScale2.Name, sScale2.ExpiryDate);
                            }
                        }

                        // Both mixtures must list exactly the same component names. For example,
                        // {a,b,c} and {a,b,d} give 4 distinct names against counts of 3, so the
                        // check fails. A mixture with a repeated NameId also fails, because its
                        // count then exceeds the number of distinct names.
                        var ids = sScale1.Concentrations.Select(x => x.NameId).ToList();
                        ids.AddRange(sScale2.Concentrations.Select(x => x.NameId));

                        var cnt = ids.Distinct().Count();

                        if (sScale1.Concentrations.Count != cnt || sScale2.Concentrations.Count != cnt)
                        {
                            bRes = false;
                            _logger.Error("Смеси различаются по составу. Градуировка невозможна.");
                        }
                        if (bRes && !calcOptions.IsMethaneByDifference)
                        {
                            // Mixture 2 goes through the same sum and conformity checks as mixture
                            // 1, each only while bRes is still true.
                            bRes &= Gost3137172020MixtureSumCheck(sScale2);
                        }
                        if (bRes)
                        {
                            bRes &= Gost3137172020MixtureConformityCheck(sScale2, methodType);
                        }
                        if (bRes)
                        {
                            // The pairwise check runs last, only after both mixtures passed their
                            // individual checks.
                            bRes &= Gost3137172020MixtureTable3ConformityCheck(sScale1, sScale2, methodType);
                        }
                    }
                }
            }

            return bRes;
        }

        /// <summary>
        /// Passes when the concentrations add up to within 0.05 of 100. For example, 99.96 passes
        /// and 99.94 fails, and a mixture with no concentrations sums to 0 and fails.
        /// </summary>
        private bool Gost3137172020MixtureSumCheck(Mixture mixture)
        {
            var t = mixture.Concentrations.Sum(x => x.Concentration);
            if (Math.Abs(t - 100) > 0.05)
            {
                _logger.Error("В смеси {0} суммарное значение молярных долей всех компонентов {1} не соответствует 100%.", mixture.Name, t);
                return false;
            }
            return true;
        }
    }
}

/*
 * Turns chromatogram files dropped into a folder into stored chromatogram and calibration records
 * for one flow. GetChromatograms reads every matching file in the folder, deletes each file after
 * reading it, and merges the recognised peaks into one chromatogram model. The assay methods build
 * on that model: they fill concentrations from external components, calibration coefficients and
 * pressure correction, then normalize, evaluate, store the result and notify the transfer client.
 * The two calibration methods work instead on the last three stored chromatogram ids and compare
 * them with the active calibration mixture. Each method creates its own database service from the
 * factory and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Veltatec.Calc;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Evaluation;
using Veltatec.File;
using Veltatec.Flow.Device;
using Veltatec.Tools;
using Microsoft.Win32;
using VeltatecDoc = Veltatec.File.VeltatecDoc;

namespace Veltatec.Flow.Processor
{
    public class WorkProcessor : IProcessor
    {
        /// <summary>
        /// Receives every read, delete and processing failure, because most errors here are logged
        /// and turned into a null, false or exception instead of being rethrown.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Called once per operation inside a using block, so no database service is shared between
        /// calls.
        /// </summary>
        private readonly Func<IDbService> _dbFactory;

        private readonly ITransferClient _transferClient;

        private readonly IDevice _device;

        /// <summary>
        /// Folder searched for chromatogram files; it starts at the default below and is replaced
        /// by the registry value if that value exists.
        /// </summary>
        private readonly string _chromatogramPath;

        /// <summary>
        /// Shared by the start-up cleanup and by GetChromatograms, so both act on the same set of
        /// files.
        /// </summary>
        private readonly string _searchPattern;

        public WorkProcessor(ILogger logger, Func<IDbService> dbFactory, ITransferClient transferClient, IDevice device)
        {
            _logger = logger;
            _dbFactory = dbFactory;
            _transferClient = transferClient;
            _device = device;
            _searchPattern = "*.stg";
            _chromatogramPath = @"C:\\";
            // Any failure here (registry access, a non-string registry value in the cast,
            // directory creation or deletion) is only logged, so the processor is still built;
            // GetChromatograms then logs the error and returns null if the folder cannot be
            // listed.
            try
            {
                // If the key is absent the default folder stays in use.
                var key = Registry.CurrentUser.OpenSubKey("Software\\Quanomex\\Veltatec");
                if (key != null)
                {
                    _chromatogramPath = (string)key.GetValue("PathSaveCopy", @"C:\\");
                }

                if (!Directory.Exists(_chromatogramPath))
                {
                    Directory.CreateDirectory(_chromatogramPath);
                }
                else
                {
                    // Files already in the folder at start-up are deleted, so they are never
                    // merged into the first chromatogram read after construction.
                    var files = Directory.GetFiles(_chromatogramPath, _searchPattern);
                    foreach (var fileName in files)
                    {
                        System.IO.File.Delete(fileName);
                        _logger.Trace("Удаление файла хроматограммы {0}", fileName);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        /// <summary>
        /// Throws when no chromatogram can be read, and the database and transfer steps are then
        /// skipped.
        /// </summary>
        public void Gost3137172008AssayProcessing(int currentFlow)
        {
            var chromatogram = GetChromatograms(currentFlow);
            if (chromatogram == null)
            {
                throw new Exception("Не могу получить хроматограммы");
            }

            // Collects the final concentration of every component, both peaks and external ones,
            // for MakeResult.
            var calibInfo = new Gost31369Wrapper();

            using (var db = _dbFactory.Invoke())
            {
                var options = db.Option.SelectCalcOptions();
                // The global-calibration option is passed through, so the lookup may ignore the
                // flow number; a null result is allowed and only logged.
                var calibration = db.Calibration.SelectCurrentCalibration(currentFlow, options.IsGlobalCalibration);
                if (calibration == null)
                {
                    _logger.Error("Нет калибровки, обработка продолжится без нее");
                }
                else
                {
                    chromatogram.CalibrationId = calibration.Id;
                }

                // Matched entries are removed from this list in the loop below, so after the loop
                // it holds only external components with no peak in the chromatogram.
                var extComponents = options.ExternalComponents;
                chromatogram.AtmospherePressure = _device.AtmospherePressure;
                var pressureCoef = 1f;
                // The ratio is calibration pressure over current pressure, so 1000 / 1010 gives
                // about 0.990. If there is no calibration or either pressure is not positive,
                // the coefficient stays 1. With pressure correction switched on, calibrated
                // concentrations are then left uncorrected.
                if (calibration != null && chromatogram.AtmospherePressure > 0 && calibration.AtmospherePressure > 0)
                {
                    pressureCoef = calibration.AtmospherePressure / chromatogram.AtmospherePressure;
                }

                foreach (var peak in chromatogram.Peaks)
                {
                    // A configured external value replaces whatever the peak carried, and pressure
                    // correction is not applied to it.
                    var extComponent = extComponents.FirstOrDefault(x => x.NameId == peak.NameId);
                    if (extComponent != null)
                    {
                        peak.Concentration = extComponent.Concentration;
                        // Removing the entry stops it from being added a second time as a
                        // synthetic peak further down.
                        extComponents.Remove(extComponent);
                    }
                    else if (calibration != null)
                    {
                        var coefficient = calibration.Coefficients.FirstOrDefault(x => x.NameId == peak.NameId);
                        // A peak with no coefficient in the calibration gets 0. Without a
                        // calibration and without an external match, the peak keeps the
                        // concentration read from the file.
                        peak.Concentration = coefficient != null ? Calibrator.CalcConcentration(peak.Area, coefficient.AverageCoefficient) : 0;

                        if (options.IsAtmospherePressure)
                        {
                            peak.Concentration *= pressureCoef;
                        }
                    }

                    calibInfo.AddComponent(peak.NameId, peak.Concentration);
                }

                if (options.IsNormalization)
                {
                    // Starts at 100 and subtracts each remaining external component; with 2.0 and
                    // 0.5 left, totalConc is 97.5. Normalizing before those components are added
                    // as peaks keeps them out of the scaling.
                    var totalConc = extComponents.Aggregate(100.0, (current, component) => current - component.Concentration);
                    Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, totalConc);
                }

                foreach (var extComponent in extComponents)
                {
                    // Synthetic peaks get zero time, area and height, so only their concentration
                    // carries data.
                    chromatogram.AddPeak(extComponent.NameId, 0, 0, 0, extComponent.Concentration);
                    calibInfo.AddComponent(extComponent.NameId, extComponent.Concentration);
                }

                Evaluation.Evaluation.MakeResult(calibInfo, options.IsMethaneByDifference, options.BurnoutTemperature, options.MeasureTemperature, ref chromatogram);

                var calibMixture = calibration != null ? db.CalibrationMixture.SelectCalibrationMixtureById(calibration.CalibrationMixtureId) : null;
                chromatogram.IsGasChecking = Evaluation.Evaluation.CheckChromatogram(chromatogram, calibMixture);
                chromatogram.FlowNumber = currentFlow;
                // The calibrated assay type needs a calibration mixture. The check below then
                // downgrades it if any mixture component has no peak: with a mixture of methane,
                // ethane and propane and no propane peak, the type becomes NotCalculated.
                chromatogram.AssayType = calibMixture != null ? AssayType.MethodGost313692008Calibration : AssayType.NotCalculated;
                if (calibMixture != null && calibMixture.Concentrations.Any(it => chromatogram.Peaks.FirstOrDefault(x => x.NameId == it.NameId) == null))
                {
                    chromatogram.AssayType = AssayType.NotCalculated;
                }

                foreach (var peak in chromatogram.Peaks)
                {
                    // The methane-by-difference flag is read from a chromatogram property here,
                    // not from the options object.
                    peak.UConcentration = Evaluation.Evaluation.MakePeak(peak.NameId, peak.Concentration, chromatogram.GetProperty("Gost313692008IsMethaneByDifference") > 0);
                }

                db.Chromatogram.InsertChromatogram(chromatogram);
            }

            // Runs after the chromatogram is stored and the database service is disposed, so a
            // send failure is only logged and the stored record stays.
            try
            {
                _transferClient.Send("has", "update_chromatogram", 0, 0, 1000);
            }
            catch (Exception e)
            {
                _logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
                _logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Returns false without storing anything when fewer than three chromatograms are available
        /// or no active mixture is set; otherwise a calibration is always stored, whether it passes
        /// or not.
        /// </summary>
        public bool Gost3137172008CalibrationAssayProcessing(int currentFlow, List<Guid> param)
        {
            using (var db = _dbFactory.Invoke())
            {
                // Takes the last three ids: with five ids, Skip(2) leaves the third, fourth and
                // fifth; with two ids only two chromatograms load and the count check fails.
                var chromatograms = param.Skip(Math.Max(0, param.Count - 3)).Take(3).Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();
                if (chromatograms.Count != 3)
                {
                    return false;
                }

                // Peaks from all three chromatograms are pooled, so each component's areas list
                // holds one area per peak in chromatogram order.
                var peaks = chromatograms.SelectMany(x => x.Peaks).ToList();
                var components = peaks.Select(x => x.NameId).Distinct().ToList();
                var calibration = new Calibration { Id = Guid.NewGuid(), FlowNumber = currentFlow, Created = DateTime.Now, ChromatogramId1 = chromatograms[0].Id, ChromatogramId2 = chromatograms[1].Id, ChromatogramId3 = chromatograms[2].Id, IsOk = false, AtmospherePressure = _device.AtmospherePressure, };

                var concentrations = db.CalibrationMixture.SelectActiveCalibrationMixture();
                if (concentrations == null)
                {
                    _logger.Error("Калибровочная смесь(балон) не задана в настройках");
                    return false;
                }

                calibration.CalibrationMixtureId = concentrations.Id;
                var isOk = true;
                foreach (var nameId in components)
                {
                    var areas = peaks.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                    var cur = concentrations.Concentrations.FirstOrDefault(x => x.NameId == nameId);
                    Coefficient coefficient;
                    if (cur != null)
                    {
                        // The matched mixture entry is removed from the in-memory list, so the
                        // entries left at the end are mixture components with no peak at all.
                        concentrations.Concentrations.Remove(cur);
                        double avgCoef;
                        double delta;
                        Calibrator.CalcCalibCoeff(areas, cur.Concentration, out avgCoef, out delta);

                        var u0XNominal = Evaluation.Evaluation.GetU0X(nameId, cur.Concentration, false);
                        var u0XMax = Evaluation.Evaluation.GetU0X(nameId, cur.Concentration, true);
                        // With a nominal u0X of 0.5 and a maximum of 0.2, u0Y = 0.25 - 0.08 =
                        // 0.17, and the limit is 0.8 * sqrt(0.17), about 0.330. If u0Y is 0 or
                        // less the limit is -1, so any delta of 0 or more fails.
                        var u0Y = u0XNominal * u0XNominal - 2 * u0XMax * u0XMax;
                        var calibrationCheck = u0Y > 0 ? 0.8 * Math.Sqrt(u0Y) : -1;

                        // One failing component makes the whole calibration fail, but the loop
                        // continues so that every coefficient is still recorded and logged.
                        isOk = isOk && delta <= calibrationCheck;

                        coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            Coefficient1 = areas.Count > 0 && areas[0] != 0 ? (cur.Concentration / areas[0]) : 0,
                            Coefficient2 = areas.Count > 1 && areas[1] != 0 ? (cur.Concentration / areas[1]) : 0,
                            Coefficient3 = areas.Count > 2 && areas[2] != 0 ? (cur.Concentration / areas[2]) : 0,
                            AverageCoefficient = avgCoef,
                            CalibrationId = calibration.Id,
                            NameId = nameId,
                            Delta = delta,
                            CalibrationCheck = calibrationCheck,
                            IsOk = delta <= calibrationCheck,
                        };
                    }
                    else
                    {
                        // Components found in the chromatograms but absent from the mixture get
                        // zero coefficients and pass, so they never fail the calibration.
                        coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            Coefficient1 = 0,
                            Coefficient2 = 0,
                            Coefficient3 = 0,
                            AverageCoefficient = 0,
                            CalibrationId = calibration.Id,
                            NameId = nameId,
                            Delta = 0,
                            CalibrationCheck = 0,
                            IsOk = true
                        };
                    }

                    calibration.Coefficients.Add(coefficient);
                    if (!coefficient.IsOk)
                    {
                        var component = Evaluation.Evaluation.GetComponentByNameId(coefficient.NameId);
                        _logger.Warning("Компонент {0} - '{1}' не прошел - {2:0.#####}|{3:0.#####}", coefficient.NameId, component != null ? component.Name : "Неизвестный", coefficient.Delta, coefficient.CalibrationCheck);
                    }
                }

                var options = db.Option.SelectCalcOptions();
                var missingComponents = 0;
                foreach (var concentration in concentrations.Concentrations)
                {
                    // When methane is calculated by difference, a methane entry in the mixture is
                    // not expected as a peak and is not counted as missing.
                    if (!(options.IsMethaneByDifference && concentration.NameId == "methane"))
                    {
                        var component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);
                        _logger.Warning("Калибровочный компонент {0} - '{1}' из балона не найден", concentration.NameId, component != null ? component.Name : "Неизвестный");
                        missingComponents++;
                    }
                }

                // Passes only if every mixture component had a peak and every coefficient met its
                // limit.
                calibration.IsOk = missingComponents == 0 && isOk;

                db.Calibration.InsertCalibration(calibration);

                // The last calibration date also moves forward on a failed calibration when
                // exactly five ids were passed.
                if (calibration.IsOk || param.Count == 5)
                {
                    db.Option.UpdateLastCalibrationDate(calibration.Created);
                }

                return calibration.IsOk;
            }
        }

        /// <summary>
        /// Works the same way as the method above, except that every component is checked against
        /// the single fixed limit passed in, 10 by default. That limit is also stored in each
        /// coefficient.
        /// </summary>
        public bool StaticCalibrationAssayProcessing(int currentFlow, List<Guid> param, double calibrationCheck = 10)
        {
            using (var db = _dbFactory.Invoke())
            {
                var chromatograms = param.Skip(Math.Max(0, param.Count - 3)).Take(3).Select(guid => db.Chromatogram.SelectChromatogramWithPeaks(guid)).ToList();
                if (chromatograms.Count != 3)
                {
                    return false;
                }

                var peaks = chromatograms.SelectMany(x => x.Peaks).ToList();
                var components = peaks.Select(x => x.NameId).Distinct().ToList();
                var calibration = new Calibration
                {
                    Id = Guid.NewGuid(),
                    FlowNumber = currentFlow,
                    Created = DateTime.Now,
                    ChromatogramId1 = chromatograms[0].Id,
                    ChromatogramId2 = chromatograms[1].Id,
                    ChromatogramId3 = chromatograms[2].Id,
                    IsOk = false,
                    AtmospherePressure = _device.AtmospherePressure,
                };

                var concentrations = db.CalibrationMixture.SelectActiveCalibrationMixture();
                if (concentrations == null)
                {
                    _logger.Error("Калибровочная смесь(балон) не задана в настройках");
                    return false;
                }

                calibration.CalibrationMixtureId = concentrations.Id;
                var isOk = true;
                foreach (var nameId in components)
                {
                    var areas = peaks.Where(x => x.NameId == nameId).Select(x => x.Area).ToList();
                    var cur = concentrations.Concentrations.FirstOrDefault(x => x.NameId == nameId);
                    Coefficient coefficient;
                    if (cur != null)
                    {
                        concentrations.Concentrations.Remove(cur);
                        double avgCoef;
                        double delta;
                        Calibrator.CalcCalibCoeff(areas, cur.Concentration, out avgCoef, out delta);
                        // Unlike the method above, the limit does not depend on the component or
                        // its concentration.
                        isOk = isOk && delta <= calibrationCheck;
                        coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            Coefficient1 = areas.Count > 0 && areas[0] != 0 ? (cur.Concentration / areas[0]) : 0,
                            Coefficient2 = areas.Count > 1 && areas[1] != 0 ? (cur.Concentration / areas[1]) : 0,
                            Coefficient3 = areas.Count > 2 && areas[2] != 0 ? (cur.Concentration / areas[2]) : 0,
                            AverageCoefficient = avgCoef,
                            CalibrationId = calibration.Id,
                            NameId = nameId,
                            Delta = delta,
                            CalibrationCheck = calibrationCheck,
                            IsOk = delta <= calibrationCheck,
                        };
                    }
                    else
                    {
                        coefficient = new Coefficient
                        {
                            Id = Guid.NewGuid(),
                            Coefficient1 = 0,
                            Coefficient2 = 0,
                            Coefficient3 = 0,
                            AverageCoefficient = 0,
                            CalibrationId = calibration.Id,
                            NameId = nameId,
                            Delta = 0,
                            CalibrationCheck = 0,
                            IsOk = true
                        };
                    }

                    calibration.Coefficients.Add(coefficient);
                    if (!coefficient.IsOk)
                    {
                        var component = Evaluation.Evaluation.GetComponentByNameId(coefficient.NameId);
                        _logger.Warning("Компонент {0} - '{1}' не прошел - {2:0.#####}|{3:0.#####}", coefficient.NameId, component != null ? component.Name : "Неизвестный", coefficient.Delta, coefficient.CalibrationCheck);
                    }
                }

                var options = db.Option.SelectCalcOptions();
                var missingComponents = 0;
                foreach (var concentration in concentrations.Concentrations)
                {
                    if (!(options.IsMethaneByDifference && concentration.NameId == "methane"))
                    {
                        var component = Evaluation.Evaluation.GetComponentByNameId(concentration.NameId);
                        _logger.Warning("Калибровочный компонент {0} - '{1}' из балона не найден", concentration.NameId, component != null ? component.Name : "Неизвестный");
                        missingComponents++;
                    }
                }

                calibration.IsOk = missingComponents == 0 && isOk;

                db.Calibration.InsertCalibration(calibration);

                if (calibration.IsOk || param.Count == 5)
                {
                    db.Option.UpdateLastCalibrationDate(calibration.Created);
                }

                return calibration.IsOk;
            }
        }

        /// <summary>
        /// Stores the merged chromatogram as read, with no calibration, normalization or
        /// evaluation, and returns its new id; it throws when nothing can be read.
        /// </summary>
        public Guid ProcessingChromatogram(int currentFlow)
        {
            var chromatogram = GetChromatograms(currentFlow);
            if (chromatogram != null)
            {
                chromatogram.AssayType = AssayType.Gost313692008;
                chromatogram.AtmospherePressure = _device.AtmospherePressure;
                using (var db = _dbFactory.Invoke())
                {
                    db.Chromatogram.InsertChromatogram(chromatogram);
                }

                return chromatogram.Id;
            }

            throw new Exception("Не могу получить хроматограммы");
        }

        /// <summary>
        /// Returns null when the folder cannot be listed, contains no matching files, or any file
        /// fails to read. Files read earlier in the same call have already been deleted by then, so
        /// their peaks are lost.
        /// </summary>
        private DataBase.Models.Chromatogram GetChromatograms(int currentFlow)
        {
            string[] files;
            try
            {
                files = Directory.GetFiles(_chromatogramPath, _searchPattern);
                if (files.Length < 1)
                {
                    _logger.Error("Директория с хроматограммами пуста");
                    return null;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
                return null;
            }

            // One model collects the peaks of all files found in this pass, stamped with the
            // current time.
            var chromatogram = new DataBase.Models.Chromatogram { Id = Guid.NewGuid(), AssayDate = DateTime.Now, FlowNumber = currentFlow };
            _logger.Info("Зачитано {0} файла от {1}", files.Length, chromatogram.AssayDate);

            foreach (var fileName in files)
            {
                var chromDoc = new VeltatecDoc(fileName);
                try
                {
                    chromDoc.ReadAll();
                }
                catch (Exception e)
                {
                    _logger.Error("Ошибка чтения {0}", fileName);
                    _logger.Error(e);
                    return null;
                }

                // A delete failure is only logged, so that file remains and is read again in the
                // next pass.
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

                foreach (var peak in chromDoc.Peaks)
                {
                    // Peaks without a comment are skipped, and a comment that matches no known
                    // component is logged and dropped.
                    if (!string.IsNullOrWhiteSpace(peak.Comment))
                    {
                        var component = Evaluation.Evaluation.GetComponent(peak.Comment);
                        if (component == null)
                        {
                            _logger.Warning("Компонент '{0}' не найден", peak.Comment);
                        }
                        else
                        {
                            chromatogram.AddPeak(component.NameId, peak.Time, peak.Area, peak.Height, peak.Concent);
                        }
                    }
                }
            }

            // Duplicates are reported but kept; two files that both contain a methane peak give
            // two methane peaks and one warning.
            var duplicates = chromatogram.Peaks.GroupBy(x => x.NameId).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (duplicates.Count > 0)
            {
                _logger.Warning("Дублированных пиков [{0}] в {1} | {2}", string.Join(", ", duplicates), chromatogram.Id, chromatogram.AssayDate);
            }

            return chromatogram;
        }

        /// <summary>
        /// Uses the concentrations from the files directly, with no calibration coefficients or
        /// pressure correction, and throws when nothing can be read.
        /// </summary>
        public void AbsoluteCalibrationProcessing(int currentFlow)
        {
            var chromatogram = GetChromatograms(currentFlow);
            if (chromatogram == null)
            {
                throw new Exception("Не могу получить хроматограммы");
            }

            using (var db = _dbFactory.Invoke())
            {
                var options = db.Option.SelectCalcOptions();
                var extComponents = options.ExternalComponents;

                if (options.IsNormalization)
                {
                    var totalConc = extComponents.Aggregate(100.0, (current, component) => current - component.Concentration);
                    Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, totalConc);
                }

                // External components are not matched against existing peaks here, so a component
                // that is both read and configured as external appears as two peaks.
                foreach (var extComponent in extComponents)
                {
                    chromatogram.AddPeak(extComponent.NameId, 0, 0, 0, extComponent.Concentration);
                }

                chromatogram.AssayType = AssayType.MethodGost313692008Calibration;
                chromatogram.AtmospherePressure = _device.AtmospherePressure;
                // Marked as checked before the comparison; CheckChromatogram can change only the
                // assay type, not this flag.
                chromatogram.IsGasChecking = true;
                // Runs while this method's database service is still open, and CheckChromatogram
                // opens a second one.
                CheckChromatogram(options.AssayThreshold, ref chromatogram);
                db.Chromatogram.InsertChromatogram(chromatogram);
            }

            try
            {
                _transferClient.Send("has", "update_chromatogram", 0, 0, 1000);
            }
            catch (Exception e)
            {
                _logger.Error("Ошибка Modbus - текущие хроматограммы не обновлены");
                _logger.Error(e.Message);
            }
        }

        /// <summary>
        /// The threshold is a percentage; a value below 0.001 in magnitude turns the check off.
        /// </summary>
        private void CheckChromatogram(double treshold, ref DataBase.Models.Chromatogram chr)
        {
            const double epsilon = 0.001;
            if (Math.Abs(treshold) < epsilon)
            {
                return;
            }

            // Converts percent to a fraction: 5 becomes 0.05.
            treshold /= 100;
            using (var db = _dbFactory.Invoke())
            {
                // The reference is whatever chromatogram the database returns for the calibration
                // assay type.
                var abs = db.Chromatogram.SelectChromatogramWithPeaks(AssayType.MethodGost313692008Calibration);
                foreach (var peakAbs in abs.Peaks)
                {
                    foreach (var peakChr in chr.Peaks)
                    {
                        if (peakAbs.NameId != peakChr.NameId)
                        {
                            continue;
                        }

                        // Compares each peak with the reference peak of the same component: a
                        // reference of 10.0 and a new value of 10.6 give |1 - 1.06| = 0.06, which
                        // is above 0.05, so the type becomes NotCalculated and checking stops at
                        // this first failure.
                        if (Math.Abs(1 - (peakChr.Concentration / peakAbs.Concentration)) > treshold)
                        {
                            chr.AssayType = AssayType.NotCalculated;
                            return;
                        }
                    }
                }
            }
        }
    }
}

/*
 * Builds a chromatogram from raw `*.stg` files and recalculates the concentrations of a stored
 * chromatogram under one of two calculation methods. `GetChromatograms` reads the newest files
 * into a new `Chromatogram` with an empty `Id`. That result fits the `newChromatogram` argument of
 * either recalc method. Each recalc method copies identity and settings from the old chromatogram,
 * computes concentrations, properties and uncertainties, and then deletes and re-inserts the
 * record under the old `Id`. `ClearChromatogramsDir` deletes the same files that
 * `GetChromatograms` reads. All methods share the storage-path provider, the `*.stg` pattern and a
 * factory that creates a new database service each time it is called.
 */
using Veltatec.Calc;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Evaluation;
using Veltatec.File;
using Veltatec.Tools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Peak = Veltatec.DataBase.Models.Peak;

namespace Veltatec.ReCalc.Processor
{
	public class ReCalcProcessor : IProcessor
	{
		private readonly IVeltatecInfoProvider _chromatogramPath;
		private readonly ILogger _logger;

		/// <summary>
		/// Each call creates a new service. `GetChromatograms` and `ApplyTransformation` dispose
		/// theirs with `using`.
		/// </summary>
		private readonly Func<IDbService> _dbFactory;
		/// <summary>
		/// Only files that match this pattern are read by `GetChromatograms` or deleted by
		/// `ClearChromatogramsDir`.
		/// </summary>
		private readonly string _searchPattern;


		public ReCalcProcessor(ILogger logger, Func<IDbService> dbFactory, IVeltatecInfoProvider chromatogramPath)	{
			_logger = logger;
			_dbFactory = dbFactory;
			_searchPattern = "*.stg";
			_chromatogramPath = chromatogramPath;

			// A failure to create the storage directory is only logged. Later directory reads then
			// fail inside their own try blocks and return early.
			try {
				string dirPath = _chromatogramPath.GetChromatogramStoragePath();
				if(!System.IO.Directory.Exists(dirPath)) {
					System.IO.Directory.CreateDirectory(dirPath);
				}
			} catch(Exception ex) {
				_logger.Error(ex);
			}
		}

		/// <summary>
		/// Peaks come from `newChromatogram`; date, calibration, flow, `Id` and transformation data
		/// come from `oldChromatogram`.
		/// </summary>
		public void Gost3137172008AssayReCalc(Chromatogram oldChromatogram, Chromatogram newChromatogram)	{
			int currentFlow = oldChromatogram.FlowNumber;
			// A null new chromatogram throws before anything is changed or written.
			Chromatogram chromatogram = newChromatogram ?? throw new Exception("Не могу получить хроматограммы");
			chromatogram.AssayDate = oldChromatogram.AssayDate;
			chromatogram.AssayType = oldChromatogram.AssayType;
			chromatogram.AtmospherePressure = oldChromatogram.AtmospherePressure;
			chromatogram.CalibrationId = oldChromatogram.CalibrationId;
			chromatogram.FlowNumber = oldChromatogram.FlowNumber;
			// Copying the old `Id` makes the delete and insert at the end replace the old record.
			chromatogram.Id = oldChromatogram.Id;
			chromatogram.IsGasChecking = oldChromatogram.IsGasChecking;
			chromatogram.IsMassConcentration = oldChromatogram.IsMassConcentration;
			chromatogram.RelativeResponseTableId = oldChromatogram.RelativeResponseTableId;
			chromatogram.IsMissingComponents = oldChromatogram.IsMissingComponents;
			chromatogram.TransformedPeaks = oldChromatogram.TransformedPeaks;
			chromatogram.TransformationParameters = oldChromatogram.TransformationParameters;
			// Areas are pressure-corrected first because every calibrated concentration below is
			// derived from `peak.Area`.
			Evaluation.Evaluation.AreasPressureCorrection(ref chromatogram, false);

			Gost31369Wrapper gost31369 = new Gost31369Wrapper();

			IDbService db = _dbFactory.Invoke();
			CalcOptions calcOptions = db.Option.SelectCalcOptions();
			Calibration calibration = db.Calibration.SelectCalibrationById(chromatogram.CalibrationId);
			RelativeResponseTable rrf = db.RelativeResponseTable.SelectRelativeResponseTableById(chromatogram.RelativeResponseTableId);

			// With no calibration, a peak not covered by an external component keeps the
			// `Concentration` it already had.
			if(calibration == null) {
				_logger.Error("Нет градуировки, обработка продолжится без нее");
			}

			bool useRRF = false;
			if(rrf != null) {
				useRRF = true;
			}

			// An external component with a negative `FlowNumber` applies to every flow. This is a
			// mutable copy: matched entries are removed, so only unmatched ones are added as
			// synthetic peaks later.
			List<ExternalComponent> externalComponents =
				calcOptions.ExternalComponents.Where(x => x.FlowNumber < 0 || x.FlowNumber == currentFlow).ToList();

			foreach(Peak peak in chromatogram.Peaks) {
				peak.ChromatogramId = chromatogram.Id;
				ExternalComponent external =
					externalComponents.Find(x => x.NameId == peak.NameId);

				if(external != null) {
					// A negative external concentration leaves the peak's value unchanged, but the
					// entry is still removed and no calibration is applied to that peak.
					if(external.Concentration >= 0) {
						peak.Concentration = external.Concentration;
					}
					externalComponents.Remove(external);
				} else if(calibration != null) {
					// Тут можно использовать относительный коэффициент чувствительности
					double rrfk = 0;
					double rrfc = 0;
					string component = "";
					if(useRRF) {
						RelativeResponseFactor rresp = rrf.ResponseFactors.Find(x => x.NameId == peak.NameId);
						if(rresp != null) {
							// `rrfk` is the reference component's average calibration coefficient,
							// or -1 if the reference component has no coefficient. Either outcome
							// below 1 value above 0 falls back to direct calculation.
							rrfk = calibration.Coefficients.Find(x => x.NameId == rresp.ByNameId)?.Values["AverageCoefficient"] ?? -1;
							if(rrfk <= 0) {
								_logger.Error("Выбрано использование относит. коэфф. чувствит. для '{0}' по '{1}', но по '{1}' нет градуировки. Будет выполнен прямой расчёт.",
									peak.NameId, rresp.ByNameId);
							} else {
								rrfc = rresp.Values["FactorK"] * rresp.Values["MultiplierK"];
								component = rresp.ByNameId;
							}
						}
					}

					// The relative route needs both factors positive. Example: area 200, `rrfk`
					// 0.01, `FactorK` 1.5, `MultiplierK` 1 gives 200 × 0.01 × 1.5 = 3.
					if(rrfk > 0 && rrfc > 0) {
						peak.Concentration = peak.Area * rrfk * rrfc;
						peak.RelativeComponent = component;
					} else {
						Coefficient coefficient =
							calibration.Coefficients.Find(x => x.NameId == peak.NameId);
						// A peak with no coefficient of its own gets 0.
						peak.Concentration = coefficient != null ? Calibrator.CalcConcentration(peak.Area, coefficient.Values["AverageCoefficient"]) : 0;
					}
				}
				// `BaseConcentration` holds the value before normalization, so uncertainties can
				// later be computed for both the raw and the normalized values.
				peak.BaseConcentration = peak.Concentration;
				// The property calculator receives concentrations before normalization; the
				// remaining external components are added to it further down.
				gost31369.AddComponent(peak.NameId, peak.Concentration);
			}

			// External components with a negative concentration are neither subtracted from the
			// total nor added as peaks.
			externalComponents = externalComponents.Where(x => x.Concentration >= 0).ToList();
			if(calcOptions.IsNormalization) {
				// Peaks are normalized to 100 minus the fixed external concentrations. Example:
				// externals 2.5 and 0.5 give a target sum of 97.
				double normalizeSum = externalComponents.Aggregate(100.0, (current, component) => current - component.Concentration);
				Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, normalizeSum);
			}

			// The reference mixture is taken from the `First` value of the calibration's first
			// mixture-chromatogram entry. The mixture stays null if any link in that chain is
			// null.
			Nullable<Guid> mixId = calibration?.MixtureChromatograms?.FirstOrDefault()?.First;
			Mixture mixture = mixId == null ? null : db.Mixture.SelectMixtureById(mixId ?? Guid.Empty);

			chromatogram.IsGasChecking = Evaluation.Evaluation.CheckChromatogram(chromatogram, mixture);

			// The remaining externals are added after normalization, so they keep their fixed
			// values. They are added as area-less peaks in percent.
			foreach(ExternalComponent external in externalComponents) {
				chromatogram.AddPeak(external.NameId, 0, 0, 0, external.Concentration, 0, 0, 0, Unit.Percentage, "");
				gost31369.AddComponent(external.NameId, external.Concentration);
			}

			var isGood = true;
			// Parsing goes by name, through `ToString`. An option value with no matching `Calc`
			// enum name marks the assay `Bad` and skips the property calculation.
			if(!Enum.TryParse(calcOptions.BurnoutTemperature.ToString(), out Calc.BurnoutTemperature burnout)) {
				_logger.Error("Расчёт ФХП для указанной температуры сгорания {0} по ГОСТ 31369-2008 невозможен",
					calcOptions.BurnoutTemperature.ToString());
				chromatogram.AssayType = AssayType.Bad;
				isGood = false;
			}

			if(!Enum.TryParse(calcOptions.MeasureTemperature.ToString(), out Calc.MeasureTemperature measure)) {
				_logger.Error("Расчёт ФХП для указанной температуры измерения {0} по ГОСТ 31369-2008 невозможен",
					calcOptions.MeasureTemperature.ToString());
				chromatogram.AssayType = AssayType.Bad;
				isGood = false;
			}

			if(isGood) {
				Evaluation.Evaluation.MakeProperties313692008(gost31369, calcOptions.IsMethaneByDifference,
				burnout, measure, ref chromatogram);
			}

			chromatogram.FlowNumber = currentFlow;
			// The result is `Default` only when a mixture was found and nothing has set the type
			// to `Bad`. That includes a `Bad` type carried over from the old chromatogram.
			chromatogram.AssayType = mixture != null && chromatogram.AssayType != AssayType.Bad ? AssayType.Default : AssayType.Bad;

			if(mixture != null) {
				// Unless missing components are ignored, any mixture component without a matching
				// peak marks the assay `Bad`.
				if(!calcOptions.IsIgnoreMissingComponents && mixture.Concentrations.Any(it => chromatogram.Peaks.Find(x => x.NameId == it.NameId) == null)) {
					chromatogram.IsMissingComponents = true;
					chromatogram.AssayType = AssayType.Bad;
				} else chromatogram.IsMissingComponents = false;
			}

			foreach(Peak peak in chromatogram.Peaks) {
				// The methane-by-difference flag is read back from the chromatogram's properties;
				// a value above 0 counts as true.
				peak.UConcentration = Evaluation.Evaluation.GetPeakUncertainty(peak.NameId, peak.Concentration, chromatogram.GetProperty("Gost313692008IsMethaneByDifference") > 0);
				peak.BaseUConcentration = Evaluation.Evaluation.GetPeakUncertainty(peak.NameId, peak.BaseConcentration, chromatogram.GetProperty("Gost313692008IsMethaneByDifference") > 0);
				string nameId = peak.NameId;
				MixtureConcentration mixConc = mixture?.Concentrations.Find(x => x.NameId == nameId);
				if(mixConc != null) {
					double ui = Evaluation.Evaluation.GetUX(nameId, mixConc.Concentration, false);
					// When the mixture entry has no stored uncertainty, it is computed with the
					// alternate flag of `GetUX`.
					double u0i = mixConc.Uncertainty == 0 ? Evaluation.Evaluation.GetUX(nameId, mixConc.Concentration, true) : mixConc.Uncertainty;
					// `RjMax` = 1.4·√(ui² − 2·u0i²). Example: ui 0.1 and u0i 0.05 give 0.01 −
					// 0.005 = 0.005, and √0.005 ≈ 0.0707, so `RjMax` ≈ 0.099. A non-positive
					// radicand gives 0.
					double kvSum = ui * ui - 2 * u0i * u0i;
					peak.RjMax = kvSum > 0 ? 1.4 * Math.Sqrt(kvSum) : 0;
				} else {
					peak.RjMax = 0;
				}
			}

			// Transformations run last, on the final concentrations and uncertainties.
			ApplyTransformation(ref chromatogram);

			// Both versions are logged as JSON before the stored record is replaced.
			_logger.Info("Производится замена хроматограммы.\nСтарая хроматограмма: {0}\nНовая хроматограмма: {1}",
				JsonConvert.SerializeObject(oldChromatogram), JsonConvert.SerializeObject(chromatogram));

			// The record is deleted and then inserted under the same `Id`.
			db.Chromatogram.DeleteChromatogramById(chromatogram.Id);
			db.Chromatogram.InsertChromatogram(chromatogram);
		}

		/// <summary>
		/// Returns null when the directory is missing or has no matching files, or when any single
		/// file fails to read. A non-empty `customPath` replaces the configured storage path.
		/// </summary>
		public Chromatogram GetChromatograms(int currentFlow, Unit unit, bool isMassConcentration = false, string customPath = "")	{
			string[] filesList;			
			try {
				filesList = System.IO.Directory.GetFiles(string.IsNullOrEmpty(customPath) ? _chromatogramPath.GetChromatogramStoragePath() : customPath, _searchPattern);
				if(filesList.Length < 1) {
					_logger.Error("Директория с хроматограммами пуста");
					return null;
				}
			} catch(Exception ex) {
				_logger.Error(ex);
				return null;
			}

			Dictionary<string, Unit> componentUnits = null;
			// With `Unit.Undefined`, each component's unit comes from the options for this flow. A
			// duplicate `NameId` among those entries makes `ToDictionary` throw.
			if(unit == Unit.Undefined) {
				using(IDbService db = _dbFactory.Invoke())	{
					componentUnits = db.Option.SelectCalcOptions().ComponentUnits
						.Where(x => x.FlowNumber < 0 || x.FlowNumber == currentFlow)
						.ToDictionary(x => x.NameId, x => x.Unit);
				}
			}

			var chromatogram = new Chromatogram {
				Id = Guid.Empty,
				AssayDate = DateTime.Now,
				FlowNumber = currentFlow,
				IsMassConcentration = isMassConcentration
			};

			_logger.Info("Зачитано {0} файла от {1}", filesList.Length, chromatogram.AssayDate);

			var veltatecDocs = new List<VeltatecDoc>();
			foreach(string fileName in filesList)			{
				var veltatecDoc = new VeltatecDoc(fileName);
				try {
					veltatecDoc.ReadAll();
				} catch(Exception ex) {
					_logger.Error("Ошибка чтения {0}", fileName);
					_logger.Error(ex);
					return null;
				}
				veltatecDocs.Add(veltatecDoc);
			}

			// Only files analysed within 10 seconds of the newest one are used. Example: newest
			// 12:00:30 gives a threshold of 12:00:20, so a file at 12:00:15 is skipped. `Max`
			// cannot see an empty list here because at least one file was read.
			DateTime curAnDate = veltatecDocs.Max(x => x.Passport.AnDate).AddSeconds(-10);
			Unit externalUnit = unit;
			foreach(VeltatecDoc veltatecDoc in veltatecDocs.Where(x => x.Passport.AnDate >= curAnDate)) {
				foreach(Veltatec.File.Peak peak in veltatecDoc.Peaks) {
					// Peaks without a comment are unidentified and skipped; the comment text is
					// what maps a peak to a component.
					if(string.IsNullOrWhiteSpace(peak.Comment)) {						
						continue;
					}
					var component = Evaluation.Evaluation.GetComponent(peak.Comment);
					if(component == null) {
						_logger.Warning("Компонент '{0}' не найден", peak.Comment);
						continue;
					}

					if(unit == Unit.Undefined) {						
						// A component with no configured unit gets `Unit.Undefined`.
						externalUnit = componentUnits.GetOrDefault(component.NameId, Unit.Undefined);
					}					
					chromatogram.AddPeak(component.NameId, peak.Time, peak.Area, peak.Height, peak.Concent,
						peak.Width05h, peak.PlatesCount, 0,
						externalUnit, "");
				}
			}
			// Adding the 10 seconds back makes the assay date equal to the newest file's analysis
			// date.
			chromatogram.AssayDate = curAnDate.AddSeconds(10);

			// Duplicate peaks are only logged; every one of them stays in the chromatogram.
			List<string> dublicates = chromatogram.Peaks
				.GroupBy(x => x.NameId)
				.Where(g => g.Count() > 1)
				.Select(g => g.Key).ToList();
			if(dublicates.Count > 0) {
				_logger.Warning("Дублированных пиков [{0}] в {1} | {2}", string.Join(", ", dublicates), chromatogram.Id, chromatogram.AssayDate);
			}

			return chromatogram;
		}

		/// <summary>
		/// Follows the same steps as the method above, but with a power-law calibration,
		/// molar-fraction units, properties computed from the peaks, and no gas check or
		/// temperature parsing.
		/// </summary>
		public void Gost533672009AssayReCalc(Chromatogram oldChromatogram, Chromatogram newChromatogram)	{
			int currentFlow = oldChromatogram.FlowNumber;
			Chromatogram chromatogram = newChromatogram ?? throw new Exception("Не могу получить хроматограммы");
			chromatogram.AssayDate = oldChromatogram.AssayDate;
			chromatogram.AssayType = oldChromatogram.AssayType;
			chromatogram.AtmospherePressure = oldChromatogram.AtmospherePressure;
			chromatogram.CalibrationId = oldChromatogram.CalibrationId;
			chromatogram.FlowNumber = oldChromatogram.FlowNumber;
			chromatogram.Id = oldChromatogram.Id;
			chromatogram.IsGasChecking = oldChromatogram.IsGasChecking;
			chromatogram.IsMassConcentration = oldChromatogram.IsMassConcentration;
			chromatogram.RelativeResponseTableId = oldChromatogram.RelativeResponseTableId;
			// The missing-components flag is reset here and is not re-evaluated in this method.
			chromatogram.IsMissingComponents = false;
			chromatogram.TransformedPeaks = oldChromatogram.TransformedPeaks;
			chromatogram.TransformationParameters = oldChromatogram.TransformationParameters;
			Evaluation.Evaluation.AreasPressureCorrection(ref chromatogram, false);

			IDbService db = _dbFactory.Invoke();
			CalcOptions calcOptions = db.Option.SelectCalcOptions();
			Calibration calibration = db.Calibration.SelectCalibrationById(chromatogram.CalibrationId);
			RelativeResponseTable rrf = db.RelativeResponseTable.SelectRelativeResponseTableById(chromatogram.RelativeResponseTableId);

			if(calibration == null) {
				_logger.Error("Нет градуировки, обработка продолжится без нее");
			}

			bool useRRF = false;

			List<ExternalComponent> externalComponents =
				calcOptions.ExternalComponents.Where(x => x.FlowNumber < 0 || x.FlowNumber == currentFlow).ToList();

			foreach(Peak peak in chromatogram.Peaks) {
				peak.ChromatogramId = chromatogram.Id;
				ExternalComponent external =
					externalComponents.Find(x => x.NameId == peak.NameId);

				if(external != null) {
					if(external.Concentration >= 0) {
						peak.Concentration = external.Concentration;
					}
					externalComponents.Remove(external);
				} else if(calibration != null) {
					// Тут можно использовать относительный коэффициент чувствительности
					double rrfk = 0;
					double rrfc = 0;
					string component = "";
					if(useRRF) {
						RelativeResponseFactor rresp = rrf.ResponseFactors.Find(x => x.NameId == peak.NameId);
						if(rresp != null) {
							rrfk = calibration.Coefficients.Find(x => x.NameId == rresp.ByNameId)?.Values["AverageCoefficient"] ?? -1;
							if(rrfk <= 0) {
								_logger.Error("Выбрано использование относит. коэфф. чувствит. для '{0}' по '{1}', но по '{1}' нет градуировки. Будет выполнен прямой расчёт.",
									peak.NameId, rresp.ByNameId);
							} else {
								rrfc = rresp.Values["FactorK"] * rresp.Values["MultiplierK"];
								component = rresp.ByNameId;
							}
						}
					}

					if(rrfk > 0 && rrfc > 0) {
						peak.Concentration = peak.Area * rrfk * rrfc;
						peak.RelativeComponent = component;
					} else {
						Coefficient coefficient =
							calibration.Coefficients.Find(x => x.NameId == peak.NameId);
						if(coefficient != null) {
							// This solves Area = K·C^N for C. Example: area 1000, K 10, N 2 gives
							// (3 − 1) / 2 = 1, so C = 10. An area of 0 gives 10^−∞ = 0.
							double lgV = (Math.Log10(peak.Area) - Math.Log10(coefficient.Values["K"])) / coefficient.Values["N"];
							peak.Concentration = Math.Pow(10, lgV);
						} else {
							peak.Concentration = 0;
						}
					}
				}
				peak.BaseConcentration = peak.Concentration;
			}

			externalComponents = externalComponents.Where(x => x.Concentration >= 0).ToList();
			if(calcOptions.IsNormalization) {
				double normalizeSum = externalComponents.Aggregate(100.0, (current, component) => current - component.Concentration);
				Evaluation.Evaluation.NormalizeChromatogram(ref chromatogram, normalizeSum);
			}

			foreach(ExternalComponent external in externalComponents) {
				// The remaining externals are added after normalization, as area-less peaks in
				// molar fraction.
				chromatogram.AddPeak(external.NameId, 0, 0, 0, external.Concentration, 0, 0, 0, Unit.MolarFraction, "");
			}

			// Properties are computed from the full peak list, after the external peaks have been
			// added.
			Evaluation.Evaluation.MakeProperties533672009(ref chromatogram);

			Nullable<Guid> mixId = calibration?.MixtureChromatograms?.FirstOrDefault()?.First;
			Mixture mixture = mixId == null ? null : db.Mixture.SelectMixtureById(mixId ?? Guid.Empty);
			chromatogram.IsGasChecking = true;
			chromatogram.FlowNumber = currentFlow;
			// Here the assay type depends only on whether the reference mixture was found.
			chromatogram.AssayType = mixture != null ? AssayType.Default : AssayType.Bad;
			foreach(Peak peak in chromatogram.Peaks) {
				// Uncertainties come straight from `GetUX` with the flag false, and `RjMax` is
				// always zeroed.
				peak.UConcentration = Evaluation.Evaluation.GetUX(peak.NameId, peak.Concentration, false);
				peak.BaseUConcentration = Evaluation.Evaluation.GetUX(peak.NameId, peak.BaseConcentration, false);
				peak.RjMax = 0;
			}

			ApplyTransformation(ref chromatogram);

			_logger.Info("Производится замена хроматограммы.\nСтарая хроматограмма: {0}\nНовая хроматограмма: {1}",
				JsonConvert.SerializeObject(oldChromatogram), JsonConvert.SerializeObject(chromatogram));

			db.Chromatogram.DeleteChromatogramById(chromatogram.Id);
			db.Chromatogram.InsertChromatogram(chromatogram);
		}

		/// <summary>
		/// Deletes every matching file. A failed deletion is logged and the loop continues with the
		/// next file.
		/// </summary>
		public void ClearChromatogramsDir(string customPath = "")		{
			string[] filesList;
			try {
				filesList = System.IO.Directory.GetFiles(string.IsNullOrEmpty(customPath) ? _chromatogramPath.GetChromatogramStoragePath() : customPath, _searchPattern);
				if(filesList.Length < 1) {
					_logger.Error("Директория с хроматограммами пуста");
					return;
				}
			}
			catch(Exception ex) {
				_logger.Error(ex);
				return;
			}

			foreach(string fileName in filesList) {
				try {
					System.IO.File.Delete(fileName);
					_logger.Info("Удаление файла {0}", fileName);
				} catch(Exception ex) {
					_logger.Error("Ошибка удаления {0}", fileName);
					_logger.Error(ex);
				}	
			}
		}

		/// <summary>
		/// Passes a callback that reads the measure temperature through its own short-lived,
		/// disposed database service when the transformers call it.
		/// </summary>
		private void ApplyTransformation(ref Chromatogram chromatogram)
		{
			ComponentTransformators.ApplyTransformations(ref chromatogram, _logger, () =>
			{
				using(IDbService db = _dbFactory.Invoke())
					return db.Option.SelectCalcOptions().MeasureTemperature;
			});
		}
	}
}

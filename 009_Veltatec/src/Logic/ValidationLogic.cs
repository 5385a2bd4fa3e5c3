/*
 * Validates a measurement on one flow by processing the current chromatogram with the routine that
 * matches the flow's current calibration formula. The current calibration is read from the
 * database inside a short-lived context, using the global-calibration setting from the calculation
 * options. A missing calibration or an unlisted formula falls back to absolute calibration
 * processing. The listed generic formulas share the generic routine, and each GOST formula has its
 * own. A false result raises a Measure100 logic error, and in every case validation ends in the
 * Completing state with -1.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;

namespace Veltatec.Logic
{
    /// <summary>
    /// Unlike the per-formula analysis logics, this one sets no LogicCalibrationFormula and chooses
    /// the processing routine at run time from the stored calibration.
    /// </summary>
    public class ValidationLogic : AnalysisLogic
    {
        public ValidationLogic(int numberFlow) : base(numberFlow)
        {
        }

        protected override long RunProcessing()
        {
            // Outside the Processing state no database read or processing happens; only the
            // completion lines and the state change run.
            if (State == StatusState.Processing)
            {
                Logger.Info("Обработка хроматограмм");
                var isSuccessful = false;
                Calibration calibration;

                // The database context is disposed as soon as the options and calibration have
                // been read, before any processing starts.
                using (var db = DbFactory())
                {
                    var calcOptions = db.Option.SelectCalcOptions();
                    // The flow number and the IsGlobalCalibration option together select which
                    // current calibration is returned.
                    calibration = db.Calibration.SelectCurrentCalibration(NumberFlow, calcOptions.IsGlobalCalibration);
                }

                // With no current calibration, absolute calibration processing is used, the same
                // routine as the default branch, and it takes no assay type.
                if (calibration == null)
                {
                    isSuccessful = Processor.AbsoluteCalibrationProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                }
                else
                {
                    // Every generic formula listed shares GenericAssayProcessing, while each GOST
                    // formula goes to its own routine. All of them request concentration results.
                    switch (calibration.Formula)
                    {
                        case CalibrationFormula.LinearOffsetStandardCalibration:
                        case CalibrationFormula.StandardFormulaWithCoefficients:
                        case CalibrationFormula.StandardFormulaBeltener:
                        case CalibrationFormula.LinearRelayProtectionFormula:
                        case CalibrationFormula.LinearAndNonlinearComponents:
                        case CalibrationFormula.LinearZerolessStandardCalibration:
                        case CalibrationFormula.SqrtZerolessStandardCalibration:
                        case CalibrationFormula.StandardFormube:
                        case CalibrationFormula.SecondDegreePolynomialCalibration:
                        case CalibrationFormula.MassMole:
                        case CalibrationFormula.AudiY:
                        case CalibrationFormula.AddAudiY:
                        case CalibrationFormula.AddAudiYCoefficients:
                        case CalibrationFormula.NewAudiY:
                        case CalibrationFormula.NewAudiYWithVeltateccope:
                        case CalibrationFormula.AmethystLinearZeroless:
                        case CalibrationFormula.AmethystQuadraticZeroless:
                        case CalibrationFormula.LinearStandardCalibration:
                        case CalibrationFormula.QuadraticStandardCalibration:
                        case CalibrationFormula.Gost11027V2015SolidWaste:
                            isSuccessful = Processor.GenericAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost31371_7_2008:
                            isSuccessful = Processor.Gost3137172008AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost53367_2009:
                            isSuccessful = Processor.Gost533672009AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost53367_2009Linear:
                            isSuccessful = Processor.Gost533672009LinearAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost34723_2021:
                            isSuccessful = Processor.Gost347232021AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost34723_2021_Linear:
                            isSuccessful = Processor.Gost347232021LinearAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost31371_7_2020_B:
                            isSuccessful = Processor.Gost3137172020BAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        // The First and Second variants of method B are processed by the same
                        // method B routine as plain B.
                        case CalibrationFormula.Gost31371_7_2020_B_First:
                            isSuccessful = Processor.Gost3137172020BAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost31371_7_2020_B_Second:
                            isSuccessful = Processor.Gost3137172020BAssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost31371_7_2020_C_2:
                            isSuccessful = Processor.Gost3137172020C2AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        case CalibrationFormula.Gost35228_2024:
                            isSuccessful = Processor.Gost352282024AssayProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime, AssayType.Conc);
                            break;
                        // Any formula not listed above falls back to absolute calibration
                        // processing.
                        default:
                            isSuccessful = Processor.AbsoluteCalibrationProcessing(NumberFlow, CurrentChromatogramId, CurrentChromatogramTime);
                            break;
                    }
                }
				
				// A failed call from any branch raises Measure100; completion is still logged and
				// the state still becomes Completing.
				if (!isSuccessful)
				{
					OnLogicError("Некорректное измерение", ErrorCodeBot.Measure100);
				}
            }

            Logger.Info("-------------------");
            Logger.Info("Валидация завершена");
            Logger.Info("-------------------");
            State = StatusState.Completing;
            return -1;
        }
    }
}

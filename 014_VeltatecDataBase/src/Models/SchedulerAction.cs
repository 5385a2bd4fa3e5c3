/*
 * Lists actions a scheduler entry can run. The first 35 members take 0 to 34 in declaration order,
 * Analysis through Wash take explicit values, and the rest are aliases of earlier members.
 */
namespace Veltatec.DataBase.Models;

public enum SchedulerAction
{
	/// <summary>
	/// Values here are implicit, so inserting or reordering a member above AnalysisGost352282024
	/// shifts every number after it. For example, Cooling is 2 and StopFlow is 32.
	/// </summary>
	AnalysisGost3137172008,

	CalibrationGost3137172008,

	Cooling,

	ChangeFlow,

	Conditioning,

	AnalysisAbsoluteCalibration,

	CalibrationStatic,

	ControlGost3137172008,

	CalibrationGost533672009,

	AnalysisGost533672009,

	AnalysisGost533672009AbsoluteCalibration,

	AnalysisGost3137172008AbsoluteCalibration,

	CalibrationGost533672009Linear,

	AnalysisGost533672009Linear,

	ManualAnalysis,

	GenericCalibration,

	AnalysisGenericCalibration,

	VerificationPGH10001Demo,

	AnalysisDemo,

	CalibrationDemo,

	VerificationPGH10001,

	EmergencyCooling,

	CalibrationGost347232021,

	AnalysisGost347232021,

	CalibrationGost347232021Linear,

	AnalysisGost347232021Linear,

	CalibrationGost3137172020B,

	AnalysisGost3137172020B,

	CalibrationGost3137172020C2,

	CalibrationControlGost3137172020C2,

	AnalysisGost3137172020C2,

	Validation,

	StopFlow,

	CalibrationGost352282024,

	AnalysisGost352282024,
	/// <summary>
	/// Analysis is its own value, 35, distinct from AnalysisGost3137172008 at 0.
	/// </summary>
	Analysis = 35,
	Extraction = 36,
	Filling = 37,
	Purging = 38,
	CalibrationBatching = 40,
	CheckProperties = 42,
	Wash = 43,
	Analysis3137172008 = AnalysisGost3137172008,
	Calibration3137172008 = CalibrationGost3137172008,
	Control3137172008 = ControlGost3137172008,
	Calibration533672009 = CalibrationGost533672009,
	Analysis533672009 = AnalysisGost533672009,
	CalibrationLinear = CalibrationGost533672009Linear,
	AnalysisLinear = AnalysisGost533672009Linear,
	AnalysisManual = ManualAnalysis,
	CalibrationUniversal = GenericCalibration,
	/// <summary>
	/// Calibration and Calibrate both equal GenericCalibration (15), so parsing either name yields
	/// that value.
	/// </summary>
	Calibration = GenericCalibration,
	Calibrate = GenericCalibration,
	AnalysisUniversal = AnalysisGenericCalibration,
	VerificationDemo = VerificationPGH10001Demo,
	Calibration347232021 = CalibrationGost347232021,
	Analysis347232021 = AnalysisGost347232021,
	CalibrationLinear347232021 = CalibrationGost347232021Linear,
	AnalysisLinear347232021 = AnalysisGost347232021Linear,
	Calibration3137172020B = CalibrationGost3137172020B,
	Analysis3137172020B = AnalysisGost3137172020B,
	Calibration3137172020C2 = CalibrationGost3137172020C2,
	Control3137172020C2 = CalibrationControlGost3137172020C2,
	Analysis3137172020C2 = AnalysisGost3137172020C2,
	Calibration352282024 = CalibrationGost352282024,
	Analysis352282024 = AnalysisGost352282024,
	/// <summary>
	/// CleanupOperations shares 3 with ChangeFlow and Close shares 2 with Cooling, so a switch
	/// cannot have separate cases for them.
	/// </summary>
	CleanupOperations = ChangeFlow,
	Close = Cooling,
	Emergency = EmergencyCooling,
}

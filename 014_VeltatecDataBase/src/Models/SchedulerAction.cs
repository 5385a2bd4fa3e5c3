namespace Veltatec.DataBase.Models;

/// <summary>
/// Members take numbers by position from 0; inserting or reordering shifts every later value, so
/// any number already saved or sent would name a different action.
/// </summary>
public enum SchedulerAction
{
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

	AnalysisGost352282024
}

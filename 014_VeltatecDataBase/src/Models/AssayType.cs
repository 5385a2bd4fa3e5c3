/*
 * Lists assay kinds. Normal through Verification take 0 to 5, MeasurementRefined is 6, and every
 * other member is an alias, so ToString on a shared value may print any name that has it.
 */
namespace Veltatec.DataBase.Models;

public enum AssayType
{
	Normal,
	Calibration,
	Manual,
	Defect,
	Control,
	Verification,
	Analysis = Normal,
	Assay = Normal,
	Default = Normal,
	Regular = Normal,
	Standard = Normal,
	Conc = Normal,
	Undefined = Normal,
	Check = Control,
	ControlCylinderAssay = Control,
	KontrolnyyBallon = Control,
	BadMeasuringRange = Defect,
	WrongAssay = Defect,
	NotCalculated = Defect,
	Chromatography = Defect,
	РАВНОВЕСИЕ_ПАР = Defect,
	Bad = Defect,
	Measurement = Normal,
	MeasurementRefined = 6,
}

namespace Veltatec.DataBase.Models;

/// <summary>
/// Members are numbered by position from 0, so reordering them changes their numeric values.
/// </summary>
public enum AssayType
{
	Normal,
	Calibration,
	Manual,
	Defect,
	Control,
	Verification
}

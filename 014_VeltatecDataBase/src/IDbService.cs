/*
 * Gathers the data services behind one disposable object. A caller holds a single IDbService and
 * reaches options, calibrations, chromatograms, users and the rest through its properties, and
 * disposing it is the caller's one cleanup point.
 */
using System;

namespace Veltatec.DataBase;

/// <summary>
/// Service to modify database
/// </summary>
public interface IDbService : IDisposable
{
	IOptionService Option { get; }

	IBridgeService Bridge { get; }

	IErrorMessageService ErrorMessage { get; }

	IInterventionService Intervention { get; }

	INoteService Note { get; }

	ISchedulerService Scheduler { get; }

	IChromatogramService Chromatogram { get; }

	ICalibrationService Calibration { get; }

	IUserService User { get; }

	IMixtureService Mixture { get; }

	IMixtureConcentrationService MixtureConcentration { get; }

	IControlService Control { get; }

	IRelativeResponseTableService RelativeResponseTable { get; }

	IRelativeResponseFactorService RelativeResponseFactor { get; }

	IComponentGroupService ComponentGroup { get; }

	IComponentTransformationService ComponentTransformation { get; }

	IVerificationResultService VerificationResult { get; }

	ITaskDataService TaskData { get; }

	ISensorService Sensor { get; }

	/// <summary>
	/// Takes an int timeout; how long it stays in force depends on the implementation.
	/// </summary>
	void SetOneTimeCommandTimeout(int timeout);
}

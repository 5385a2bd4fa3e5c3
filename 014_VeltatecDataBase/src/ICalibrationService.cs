/*
 * Declares the calibration store. It inserts, updates and deletes Calibration records, marks one
 * as initial or active, and reads them back by id, by used chromatogram, as NPoco pages or as full
 * lists over a time range. It also returns per-component coefficient series over time.
 * CalibrationControl records have their own insert and read methods. Callers reach it through
 * IDbService.Calibration.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase;

public interface ICalibrationService
{
	/// <summary>
	/// The result is nullable, so callers must handle the no-match case. The formula argument is
	/// optional and defaults to null.
	/// </summary>
	Calibration? SelectCurrentCalibration(int flow, bool global, CalibrationFormula? calibrationFormula = null);

	// Calibration
	void InsertCalibration(Calibration calibration);

	void DeleteCalibration(Guid id);

	void ResetInitialCalibration(int flow = -1);

	void SetInitialCalibration(Guid id, int flow = -1);

	double? SelectInitialCoefficient(string nameId, int flow = -1);

	/// <summary>
	/// isInitial, isOk and isActive are ints defaulting to -1 rather than bools. Paging starts at
	/// page 1 with 25 items per page.
	/// </summary>
	Page<Calibration> SelectCalibration(DateTime dateTimeFrom, DateTime dateTimeTo, int flow = -1, int isInitial = -1,
		int isOk = -1, int isActive = -1, long page = 1, long itemsPerPage = 25);

	Calibration SelectCalibrationById(Guid id);

	List<Pair<DateTime, double>> SelectCoefficientLinear(DateTime dateTimeFrom, DateTime dateTimeTo, string nameId,
		int flow = -1);

	List<Triple<DateTime, double, double>> SelectCoefficientRLinear(DateTime dateTimeFrom, DateTime dateTimeTo,
		string nameId, int flow = -1);

	Calibration SelectCalibrationByUsedChromatogramId(Guid id);

	List<Triple<DateTime, double, double>> SelectCoefficientNonLinear(DateTime dateTimeFrom, DateTime dateTimeTo,
		string nameId, int flow = -1);

	List<Pair<DateTime, List<double>>> SelectCoefficientRNonLinear(DateTime dateTimeFrom, DateTime dateTimeTo,
		string nameId, int flow = -1);

	void SetActiveCalibration(Guid id, int flow = -1);

	void ResetActiveCalibration(int formula, int flow = -1);

	List<Calibration> SelectCalibrations(DateTime dateTimeFrom, DateTime dateTimeTo, int flow = -1,
		int isInitial = -1, int isOk = -1, int isActive = -1);

	void UpdateCalibration(Calibration calibration);

	// CalibrationControl
	void InsertCalibrationControl(CalibrationControl calibrationControl);

	CalibrationControl SelectCalibrationControlById(Guid id);

	Page<CalibrationControl> SelectCalibrationControl(DateTime dateTimeFrom, DateTime dateTimeTo, int flow = -1,
		int isOk = -1, long page = 1, long itemsPerPage = 25);

	List<CalibrationControl> SelectCalibrationControls(DateTime dateTimeFrom, DateTime dateTimeTo, int flow = -1,
		int isOk = -1);
}

/*
 * Declares chromatogram storage and queries: single chromatograms with or without peaks,
 * time-range lists and NPoco pages for a flow, and averaged MiddleChromatogram results. It also
 * returns date-grouped coefficient series per component name and the latest chromatogram for each
 * requested flow.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase;

public interface IChromatogramService
{
	Chromatogram SelectChromatogramWithPeaks(AssayType? assayType = null, int? flow = null);

	List<Chromatogram> SelectChromatogramWithPeaks(DateTime dateTimeFrom, DateTime dateTimeTo, int flow,
		long limit = 1000);

	Page<Chromatogram> SelectChromatogram(DateTime dateTimeFrom, DateTime dateTimeTo, int flow, long page = 1,
		long itemsPerPage = 25);

	Chromatogram SelectChromatogramWithPeaks(Guid id);

	void InsertChromatogram(Chromatogram chromatogram);

	void DeleteChromatogramById(Guid id);

	MiddleChromatogram SelectChromatogramMiddle(DateTime dateTimeFrom, DateTime dateTimeTo, int flow);

	List<MiddleChromatogram> SelectChromatogramMiddleGroupByDate(DateTime dateTimeFrom, DateTime dateTimeTo, int group,
		int flow);

	List<Pair<DateTime, double>> SelectPropertyCoefficientGroupByDate(DateTime dateTimeFrom, DateTime dateTimeTo,
		int group, int flow, string nameId);

	List<Triple<DateTime, double, double>> SelectPeakCoefficientGroupByDate(DateTime dateTimeFrom, DateTime dateTimeTo,
		int group, int flow, string nameId);

	List<Pair<DateTime, double>> SelectPeakCoefficientParamByDate(DateTime dateTimeFrom, DateTime dateTimeTo,
		int flow, string nameId, string paramNameId);

	/// <summary>
	/// limit defaults to 2 and the result is nullable, so callers must handle a null
	/// MiddleChromatogram.
	/// </summary>
	MiddleChromatogram? SelectChromatogramMiddleWithPeaks(AssayType assayType, long limit = 2);

	List<string> SelectUsedPeaks();

	Chromatogram SelectChromatogram(Guid id);

	/// <summary>
	/// The list's element type is nullable, so callers must null-check each entry.
	/// </summary>
	List<Chromatogram?> SelectLastChromatograms(int[] flows);
}

/*
 * Contract for control records: insert, delete, paged and by-id reads, time-series queries over a
 * date range for one nameId, and the mixtures used within a range.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase
{
	public interface IControlService
	{		
		void InsertControl(Control Control);
		void DeleteControl(Guid id);
		NPoco.Page<Control> SelectControl(long page = 1, long itemsPerPage = 25);
		Control SelectControlById(Guid id);
		/// <summary>
		/// Yields date/value pairs; the two methods below yield a date with two values as a Triple,
		/// and all three take an optional mixture Guid.
		/// </summary>
		List<Pair<DateTime, double>> SelectControlConcentrationX(DateTime dateTimeFrom, DateTime dateTimeTo, string nameId, Guid mixture = default);

		List<Triple<DateTime, double, double>> SelectControlConcentrationRConcentration(DateTime dateTimeFrom, DateTime dateTimeTo, string nameId, Guid mixture = default);
		
		List<Triple<DateTime, double, double>> SelectControlConcentrationRMixture(DateTime dateTimeFrom, DateTime dateTimeTo, string nameId, Guid mixture = default);
		List<Pair<Guid, string>> GetUsedMixturesByDate(DateTime dateTimeFrom, DateTime dateTimeTo);
	}
}

/*
 * Wraps NPoco calls for single calibrationconcentration rows: lookup by Id, update, delete by Id
 * and insert, all on the Database handed to the base TableService.
 */
using System;
using System.Globalization;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase.Services
{
	public class CalibrationConcentrationService : TableService, ICalibrationConcentrationService
	{
		//-----------------------------------------------------------------------------------------------------------

		public               CalibrationConcentrationService(IDbService dbService, NPoco.Database db, CultureInfo culture) : base(dbService, db, culture) {}

		//-----------------------------------------------------------------------------------------------------------

		public               CalibrationConcentration        SelectCalibrationConcentrationById(Guid id) 
		{
			// Returns null when no row has this Id.
			var value = Db.Query<CalibrationConcentration>().FirstOrDefault(x => x.Id == id);

			return value;
		}

		public               void                            UpdateCalibrationConcentration(CalibrationConcentration value)
		{
			// Matches the row by its Id primary key and writes its mapped columns.
			Db.Update(value);
		}

		public               void                            DeleteCalibrationConcentrationById(Guid id)
		{
			// Deletes only this row, by primary key; the mixture's other concentrations are kept.
			Db.Delete<CalibrationConcentration>(id);
		}

		public               void                            CreateCalibrationConcentration(CalibrationConcentration value)
		{
			// Id is not auto-increment, so the caller must set it before inserting.
			Db.Insert(value);
		}

		//-----------------------------------------------------------------------------------------------------------
	}
}

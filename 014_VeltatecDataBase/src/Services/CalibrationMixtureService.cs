/*
 * Reads and writes calibrationmixture rows through NPoco, attaching concentration rows on
 * single-mixture reads. Saving an active mixture first clears the active flag on all active rows,
 * and deleting removes concentrations before their mixture.
 */
using System;
using System.Globalization;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.DataBase.Extensions;

namespace Veltatec.DataBase.Services
{
	public class CalibrationMixtureService : TableService, ICalibrationMixtureService
	{
		//-----------------------------------------------------------------------------------------------------------

		public               CalibrationMixtureService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture) {}

		//-----------------------------------------------------------------------------------------------------------

		public               CalibrationMixture              SelectActiveCalibrationMixture()
		{
			// If several rows are active, the newest by created wins; null when none.
			var value = Db.FirstOrDefault<CalibrationMixture>("WHERE isactive = true ORDER BY created DESC");

			if (value != null)
			{
				value.Concentrations = Db.Fetch<CalibrationConcentration>("WHERE calibrationmixtureid = @0", value.Id);
			}			

			return value;
		}

		public               Page<CalibrationMixture>        SelectCalibrationMixture(long page = 1, long itemsPerPage = 25)
		{
			// Newest first, so page 1 holds the most recently created mixtures.
			var value = Db.HPage<CalibrationMixture>(page, itemsPerPage, "SELECT * FROM calibrationmixture ORDER BY created DESC");

			return value;
		}

		public               CalibrationMixture              SelectCalibrationMixtureById(Guid id)
		{
			var value = Db.FirstOrDefault<CalibrationMixture>("WHERE id = @0", id);

			if (value != null)
			{
				value.Concentrations = Db.Fetch<CalibrationConcentration>("WHERE calibrationmixtureid = @0", id);
			}

			return value;
		}

		public               void                            UpdateCalibrationMixture(CalibrationMixture value)
		{
			if (value.IsActive)
			{
				// This can include the row being saved; the final Update writes its IsActive true
				// again.
				var activeItems = Db.Fetch<CalibrationMixture>("WHERE isactive");

				foreach (var item in activeItems)
				{
					item.IsActive = false;

					Db.Update(item);
				}
			}

			// Concentrations is ignored by the mapper, so changes to that list are not saved.
			Db.Update(value);
		}

		public               void                            DeleteCalibrationMixtureById(Guid id)
		{
			var value = Db.FirstOrDefault<CalibrationMixture>("WHERE id = @0", id);

			if (value == null) return;

			// Child rows go first so no concentration points at a deleted mixture.
			Db.DeleteWhere<CalibrationConcentration>("calibrationmixtureid = @0", value.Id);

			Db.Delete(value);
		}

		public               void                            CreateCalibrationMixture(CalibrationMixture value)
		{
			// Writes only the mixture row; an active insert does not clear other active rows.
			Db.Insert(value);
		}

		//-----------------------------------------------------------------------------------------------------------
	}
}

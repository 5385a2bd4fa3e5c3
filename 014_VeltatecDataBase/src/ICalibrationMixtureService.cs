/*
 * Declares storage operations for CalibrationMixture records: Guid-keyed create, read, update and
 * delete, a paged listing, and a lookup of the active mixture.
 */
using Veltatec.DataBase.Models;
using System;

namespace Veltatec.DataBase
{
    public interface ICalibrationMixtureService
    {
        CalibrationMixture SelectActiveCalibrationMixture();
        /// <summary>
        /// Returns one NPoco page of results, by default the first page of 25 items.
        /// </summary>
        NPoco.Page<CalibrationMixture> SelectCalibrationMixture(long page = 1, long itemsPerPage = 25);
        CalibrationMixture SelectCalibrationMixtureById(Guid id);
        void UpdateCalibrationMixture(CalibrationMixture value);
        void DeleteCalibrationMixtureById(Guid id);
        void CreateCalibrationMixture(CalibrationMixture value);
    }
}

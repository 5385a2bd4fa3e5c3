/*
 * Declares create, read, update and delete operations for CalibrationConcentration records, each
 * keyed by a Guid id, without saying how they are stored.
 */
using Veltatec.DataBase.Models;
using System;

namespace Veltatec.DataBase
{
    public interface ICalibrationConcentrationService
    {
        CalibrationConcentration SelectCalibrationConcentrationById(Guid id);
        void UpdateCalibrationConcentration(CalibrationConcentration value);
        void DeleteCalibrationConcentrationById(Guid id);
        void CreateCalibrationConcentration(CalibrationConcentration value);
    }
}

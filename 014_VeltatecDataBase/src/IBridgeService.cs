/*
 * Contract for single device-state values, each read and written through a matching Select/Update
 * pair: mode, current error, string-keyed external parameters, last action type, calibration
 * options and last sequence flow.
 */
using System;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase
{
    public interface IBridgeService
    {
        int SelectDeviceMode();
        void UpdateDeviceMode(int mode);
        /// <summary>
        /// Returns code and date together as one Pair, mirroring the two arguments of
        /// UpdateCurrentError.
        /// </summary>
        Pair<int, DateTime> SelectCurrentError();
        void UpdateCurrentError(int code, DateTime date);
        double SelectExternalParameter(string id);
        void UpdateExternalParameter(string id, double value);
        void DeleteExternalParameter(string id);
        string SelectLastActionType();
        void UpdateLastActionType(string value);
        void UpdateCalibrationOptions(CalibrationOptions calibrationOptions);
        CalibrationOptions SelectCalibrationOptions();
        int SelectLastSequenceFlow();
        void UpdateLastSequenceFlow(int flow);
    }
}

/*
 * Copies one SensorData record into a view model and adds display strings for the sensor type, the
 * unit and the current error message, each taken from a lookup keyed by the type, unit text or
 * error code. Init returns null for a null record instead of constructing.
 */
using System;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels {

    public class SensorDataViewModel {

        public int Id { get; set; }

        public SensorType Type { get; set; }

        public String Name { get; set; }

        public String Unit { get; set; }

        public bool Excess { get; set; }
        public bool Fault { get; set; }

        /// <summary>
        /// Shown with at most five significant digits in both display and edit mode, e.g.
        /// 3.14159265 appears as 3.1416.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:G5}", ApplyFormatInEditMode = true)]
        public double Param1 { get; set; }
        public ushort CurrentErrorCode { get; set; }

        public Guid Guid { get; set; }

        public String TypeName {
            get {
                return SensorNames.GetTypeName((int)Type);
            }
        }

        public String Unit1 {
            get {
                return SensorUnits.GetUnit(Unit);
            }
        }

        public String ErrorMessage {
            get {
                // The message is looked up under the sensor-error module code, using
                // CurrentErrorCode.
                return Messages.GetMessage((int)Message.ModuleCodeSensorError, CurrentErrorCode);
            }
        }


        public SensorDataViewModel() {
        }


        public SensorDataViewModel(SensorData model) {
            Id = model.Id;
            Type = model.Type;
            Name = model.Name;
            Unit = model.Unit;
            Excess = model.Excess;
            // A nonzero error code marks the sensor faulty even when the stored Fault flag is
            // false.
            Fault = model.Fault | (model.CurrentErrorCode > 0);
            Param1 = model.Param1;
            CurrentErrorCode = model.CurrentErrorCode;
            Guid = model.Guid;
        }


        public static SensorDataViewModel Init(SensorData model) {
            if (model == null) {
                return null;
            } else {
                return new SensorDataViewModel(model);
            }
        }
    }
}

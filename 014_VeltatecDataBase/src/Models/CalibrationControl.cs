/*
 * Maps calibration check results onto two NPoco tables: a parent record and its coefficient rows,
 * which point back to it through CalibrationControlId. Columns marked SerializedColumn hold their
 * whole list or dictionary in serialized form within one column.
 */
using System;
using System.Collections.Generic;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("calibrationcontrol")]
    [PrimaryKey("Id", AutoIncrement = false)]
    public class CalibrationControl
    {
        /// <summary>
        /// The database does not generate Ids (AutoIncrement = false), so each Id must be set
        /// before insert.
        /// </summary>
        public Guid Id { get; set; }
        public Guid CalibrationId { get; set; }
        public DateTime CalibrationDate { get; set; }
        public int FlowNumber { get; set; }
        public DateTime Created { get; set; }
        public bool IsOk { get; set; }

        [SerializedColumn]
        public List<Pair<Guid, List<Guid>>> MixtureChromatograms { get; set; }

        public CalibrationFormula Formula { get; set; }

        /// <summary>
        /// Ignore keeps this list out of the parent table, so it has to be loaded and saved through
        /// the coefficient table.
        /// </summary>
        [Ignore]
        public List<CalibrationControlCoefficient> ControlCoefficients { get; set; }

        public CalibrationControl()
        {
            // FlowNumber defaults to -1 rather than 0 until a caller sets it.
            FlowNumber = -1;
            ControlCoefficients = new List<CalibrationControlCoefficient>();
        }
    }

    [TableName("calibrationcontrolcoefficient")]
    [PrimaryKey("Id", AutoIncrement = false)]
    public class CalibrationControlCoefficient
    {
        public Guid Id { get; set; }
        public Guid CalibrationControlId { get; set; }
        public bool IsOk { get; set; }

        public string NameId { get; set; }
        public CalibrationFormula Formula { get; set; }

        [SerializedColumn]
        public Dictionary<string, double> Values { get; set; }

        [SerializedColumn]
        public List<Pair<Guid, List<Guid>>> MixtureChromatograms { get; set; }
    }
}

/*
 * NPoco mappings for the calibration and coefficient tables, plus CalibrationOptions, a plain
 * class with no table attribute. Both entities use Guid keys assigned by the caller, since
 * AutoIncrement is off. Properties marked SerializedColumn are each kept as one serialized value
 * in a single column. Calibration.Coefficients is marked Ignore, so loading a calibration leaves
 * it as the empty list from the constructor. The coefficient rows, linked by CalibrationId, must
 * be read and written separately.
 */
using System;
using System.Collections.Generic;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("calibration")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Calibration
    {
        public Guid Id { get; set; }
        public DateTime Created { get; set; }
        public bool IsOk { get; set; }
        public float AtmospherePressure { get; set; }
        /// <summary>
        /// New instances start with FlowNumber -1 rather than 0.
        /// </summary>
        public int FlowNumber { get; set; } = -1;
        public bool IsInitial { get; set; }
        public CalibrationType CalibrationType { get; set; }

        /// <summary>
        /// NPoco's serializer writes the whole list into one column and reads it back the same way.
        /// </summary>
        [SerializedColumn]
        public List<Pair<Guid, List<Guid>>> MixtureChromatograms { get; set; }

        public bool IsActive { get; set; }
        public bool IsFactory { get; set; }
        public CalibrationFormula Formula { get; set; }
        public bool IsControlFailed { get; set; }

        [Ignore]
        public List<Coefficient> Coefficients { get; set; }

        /// <summary>
        /// Both collections start empty, so callers can add to them without a null check.
        /// </summary>
        public Calibration()
        {
            MixtureChromatograms = new List<Pair<Guid, List<Guid>>>();
            Coefficients = new List<Coefficient>();
        }
    }

    [TableName("coefficient")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Coefficient
    {
        public Guid Id { get; set; }
        public Guid CalibrationId { get; set; }
        public bool IsOk { get; set; }
        public string NameId { get; set; }
        public CalibrationType CalibrationType { get; set; }

        [SerializedColumn]
        public Dictionary<string, double> Values { get; set; }

        public CalibrationFormula Formula { get; set; }

        [SerializedColumn]
        public List<Pair<Guid, List<Guid>>> MixtureChromatograms { get; set; }

        /// <summary>
        /// Only Values is initialised here; MixtureChromatograms stays null on a new Coefficient
        /// until it is set.
        /// </summary>
        public Coefficient()
        {
            Values = new Dictionary<string, double>();
        }
    }

    /// <summary>
    /// Calibration run settings, stored as JSON by the bridge and in scheduler rows.
    /// </summary>
    public class CalibrationOptions
    {
        /// <summary>
        /// Mixtures pairs whole Mixture objects with string lists, while MixturesIds pairs only
        /// their ids. Formula is an int here rather than the CalibrationFormula enum the entities
        /// use.
        /// </summary>
        public Pair<Mixture, List<string>>[] Mixtures { get; set; }
        public Pair<Guid, List<string>>[] MixturesIds { get; set; }
        public Dictionary<string, double> CalibrationChecks { get; set; }
        public int Formula { get; set; }
        public int NumPoints { get; set; }
        public bool IsPartial { get; set; }
    }
}

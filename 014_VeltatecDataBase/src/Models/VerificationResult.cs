/*
 * Maps one verification result of a detector channel. It holds the channel's set-up values, the
 * peak times and areas collected from its chromatograms, and their relative standard deviations,
 * noise, drift and detection limit, each next to the norm it is checked against. Lists and the
 * parameters dictionary are stored as serialized text columns.
 */
using System;
using System.Collections.Generic;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("verificationresult")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class VerificationResult
    {
        public Guid Id { get; set; }
        public Guid ServerId { get; set; }
        public DateTime Created { get; set; }
        public bool IsOk { get; set; }
        public int ChannelNum { get; set; }
        public string Column { get; set; } = "";
        public string DeviceNum { get; set; } = "";
        public string DetectorNum { get; set; } = "";
        public VerificationDetector Detector { get; set; }
        public VerificationMixture Mixture { get; set; }
        public string Component { get; set; } = "";
        public double Concentration { get; set; }
        public double Volume { get; set; }
        public double Consumption { get; set; }
        public double Division { get; set; }
        public double ValveTemp { get; set; }
        public double ValvePressure { get; set; }
        public double Voltage { get; set; }
        public double Frequency { get; set; }
        public double Temperature { get; set; }
        public double Pressure { get; set; }
        /// <summary>
        /// Each value that has a Check twin is paired with the detector norm that
        /// VerificationProcessing copies into that twin.
        /// </summary>
        public double TimeRSD { get; set; }
        public double TimeRSDCheck { get; set; }
        public double AreaRSD { get; set; }
        public double AreaRSDCheck { get; set; }
        public double Noise { get; set; }
        public double NoiseCheck { get; set; }
        public double Drift { get; set; }
        public double DriftCheck { get; set; }
        public double DetectionLimit { get; set; }
        public double DetectionLimitCheck { get; set; }

        /// <summary>
        /// Ids of the chromatograms measured. VerificationProcessing reads them in this order and
        /// adds one entry to Times and one to Areas for each id.
        /// </summary>
        [SerializedColumn]
        public List<Guid> Chromatograms { get; set; } = new List<Guid>();

        [SerializedColumn]
        public List<double> Times { get; set; } = new List<double>();

        [SerializedColumn]
        public List<double> Areas { get; set; } = new List<double>();

        /// <summary>
        /// A list of pairs rather than a dictionary, so the same reason type can appear more than
        /// once.
        /// </summary>
        [SerializedColumn]
        public List<KeyValuePair<VerificationFailureReasonType, string>> FailureReasons { get; set; } = new List<KeyValuePair<VerificationFailureReasonType, string>>();

        /// <summary>
        /// Values are typed only as object, so Json.NET may not bring them back with the type they
        /// had when saved.
        /// </summary>
        [SerializedColumn]
        public Dictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();
    }
}

/*
 * Request for a Verification_UUID carrying Detector_Type, Noise, Drift, loop pressure, volume and
 * temperature, Gas_Flow_Rate and an array of Components.
 */
using System;

namespace Veltatec.Communication.Models
{
    public class VerificationPGH10001DataRequest
    {
        public Guid Verification_UUID { get; set; }
        public string Detector_Type { get; set; }
        public double Noise { get; set; }
        public double Drift { get; set; }
        public double Loop_Pressure { get; set; }
        public double Loop_Volume { get; set; }
        public double Loop_Temperature { get; set; }
        public double Gas_Flow_Rate { get; set; }
        public VerificationPGH10001Component[] Components { get; set; }
    }
}

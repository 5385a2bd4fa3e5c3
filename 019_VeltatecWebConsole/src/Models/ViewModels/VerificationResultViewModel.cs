/*
 * Builds a display model for one verification result. The constructor copies the stored record
 * field by field and unpacks an optional identification request from its parameter dictionary.
 * When the record has a server id, it also renders a QR code as a PNG data URI. Its last step
 * picks the measurement-unit labels for the detector. Detector and Mixture are left out of JSON
 * and shown instead as localized names from the resource manager, falling back to the raw enum
 * name. Init wraps the constructor so that a null record maps to a null model.
 */
using Veltatec.Communication.Models;
using Veltatec.DataBase.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class VerificationResultViewModel
    {
        /// <summary>
        /// Shared by every instance: it is created once when the type is first used and reused for
        /// each QR code the constructor builds.
        /// </summary>
        private static readonly QRCodeGenerator _QRCodeGenerator = new QRCodeGenerator();
        /// <summary>
        /// Prefix joined to the server id to form the QR code text; it ends with a slash, so the id
        /// becomes the last path segment.
        /// </summary>
        private static readonly string _verificationURL = "https://verification.example/verification/";

        public Guid Id { get; set; }

        [Display(Name = "VmVerificationResultsCreated", ResourceType = typeof(Resources.Resources))]
        public DateTime Created { get; set; }

        [Display(Name = "VmVerificationResultsIsOk", ResourceType = typeof(Resources.Resources))]
        public bool IsOk { get; set; }

        [Display(Name = "VmVerificationResultsChannelNum", ResourceType = typeof(Resources.Resources))]
        public int ChannelNum { get; set; }

        [Display(Name = "VmVerificationResultsColumn", ResourceType = typeof(Resources.Resources))]
        public string Column { get; set; }

        [Display(Name = "VmVerificationResultsDeviceNum", ResourceType = typeof(Resources.Resources))]
        public string DeviceNum { get; set; }

        [Display(Name = "VmVerificationResultsDetectorNum", ResourceType = typeof(Resources.Resources))]
        public string DetectorNum { get; set; }

        /// <summary>
        /// Left out of JSON; serialized output carries DetectorName instead, which uses the same
        /// display label.
        /// </summary>
        [JsonIgnore]
        [Display(Name = "VmVerificationResultsDetector", ResourceType = typeof(Resources.Resources))]
        public VerificationDetector Detector { get; set; }

        /// <summary>
        /// Computed on each read from the enum name. For example, FIDChannelA looks up the key
        /// VmDetectorNameFIDChannelA and shows "FIDChannelA" itself when no such resource exists.
        /// </summary>
        [Display(Name = "VmVerificationResultsDetector", ResourceType = typeof(Resources.Resources))]
        public string DetectorName => GetDetectorName(Detector.ToString());

        /// <summary>
        /// Left out of JSON; MixtureName carries the localized form under the same label.
        /// </summary>
        [JsonIgnore]
        [Display(Name = "VmVerificationResultsMixture", ResourceType = typeof(Resources.Resources))]
        public VerificationMixture Mixture { get; set; }

        [Display(Name = "VmVerificationResultsMixture", ResourceType = typeof(Resources.Resources))]
        public string MixtureName => GetMixtureName(Mixture.ToString());

        [Display(Name = "VmVerificationResultsComponent", ResourceType = typeof(Resources.Resources))]
        public string Component { get; set; }

        /// <summary>
        /// Localized through ComponentNames, falling back to the raw Component string when that
        /// lookup returns null.
        /// </summary>
        [Display(Name = "VmVerificationResultsComponent", ResourceType = typeof(Resources.Resources))]
        public string ComponentName => ComponentNames.GetResourcesName(Component) ?? Component;

        [Display(Name = "VmVerificationResultsConcentration", ResourceType = typeof(Resources.Resources))]
        public double Concentration { get; set; }

        [Display(Name = "VmVerificationResultsVolume", ResourceType = typeof(Resources.Resources))]
        public double Volume { get; set; }

        [Display(Name = "VmVerificationResultsConsumption", ResourceType = typeof(Resources.Resources))]
        public double Consumption { get; set; }

        [Display(Name = "VmVerificationResultsDivision", ResourceType = typeof(Resources.Resources))]
        public double Division { get; set; }

        [Display(Name = "VmVerificationResultsValveTemp", ResourceType = typeof(Resources.Resources))]
        public double ValveTemp { get; set; }

        [Display(Name = "VmVerificationResultsValvePressure", ResourceType = typeof(Resources.Resources))]
        public double ValvePressure { get; set; }

        [Display(Name = "VmVerificationResultsVoltage", ResourceType = typeof(Resources.Resources))]
        public double Voltage { get; set; }

        [Display(Name = "VmVerificationResultsFrequency", ResourceType = typeof(Resources.Resources))]
        public double Frequency { get; set; }

        [Display(Name = "VmVerificationResultsTemperature", ResourceType = typeof(Resources.Resources))]
        public double Temperature { get; set; }

        [Display(Name = "VmVerificationResultsPressure", ResourceType = typeof(Resources.Resources))]
        public double Pressure { get; set; }

        [Display(Name = "VmVerificationResultsTimeRSD", ResourceType = typeof(Resources.Resources))]
        public double TimeRSD { get; set; }

        /// <summary>
        /// Copied unchanged from the record next to TimeRSD; it has no Display attribute, so views
        /// supply its label themselves.
        /// </summary>
        public double TimeRSDCheck { get; set; }

        [Display(Name = "VmVerificationResultsAreaRSD", ResourceType = typeof(Resources.Resources))]
        public double AreaRSD { get; set; }

        public double AreaRSDCheck { get; set; }

        [Display(Name = "VmVerificationResultsNoise", ResourceType = typeof(Resources.Resources))]
        public double Noise { get; set; }

        public double NoiseCheck { get; set; }

        [Display(Name = "VmVerificationResultsDrift", ResourceType = typeof(Resources.Resources))]
        public double Drift { get; set; }

        public double DriftCheck { get; set; }

        [Display(Name = "VmVerificationResultsDetectionLimit", ResourceType = typeof(Resources.Resources))]
        public double DetectionLimit { get; set; }

        public double DetectionLimitCheck { get; set; }

        /// <summary>
        /// None of the constructor's copying sets these five unit labels; FillMeasureUnits writes
        /// all of them from Detector at the end of both constructors.
        /// </summary>
        public string MeasureUnitVolume { get; set; }

        public string MeasureUnitConcentration { get; set; }

        public string MeasureUnitNoise { get; set; }

        public string MeasureUnitDrift { get; set; }

        public string MeasureUnitDetectionLimit { get; set; }

        /// <summary>
        /// The identification fields from here on come from the IdentificationRequest parameter and
        /// hold empty strings when that parameter is absent.
        /// </summary>
        [Display(Name = "VmVerificationResultsInstrument_UUID", ResourceType = typeof(Resources.Resources))]
        public string Instrument_UUID { get; set; }
        [Display(Name = "VmVerificationResultsMixtureNumber", ResourceType = typeof(Resources.Resources))]
        public string MixtureNumber { get; set; }
        [Display(Name = "VmVerificationResultsMixtureDate_Until", ResourceType = typeof(Resources.Resources))]
        public string MixtureDate_Until { get; set; }

        [Display(Name = "VmVerificationResultsOwner", ResourceType = typeof(Resources.Resources))]
        public string Owner { get; set; }
        [Display(Name = "VmVerificationResultsModule_List", ResourceType = typeof(Resources.Resources))]
        public string Module_List { get; set; }
        [Display(Name = "VmVerificationResultsPO_Name", ResourceType = typeof(Resources.Resources))]
        public string PO_Name { get; set; }
        [Display(Name = "VmVerificationResultsPO_Version", ResourceType = typeof(Resources.Resources))]
        public string PO_Version { get; set; }
        [Display(Name = "VmVerificationResultsMetrology_Part_Name", ResourceType = typeof(Resources.Resources))]
        public string Metrology_Part_Name { get; set; }
        [Display(Name = "VmVerificationResultsMetrology_Part_Version", ResourceType = typeof(Resources.Resources))]
        public string Metrology_Part_Version { get; set; }
        [Display(Name = "VmVerificationResultsMetrology_Part_Hash", ResourceType = typeof(Resources.Resources))]
        public string Metrology_Part_Hash { get; set; }
        [Display(Name = "VmVerificationResultsMetrology_Part_Hash_Algorithm", ResourceType = typeof(Resources.Resources))]
        public string Metrology_Part_Hash_Algorithm { get; set; }

        /// <summary>
        /// PNG data URI for an image tag, or an empty string when the record has no server id; it
        /// is kept out of JSON while QrCodeText is serialized.
        /// </summary>
        [JsonIgnore]
        public string QrCodeImage { get; set; }
        public string QrCodeText { get; set; }

        public List<double> Times { get; set; }
        public List<double> Areas { get; set; }

        /// <summary>
        /// Each pair holds a failure type and a string; GetFailureReasonTypeName turns the type's
        /// name into a localized label.
        /// </summary>
        public List<KeyValuePair<VerificationFailureReasonType, string>> FailureReasons { get; set; }

        [JsonIgnore]
        public List<Guid> Chromatograms { get; set; }

        /// <summary>
        /// ResourceManager.GetString returns null for a missing key, so a detector without a
        /// resource entry is shown by its enum name rather than a blank label.
        /// </summary>
        private static string GetDetectorName(string detector)
        {
            var name = Resources.Resources.ResourceManager.GetString($"VmDetectorName{detector}", Resources.Resources.Culture);

            return name ?? detector;
        }

        private static string GetMixtureName(string mixture)
        {
            var name = Resources.Resources.ResourceManager.GetString($"VmMixtureName{mixture}", Resources.Resources.Culture);
            return name ?? mixture;
        }

        /// <summary>
        /// Public so that callers can localize the keys of FailureReasons. An argument X looks up
        /// VmFailureReasonTypeX, and the argument comes back unchanged when no resource matches.
        /// </summary>
        public static string GetFailureReasonTypeName(string mixture)
        {
            var name = Resources.Resources.ResourceManager.GetString($"VmFailureReasonType{mixture}", Resources.Resources.Culture);
            return name ?? mixture;
        }

        /// <summary>
        /// Sets all five unit labels from Detector, and every branch assigns all five, so nothing
        /// from an earlier call survives. FID channels and ECD use MeasureUnitmcl and
        /// MeasureUnitmgml for volume and concentration, while the other cases use MeasureUnitcm3
        /// and MeasureUnitvolperc. ECD, TCD and MSD report noise and drift in MeasureUnitV and
        /// MeasureUnitVh; the rest use MeasureUnitA and MeasureUnitAh.
        /// </summary>
        private void FillMeasureUnits()
        {
            switch (Detector)
            {
                case VerificationDetector.FIDChannelA:
                case VerificationDetector.FIDChannelB:
                    MeasureUnitVolume = Resources.Resources.MeasureUnitmcl;
                    MeasureUnitConcentration = Resources.Resources.MeasureUnitmgml;
                    MeasureUnitNoise = Resources.Resources.MeasureUnitA;
                    MeasureUnitDrift = Resources.Resources.MeasureUnitAh;
                    MeasureUnitDetectionLimit = Resources.Resources.MeasureUnitgCs;
                    break;
                // Same units as the FID channels except volume and concentration, which follow the
                // TCD group.
                case VerificationDetector.FPD:
                    MeasureUnitVolume = Resources.Resources.MeasureUnitcm3;
                    MeasureUnitConcentration = Resources.Resources.MeasureUnitvolperc;
                    MeasureUnitNoise = Resources.Resources.MeasureUnitA;
                    MeasureUnitDrift = Resources.Resources.MeasureUnitAh;
                    MeasureUnitDetectionLimit = Resources.Resources.MeasureUnitgCs;
                    break;
                case VerificationDetector.ECD:
                    MeasureUnitVolume = Resources.Resources.MeasureUnitmcl;
                    MeasureUnitConcentration = Resources.Resources.MeasureUnitmgml;
                    MeasureUnitDetectionLimit = Resources.Resources.MeasureUnitgcm3;
                    MeasureUnitNoise = Resources.Resources.MeasureUnitV;
                    MeasureUnitDrift = Resources.Resources.MeasureUnitVh;
                    break;
                case VerificationDetector.TCD1:
                case VerificationDetector.TCD3:
                case VerificationDetector.TCD4:
                case VerificationDetector.MSD:
                    MeasureUnitVolume = Resources.Resources.MeasureUnitcm3;
                    MeasureUnitConcentration = Resources.Resources.MeasureUnitvolperc;
                    MeasureUnitNoise = Resources.Resources.MeasureUnitV;
                    MeasureUnitDrift = Resources.Resources.MeasureUnitVh;
                    MeasureUnitDetectionLimit = Resources.Resources.MeasureUnitgcm3;
                    break;
                // Matches the default branch except for the detection-limit unit, which is
                // MeasureUnitgSs instead of MeasureUnitgCs.
                case VerificationDetector.UnsupportedDetector:
                    MeasureUnitVolume = Resources.Resources.MeasureUnitcm3;
                    MeasureUnitConcentration = Resources.Resources.MeasureUnitvolperc;
                    MeasureUnitNoise = Resources.Resources.MeasureUnitA;
                    MeasureUnitDrift = Resources.Resources.MeasureUnitAh;
                    MeasureUnitDetectionLimit = Resources.Resources.MeasureUnitgSs;
                    break;
                // Reached by any enum member without a case of its own, not only the one named in
                // the existing comment.
                default: // Для EmptyDetector
                    MeasureUnitVolume = Resources.Resources.MeasureUnitcm3;
                    MeasureUnitConcentration = Resources.Resources.MeasureUnitvolperc;
                    MeasureUnitNoise = Resources.Resources.MeasureUnitA;
                    MeasureUnitDrift = Resources.Resources.MeasureUnitAh;
                    MeasureUnitDetectionLimit = Resources.Resources.MeasureUnitgCs;
                    break;
            }
        }

        /// <summary>
        /// Detector still holds its default enum value here, so the units come from whichever
        /// branch matches that value. The identification fields and QR strings stay null.
        /// </summary>
        public VerificationResultViewModel()
        {
            Times = new List<double>();
            Areas = new List<double>();
            FillMeasureUnits();
        }

        /// <summary>
        /// Throws NullReferenceException on a null model; use Init when the record may be missing.
        /// The QR code depends only on ServerId, and FillMeasureUnits runs only after Detector has
        /// been copied.
        /// </summary>
        public VerificationResultViewModel(VerificationResult model)
        {
            Id = model.Id;
            Created = model.Created;
            IsOk = model.IsOk;
            ChannelNum = model.ChannelNum;
            Column = model.Column;
            DeviceNum = model.DeviceNum;
            DetectorNum = model.DetectorNum;

            Detector = model.Detector;
            Mixture = model.Mixture;
            Component = model.Component;
            Concentration = model.Concentration;
            Volume = model.Volume;
            Consumption = model.Consumption;
            Division = model.Division;

            ValveTemp = model.ValveTemp;
            ValvePressure = model.ValvePressure;
            Voltage = model.Voltage;
            Frequency = model.Frequency;
            Temperature = model.Temperature;
            Pressure = model.Pressure;

            TimeRSD = model.TimeRSD;
            TimeRSDCheck = model.TimeRSDCheck;
            AreaRSD = model.AreaRSD;
            AreaRSDCheck = model.AreaRSDCheck;

            Noise = model.Noise;
            NoiseCheck = model.NoiseCheck;

            Drift = model.Drift;
            DriftCheck = model.DriftCheck;

            DetectionLimit = model.DetectionLimit;
            DetectionLimitCheck = model.DetectionLimitCheck;

            // The lists and failure reasons are assigned by reference from the record, not
            // rebuilt.
            Times = model.Times;
            Areas = model.Areas;

            Chromatograms = model.Chromatograms;

            FailureReasons = model.FailureReasons;

            // Если есть данные про идентификатор, то деконструируем параметры Json в список
            if (model.Parameters != null && model.Parameters.TryGetValue("IdentificationRequest", out var requestObject) && requestObject != null)
            {
                // The cast throws InvalidCastException if the stored value is not a JObject;
                // ToObject then maps its properties onto VerificationIdentifyRequest by
                // Newtonsoft.Json rules.
                var identificationRequest = ((JObject)requestObject).ToObject<VerificationIdentifyRequest>();
                Instrument_UUID = identificationRequest.Instrument_UUID.ToString();
                MixtureNumber = identificationRequest.Mixture.Number;
                MixtureDate_Until = identificationRequest.Mixture.Date_Until.ToString();
                Owner = identificationRequest.Owner;
                Module_List = identificationRequest.Module_List;
                PO_Name = identificationRequest.PO_Name;
                PO_Version = identificationRequest.PO_Version;
                Metrology_Part_Name = identificationRequest.Metrology_Part_Name;
                Metrology_Part_Version = identificationRequest.Metrology_Part_Version;
                Metrology_Part_Hash = identificationRequest.Metrology_Part_Hash;
                Metrology_Part_Hash_Algorithm = identificationRequest.Metrology_Part_Hash_Algorithm;
            }
            else
            {
                // Empty strings, so every identification field holds a non-null string in both
                // branches.
                Instrument_UUID = "";
                MixtureNumber = "";
                MixtureDate_Until = "";
                Owner = "";
                Module_List = "";
                PO_Name = "";
                PO_Version = "";
                Metrology_Part_Name = "";
                Metrology_Part_Version = "";
                Metrology_Part_Hash = "";
                Metrology_Part_Hash_Algorithm = "";
            }

            // An empty server id gives the fixed text "QR" and an empty image string, and no QR
            // code is generated.
            if (model.ServerId == Guid.Empty)
            {
                QrCodeText = "QR";
                QrCodeImage = "";
            }
            else
            {                
                // Guid.ToString uses the hyphenated 36-character form, so the text is the prefix
                // followed by xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx.
                QrCodeText = _verificationURL + model.ServerId.ToString();
                // ECC level Q lets roughly a quarter of the symbol be damaged and still decode.
                var qrCodeData = _QRCodeGenerator.CreateQrCode(QrCodeText, QRCodeGenerator.ECCLevel.Q);
                var qrCode = new QRCode(qrCodeData);
                using (var memoryStream = new MemoryStream())
                {
                    // 3 pixels per QR module; the bitmap is disposed once the PNG has been written
                    // to the stream.
                    using (var bitmap = qrCode.GetGraphic(3))
                    {
                        bitmap.Save(memoryStream, ImageFormat.Png);                        
                        // The PNG bytes are embedded as base64 in the data URI, so the page needs
                        // no separate image request.
                        QrCodeImage = $"data:image/png;base64,{Convert.ToBase64String(memoryStream.GetBuffer())}";
                    }
                }
            }

            // Runs last so that it sees the Detector copied from the record.
            FillMeasureUnits();
        }

        /// <summary>
        /// Null-tolerant factory: a null record gives null instead of the NullReferenceException
        /// the constructor would throw on model.Id.
        /// </summary>
        public static VerificationResultViewModel Init(VerificationResult model)
        {
            if (model == null)
                return null;
            return new VerificationResultViewModel(model);
        }
    }
}

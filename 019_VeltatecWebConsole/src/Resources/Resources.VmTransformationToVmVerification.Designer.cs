namespace Veltatec.WebConsole.Resources {
    public partial class Resources {
        public static string VmTransformationFormulaNameMolarFractionToMassFraction {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMolarFractionToMassFraction", resourceCulture);
            }
        }

        public static string VmTransformationFormulaNameMolarFractionToMassPPM {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMolarFractionToMassPPM", resourceCulture);
            }
        }

        public static string VmTransformationFormulaNameMolarFractionToVolFraction {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMolarFractionToVolFraction", resourceCulture);
            }
        }

        public static string VmTransformationFormulaNameMolarFractionToVolFractionLiquid {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMolarFractionToVolFractionLiquid", resourceCulture);
            }
        }

        public static string VmTransformationFormulaNameMolarFractionToVolPPM {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMolarFractionToVolPPM", resourceCulture);
            }
        }

        public static string VmTransformationFormulaNameMolarFractionToVolPPMAGCC {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMolarFractionToVolPPMAGCC", resourceCulture);
            }
        }

        public static string VmTransformationFormulaNameNone {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameNone", resourceCulture);
            }
        }

        public static string VmTransformationFormulaNamePPMToFraction {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNamePPMToFraction", resourceCulture);
            }
        }

        public static string VmTrendsByComponentDateFrom {
            get {
                return ResourceManager.GetString("VmTrendsByComponentDateFrom", resourceCulture);
            }
        }

        public static string VmTrendsByComponentDateTo {
            get {
                return ResourceManager.GetString("VmTrendsByComponentDateTo", resourceCulture);
            }
        }

        public static string VmTrendsByComponentFlowNumber {
            get {
                return ResourceManager.GetString("VmTrendsByComponentFlowNumber", resourceCulture);
            }
        }

        public static string VmTrendsByComponentFlowNumberAll {
            get {
                return ResourceManager.GetString("VmTrendsByComponentFlowNumberAll", resourceCulture);
            }
        }

        public static string VmTrendsByComponentName {
            get {
                return ResourceManager.GetString("VmTrendsByComponentName", resourceCulture);
            }
        }

        public static string VmTrendsByComponentNameId {
            get {
                return ResourceManager.GetString("VmTrendsByComponentNameId", resourceCulture);
            }
        }

        public static string VmTrendsByComponentTrendName {
            get {
                return ResourceManager.GetString("VmTrendsByComponentTrendName", resourceCulture);
            }
        }

        public static string VmTrendsByComponentTrendNameId {
            get {
                return ResourceManager.GetString("VmTrendsByComponentTrendNameId", resourceCulture);
            }
        }

        public static string VmTrendsDateFrom {
            get {
                return ResourceManager.GetString("VmTrendsDateFrom", resourceCulture);
            }
        }

        public static string VmTrendsDateTo {
            get {
                return ResourceManager.GetString("VmTrendsDateTo", resourceCulture);
            }
        }

        public static string VmTrendsFlowNumber {
            get {
                return ResourceManager.GetString("VmTrendsFlowNumber", resourceCulture);
            }
        }

        public static string VmTrendsFlowNumberAll {
            get {
                return ResourceManager.GetString("VmTrendsFlowNumberAll", resourceCulture);
            }
        }

        public static string VmTrendsGroupBy {
            get {
                return ResourceManager.GetString("VmTrendsGroupBy", resourceCulture);
            }
        }

        public static string VmTrendsGroupByDay {
            get {
                return ResourceManager.GetString("VmTrendsGroupByDay", resourceCulture);
            }
        }

        public static string VmTrendsGroupByHour {
            get {
                return ResourceManager.GetString("VmTrendsGroupByHour", resourceCulture);
            }
        }

        public static string VmTrendsGroupByMonth {
            get {
                return ResourceManager.GetString("VmTrendsGroupByMonth", resourceCulture);
            }
        }

        public static string VmTrendsGroupByNone {
            get {
                return ResourceManager.GetString("VmTrendsGroupByNone", resourceCulture);
            }
        }

        public static string VmTrendsGroupByWeek {
            get {
                return ResourceManager.GetString("VmTrendsGroupByWeek", resourceCulture);
            }
        }

        public static string VmTrendsGroupByYear {
            get {
                return ResourceManager.GetString("VmTrendsGroupByYear", resourceCulture);
            }
        }

        public static string VmTrendsName {
            get {
                return ResourceManager.GetString("VmTrendsName", resourceCulture);
            }
        }

        public static string VmTrendsNameId {
            get {
                return ResourceManager.GetString("VmTrendsNameId", resourceCulture);
            }
        }

        public static string VmVerificationCalibrationRunCount {
            get {
                return ResourceManager.GetString("VmVerificationCalibrationRunCount", resourceCulture);
            }
        }

        public static string VmVerificationResultsAreaRSD {
            get {
                return ResourceManager.GetString("VmVerificationResultsAreaRSD", resourceCulture);
            }
        }

        public static string VmVerificationResultsAreas {
            get {
                return ResourceManager.GetString("VmVerificationResultsAreas", resourceCulture);
            }
        }

        public static string VmVerificationResultsAverage {
            get {
                return ResourceManager.GetString("VmVerificationResultsAverage", resourceCulture);
            }
        }

        public static string VmVerificationResultsChannelNum {
            get {
                return ResourceManager.GetString("VmVerificationResultsChannelNum", resourceCulture);
            }
        }

        public static string VmVerificationResultsColumn {
            get {
                return ResourceManager.GetString("VmVerificationResultsColumn", resourceCulture);
            }
        }

        public static string VmVerificationResultsComponent {
            get {
                return ResourceManager.GetString("VmVerificationResultsComponent", resourceCulture);
            }
        }

        public static string VmVerificationResultsConcentration {
            get {
                return ResourceManager.GetString("VmVerificationResultsConcentration", resourceCulture);
            }
        }

        public static string VmVerificationResultsConsumption {
            get {
                return ResourceManager.GetString("VmVerificationResultsConsumption", resourceCulture);
            }
        }

        public static string VmVerificationResultsCreated {
            get {
                return ResourceManager.GetString("VmVerificationResultsCreated", resourceCulture);
            }
        }

        public static string VmVerificationResultsDetectionLimit {
            get {
                return ResourceManager.GetString("VmVerificationResultsDetectionLimit", resourceCulture);
            }
        }

        public static string VmVerificationResultsDetector {
            get {
                return ResourceManager.GetString("VmVerificationResultsDetector", resourceCulture);
            }
        }

        public static string VmVerificationResultsDetectorNum {
            get {
                return ResourceManager.GetString("VmVerificationResultsDetectorNum", resourceCulture);
            }
        }

        public static string VmVerificationResultsDeviceNum {
            get {
                return ResourceManager.GetString("VmVerificationResultsDeviceNum", resourceCulture);
            }
        }

        public static string VmVerificationResultsDivision {
            get {
                return ResourceManager.GetString("VmVerificationResultsDivision", resourceCulture);
            }
        }

        public static string VmVerificationResultsDrift {
            get {
                return ResourceManager.GetString("VmVerificationResultsDrift", resourceCulture);
            }
        }

        public static string VmVerificationResultsFailureReasonText {
            get {
                return ResourceManager.GetString("VmVerificationResultsFailureReasonText", resourceCulture);
            }
        }

        public static string VmVerificationResultsFailureReasonType {
            get {
                return ResourceManager.GetString("VmVerificationResultsFailureReasonType", resourceCulture);
            }
        }

        public static string VmVerificationResultsFrequency {
            get {
                return ResourceManager.GetString("VmVerificationResultsFrequency", resourceCulture);
            }
        }

        public static string VmVerificationResultsInstrument_UUID {
            get {
                return ResourceManager.GetString("VmVerificationResultsInstrument_UUID", resourceCulture);
            }
        }

        public static string VmVerificationResultsIsOk {
            get {
                return ResourceManager.GetString("VmVerificationResultsIsOk", resourceCulture);
            }
        }

        public static string VmVerificationResultsMethod {
            get {
                return ResourceManager.GetString("VmVerificationResultsMethod", resourceCulture);
            }
        }

        public static string VmVerificationResultsMetrology_Part_Hash {
            get {
                return ResourceManager.GetString("VmVerificationResultsMetrology_Part_Hash", resourceCulture);
            }
        }

        public static string VmVerificationResultsMetrology_Part_Hash_Algorithm {
            get {
                return ResourceManager.GetString("VmVerificationResultsMetrology_Part_Hash_Algorithm", resourceCulture);
            }
        }

        public static string VmVerificationResultsMetrology_Part_Name {
            get {
                return ResourceManager.GetString("VmVerificationResultsMetrology_Part_Name", resourceCulture);
            }
        }

        public static string VmVerificationResultsMetrology_Part_Version {
            get {
                return ResourceManager.GetString("VmVerificationResultsMetrology_Part_Version", resourceCulture);
            }
        }

        public static string VmVerificationResultsMixture {
            get {
                return ResourceManager.GetString("VmVerificationResultsMixture", resourceCulture);
            }
        }

        public static string VmVerificationResultsMixtureDate_Until {
            get {
                return ResourceManager.GetString("VmVerificationResultsMixtureDate_Until", resourceCulture);
            }
        }

        public static string VmVerificationResultsMixtureNumber {
            get {
                return ResourceManager.GetString("VmVerificationResultsMixtureNumber", resourceCulture);
            }
        }

        public static string VmVerificationResultsModule_List {
            get {
                return ResourceManager.GetString("VmVerificationResultsModule_List", resourceCulture);
            }
        }

        public static string VmVerificationResultsNoise {
            get {
                return ResourceManager.GetString("VmVerificationResultsNoise", resourceCulture);
            }
        }

        public static string VmVerificationResultsNormName {
            get {
                return ResourceManager.GetString("VmVerificationResultsNormName", resourceCulture);
            }
        }

        public static string VmVerificationResultsNormValue {
            get {
                return ResourceManager.GetString("VmVerificationResultsNormValue", resourceCulture);
            }
        }

        public static string VmVerificationResultsNullMethod {
            get {
                return ResourceManager.GetString("VmVerificationResultsNullMethod", resourceCulture);
            }
        }

        public static string VmVerificationResultsOwner {
            get {
                return ResourceManager.GetString("VmVerificationResultsOwner", resourceCulture);
            }
        }

        public static string VmVerificationResultsParameterCheck {
            get {
                return ResourceManager.GetString("VmVerificationResultsParameterCheck", resourceCulture);
            }
        }

        public static string VmVerificationResultsParameterName {
            get {
                return ResourceManager.GetString("VmVerificationResultsParameterName", resourceCulture);
            }
        }

        public static string VmVerificationResultsParameterPassed {
            get {
                return ResourceManager.GetString("VmVerificationResultsParameterPassed", resourceCulture);
            }
        }

        public static string VmVerificationResultsParameterPassedNo {
            get {
                return ResourceManager.GetString("VmVerificationResultsParameterPassedNo", resourceCulture);
            }
        }

        public static string VmVerificationResultsParameterPassedYes {
            get {
                return ResourceManager.GetString("VmVerificationResultsParameterPassedYes", resourceCulture);
            }
        }

        public static string VmVerificationResultsParameterValue {
            get {
                return ResourceManager.GetString("VmVerificationResultsParameterValue", resourceCulture);
            }
        }

        public static string VmVerificationResultsPO_Name {
            get {
                return ResourceManager.GetString("VmVerificationResultsPO_Name", resourceCulture);
            }
        }

        public static string VmVerificationResultsPO_Version {
            get {
                return ResourceManager.GetString("VmVerificationResultsPO_Version", resourceCulture);
            }
        }

        public static string VmVerificationResultsPressure {
            get {
                return ResourceManager.GetString("VmVerificationResultsPressure", resourceCulture);
            }
        }

        public static string VmVerificationResultsPressureSensorId {
            get {
                return ResourceManager.GetString("VmVerificationResultsPressureSensorId", resourceCulture);
            }
        }

        public static string VmVerificationResultsTemperature {
            get {
                return ResourceManager.GetString("VmVerificationResultsTemperature", resourceCulture);
            }
        }

        public static string VmVerificationResultsTemperatureSensorId {
            get {
                return ResourceManager.GetString("VmVerificationResultsTemperatureSensorId", resourceCulture);
            }
        }

        public static string VmVerificationResultsTimeRSD {
            get {
                return ResourceManager.GetString("VmVerificationResultsTimeRSD", resourceCulture);
            }
        }

        public static string VmVerificationResultsTimes {
            get {
                return ResourceManager.GetString("VmVerificationResultsTimes", resourceCulture);
            }
        }

        public static string VmVerificationResultsValvePressure {
            get {
                return ResourceManager.GetString("VmVerificationResultsValvePressure", resourceCulture);
            }
        }

        public static string VmVerificationResultsValveTemp {
            get {
                return ResourceManager.GetString("VmVerificationResultsValveTemp", resourceCulture);
            }
        }

        public static string VmVerificationResultsVoltage {
            get {
                return ResourceManager.GetString("VmVerificationResultsVoltage", resourceCulture);
            }
        }

        public static string VmVerificationResultsVolume {
            get {
                return ResourceManager.GetString("VmVerificationResultsVolume", resourceCulture);
            }
        }
    }
}

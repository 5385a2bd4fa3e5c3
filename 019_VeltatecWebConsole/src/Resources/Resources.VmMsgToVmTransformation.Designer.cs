namespace Veltatec.WebConsole.Resources {
    public partial class Resources {

        public static string VmMsgSensorSafeZoneType {
            get {
                return ResourceManager.GetString("VmMsgSensorSafeZoneType", resourceCulture);
            }
        }
        
        public static string VmMsgStartupCalibrationTime {
            get {
                return ResourceManager.GetString("VmMsgStartupCalibrationTime", resourceCulture);
            }
        }
        
        public static string VmMsgStartupConditioningTime {
            get {
                return ResourceManager.GetString("VmMsgStartupConditioningTime", resourceCulture);
            }
        }
        
        public static string VmMsgStartupIsAlwaysChangeFlowAtStart {
            get {
                return ResourceManager.GetString("VmMsgStartupIsAlwaysChangeFlowAtStart", resourceCulture);
            }
        }
        
        public static string VmMsgStartupIsAutomationEnabled {
            get {
                return ResourceManager.GetString("VmMsgStartupIsAutomationEnabled", resourceCulture);
            }
        }
        
        public static string VmMsgStartupIsRebootOnPowerError {
            get {
                return ResourceManager.GetString("VmMsgStartupIsRebootOnPowerError", resourceCulture);
            }
        }
        
        public static string VmMsgStartupIsSequentialMode {
            get {
                return ResourceManager.GetString("VmMsgStartupIsSequentialMode", resourceCulture);
            }
        }
        
        public static string VmMsgStartupIsSetMethodsOnChangeFlow {
            get {
                return ResourceManager.GetString("VmMsgStartupIsSetMethodsOnChangeFlow", resourceCulture);
            }
        }
        
        public static string VmMsgStartupIsStopFlowBeforeAnalysis {
            get {
                return ResourceManager.GetString("VmMsgStartupIsStopFlowBeforeAnalysis", resourceCulture);
            }
        }
        
        public static string VmMsgStartupIsStopFlowOnIdle {
            get {
                return ResourceManager.GetString("VmMsgStartupIsStopFlowOnIdle", resourceCulture);
            }
        }
        
        public static string VmMsgStartupNextSequentialTaskDelay {
            get {
                return ResourceManager.GetString("VmMsgStartupNextSequentialTaskDelay", resourceCulture);
            }
        }
        
        public static string VmMsgStartupPressureSourceId {
            get {
                return ResourceManager.GetString("VmMsgStartupPressureSourceId", resourceCulture);
            }
        }
        
        public static string VmMsgStartupPurgeTime {
            get {
                return ResourceManager.GetString("VmMsgStartupPurgeTime", resourceCulture);
            }
        }
        
        public static string VmMsgStartupPurgeTimeEx {
            get {
                return ResourceManager.GetString("VmMsgStartupPurgeTimeEx", resourceCulture);
            }
        }
        
        public static string VmPeakArea {
            get {
                return ResourceManager.GetString("VmPeakArea", resourceCulture);
            }
        }
        
        public static string VmPeakAreaError {
            get {
                return ResourceManager.GetString("VmPeakAreaError", resourceCulture);
            }
        }
        
        public static string VmPeakConcentration {
            get {
                return ResourceManager.GetString("VmPeakConcentration", resourceCulture);
            }
        }
        
        public static string VmPeakConcentrationError {
            get {
                return ResourceManager.GetString("VmPeakConcentrationError", resourceCulture);
            }
        }
        
        public static string VmPeakHeight {
            get {
                return ResourceManager.GetString("VmPeakHeight", resourceCulture);
            }
        }
        
        public static string VmPeakHeightError {
            get {
                return ResourceManager.GetString("VmPeakHeightError", resourceCulture);
            }
        }
        
        public static string VmPeakLessThanLower {
            get {
                return ResourceManager.GetString("VmPeakLessThanLower", resourceCulture);
            }
        }
        
        public static string VmPeakMsgOutOfRange {
            get {
                return ResourceManager.GetString("VmPeakMsgOutOfRange", resourceCulture);
            }
        }
        
        public static string VmPeakMsgTimeBias {
            get {
                return ResourceManager.GetString("VmPeakMsgTimeBias", resourceCulture);
            }
        }
        
        public static string VmPeakName {
            get {
                return ResourceManager.GetString("VmPeakName", resourceCulture);
            }
        }
        
        public static string VmPeakPlatesCount {
            get {
                return ResourceManager.GetString("VmPeakPlatesCount", resourceCulture);
            }
        }
        
        public static string VmPeakPlatesCountError {
            get {
                return ResourceManager.GetString("VmPeakPlatesCountError", resourceCulture);
            }
        }
        
        public static string VmPeakRelativeComponent {
            get {
                return ResourceManager.GetString("VmPeakRelativeComponent", resourceCulture);
            }
        }
        
        public static string VmPeakRelativeComponentName {
            get {
                return ResourceManager.GetString("VmPeakRelativeComponentName", resourceCulture);
            }
        }
        
        public static string VmPeakRjMax {
            get {
                return ResourceManager.GetString("VmPeakRjMax", resourceCulture);
            }
        }
        
        public static string VmPeakRjMaxError {
            get {
                return ResourceManager.GetString("VmPeakRjMaxError", resourceCulture);
            }
        }
        
        public static string VmPeakTime {
            get {
                return ResourceManager.GetString("VmPeakTime", resourceCulture);
            }
        }
        
        public static string VmPeakUConcentration {
            get {
                return ResourceManager.GetString("VmPeakUConcentration", resourceCulture);
            }
        }
        
        public static string VmPeakUnit {
            get {
                return ResourceManager.GetString("VmPeakUnit", resourceCulture);
            }
        }
        
        public static string VmPeakWidth05h {
            get {
                return ResourceManager.GetString("VmPeakWidth05h", resourceCulture);
            }
        }
        
        public static string VmPeakWidth05hError {
            get {
                return ResourceManager.GetString("VmPeakWidth05hError", resourceCulture);
            }
        }
        
        public static string VmPropertyName {
            get {
                return ResourceManager.GetString("VmPropertyName", resourceCulture);
            }
        }
        
        public static string VmPropertyUValue {
            get {
                return ResourceManager.GetString("VmPropertyUValue", resourceCulture);
            }
        }
        
        public static string VmPropertyValue {
            get {
                return ResourceManager.GetString("VmPropertyValue", resourceCulture);
            }
        }
        
        public static string VmPUKDefaultClosed {
            get {
                return ResourceManager.GetString("VmPUKDefaultClosed", resourceCulture);
            }
        }
        
        public static string VmPUKDefaultOpen {
            get {
                return ResourceManager.GetString("VmPUKDefaultOpen", resourceCulture);
            }
        }
        
        public static string VmPUKErrorFlowCount {
            get {
                return ResourceManager.GetString("VmPUKErrorFlowCount", resourceCulture);
            }
        }
        
        public static string VmPUKFlowCount {
            get {
                return ResourceManager.GetString("VmPUKFlowCount", resourceCulture);
            }
        }
        
        public static string VmPUKTableTitleFlowNumber {
            get {
                return ResourceManager.GetString("VmPUKTableTitleFlowNumber", resourceCulture);
            }
        }
        
        public static string VmPUKTableTitleValveNumber {
            get {
                return ResourceManager.GetString("VmPUKTableTitleValveNumber", resourceCulture);
            }
        }
        
        public static string VmPUKValveNumbers {
            get {
                return ResourceManager.GetString("VmPUKValveNumbers", resourceCulture);
            }
        }
        
        public static string VmPUKValveType {
            get {
                return ResourceManager.GetString("VmPUKValveType", resourceCulture);
            }
        }
        
        public static string VmRangeError {
            get {
                return ResourceManager.GetString("VmRangeError", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseFactorByName {
            get {
                return ResourceManager.GetString("VmRelativeResponseFactorByName", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseFactorFactorK {
            get {
                return ResourceManager.GetString("VmRelativeResponseFactorFactorK", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseFactorFactorN {
            get {
                return ResourceManager.GetString("VmRelativeResponseFactorFactorN", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseFactorMultiplierK {
            get {
                return ResourceManager.GetString("VmRelativeResponseFactorMultiplierK", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseFactorMultiplierN {
            get {
                return ResourceManager.GetString("VmRelativeResponseFactorMultiplierN", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseFactorName {
            get {
                return ResourceManager.GetString("VmRelativeResponseFactorName", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableCalibrationType {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableCalibrationType", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableCalibrationTypeLinear {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableCalibrationTypeLinear", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableCalibrationTypeNonLinear {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableCalibrationTypeNonLinear", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableChromatogram1 {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableChromatogram1", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableChromatogram2 {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableChromatogram2", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableChromatogram3 {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableChromatogram3", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableCreated {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableCreated", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableFactors {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableFactors", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableFlowNumber {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableFlowNumber", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableIsActive {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableIsActive", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableIsManual {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableIsManual", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableIsUsed {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableIsUsed", resourceCulture);
            }
        }
        
        public static string VmRelativeResponseTableName {
            get {
                return ResourceManager.GetString("VmRelativeResponseTableName", resourceCulture);
            }
        }
        
        public static string VmReportArea {
            get {
                return ResourceManager.GetString("VmReportArea", resourceCulture);
            }
        }
        
        public static string VmReportDevice {
            get {
                return ResourceManager.GetString("VmReportDevice", resourceCulture);
            }
        }
        
        public static string VmReportFooter {
            get {
                return ResourceManager.GetString("VmReportFooter", resourceCulture);
            }
        }
        
        public static string VmReportGroupByDay {
            get {
                return ResourceManager.GetString("VmReportGroupByDay", resourceCulture);
            }
        }
        
        public static string VmReportGroupByHour {
            get {
                return ResourceManager.GetString("VmReportGroupByHour", resourceCulture);
            }
        }
        
        public static string VmReportGroupByMonth {
            get {
                return ResourceManager.GetString("VmReportGroupByMonth", resourceCulture);
            }
        }
        
        public static string VmReportGroupByWeek {
            get {
                return ResourceManager.GetString("VmReportGroupByWeek", resourceCulture);
            }
        }
        
        public static string VmReportGroupByYear {
            get {
                return ResourceManager.GetString("VmReportGroupByYear", resourceCulture);
            }
        }
        
        public static string VmReportHeader {
            get {
                return ResourceManager.GetString("VmReportHeader", resourceCulture);
            }
        }
        
        public static string VmReportHeight {
            get {
                return ResourceManager.GetString("VmReportHeight", resourceCulture);
            }
        }
        
        public static string VmReportMiddleDateFrom {
            get {
                return ResourceManager.GetString("VmReportMiddleDateFrom", resourceCulture);
            }
        }
        
        public static string VmReportMiddleFlowNumber {
            get {
                return ResourceManager.GetString("VmReportMiddleFlowNumber", resourceCulture);
            }
        }
        
        public static string VmReportMiddleGroupBy {
            get {
                return ResourceManager.GetString("VmReportMiddleGroupBy", resourceCulture);
            }
        }
        
        public static string VmReportMiddleGroupByDay {
            get {
                return ResourceManager.GetString("VmReportMiddleGroupByDay", resourceCulture);
            }
        }
        
        public static string VmReportMiddleGroupByHour {
            get {
                return ResourceManager.GetString("VmReportMiddleGroupByHour", resourceCulture);
            }
        }
        
        public static string VmReportMiddleGroupByMonth {
            get {
                return ResourceManager.GetString("VmReportMiddleGroupByMonth", resourceCulture);
            }
        }
        
        public static string VmReportMiddleGroupByNone {
            get {
                return ResourceManager.GetString("VmReportMiddleGroupByNone", resourceCulture);
            }
        }
        
        public static string VmReportMiddleGroupByWeek {
            get {
                return ResourceManager.GetString("VmReportMiddleGroupByWeek", resourceCulture);
            }
        }
        
        public static string VmReportMiddleGroupByYear {
            get {
                return ResourceManager.GetString("VmReportMiddleGroupByYear", resourceCulture);
            }
        }
        
        public static string VmReportMiddleRangeDateTo {
            get {
                return ResourceManager.GetString("VmReportMiddleRangeDateTo", resourceCulture);
            }
        }
        
        public static string VmReportTime {
            get {
                return ResourceManager.GetString("VmReportTime", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionCode {
            get {
                return ResourceManager.GetString("VmSchedulerActionCode", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionName {
            get {
                return ResourceManager.GetString("VmSchedulerActionName", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisAbsoluteCalibration {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisAbsoluteCalibration", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisDemo {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisDemo", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGenericCalibration {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGenericCalibration", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost3137172008 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost3137172008", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost3137172008AbsoluteCalibration {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost3137172008AbsoluteCalibration", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost3137172020B {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost3137172020B", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost3137172020C2 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost3137172020C2", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost347232021 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost347232021", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost347232021Linear {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost347232021Linear", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost352282024 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost352282024", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost533672009 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost533672009", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost533672009AbsoluteCalibration {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost533672009AbsoluteCalibration", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameAnalysisGost533672009Linear {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameAnalysisGost533672009Linear", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationControlGost3137172020C2 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationControlGost3137172020C2", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationDemo {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationDemo", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationGost3137172008 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationGost3137172008", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationGost3137172020B {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationGost3137172020B", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationGost3137172020C2 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationGost3137172020C2", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationGost347232021 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationGost347232021", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationGost347232021Linear {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationGost347232021Linear", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationGost352282024 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationGost352282024", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationGost533672009 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationGost533672009", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationGost533672009Linear {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationGost533672009Linear", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCalibrationStatic {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCalibrationStatic", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameChangeFlow {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameChangeFlow", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameConditioning {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameConditioning", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameControlGost3137172008 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameControlGost3137172008", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameCooling {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameCooling", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameGenericCalibration {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameGenericCalibration", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameManualAnalysis {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameManualAnalysis", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameStopFlow {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameStopFlow", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameValidation {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameValidation", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameVerificationPGH1000 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameVerificationPGH1000", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameVerificationPGH10001 {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameVerificationPGH10001", resourceCulture);
            }
        }
        
        public static string VmSchedulerActionNameVerificationPGH10001Demo {
            get {
                return ResourceManager.GetString("VmSchedulerActionNameVerificationPGH10001Demo", resourceCulture);
            }
        }
        
        public static string VmSchedulerDayOfMonthStr {
            get {
                return ResourceManager.GetString("VmSchedulerDayOfMonthStr", resourceCulture);
            }
        }
        
        public static string VmSchedulerDayOfWeekStr {
            get {
                return ResourceManager.GetString("VmSchedulerDayOfWeekStr", resourceCulture);
            }
        }
        
        public static string VmSchedulerFlowNumber {
            get {
                return ResourceManager.GetString("VmSchedulerFlowNumber", resourceCulture);
            }
        }
        
        public static string VmSchedulerHourStr {
            get {
                return ResourceManager.GetString("VmSchedulerHourStr", resourceCulture);
            }
        }
        
        public static string VmSchedulerIsActive {
            get {
                return ResourceManager.GetString("VmSchedulerIsActive", resourceCulture);
            }
        }
        
        public static string VmSchedulerMinuteStr {
            get {
                return ResourceManager.GetString("VmSchedulerMinuteStr", resourceCulture);
            }
        }
        
        public static string VmSchedulerMonthStr {
            get {
                return ResourceManager.GetString("VmSchedulerMonthStr", resourceCulture);
            }
        }
        
        public static string VmSchedulerRunActionCode {
            get {
                return ResourceManager.GetString("VmSchedulerRunActionCode", resourceCulture);
            }
        }
        
        public static string VmSchedulerRunCalibrationCheck {
            get {
                return ResourceManager.GetString("VmSchedulerRunCalibrationCheck", resourceCulture);
            }
        }
        
        public static string VmSchedulerRunFlowNumber {
            get {
                return ResourceManager.GetString("VmSchedulerRunFlowNumber", resourceCulture);
            }
        }
        
        public static string VmSchedulerRunFormula {
            get {
                return ResourceManager.GetString("VmSchedulerRunFormula", resourceCulture);
            }
        }
        
        public static string VmSchedulerRunIsPartialCalibration {
            get {
                return ResourceManager.GetString("VmSchedulerRunIsPartialCalibration", resourceCulture);
            }
        }
        
        public static string VmSchedulerRunMixtureTitle {
            get {
                return ResourceManager.GetString("VmSchedulerRunMixtureTitle", resourceCulture);
            }
        }
        
        public static string VmSchedulerRunNumMixtures {
            get {
                return ResourceManager.GetString("VmSchedulerRunNumMixtures", resourceCulture);
            }
        }
        
        public static string VmSchedulerRunNumPoints {
            get {
                return ResourceManager.GetString("VmSchedulerRunNumPoints", resourceCulture);
            }
        }
        
        public static string VmSchedulerSecondStr {
            get {
                return ResourceManager.GetString("VmSchedulerSecondStr", resourceCulture);
            }
        }
        
        public static string VmSchedulerTimeAction {
            get {
                return ResourceManager.GetString("VmSchedulerTimeAction", resourceCulture);
            }
        }
        
        public static string VmSendErrorCode {
            get {
                return ResourceManager.GetString("VmSendErrorCode", resourceCulture);
            }
        }
        
        public static string VmSensorConfigureConverterV2 {
            get {
                return ResourceManager.GetString("VmSensorConfigureConverterV2", resourceCulture);
            }
        }
        
        public static string VmSensorDeadTime {
            get {
                return ResourceManager.GetString("VmSensorDeadTime", resourceCulture);
            }
        }
        
        public static string VmSensorDescription {
            get {
                return ResourceManager.GetString("VmSensorDescription", resourceCulture);
            }
        }
        
        public static string VmSensorIsPolling {
            get {
                return ResourceManager.GetString("VmSensorIsPolling", resourceCulture);
            }
        }
        
        public static string VmSensorLevel {
            get {
                return ResourceManager.GetString("VmSensorLevel", resourceCulture);
            }
        }
        
        public static string VmSensorName {
            get {
                return ResourceManager.GetString("VmSensorName", resourceCulture);
            }
        }
        
        public static string VmSensorNameId {
            get {
                return ResourceManager.GetString("VmSensorNameId", resourceCulture);
            }
        }
        
        public static string VmSensorReadTimeout {
            get {
                return ResourceManager.GetString("VmSensorReadTimeout", resourceCulture);
            }
        }
        
        public static string VmSensorSafeZoneType {
            get {
                return ResourceManager.GetString("VmSensorSafeZoneType", resourceCulture);
            }
        }
        
        public static string VmSensorSetPoint {
            get {
                return ResourceManager.GetString("VmSensorSetPoint", resourceCulture);
            }
        }
        
        public static string VmSensorSetPoint2 {
            get {
                return ResourceManager.GetString("VmSensorSetPoint2", resourceCulture);
            }
        }
        
        public static string VmSensorTimeout {
            get {
                return ResourceManager.GetString("VmSensorTimeout", resourceCulture);
            }
        }
        
        public static string VmSensorType {
            get {
                return ResourceManager.GetString("VmSensorType", resourceCulture);
            }
        }
        
        public static string VmSensorUnit {
            get {
                return ResourceManager.GetString("VmSensorUnit", resourceCulture);
            }
        }
        
        public static string VmSensorUseRTSControl {
            get {
                return ResourceManager.GetString("VmSensorUseRTSControl", resourceCulture);
            }
        }
        
        public static string VmSensorValue {
            get {
                return ResourceManager.GetString("VmSensorValue", resourceCulture);
            }
        }
        
        public static string VmSensorWriteTimeout {
            get {
                return ResourceManager.GetString("VmSensorWriteTimeout", resourceCulture);
            }
        }
        
        public static string VmShewhartDateFrom {
            get {
                return ResourceManager.GetString("VmShewhartDateFrom", resourceCulture);
            }
        }
        
        public static string VmShewhartDateTo {
            get {
                return ResourceManager.GetString("VmShewhartDateTo", resourceCulture);
            }
        }
        
        public static string VmShewhartFlowNumber {
            get {
                return ResourceManager.GetString("VmShewhartFlowNumber", resourceCulture);
            }
        }
        
        public static string VmShewhartFlowNumberAll {
            get {
                return ResourceManager.GetString("VmShewhartFlowNumberAll", resourceCulture);
            }
        }
        
        public static string VmShewhartForControlMixtureAll {
            get {
                return ResourceManager.GetString("VmShewhartForControlMixtureAll", resourceCulture);
            }
        }
        
        public static string VmShewhartForControlMixtureId {
            get {
                return ResourceManager.GetString("VmShewhartForControlMixtureId", resourceCulture);
            }
        }
        
        public static string VmShewhartName {
            get {
                return ResourceManager.GetString("VmShewhartName", resourceCulture);
            }
        }

        public static string VmShewhartNameId {
            get {
                return ResourceManager.GetString("VmShewhartNameId", resourceCulture);
            }
        }
        
        public static string VmStartupConditioningTime {
            get {
                return ResourceManager.GetString("VmStartupConditioningTime", resourceCulture);
            }
        }
        
        public static string VmStartupEnableShutdownByHydrogenLevel {
            get {
                return ResourceManager.GetString("VmStartupEnableShutdownByHydrogenLevel", resourceCulture);
            }
        }

        public static string VmStartupHydrogenLFLPercent {
            get {
                return ResourceManager.GetString("VmStartupHydrogenLFLPercent", resourceCulture);
            }
        }
        
        public static string VmStartupHydrogenMonitoringRate {
            get {
                return ResourceManager.GetString("VmStartupHydrogenMonitoringRate", resourceCulture);
            }
        }
        
        public static string VmStartupHydrogenSourceId {
            get {
                return ResourceManager.GetString("VmStartupHydrogenSourceId", resourceCulture);
            }
        }
        
        public static string VmStartupIsAlwaysChangeFlowAtStart {
            get {
                return ResourceManager.GetString("VmStartupIsAlwaysChangeFlowAtStart", resourceCulture);
            }
        }
        
        public static string VmStartupIsAutomationEnabled {
            get {
                return ResourceManager.GetString("VmStartupIsAutomationEnabled", resourceCulture);
            }
        }
        
        public static string VmStartupIsRebootOnPowerError {
            get {
                return ResourceManager.GetString("VmStartupIsRebootOnPowerError", resourceCulture);
            }
        }
        
        public static string VmStartupIsSequentialMode {
            get {
                return ResourceManager.GetString("VmStartupIsSequentialMode", resourceCulture);
            }
        }
        
        public static string VmStartupIsSetMethodsOnChangeFlow {
            get {
                return ResourceManager.GetString("VmStartupIsSetMethodsOnChangeFlow", resourceCulture);
            }
        }
        
        public static string VmStartupIsStopFlowBeforeAnalysis {
            get {
                return ResourceManager.GetString("VmStartupIsStopFlowBeforeAnalysis", resourceCulture);
            }
        }
        
        public static string VmStartupIsStopFlowOnIdle {
            get {
                return ResourceManager.GetString("VmStartupIsStopFlowOnIdle", resourceCulture);
            }
        }
        
        public static string VmStartupNextSequentialTaskDelay {
            get {
                return ResourceManager.GetString("VmStartupNextSequentialTaskDelay", resourceCulture);
            }
        }
        
        public static string VmStartupOnCalibrationErrorAction {
            get {
                return ResourceManager.GetString("VmStartupOnCalibrationErrorAction", resourceCulture);
            }
        }
        
        public static string VmStartupOnCalibrationErrorActionContinueWithPrevious {
            get {
                return ResourceManager.GetString("VmStartupOnCalibrationErrorActionContinueWithPrevious", resourceCulture);
            }
        }
        
        public static string VmStartupOnCalibrationErrorActionDisableAutomation {
            get {
                return ResourceManager.GetString("VmStartupOnCalibrationErrorActionDisableAutomation", resourceCulture);
            }
        }
        
        public static string VmStartupOnCalibrationErrorActionShutdownSystem {
            get {
                return ResourceManager.GetString("VmStartupOnCalibrationErrorActionShutdownSystem", resourceCulture);
            }
        }
        
        public static string VmStartupPressureSourceId {
            get {
                return ResourceManager.GetString("VmStartupPressureSourceId", resourceCulture);
            }
        }
        
        public static string VmStartupPurgeTime {
            get {
                return ResourceManager.GetString("VmStartupPurgeTime", resourceCulture);
            }
        }
        
        public static string VmStartupPurgeTimeEx {
            get {
                return ResourceManager.GetString("VmStartupPurgeTimeEx", resourceCulture);
            }
        }
        
        public static string VmTransformationFormulaNameFractionToPPM {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameFractionToPPM", resourceCulture);
            }
        }
        
        public static string VmTransformationFormulaNameMassConcentrationToMassPercentage {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMassConcentrationToMassPercentage", resourceCulture);
            }
        }
        
        public static string VmTransformationFormulaNameMassConcentrationToMassPPM {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMassConcentrationToMassPPM", resourceCulture);
            }
        }
        
        public static string VmTransformationFormulaNameMassConcentrationToOBCNaphtaPPM {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMassConcentrationToOBCNaphtaPPM", resourceCulture);
            }
        }
        
        public static string VmTransformationFormulaNameMassConcentrationToOrganicallyBoundChlorinePPM {
            get {
                return ResourceManager.GetString("VmTransformationFormulaNameMassConcentrationToOrganicallyBoundChlorinePPM", resourceCulture);
            }
        }
    }
}

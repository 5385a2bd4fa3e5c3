namespace Veltatec.WebConsole.Resources {
    public partial class Resources {
        
        public static string DictMessage0000100044 {
            get {
                return ResourceManager.GetString("DictMessage0000100044", resourceCulture);
            }
        }
        
        public static string DictMessage0000100045 {
            get {
                return ResourceManager.GetString("DictMessage0000100045", resourceCulture);
            }
        }
        
        public static string DictMessage0000100046 {
            get {
                return ResourceManager.GetString("DictMessage0000100046", resourceCulture);
            }
        }
        
        public static string DictMessage0000100047 {
            get {
                return ResourceManager.GetString("DictMessage0000100047", resourceCulture);
            }
        }
        
        public static string DictMessage0000100048 {
            get {
                return ResourceManager.GetString("DictMessage0000100048", resourceCulture);
            }
        }
        
        public static string DictMessage0000100049 {
            get {
                return ResourceManager.GetString("DictMessage0000100049", resourceCulture);
            }
        }
        
        public static string DictMessage0000100050 {
            get {
                return ResourceManager.GetString("DictMessage0000100050", resourceCulture);
            }
        }
        
        public static string DictMessage0000100051 {
            get {
                return ResourceManager.GetString("DictMessage0000100051", resourceCulture);
            }
        }
        
        public static string DictMessage0000100052 {
            get {
                return ResourceManager.GetString("DictMessage0000100052", resourceCulture);
            }
        }
        
        public static string DictMessage0000100053 {
            get {
                return ResourceManager.GetString("DictMessage0000100053", resourceCulture);
            }
        }
        
        public static string DictMessage0000100054 {
            get {
                return ResourceManager.GetString("DictMessage0000100054", resourceCulture);
            }
        }
        
        public static string DictMessage0000100055 {
            get {
                return ResourceManager.GetString("DictMessage0000100055", resourceCulture);
            }
        }
        
        public static string DictMessage0000100056 {
            get {
                return ResourceManager.GetString("DictMessage0000100056", resourceCulture);
            }
        }
        
        public static string DictMessage0000100057 {
            get {
                return ResourceManager.GetString("DictMessage0000100057", resourceCulture);
            }
        }
        
        public static string DictMessage0000100058 {
            get {
                return ResourceManager.GetString("DictMessage0000100058", resourceCulture);
            }
        }
        
        public static string DictMessage0000100059 {
            get {
                return ResourceManager.GetString("DictMessage0000100059", resourceCulture);
            }
        }
        
        public static string DictMessage0000100060 {
            get {
                return ResourceManager.GetString("DictMessage0000100060", resourceCulture);
            }
        }
        
        public static string DictMessage0000100061 {
            get {
                return ResourceManager.GetString("DictMessage0000100061", resourceCulture);
            }
        }
        
        public static string DictMessage0000100062 {
            get {
                return ResourceManager.GetString("DictMessage0000100062", resourceCulture);
            }
        }
        
        public static string DictMessage0000100063 {
            get {
                return ResourceManager.GetString("DictMessage0000100063", resourceCulture);
            }
        }
        
        public static string DictMessage0000100064 {
            get {
                return ResourceManager.GetString("DictMessage0000100064", resourceCulture);
            }
        }
        
        public static string DictMessage0000100065 {
            get {
                return ResourceManager.GetString("DictMessage0000100065", resourceCulture);
            }
        }
        
        public static string DictMessage0000100066 {
            get {
                return ResourceManager.GetString("DictMessage0000100066", resourceCulture);
            }
        }
        
        public static string DictMessage0000100067 {
            get {
                return ResourceManager.GetString("DictMessage0000100067", resourceCulture);
            }
        }
        
        public static string DictMessage0000100068 {
            get {
                return ResourceManager.GetString("DictMessage0000100068", resourceCulture);
            }
        }
        
        public static string DictMessage0000100069 {
            get {
                return ResourceManager.GetString("DictMessage0000100069", resourceCulture);
            }
        }
        
        public static string DictMessage0000100070 {
            get {
                return ResourceManager.GetString("DictMessage0000100070", resourceCulture);
            }
        }
        
        public static string DictMessage0000100071 {
            get {
                return ResourceManager.GetString("DictMessage0000100071", resourceCulture);
            }
        }
        
        public static string DictMessage0000100072 {
            get {
                return ResourceManager.GetString("DictMessage0000100072", resourceCulture);
            }
        }
        
        public static string DictMessage0000100073 {
            get {
                return ResourceManager.GetString("DictMessage0000100073", resourceCulture);
            }
        }
        
        public static string DictMessage0000100074 {
            get {
                return ResourceManager.GetString("DictMessage0000100074", resourceCulture);
            }
        }
        
        public static string DictMessage0000100075 {
            get {
                return ResourceManager.GetString("DictMessage0000100075", resourceCulture);
            }
        }
        
        public static string DictMessage0000100076 {
            get {
                return ResourceManager.GetString("DictMessage0000100076", resourceCulture);
            }
        }
        
        public static string DictMessage0000100077 {
            get {
                return ResourceManager.GetString("DictMessage0000100077", resourceCulture);
            }
        }
        
        public static string DictMessage0000100078 {
            get {
                return ResourceManager.GetString("DictMessage0000100078", resourceCulture);
            }
        }
        
        public static string DictMessage0000100079 {
            get {
                return ResourceManager.GetString("DictMessage0000100079", resourceCulture);
            }
        }
        
        public static string DictMessage0000100080 {
            get {
                return ResourceManager.GetString("DictMessage0000100080", resourceCulture);
            }
        }
        
        public static string DictMessage0000100081 {
            get {
                return ResourceManager.GetString("DictMessage0000100081", resourceCulture);
            }
        }
        
        public static string DictMessage0000100082 {
            get {
                return ResourceManager.GetString("DictMessage0000100082", resourceCulture);
            }
        }
        
        public static string DictMessage0000100083 {
            get {
                return ResourceManager.GetString("DictMessage0000100083", resourceCulture);
            }
        }
        
        public static string DictMessage0000100084 {
            get {
                return ResourceManager.GetString("DictMessage0000100084", resourceCulture);
            }
        }
        
        public static string DictMessage0000100085 {
            get {
                return ResourceManager.GetString("DictMessage0000100085", resourceCulture);
            }
        }
        
        public static string DictMessage0000100086 {
            get {
                return ResourceManager.GetString("DictMessage0000100086", resourceCulture);
            }
        }
        
        public static string DictMessage0000100087 {
            get {
                return ResourceManager.GetString("DictMessage0000100087", resourceCulture);
            }
        }
        
        public static string DictMessage0000100088 {
            get {
                return ResourceManager.GetString("DictMessage0000100088", resourceCulture);
            }
        }
        
        public static string DictMessage0000100089 {
            get {
                return ResourceManager.GetString("DictMessage0000100089", resourceCulture);
            }
        }
        
        public static string DictMessage0000100090 {
            get {
                return ResourceManager.GetString("DictMessage0000100090", resourceCulture);
            }
        }
        
        public static string DictMessage0000100091 {
            get {
                return ResourceManager.GetString("DictMessage0000100091", resourceCulture);
            }
        }
        
        public static string DictMessage0000100092 {
            get {
                return ResourceManager.GetString("DictMessage0000100092", resourceCulture);
            }
        }
        
        public static string DictMessage0000100093 {
            get {
                return ResourceManager.GetString("DictMessage0000100093", resourceCulture);
            }
        }
        
        public static string DictMessage0000100094 {
            get {
                return ResourceManager.GetString("DictMessage0000100094", resourceCulture);
            }
        }
        
        public static string DictMessage0000100095 {
            get {
                return ResourceManager.GetString("DictMessage0000100095", resourceCulture);
            }
        }
        
        public static string DictMessage0000100096 {
            get {
                return ResourceManager.GetString("DictMessage0000100096", resourceCulture);
            }
        }
        
        public static string DictMessage0000100097 {
            get {
                return ResourceManager.GetString("DictMessage0000100097", resourceCulture);
            }
        }
        
        public static string DictMessage0000100100 {
            get {
                return ResourceManager.GetString("DictMessage0000100100", resourceCulture);
            }
        }
        
        public static string DictMessage0000200002 {
            get {
                return ResourceManager.GetString("DictMessage0000200002", resourceCulture);
            }
        }
        
        public static string DictMessage0000200003 {
            get {
                return ResourceManager.GetString("DictMessage0000200003", resourceCulture);
            }
        }
        
        public static string DictMessage0000200004 {
            get {
                return ResourceManager.GetString("DictMessage0000200004", resourceCulture);
            }
        }
        
        public static string DictMessage0000200005 {
            get {
                return ResourceManager.GetString("DictMessage0000200005", resourceCulture);
            }
        }
        
        public static string DictMessage0000200006 {
            get {
                return ResourceManager.GetString("DictMessage0000200006", resourceCulture);
            }
        }
        
        public static string DictMessage0000200007 {
            get {
                return ResourceManager.GetString("DictMessage0000200007", resourceCulture);
            }
        }
        
        public static string DictMessage0000200008 {
            get {
                return ResourceManager.GetString("DictMessage0000200008", resourceCulture);
            }
        }
        
        public static string DictMessage0000200009 {
            get {
                return ResourceManager.GetString("DictMessage0000200009", resourceCulture);
            }
        }
        
        public static string DictMessage0000200010 {
            get {
                return ResourceManager.GetString("DictMessage0000200010", resourceCulture);
            }
        }
        
        public static string DictMessage0000200011 {
            get {
                return ResourceManager.GetString("DictMessage0000200011", resourceCulture);
            }
        }
        
        public static string DictMessage0000200012 {
            get {
                return ResourceManager.GetString("DictMessage0000200012", resourceCulture);
            }
        }
        
        public static string DictMessage0000200013 {
            get {
                return ResourceManager.GetString("DictMessage0000200013", resourceCulture);
            }
        }
        
        public static string DictMessage0000200014 {
            get {
                return ResourceManager.GetString("DictMessage0000200014", resourceCulture);
            }
        }
        
        public static string DictMessage0000200015 {
            get {
                return ResourceManager.GetString("DictMessage0000200015", resourceCulture);
            }
        }
        
        public static string DictMessage0000200016 {
            get {
                return ResourceManager.GetString("DictMessage0000200016", resourceCulture);
            }
        }
        
        public static string DictMessage0000200017 {
            get {
                return ResourceManager.GetString("DictMessage0000200017", resourceCulture);
            }
        }
        
        public static string DictMessage0000200018 {
            get {
                return ResourceManager.GetString("DictMessage0000200018", resourceCulture);
            }
        }
        
        public static string DictMessage0000200019 {
            get {
                return ResourceManager.GetString("DictMessage0000200019", resourceCulture);
            }
        }
        
        public static string DictMessage0000200020 {
            get {
                return ResourceManager.GetString("DictMessage0000200020", resourceCulture);
            }
        }
        
        public static string DictMessage0000200021 {
            get {
                return ResourceManager.GetString("DictMessage0000200021", resourceCulture);
            }
        }
        
        public static string DictMessage0000200100 {
            get {
                return ResourceManager.GetString("DictMessage0000200100", resourceCulture);
            }
        }
        
        public static string DictMessage0000200101 {
            get {
                return ResourceManager.GetString("DictMessage0000200101", resourceCulture);
            }
        }
        
        public static string DictMessage0000200102 {
            get {
                return ResourceManager.GetString("DictMessage0000200102", resourceCulture);
            }
        }
        
        public static string DictMessage0000200103 {
            get {
                return ResourceManager.GetString("DictMessage0000200103", resourceCulture);
            }
        }
        
        public static string DictMessage0000200104 {
            get {
                return ResourceManager.GetString("DictMessage0000200104", resourceCulture);
            }
        }
        
        public static string DictMessage0000200105 {
            get {
                return ResourceManager.GetString("DictMessage0000200105", resourceCulture);
            }
        }
        
        public static string DictMessage0000200106 {
            get {
                return ResourceManager.GetString("DictMessage0000200106", resourceCulture);
            }
        }
        
        public static string DictMessage0000200107 {
            get {
                return ResourceManager.GetString("DictMessage0000200107", resourceCulture);
            }
        }
        
        public static string DictMessage0000200108 {
            get {
                return ResourceManager.GetString("DictMessage0000200108", resourceCulture);
            }
        }
        
        public static string DictMessage0000200109 {
            get {
                return ResourceManager.GetString("DictMessage0000200109", resourceCulture);
            }
        }
        
        public static string DictMessage0000200200 {
            get {
                return ResourceManager.GetString("DictMessage0000200200", resourceCulture);
            }
        }
        
        public static string DictMessage0000200300 {
            get {
                return ResourceManager.GetString("DictMessage0000200300", resourceCulture);
            }
        }
        
        public static string DictMessage0000200400 {
            get {
                return ResourceManager.GetString("DictMessage0000200400", resourceCulture);
            }
        }
        
        public static string ExReportComment01 {
            get {
                return ResourceManager.GetString("ExReportComment01", resourceCulture);
            }
        }
        
        public static string FlashingAnalyzesShewhartCalibrationNoInit {
            get {
                return ResourceManager.GetString("FlashingAnalyzesShewhartCalibrationNoInit", resourceCulture);
            }
        }
        
        public static string FlashingCalibrationDoubleComponents {
            get {
                return ResourceManager.GetString("FlashingCalibrationDoubleComponents", resourceCulture);
            }
        }
        
        public static string FlashingCalibrationDoubleComponentsGt1 {
            get {
                return ResourceManager.GetString("FlashingCalibrationDoubleComponentsGt1", resourceCulture);
            }
        }
        
        public static string FlashingCalibrationFormulaeMismatch {
            get {
                return ResourceManager.GetString("FlashingCalibrationFormulaeMismatch", resourceCulture);
            }
        }
        
        public static string FlashingCalibrationMixtureMismatch {
            get {
                return ResourceManager.GetString("FlashingCalibrationMixtureMismatch", resourceCulture);
            }
        }
        
        public static string FlashingCalibrationNoActiveCalibration {
            get {
                return ResourceManager.GetString("FlashingCalibrationNoActiveCalibration", resourceCulture);
            }
        }
        
        public static string FlashingCalibrationNoSelectedMixtures {
            get {
                return ResourceManager.GetString("FlashingCalibrationNoSelectedMixtures", resourceCulture);
            }
        }
        
        public static string FlashingError {
            get {
                return ResourceManager.GetString("FlashingError", resourceCulture);
            }
        }
        
        public static string FlashingInfo {
            get {
                return ResourceManager.GetString("FlashingInfo", resourceCulture);
            }
        }
        
        public static string FlashingSensorsResetSuccessful {
            get {
                return ResourceManager.GetString("FlashingSensorsResetSuccessful", resourceCulture);
            }
        }
        
        public static string FlashingSettingsButtonActionError {
            get {
                return ResourceManager.GetString("FlashingSettingsButtonActionError", resourceCulture);
            }
        }
        
        public static string FlashingSettingsButtonActionSuccessful {
            get {
                return ResourceManager.GetString("FlashingSettingsButtonActionSuccessful", resourceCulture);
            }
        }
        
        public static string FlashingSettingsCalibrationChanged {
            get {
                return ResourceManager.GetString("FlashingSettingsCalibrationChanged", resourceCulture);
            }
        }
        
        public static string FlashingSettingsComponentGroupDuplicatePeaks {
            get {
                return ResourceManager.GetString("FlashingSettingsComponentGroupDuplicatePeaks", resourceCulture);
            }
        }
        
        public static string FlashingSettingsComponentGroupTransformationError {
            get {
                return ResourceManager.GetString("FlashingSettingsComponentGroupTransformationError", resourceCulture);
            }
        }
        
        public static string FlashingSettingsComponentTransformationComponentsMissing {
            get {
                return ResourceManager.GetString("FlashingSettingsComponentTransformationComponentsMissing", resourceCulture);
            }
        }
        
        public static string FlashingSettingsComponentTransformationDuplicatePeaks {
            get {
                return ResourceManager.GetString("FlashingSettingsComponentTransformationDuplicatePeaks", resourceCulture);
            }
        }
        
        public static string FlashingSettingsComponentTransformationGroupingError {
            get {
                return ResourceManager.GetString("FlashingSettingsComponentTransformationGroupingError", resourceCulture);
            }
        }
        
        public static string FlashingSettingsDumpSuccess {
            get {
                return ResourceManager.GetString("FlashingSettingsDumpSuccess", resourceCulture);
            }
        }
        
        public static string FlashingSettingsFlowMethodDuplicate {
            get {
                return ResourceManager.GetString("FlashingSettingsFlowMethodDuplicate", resourceCulture);
            }
        }
        
        public static string FlashingSettingsGroupNameIdNotUnique {
            get {
                return ResourceManager.GetString("FlashingSettingsGroupNameIdNotUnique", resourceCulture);
            }
        }
        
        public static string FlashingSettingsGroupNameNotUnique {
            get {
                return ResourceManager.GetString("FlashingSettingsGroupNameNotUnique", resourceCulture);
            }
        }
        
        public static string FlashingSettingsMixtureMultipleActive {
            get {
                return ResourceManager.GetString("FlashingSettingsMixtureMultipleActive", resourceCulture);
            }
        }
        
        public static string FlashingSettingsModbusNoMoreCOM {
            get {
                return ResourceManager.GetString("FlashingSettingsModbusNoMoreCOM", resourceCulture);
            }
        }
        
        public static string FlashingSettingsModbusNotRestart {
            get {
                return ResourceManager.GetString("FlashingSettingsModbusNotRestart", resourceCulture);
            }
        }
        
        public static string FlashingSettingsModbusRtuNotUnique {
            get {
                return ResourceManager.GetString("FlashingSettingsModbusRtuNotUnique", resourceCulture);
            }
        }
        
        public static string FlashingSettingsNotChanged {
            get {
                return ResourceManager.GetString("FlashingSettingsNotChanged", resourceCulture);
            }
        }
        
        public static string FlashingSettingsParameterBindingError {
            get {
                return ResourceManager.GetString("FlashingSettingsParameterBindingError", resourceCulture);
            }
        }
        
        public static string FlashingSettingsParameterSourceMissing {
            get {
                return ResourceManager.GetString("FlashingSettingsParameterSourceMissing", resourceCulture);
            }
        }
        
        public static string FlashingSettingsRelativeResponseTableNotCompleted {
            get {
                return ResourceManager.GetString("FlashingSettingsRelativeResponseTableNotCompleted", resourceCulture);
            }
        }
        
        public static string FlashingSettingsRelativeResponseTableReadonly {
            get {
                return ResourceManager.GetString("FlashingSettingsRelativeResponseTableReadonly", resourceCulture);
            }
        }
        
        public static string FlashingSettingsResponseFactorExistingNameId {
            get {
                return ResourceManager.GetString("FlashingSettingsResponseFactorExistingNameId", resourceCulture);
            }
        }
        
        public static string FlashingSettingsResponseFactorSameNameIds {
            get {
                return ResourceManager.GetString("FlashingSettingsResponseFactorSameNameIds", resourceCulture);
            }
        }
        
        public static string FlashingSettingsRunJobSuccessful {
            get {
                return ResourceManager.GetString("FlashingSettingsRunJobSuccessful", resourceCulture);
            }
        }
        
        public static string FlashingSettingsSchedulerSequentialDuplicateFlow {
            get {
                return ResourceManager.GetString("FlashingSettingsSchedulerSequentialDuplicateFlow", resourceCulture);
            }
        }
        
        public static string FlashingSettingsSchewhartCountOutOf {
            get {
                return ResourceManager.GetString("FlashingSettingsSchewhartCountOutOf", resourceCulture);
            }
        }
        
        public static string FlashingSettingsSensorUsed {
            get {
                return ResourceManager.GetString("FlashingSettingsSensorUsed", resourceCulture);
            }
        }
        
        public static string FlashingSettingsSensorUsedStartupHydrogen {
            get {
                return ResourceManager.GetString("FlashingSettingsSensorUsedStartupHydrogen", resourceCulture);
            }
        }
        
        public static string FlashingSettingsSensorUsedStartupPressure {
            get {
                return ResourceManager.GetString("FlashingSettingsSensorUsedStartupPressure", resourceCulture);
            }
        }
        
        public static string FlashingSettingsSensorUsedTransformation {
            get {
                return ResourceManager.GetString("FlashingSettingsSensorUsedTransformation", resourceCulture);
            }
        }
        
        public static string FlashingSettingsSensorUsedVerification {
            get {
                return ResourceManager.GetString("FlashingSettingsSensorUsedVerification", resourceCulture);
            }
        }
        
        public static string FlashingSettingsUnknownCalibrationType {
            get {
                return ResourceManager.GetString("FlashingSettingsUnknownCalibrationType", resourceCulture);
            }
        }
        
        public static string FlashingSettingsUpdated {
            get {
                return ResourceManager.GetString("FlashingSettingsUpdated", resourceCulture);
            }
        }
        
        public static string FlashingSettingsVerificationOptionsDuplicate {
            get {
                return ResourceManager.GetString("FlashingSettingsVerificationOptionsDuplicate", resourceCulture);
            }
        }
        
        public static string FlashingSuccess {
            get {
                return ResourceManager.GetString("FlashingSuccess", resourceCulture);
            }
        }
        
        public static string FlashingWarning {
            get {
                return ResourceManager.GetString("FlashingWarning", resourceCulture);
            }
        }
        
        public static string Gost313692008 {
            get {
                return ResourceManager.GetString("Gost313692008", resourceCulture);
            }
        }
        
        public static string Gost313692021 {
            get {
                return ResourceManager.GetString("Gost313692021", resourceCulture);
            }
        }
        
        public static string Gost347042020 {
            get {
                return ResourceManager.GetString("Gost347042020", resourceCulture);
            }
        }
        
        public static string Gost347232021 {
            get {
                return ResourceManager.GetString("Gost347232021", resourceCulture);
            }
        }
        
        public static string Gost352282024 {
            get {
                return ResourceManager.GetString("Gost352282024", resourceCulture);
            }
        }
        
        public static string Gost533672009 {
            get {
                return ResourceManager.GetString("Gost533672009", resourceCulture);
            }
        }
        
        public static string HomeLabelAboutVeltatecName {
            get {
                return ResourceManager.GetString("HomeLabelAboutVeltatecName", resourceCulture);
            }
        }
        
        public static string HomeLabelAboutContainsComponents {
            get {
                return ResourceManager.GetString("HomeLabelAboutContainsComponents", resourceCulture);
            }
        }
        
        public static string HomeLabelAboutMessage {
            get {
                return ResourceManager.GetString("HomeLabelAboutMessage", resourceCulture);
            }
        }
        
        public static string HomeLabelAutomationDisabled {
            get {
                return ResourceManager.GetString("HomeLabelAutomationDisabled", resourceCulture);
            }
        }
        
        public static string HomeLabelAutomationEnabled {
            get {
                return ResourceManager.GetString("HomeLabelAutomationEnabled", resourceCulture);
            }
        }
        
        public static string HomeLabelAutomationOff {
            get {
                return ResourceManager.GetString("HomeLabelAutomationOff", resourceCulture);
            }
        }
        
        public static string HomeLabelAutomationOn {
            get {
                return ResourceManager.GetString("HomeLabelAutomationOn", resourceCulture);
            }
        }
        
        public static string HomeLabelCurrentAction {
            get {
                return ResourceManager.GetString("HomeLabelCurrentAction", resourceCulture);
            }
        }
        
        public static string HomeLabelCurrentFlow {
            get {
                return ResourceManager.GetString("HomeLabelCurrentFlow", resourceCulture);
            }
        }
        
        public static string HomeLabelDeviceMode {
            get {
                return ResourceManager.GetString("HomeLabelDeviceMode", resourceCulture);
            }
        }
        
        public static string HomeLabelFooter {
            get {
                return ResourceManager.GetString("HomeLabelFooter", resourceCulture);
            }
        }
        
        public static string HomeLabelNoError {
            get {
                return ResourceManager.GetString("HomeLabelNoError", resourceCulture);
            }
        }
        
        public static string HomeLabelSeconds {
            get {
                return ResourceManager.GetString("HomeLabelSeconds", resourceCulture);
            }
        }
        
        public static string HomeLabelSensorFault {
            get {
                return ResourceManager.GetString("HomeLabelSensorFault", resourceCulture);
            }
        }
        
        public static string HomeLabelUpdate {
            get {
                return ResourceManager.GetString("HomeLabelUpdate", resourceCulture);
            }
        }
        
        public static string HomeTitleAbout {
            get {
                return ResourceManager.GetString("HomeTitleAbout", resourceCulture);
            }
        }
        
        public static string HomeTitleIndex {
            get {
                return ResourceManager.GetString("HomeTitleIndex", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotCalibrationSwitchToFlow {
            get {
                return ResourceManager.GetString("InterventionCodeBotCalibrationSwitchToFlow", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotConditioningTimeout {
            get {
                return ResourceManager.GetString("InterventionCodeBotConditioningTimeout", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotDeviceID {
            get {
                return ResourceManager.GetString("InterventionCodeBotDeviceID", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotDeviceOwner {
            get {
                return ResourceManager.GetString("InterventionCodeBotDeviceOwner", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotFlowMethodAdd {
            get {
                return ResourceManager.GetString("InterventionCodeBotFlowMethodAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotFlowMethodDelete {
            get {
                return ResourceManager.GetString("InterventionCodeBotFlowMethodDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotFlowMethodEdit {
            get {
                return ResourceManager.GetString("InterventionCodeBotFlowMethodEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotLogicQueueSize {
            get {
                return ResourceManager.GetString("InterventionCodeBotLogicQueueSize", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotLogicThreads {
            get {
                return ResourceManager.GetString("InterventionCodeBotLogicThreads", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotLogicTimeout {
            get {
                return ResourceManager.GetString("InterventionCodeBotLogicTimeout", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotMethodConditioning {
            get {
                return ResourceManager.GetString("InterventionCodeBotMethodConditioning", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotMethodCooling {
            get {
                return ResourceManager.GetString("InterventionCodeBotMethodCooling", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotNetPreparationFlowCount {
            get {
                return ResourceManager.GetString("InterventionCodeBotNetPreparationFlowCount", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotNetPreparationHostName {
            get {
                return ResourceManager.GetString("InterventionCodeBotNetPreparationHostName", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotNetPreparationLinear {
            get {
                return ResourceManager.GetString("InterventionCodeBotNetPreparationLinear", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotNetPreparationPort {
            get {
                return ResourceManager.GetString("InterventionCodeBotNetPreparationPort", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotNetPreparationStartAddress {
            get {
                return ResourceManager.GetString("InterventionCodeBotNetPreparationStartAddress", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotPathDatabaseDumps {
            get {
                return ResourceManager.GetString("InterventionCodeBotPathDatabaseDumps", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotPollingRate {
            get {
                return ResourceManager.GetString("InterventionCodeBotPollingRate", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotPreparationType {
            get {
                return ResourceManager.GetString("InterventionCodeBotPreparationType", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotPUKDOSettings {
            get {
                return ResourceManager.GetString("InterventionCodeBotPUKDOSettings", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotPUKDOType {
            get {
                return ResourceManager.GetString("InterventionCodeBotPUKDOType", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotSensorAdd {
            get {
                return ResourceManager.GetString("InterventionCodeBotSensorAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotSensorDelete {
            get {
                return ResourceManager.GetString("InterventionCodeBotSensorDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotSensorEdit {
            get {
                return ResourceManager.GetString("InterventionCodeBotSensorEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotVerificationOptionsAdd {
            get {
                return ResourceManager.GetString("InterventionCodeBotVerificationOptionsAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotVerificationOptionsDelete {
            get {
                return ResourceManager.GetString("InterventionCodeBotVerificationOptionsDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotVerificationOptionsEdit {
            get {
                return ResourceManager.GetString("InterventionCodeBotVerificationOptionsEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeBotVerificationServer {
            get {
                return ResourceManager.GetString("InterventionCodeBotVerificationServer", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcBurnoutTemperature {
            get {
                return ResourceManager.GetString("InterventionCodeCalcBurnoutTemperature", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcCalculatedTime {
            get {
                return ResourceManager.GetString("InterventionCodeCalcCalculatedTime", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentRangeAdd {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentRangeAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentRangeDelete {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentRangeDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentRangeEdit {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentRangeEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentTimeBiasAdd {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentTimeBiasAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentTimeBiasDelete {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentTimeBiasDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentTimeBiasEdit {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentTimeBiasEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentUnitAdd {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentUnitAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentUnitDelete {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentUnitDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcComponentUnitEdit {
            get {
                return ResourceManager.GetString("InterventionCodeCalcComponentUnitEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcExternalComponentAdd {
            get {
                return ResourceManager.GetString("InterventionCodeCalcExternalComponentAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcExternalComponentDelete {
            get {
                return ResourceManager.GetString("InterventionCodeCalcExternalComponentDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcExternalComponentEdit {
            get {
                return ResourceManager.GetString("InterventionCodeCalcExternalComponentEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcIsAtmospherePressure {
            get {
                return ResourceManager.GetString("InterventionCodeCalcIsAtmospherePressure", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcIsGlobalCalibration {
            get {
                return ResourceManager.GetString("InterventionCodeCalcIsGlobalCalibration", resourceCulture);
            }
        }
    }
}

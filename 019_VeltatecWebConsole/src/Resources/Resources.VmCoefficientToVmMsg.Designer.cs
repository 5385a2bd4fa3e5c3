namespace Veltatec.WebConsole.Resources {
    public partial class Resources {
        
        /// <summary>
        /// Each property here reads one string from the resource table on every access. Nothing is
        /// cached at this level, so a change of culture between two reads gives two different
        /// texts.
        /// </summary>
        public static string VmCoefficientBk {
            get {
                // The key literal, not the property name, picks the entry. Renaming the property
                // is harmless, but editing the literal without the matching resx key makes the
                // lookup find nothing and return null.
                return ResourceManager.GetString("VmCoefficientBk", resourceCulture);
            }
        }

        /// <summary>
        /// The unsuffixed, 1 and 2 variants are separate keys with separate entries. Each must
        /// exist in every culture's resx, or that culture falls back to the neutral text for the
        /// missing one.
        /// </summary>
        public static string VmCoefficientCalcX {
            get {
                return ResourceManager.GetString("VmCoefficientCalcX", resourceCulture);
            }
        }

        public static string VmCoefficientCalcX1 {
            get {
                return ResourceManager.GetString("VmCoefficientCalcX1", resourceCulture);
            }
        }

        public static string VmCoefficientCalcX2 {
            get {
                return ResourceManager.GetString("VmCoefficientCalcX2", resourceCulture);
            }
        }

        public static string VmCoefficientCalibrationCheck {
            get {
                return ResourceManager.GetString("VmCoefficientCalibrationCheck", resourceCulture);
            }
        }

        public static string VmCoefficientCalibrationCheck1 {
            get {
                return ResourceManager.GetString("VmCoefficientCalibrationCheck1", resourceCulture);
            }
        }

        public static string VmCoefficientCalibrationCheck2 {
            get {
                return ResourceManager.GetString("VmCoefficientCalibrationCheck2", resourceCulture);
            }
        }

        /// <summary>
        /// Entries ending in Error are separate keys from their label counterparts. A message for
        /// one field is never derived from that field's label.
        /// </summary>
        public static string VmCoefficientCalibrationCheckError {
            get {
                return ResourceManager.GetString("VmCoefficientCalibrationCheckError", resourceCulture);
            }
        }

        public static string VmCoefficientCoefficient1 {
            get {
                return ResourceManager.GetString("VmCoefficientCoefficient1", resourceCulture);
            }
        }

        public static string VmCoefficientCoefficient2 {
            get {
                return ResourceManager.GetString("VmCoefficientCoefficient2", resourceCulture);
            }
        }

        public static string VmCoefficientCoefficient3 {
            get {
                return ResourceManager.GetString("VmCoefficientCoefficient3", resourceCulture);
            }
        }

        public static string VmCoefficientDelta {
            get {
                return ResourceManager.GetString("VmCoefficientDelta", resourceCulture);
            }
        }

        public static string VmCoefficientDeltaA {
            get {
                return ResourceManager.GetString("VmCoefficientDeltaA", resourceCulture);
            }
        }

        public static string VmCoefficientDeltaA1 {
            get {
                return ResourceManager.GetString("VmCoefficientDeltaA1", resourceCulture);
            }
        }

        public static string VmCoefficientDeltaA2 {
            get {
                return ResourceManager.GetString("VmCoefficientDeltaA2", resourceCulture);
            }
        }

        /// <summary>
        /// Lookup is case-sensitive by default, so this key must match the resx entry letter for
        /// letter, including the casing shown here.
        /// </summary>
        public static string VmCoefficientDeltaError {
            get {
                return ResourceManager.GetString("VmCoefficientDeltaError", resourceCulture);
            }
        }

        public static string VmCoefficientDeltaMixture {
            get {
                return ResourceManager.GetString("VmCoefficientDeltaMixture", resourceCulture);
            }
        }

        public static string VmCoefficientDeltaX {
            get {
                return ResourceManager.GetString("VmCoefficientDeltaX", resourceCulture);
            }
        }

        public static string VmCoefficientDeltaX1 {
            get {
                return ResourceManager.GetString("VmCoefficientDeltaX1", resourceCulture);
            }
        }

        public static string VmCoefficientDeltaX2 {
            get {
                return ResourceManager.GetString("VmCoefficientDeltaX2", resourceCulture);
            }
        }

        public static string VmCoefficientE {
            get {
                return ResourceManager.GetString("VmCoefficientE", resourceCulture);
            }
        }

        public static string VmCoefficientIsOk {
            get {
                return ResourceManager.GetString("VmCoefficientIsOk", resourceCulture);
            }
        }

        public static string VmCoefficientK {
            get {
                return ResourceManager.GetString("VmCoefficientK", resourceCulture);
            }
        }

        public static string VmCoefficientLRV {
            get {
                return ResourceManager.GetString("VmCoefficientLRV", resourceCulture);
            }
        }

        public static string VmCoefficientMixX {
            get {
                return ResourceManager.GetString("VmCoefficientMixX", resourceCulture);
            }
        }

        public static string VmCoefficientMixX1 {
            get {
                return ResourceManager.GetString("VmCoefficientMixX1", resourceCulture);
            }
        }

        public static string VmCoefficientMixX2 {
            get {
                return ResourceManager.GetString("VmCoefficientMixX2", resourceCulture);
            }
        }

        public static string VmCoefficientN {
            get {
                return ResourceManager.GetString("VmCoefficientN", resourceCulture);
            }
        }

        public static string VmCoefficientName {
            get {
                return ResourceManager.GetString("VmCoefficientName", resourceCulture);
            }
        }

        public static string VmCoefficientURV {
            get {
                return ResourceManager.GetString("VmCoefficientURV", resourceCulture);
            }
        }

        public static string VmComponentGroupName {
            get {
                return ResourceManager.GetString("VmComponentGroupName", resourceCulture);
            }
        }

        public static string VmComponentGroupNameId {
            get {
                return ResourceManager.GetString("VmComponentGroupNameId", resourceCulture);
            }
        }

        public static string VmComponentGroupPeaks {
            get {
                return ResourceManager.GetString("VmComponentGroupPeaks", resourceCulture);
            }
        }

        public static string VmComponentTransformationCreated {
            get {
                return ResourceManager.GetString("VmComponentTransformationCreated", resourceCulture);
            }
        }

        /// <summary>
        /// The key is long but still a plain string. Any truncation or typo in either the literal
        /// or the resx name yields null rather than a compile error.
        /// </summary>
        public static string VmComponentTransformationEmptyExternalParameterSource {
            get {
                return ResourceManager.GetString("VmComponentTransformationEmptyExternalParameterSource", resourceCulture);
            }
        }

        public static string VmComponentTransformationIsActive {
            get {
                return ResourceManager.GetString("VmComponentTransformationIsActive", resourceCulture);
            }
        }

        public static string VmComponentTransformationName {
            get {
                return ResourceManager.GetString("VmComponentTransformationName", resourceCulture);
            }
        }

        public static string VmComponentTransformationPeaks {
            get {
                return ResourceManager.GetString("VmComponentTransformationPeaks", resourceCulture);
            }
        }

        public static string VmConcentrationConcentration {
            get {
                return ResourceManager.GetString("VmConcentrationConcentration", resourceCulture);
            }
        }

        public static string VmConcentrationConcentrationError {
            get {
                return ResourceManager.GetString("VmConcentrationConcentrationError", resourceCulture);
            }
        }

        public static string VmConcentrationName {
            get {
                return ResourceManager.GetString("VmConcentrationName", resourceCulture);
            }
        }

        public static string VmConcentrationUncertainty {
            get {
                return ResourceManager.GetString("VmConcentrationUncertainty", resourceCulture);
            }
        }

        public static string VmConcentrationUncertaintyError {
            get {
                return ResourceManager.GetString("VmConcentrationUncertaintyError", resourceCulture);
            }
        }

        public static string VmConsoleActions {
            get {
                return ResourceManager.GetString("VmConsoleActions", resourceCulture);
            }
        }

        public static string VmConsoleComponents {
            get {
                return ResourceManager.GetString("VmConsoleComponents", resourceCulture);
            }
        }

        /// <summary>
        /// This string comes back in whatever culture the lookup resolves to, not necessarily the
        /// culture the console is currently set to. A caller comparing it to a culture name must
        /// allow for the fallback.
        /// </summary>
        public static string VmConsoleCultureName {
            get {
                return ResourceManager.GetString("VmConsoleCultureName", resourceCulture);
            }
        }

        public static string VmConsoleFlowNames {
            get {
                return ResourceManager.GetString("VmConsoleFlowNames", resourceCulture);
            }
        }

        public static string VmConsoleHideGroupedComponents {
            get {
                return ResourceManager.GetString("VmConsoleHideGroupedComponents", resourceCulture);
            }
        }

        public static string VmConsoleHomeRefreshRate {
            get {
                return ResourceManager.GetString("VmConsoleHomeRefreshRate", resourceCulture);
            }
        }

        public static string VmConsoleNumberOfDigits {
            get {
                return ResourceManager.GetString("VmConsoleNumberOfDigits", resourceCulture);
            }
        }

        public static string VmConsoleProperties {
            get {
                return ResourceManager.GetString("VmConsoleProperties", resourceCulture);
            }
        }

        /// <summary>
        /// The key and the property share the same all-caps segment. The literal must keep that
        /// casing for the lookup to succeed.
        /// </summary>
        public static string VmConsoleRoundGOST {
            get {
                return ResourceManager.GetString("VmConsoleRoundGOST", resourceCulture);
            }
        }

        public static string VmConsoleRoundPCPGOST {
            get {
                return ResourceManager.GetString("VmConsoleRoundPCPGOST", resourceCulture);
            }
        }

        public static string VmConsoleShowTransformedComponentsRawValues {
            get {
                return ResourceManager.GetString("VmConsoleShowTransformedComponentsRawValues", resourceCulture);
            }
        }

        public static string VmControlAtmospherePressure {
            get {
                return ResourceManager.GetString("VmControlAtmospherePressure", resourceCulture);
            }
        }

        public static string VmControlChromatogram1 {
            get {
                return ResourceManager.GetString("VmControlChromatogram1", resourceCulture);
            }
        }

        public static string VmControlChromatogram2 {
            get {
                return ResourceManager.GetString("VmControlChromatogram2", resourceCulture);
            }
        }

        public static string VmControlConcentrationAverageConcentration {
            get {
                return ResourceManager.GetString("VmControlConcentrationAverageConcentration", resourceCulture);
            }
        }

        /// <summary>
        /// Like the other Error keys, this is read independently of its label key. Adding one
        /// without the other leaves the pair half-localized.
        /// </summary>
        public static string VmControlConcentrationAverageConcentrationError {
            get {
                return ResourceManager.GetString("VmControlConcentrationAverageConcentrationError", resourceCulture);
            }
        }

        public static string VmControlConcentrationConcentration1 {
            get {
                return ResourceManager.GetString("VmControlConcentrationConcentration1", resourceCulture);
            }
        }

        public static string VmControlConcentrationConcentration2 {
            get {
                return ResourceManager.GetString("VmControlConcentrationConcentration2", resourceCulture);
            }
        }

        public static string VmControlConcentrationDeltaConcentration {
            get {
                return ResourceManager.GetString("VmControlConcentrationDeltaConcentration", resourceCulture);
            }
        }

        public static string VmControlConcentrationDeltaConcentrationError {
            get {
                return ResourceManager.GetString("VmControlConcentrationDeltaConcentrationError", resourceCulture);
            }
        }

        public static string VmControlConcentrationDeltaMixture {
            get {
                return ResourceManager.GetString("VmControlConcentrationDeltaMixture", resourceCulture);
            }
        }

        public static string VmControlConcentrationDeltaMixtureError {
            get {
                return ResourceManager.GetString("VmControlConcentrationDeltaMixtureError", resourceCulture);
            }
        }

        public static string VmControlConcentrationIsOk {
            get {
                return ResourceManager.GetString("VmControlConcentrationIsOk", resourceCulture);
            }
        }

        public static string VmControlConcentrationMaxDeltaConcentration {
            get {
                return ResourceManager.GetString("VmControlConcentrationMaxDeltaConcentration", resourceCulture);
            }
        }

        public static string VmControlConcentrationMaxDeltaConcentrationError {
            get {
                return ResourceManager.GetString("VmControlConcentrationMaxDeltaConcentrationError", resourceCulture);
            }
        }

        public static string VmControlConcentrationMaxDeltaMixture {
            get {
                return ResourceManager.GetString("VmControlConcentrationMaxDeltaMixture", resourceCulture);
            }
        }

        public static string VmControlConcentrationMaxDeltaMixtureError {
            get {
                return ResourceManager.GetString("VmControlConcentrationMaxDeltaMixtureError", resourceCulture);
            }
        }

        public static string VmControlConcentrationName {
            get {
                return ResourceManager.GetString("VmControlConcentrationName", resourceCulture);
            }
        }

        public static string VmControlConcentrations {
            get {
                return ResourceManager.GetString("VmControlConcentrations", resourceCulture);
            }
        }

        public static string VmControlControlMixtureId {
            get {
                return ResourceManager.GetString("VmControlControlMixtureId", resourceCulture);
            }
        }

        public static string VmControlControlMixtureName {
            get {
                return ResourceManager.GetString("VmControlControlMixtureName", resourceCulture);
            }
        }

        public static string VmControlCreated {
            get {
                return ResourceManager.GetString("VmControlCreated", resourceCulture);
            }
        }

        public static string VmControlFlowNumber {
            get {
                return ResourceManager.GetString("VmControlFlowNumber", resourceCulture);
            }
        }

        public static string VmControlIsOk {
            get {
                return ResourceManager.GetString("VmControlIsOk", resourceCulture);
            }
        }

        public static string VmDateRangeDateFrom {
            get {
                return ResourceManager.GetString("VmDateRangeDateFrom", resourceCulture);
            }
        }

        public static string VmDateRangeDateTo {
            get {
                return ResourceManager.GetString("VmDateRangeDateTo", resourceCulture);
            }
        }

        public static string VmDateTimeRangeDateTimeFrom {
            get {
                return ResourceManager.GetString("VmDateTimeRangeDateTimeFrom", resourceCulture);
            }
        }

        public static string VmDateTimeRangeDateTimeTo {
            get {
                return ResourceManager.GetString("VmDateTimeRangeDateTimeTo", resourceCulture);
            }
        }

        public static string VmDateTimeRangeFlowNumber {
            get {
                return ResourceManager.GetString("VmDateTimeRangeFlowNumber", resourceCulture);
            }
        }

        /// <summary>
        /// The underscores are part of the key. Tools that normalize identifiers must not strip
        /// them, or the lookup returns null.
        /// </summary>
        public static string VmDetectorNameCCD_Oxygen {
            get {
                return ResourceManager.GetString("VmDetectorNameCCD_Oxygen", resourceCulture);
            }
        }

        public static string VmDetectorNameFID_Carbon_Benzene {
            get {
                return ResourceManager.GetString("VmDetectorNameFID_Carbon_Benzene", resourceCulture);
            }
        }

        public static string VmDetectorNameFID_Carbon_Heptane {
            get {
                return ResourceManager.GetString("VmDetectorNameFID_Carbon_Heptane", resourceCulture);
            }
        }

        public static string VmDetectorNameFID_Carbon_Propane {
            get {
                return ResourceManager.GetString("VmDetectorNameFID_Carbon_Propane", resourceCulture);
            }
        }

        public static string VmDetectorNameFPD_Hydrogen_Sulphide {
            get {
                return ResourceManager.GetString("VmDetectorNameFPD_Hydrogen_Sulphide", resourceCulture);
            }
        }

        public static string VmDetectorNameTCD_Heptane {
            get {
                return ResourceManager.GetString("VmDetectorNameTCD_Heptane", resourceCulture);
            }
        }

        public static string VmDetectorNameTCD_Hydrogen {
            get {
                return ResourceManager.GetString("VmDetectorNameTCD_Hydrogen", resourceCulture);
            }
        }

        public static string VmDetectorNameTCD_Nitrogen {
            get {
                return ResourceManager.GetString("VmDetectorNameTCD_Nitrogen", resourceCulture);
            }
        }

        public static string VmDetectorNameTCD_Propane {
            get {
                return ResourceManager.GetString("VmDetectorNameTCD_Propane", resourceCulture);
            }
        }

        /// <summary>
        /// The ErrorType entries form a set read one key each. Adding a new type to that set needs
        /// a new key here and in every resx.
        /// </summary>
        public static string VmErrorMessageAll {
            get {
                return ResourceManager.GetString("VmErrorMessageAll", resourceCulture);
            }
        }

        public static string VmErrorMessageErrorCode {
            get {
                return ResourceManager.GetString("VmErrorMessageErrorCode", resourceCulture);
            }
        }

        public static string VmErrorMessageErrorDate {
            get {
                return ResourceManager.GetString("VmErrorMessageErrorDate", resourceCulture);
            }
        }

        public static string VmErrorMessageErrorType {
            get {
                return ResourceManager.GetString("VmErrorMessageErrorType", resourceCulture);
            }
        }

        public static string VmErrorMessageErrorTypeBot {
            get {
                return ResourceManager.GetString("VmErrorMessageErrorTypeBot", resourceCulture);
            }
        }

        /// <summary>
        /// This key embeds the product name as it stands. Changing the name in one place alone
        /// breaks the match with the resx.
        /// </summary>
        public static string VmErrorMessageErrorTypeVeltatec {
            get {
                return ResourceManager.GetString("VmErrorMessageErrorTypeVeltatec", resourceCulture);
            }
        }

        public static string VmErrorMessageErrorTypeName {
            get {
                return ResourceManager.GetString("VmErrorMessageErrorTypeName", resourceCulture);
            }
        }

        public static string VmErrorMessageErrorTypeNone {
            get {
                return ResourceManager.GetString("VmErrorMessageErrorTypeNone", resourceCulture);
            }
        }

        public static string VmErrorMessageMessage {
            get {
                return ResourceManager.GetString("VmErrorMessageMessage", resourceCulture);
            }
        }

        public static string VmExternalParameterSensorType {
            get {
                return ResourceManager.GetString("VmExternalParameterSensorType", resourceCulture);
            }
        }

        public static string VmExternalParameterSourceName {
            get {
                return ResourceManager.GetString("VmExternalParameterSourceName", resourceCulture);
            }
        }

        /// <summary>
        /// The ModbusRTU, ModbusTCP and Sensor entries are parallel keys. A missing translation for
        /// one shows neutral text beside translated siblings.
        /// </summary>
        public static string VmExternalParameterSourceTypeNameModbusRTU {
            get {
                return ResourceManager.GetString("VmExternalParameterSourceTypeNameModbusRTU", resourceCulture);
            }
        }

        public static string VmExternalParameterSourceTypeNameModbusTCP {
            get {
                return ResourceManager.GetString("VmExternalParameterSourceTypeNameModbusTCP", resourceCulture);
            }
        }

        public static string VmExternalParameterSourceTypeNameSensor {
            get {
                return ResourceManager.GetString("VmExternalParameterSourceTypeNameSensor", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeAnalyticalDataCheckFailed {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeAnalyticalDataCheckFailed", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeAnalyticalDataCollectionError {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeAnalyticalDataCollectionError", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeExcessComponent {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeExcessComponent", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeGenericError {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeGenericError", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeIdentificationDataCheckFailed {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeIdentificationDataCheckFailed", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeMissingComponent {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeMissingComponent", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeParameterCheckFailed {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeParameterCheckFailed", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeServerCommunicationError {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeServerCommunicationError", resourceCulture);
            }
        }

        public static string VmFailureReasonTypeVerificationMixtureError {
            get {
                return ResourceManager.GetString("VmFailureReasonTypeVerificationMixtureError", resourceCulture);
            }
        }

        public static string VmFlowMethodChannel {
            get {
                return ResourceManager.GetString("VmFlowMethodChannel", resourceCulture);
            }
        }

        public static string VmFlowMethodDevice {
            get {
                return ResourceManager.GetString("VmFlowMethodDevice", resourceCulture);
            }
        }

        public static string VmFlowMethodMethod {
            get {
                return ResourceManager.GetString("VmFlowMethodMethod", resourceCulture);
            }
        }

        /// <summary>
        /// True and false texts are two keys. A culture that defines only one of them mixes
        /// languages in the same column.
        /// </summary>
        public static string VmInterventionBooleanValueFalse {
            get {
                return ResourceManager.GetString("VmInterventionBooleanValueFalse", resourceCulture);
            }
        }

        public static string VmInterventionBooleanValueTrue {
            get {
                return ResourceManager.GetString("VmInterventionBooleanValueTrue", resourceCulture);
            }
        }

        public static string VmInterventionCode {
            get {
                return ResourceManager.GetString("VmInterventionCode", resourceCulture);
            }
        }

        public static string VmInterventionDate {
            get {
                return ResourceManager.GetString("VmInterventionDate", resourceCulture);
            }
        }

        public static string VmInterventionDetailsShowDiffOnly {
            get {
                return ResourceManager.GetString("VmInterventionDetailsShowDiffOnly", resourceCulture);
            }
        }

        public static string VmInterventionNewValue {
            get {
                return ResourceManager.GetString("VmInterventionNewValue", resourceCulture);
            }
        }

        /// <summary>
        /// None and Object are looked up separately, and each can resolve to a different culture
        /// through fallback.
        /// </summary>
        public static string VmInterventionObjectValueNone {
            get {
                return ResourceManager.GetString("VmInterventionObjectValueNone", resourceCulture);
            }
        }

        public static string VmInterventionObjectValueObject {
            get {
                return ResourceManager.GetString("VmInterventionObjectValueObject", resourceCulture);
            }
        }

        public static string VmInterventionOldValue {
            get {
                return ResourceManager.GetString("VmInterventionOldValue", resourceCulture);
            }
        }

        public static string VmInterventionUserName {
            get {
                return ResourceManager.GetString("VmInterventionUserName", resourceCulture);
            }
        }

        public static string VmLogFileBody {
            get {
                return ResourceManager.GetString("VmLogFileBody", resourceCulture);
            }
        }

        public static string VmLogFileName {
            get {
                return ResourceManager.GetString("VmLogFileName", resourceCulture);
            }
        }

        /// <summary>
        /// The Bot, Veltatec and Web variants of name and path are six distinct keys. All six need
        /// entries for a complete translation.
        /// </summary>
        public static string VmLogFileNameBot {
            get {
                return ResourceManager.GetString("VmLogFileNameBot", resourceCulture);
            }
        }

        public static string VmLogFileNameVeltatec {
            get {
                return ResourceManager.GetString("VmLogFileNameVeltatec", resourceCulture);
            }
        }

        public static string VmLogFileNameWeb {
            get {
                return ResourceManager.GetString("VmLogFileNameWeb", resourceCulture);
            }
        }

        public static string VmLogFilePath {
            get {
                return ResourceManager.GetString("VmLogFilePath", resourceCulture);
            }
        }

        public static string VmLogFilePathBot {
            get {
                return ResourceManager.GetString("VmLogFilePathBot", resourceCulture);
            }
        }

        public static string VmLogFilePathVeltatec {
            get {
                return ResourceManager.GetString("VmLogFilePathVeltatec", resourceCulture);
            }
        }

        public static string VmLogFilePathWeb {
            get {
                return ResourceManager.GetString("VmLogFilePathWeb", resourceCulture);
            }
        }

        public static string VmMiddleChromatogramAssayDate {
            get {
                return ResourceManager.GetString("VmMiddleChromatogramAssayDate", resourceCulture);
            }
        }

        public static string VmMiddleChromatogramCount {
            get {
                return ResourceManager.GetString("VmMiddleChromatogramCount", resourceCulture);
            }
        }

        public static string VmMiddleChromatogramPeaks {
            get {
                return ResourceManager.GetString("VmMiddleChromatogramPeaks", resourceCulture);
            }
        }

        public static string VmMiddleChromatogramProperties {
            get {
                return ResourceManager.GetString("VmMiddleChromatogramProperties", resourceCulture);
            }
        }

        public static string VmMiddlePeakAvgArea {
            get {
                return ResourceManager.GetString("VmMiddlePeakAvgArea", resourceCulture);
            }
        }

        public static string VmMiddlePeakAvgConcentration {
            get {
                return ResourceManager.GetString("VmMiddlePeakAvgConcentration", resourceCulture);
            }
        }

        public static string VmMiddlePeakAvgHeight {
            get {
                return ResourceManager.GetString("VmMiddlePeakAvgHeight", resourceCulture);
            }
        }

        public static string VmMiddlePeakAvgTime {
            get {
                return ResourceManager.GetString("VmMiddlePeakAvgTime", resourceCulture);
            }
        }

        public static string VmMiddlePeakAvgUConcentration {
            get {
                return ResourceManager.GetString("VmMiddlePeakAvgUConcentration", resourceCulture);
            }
        }

        public static string VmMiddlePeakCount {
            get {
                return ResourceManager.GetString("VmMiddlePeakCount", resourceCulture);
            }
        }

        public static string VmMiddlePeakName {
            get {
                return ResourceManager.GetString("VmMiddlePeakName", resourceCulture);
            }
        }

        public static string VmMiddlePropertyAvgValue {
            get {
                return ResourceManager.GetString("VmMiddlePropertyAvgValue", resourceCulture);
            }
        }

        public static string VmMiddlePropertyCount {
            get {
                return ResourceManager.GetString("VmMiddlePropertyCount", resourceCulture);
            }
        }

        public static string VmMiddlePropertyName {
            get {
                return ResourceManager.GetString("VmMiddlePropertyName", resourceCulture);
            }
        }

        public static string VmMiddlePropertyUValue {
            get {
                return ResourceManager.GetString("VmMiddlePropertyUValue", resourceCulture);
            }
        }

        public static string VmMixtureConcentrations {
            get {
                return ResourceManager.GetString("VmMixtureConcentrations", resourceCulture);
            }
        }

        public static string VmMixtureCreated {
            get {
                return ResourceManager.GetString("VmMixtureCreated", resourceCulture);
            }
        }

        public static string VmMixtureExpiryDate {
            get {
                return ResourceManager.GetString("VmMixtureExpiryDate", resourceCulture);
            }
        }

        public static string VmMixtureHmolN {
            get {
                return ResourceManager.GetString("VmMixtureHmolN", resourceCulture);
            }
        }

        public static string VmMixtureIsActive {
            get {
                return ResourceManager.GetString("VmMixtureIsActive", resourceCulture);
            }
        }

        public static string VmMixtureIsActiveForControl {
            get {
                return ResourceManager.GetString("VmMixtureIsActiveForControl", resourceCulture);
            }
        }

        public static string VmMixtureIsActiveForVerification {
            get {
                return ResourceManager.GetString("VmMixtureIsActiveForVerification", resourceCulture);
            }
        }

        public static string VmMixtureIsUsed {
            get {
                return ResourceManager.GetString("VmMixtureIsUsed", resourceCulture);
            }
        }

        public static string VmMixtureName {
            get {
                return ResourceManager.GetString("VmMixtureName", resourceCulture);
            }
        }

        /// <summary>
        /// Mixture name keys keep the underscore between the two components. The resx entry must
        /// use the same separator.
        /// </summary>
        public static string VmMixtureNameBenzene_Nonane {
            get {
                return ResourceManager.GetString("VmMixtureNameBenzene_Nonane", resourceCulture);
            }
        }

        public static string VmMixtureNameHeptane_Nonane {
            get {
                return ResourceManager.GetString("VmMixtureNameHeptane_Nonane", resourceCulture);
            }
        }

        public static string VmMixtureNameHydrogen_Nitrogen {
            get {
                return ResourceManager.GetString("VmMixtureNameHydrogen_Nitrogen", resourceCulture);
            }
        }

        public static string VmMixtureNameHydrogen_Sulphide {
            get {
                return ResourceManager.GetString("VmMixtureNameHydrogen_Sulphide", resourceCulture);
            }
        }

        public static string VmMixtureNameNitrogen_Helium {
            get {
                return ResourceManager.GetString("VmMixtureNameNitrogen_Helium", resourceCulture);
            }
        }

        public static string VmMixtureNameOxygen_Argon {
            get {
                return ResourceManager.GetString("VmMixtureNameOxygen_Argon", resourceCulture);
            }
        }

        public static string VmMixtureNamePropane_Helium {
            get {
                return ResourceManager.GetString("VmMixtureNamePropane_Helium", resourceCulture);
            }
        }

        public static string VmMixtureNamePropane_Nitrogen {
            get {
                return ResourceManager.GetString("VmMixtureNamePropane_Nitrogen", resourceCulture);
            }
        }

        public static string VmMixtureNumber {
            get {
                return ResourceManager.GetString("VmMixtureNumber", resourceCulture);
            }
        }

        public static string VmMixtureRo {
            get {
                return ResourceManager.GetString("VmMixtureRo", resourceCulture);
            }
        }

        public static string VmModbusByteOrder {
            get {
                return ResourceManager.GetString("VmModbusByteOrder", resourceCulture);
            }
        }

        public static string VmModbusComBaudRate {
            get {
                return ResourceManager.GetString("VmModbusComBaudRate", resourceCulture);
            }
        }

        public static string VmModbusComDataBits {
            get {
                return ResourceManager.GetString("VmModbusComDataBits", resourceCulture);
            }
        }

        public static string VmModbusComParity {
            get {
                return ResourceManager.GetString("VmModbusComParity", resourceCulture);
            }
        }

        public static string VmModbusComPort {
            get {
                return ResourceManager.GetString("VmModbusComPort", resourceCulture);
            }
        }

        public static string VmModbusComStopBits {
            get {
                return ResourceManager.GetString("VmModbusComStopBits", resourceCulture);
            }
        }

        public static string VmModbusComTimeout {
            get {
                return ResourceManager.GetString("VmModbusComTimeout", resourceCulture);
            }
        }

        public static string VmModbusConfigureConverterV2 {
            get {
                return ResourceManager.GetString("VmModbusConfigureConverterV2", resourceCulture);
            }
        }

        public static string VmModbusEnableLogging {
            get {
                return ResourceManager.GetString("VmModbusEnableLogging", resourceCulture);
            }
        }

        public static string VmModbusParameterType {
            get {
                return ResourceManager.GetString("VmModbusParameterType", resourceCulture);
            }
        }

        public static string VmModbusRegisterType {
            get {
                return ResourceManager.GetString("VmModbusRegisterType", resourceCulture);
            }
        }

        /// <summary>
        /// The key text contains Rs420, and the literal must match the resx entry exactly as
        /// written for the lookup to succeed.
        /// </summary>
        public static string VmModbusRs420ValueMax {
            get {
                return ResourceManager.GetString("VmModbusRs420ValueMax", resourceCulture);
            }
        }

        public static string VmModbusRs420ValueMin {
            get {
                return ResourceManager.GetString("VmModbusRs420ValueMin", resourceCulture);
            }
        }

        public static string VmModbusRtu {
            get {
                return ResourceManager.GetString("VmModbusRtu", resourceCulture);
            }
        }

        /// <summary>
        /// This message and VmModbusComDataBits are independent keys. Updating the label does not
        /// change the validation text.
        /// </summary>
        public static string VmModbusRtuComDataBitsError {
            get {
                return ResourceManager.GetString("VmModbusRtuComDataBitsError", resourceCulture);
            }
        }

        public static string VmModbusRtuId {
            get {
                return ResourceManager.GetString("VmModbusRtuId", resourceCulture);
            }
        }

        public static string VmModbusSeparateDatastores {
            get {
                return ResourceManager.GetString("VmModbusSeparateDatastores", resourceCulture);
            }
        }

        public static string VmModbusSlaveId {
            get {
                return ResourceManager.GetString("VmModbusSlaveId", resourceCulture);
            }
        }

        public static string VmModbusStartAddress {
            get {
                return ResourceManager.GetString("VmModbusStartAddress", resourceCulture);
            }
        }

        public static string VmModbusTcp {
            get {
                return ResourceManager.GetString("VmModbusTcp", resourceCulture);
            }
        }

        public static string VmModbusTcpHost {
            get {
                return ResourceManager.GetString("VmModbusTcpHost", resourceCulture);
            }
        }

        public static string VmModbusTcpId {
            get {
                return ResourceManager.GetString("VmModbusTcpId", resourceCulture);
            }
        }

        public static string VmModbusTcpPort {
            get {
                return ResourceManager.GetString("VmModbusTcpPort", resourceCulture);
            }
        }

        /// <summary>
        /// The port message is read each time it is shown. An edited resx takes effect only after
        /// the resources are rebuilt, not through this code.
        /// </summary>
        public static string VmModbusTcpPortError {
            get {
                return ResourceManager.GetString("VmModbusTcpPortError", resourceCulture);
            }
        }

        /// <summary>
        /// Password texts are read like every other entry. A missing key yields null, so a caller
        /// formatting or displaying it must handle that case.
        /// </summary>
        public static string VmMsgAccountPasswordError {
            get {
                return ResourceManager.GetString("VmMsgAccountPasswordError", resourceCulture);
            }
        }

        public static string VmMsgAccountPasswordStrength {
            get {
                return ResourceManager.GetString("VmMsgAccountPasswordStrength", resourceCulture);
            }
        }

        /// <summary>
        /// The VmMsg keys hold whole messages, not labels. They follow the same case-sensitive,
        /// culture-fallback lookup as the rest.
        /// </summary>
        public static string VmMsgCalcIsIgnoreMeasuringRange {
            get {
                return ResourceManager.GetString("VmMsgCalcIsIgnoreMeasuringRange", resourceCulture);
            }
        }

        public static string VmMsgCalcMainSubstance {
            get {
                return ResourceManager.GetString("VmMsgCalcMainSubstance", resourceCulture);
            }
        }

        public static string VmMsgSchedulerFlowNumber {
            get {
                return ResourceManager.GetString("VmMsgSchedulerFlowNumber", resourceCulture);
            }
        }

        public static string VmMsgSchedulerFormula {
            get {
                return ResourceManager.GetString("VmMsgSchedulerFormula", resourceCulture);
            }
        }

        public static string VmMsgSchedulerNumMixtures {
            get {
                return ResourceManager.GetString("VmMsgSchedulerNumMixtures", resourceCulture);
            }
        }

        public static string VmMsgSchedulerNumPoints {
            get {
                return ResourceManager.GetString("VmMsgSchedulerNumPoints", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last accessor in the class. New keys go into the resx first, then get a
        /// property that repeats the exact key string.
        /// </summary>
        public static string VmMsgSensorDeadTime {
            get {
                return ResourceManager.GetString("VmMsgSensorDeadTime", resourceCulture);
            }
        }
    }
}

namespace Veltatec.WebConsole.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Этот класс был автоматически создан генератором классов StronglyTypedResourceBuilder
    // с помощью такого средства, как пакет ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    public partial class Resources {
        
        public static string InterventionCodeCalcIsIgnoreMeasuringRange {
            get {
                return ResourceManager.GetString("InterventionCodeCalcIsIgnoreMeasuringRange", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcIsIgnoreMissingComponents {
            get {
                return ResourceManager.GetString("InterventionCodeCalcIsIgnoreMissingComponents", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcIsMethaneByDifference {
            get {
                return ResourceManager.GetString("InterventionCodeCalcIsMethaneByDifference", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcIsNormalization {
            get {
                return ResourceManager.GetString("InterventionCodeCalcIsNormalization", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcIsUseProcessingTime {
            get {
                return ResourceManager.GetString("InterventionCodeCalcIsUseProcessingTime", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcMainSubstance {
            get {
                return ResourceManager.GetString("InterventionCodeCalcMainSubstance", resourceCulture);
            }
        }
        
        public static string InterventionCodeCalcMeasureTemperature {
            get {
                return ResourceManager.GetString("InterventionCodeCalcMeasureTemperature", resourceCulture);
            }
        }
        
        public static string InterventionCodeComponentGroupAdd {
            get {
                return ResourceManager.GetString("InterventionCodeComponentGroupAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeComponentGroupDelete {
            get {
                return ResourceManager.GetString("InterventionCodeComponentGroupDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeComponentGroupEdit {
            get {
                return ResourceManager.GetString("InterventionCodeComponentGroupEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeComponentTransformationAdd {
            get {
                return ResourceManager.GetString("InterventionCodeComponentTransformationAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeComponentTransformationDelete {
            get {
                return ResourceManager.GetString("InterventionCodeComponentTransformationDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeComponentTransformationEdit {
            get {
                return ResourceManager.GetString("InterventionCodeComponentTransformationEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeExternalParameterSourceAdd {
            get {
                return ResourceManager.GetString("InterventionCodeExternalParameterSourceAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeExternalParameterSourceDelete {
            get {
                return ResourceManager.GetString("InterventionCodeExternalParameterSourceDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeExternalParameterSourceEdit {
            get {
                return ResourceManager.GetString("InterventionCodeExternalParameterSourceEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeMixtureAdd {
            get {
                return ResourceManager.GetString("InterventionCodeMixtureAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeMixtureDelete {
            get {
                return ResourceManager.GetString("InterventionCodeMixtureDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeMixtureEdit {
            get {
                return ResourceManager.GetString("InterventionCodeMixtureEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeNone {
            get {
                return ResourceManager.GetString("InterventionCodeNone", resourceCulture);
            }
        }
        
        public static string InterventionCodeRelativeResponseTableAdd {
            get {
                return ResourceManager.GetString("InterventionCodeRelativeResponseTableAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeRelativeResponseTableDelete {
            get {
                return ResourceManager.GetString("InterventionCodeRelativeResponseTableDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeRelativeResponseTableEdit {
            get {
                return ResourceManager.GetString("InterventionCodeRelativeResponseTableEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeSchedulerAdd {
            get {
                return ResourceManager.GetString("InterventionCodeSchedulerAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeSchedulerDelete {
            get {
                return ResourceManager.GetString("InterventionCodeSchedulerDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeSchedulerEdit {
            get {
                return ResourceManager.GetString("InterventionCodeSchedulerEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeSchedulerFlowToggle {
            get {
                return ResourceManager.GetString("InterventionCodeSchedulerFlowToggle", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupConditioningTime {
            get {
                return ResourceManager.GetString("InterventionCodeStartupConditioningTime", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupEnableShutdownByHydrogenLevel {
            get {
                return ResourceManager.GetString("InterventionCodeStartupEnableShutdownByHydrogenLevel", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupHydrogenLFLPercent {
            get {
                return ResourceManager.GetString("InterventionCodeStartupHydrogenLFLPercent", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupHydrogenMonitoringRate {
            get {
                return ResourceManager.GetString("InterventionCodeStartupHydrogenMonitoringRate", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupHydrogenSourceId {
            get {
                return ResourceManager.GetString("InterventionCodeStartupHydrogenSourceId", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupIsAlwaysChangeFlowAtStart {
            get {
                return ResourceManager.GetString("InterventionCodeStartupIsAlwaysChangeFlowAtStart", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupIsAutomationEnabled {
            get {
                return ResourceManager.GetString("InterventionCodeStartupIsAutomationEnabled", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupIsRebootOnPowerError {
            get {
                return ResourceManager.GetString("InterventionCodeStartupIsRebootOnPowerError", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupIsSequentialMode {
            get {
                return ResourceManager.GetString("InterventionCodeStartupIsSequentialMode", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupIsSetMethodsOnChangeFlow {
            get {
                return ResourceManager.GetString("InterventionCodeStartupIsSetMethodsOnChangeFlow", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupIsStopFlowBeforeAnalysis {
            get {
                return ResourceManager.GetString("InterventionCodeStartupIsStopFlowBeforeAnalysis", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupIsStopFlowOnIdle {
            get {
                return ResourceManager.GetString("InterventionCodeStartupIsStopFlowOnIdle", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupNextSequentialTaskDelay {
            get {
                return ResourceManager.GetString("InterventionCodeStartupNextSequentialTaskDelay", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupOnCalibrationErrorAction {
            get {
                return ResourceManager.GetString("InterventionCodeStartupOnCalibrationErrorAction", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupPressureSourceId {
            get {
                return ResourceManager.GetString("InterventionCodeStartupPressureSourceId", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupPurgeTime {
            get {
                return ResourceManager.GetString("InterventionCodeStartupPurgeTime", resourceCulture);
            }
        }
        
        public static string InterventionCodeStartupPurgeTimeEx {
            get {
                return ResourceManager.GetString("InterventionCodeStartupPurgeTimeEx", resourceCulture);
            }
        }
        
        public static string InterventionCodeSystemTimeChange {
            get {
                return ResourceManager.GetString("InterventionCodeSystemTimeChange", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserAdd {
            get {
                return ResourceManager.GetString("InterventionCodeUserAdd", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserAddFailed {
            get {
                return ResourceManager.GetString("InterventionCodeUserAddFailed", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserDelete {
            get {
                return ResourceManager.GetString("InterventionCodeUserDelete", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserDeleteFailed {
            get {
                return ResourceManager.GetString("InterventionCodeUserDeleteFailed", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserEdit {
            get {
                return ResourceManager.GetString("InterventionCodeUserEdit", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserEditFailed {
            get {
                return ResourceManager.GetString("InterventionCodeUserEditFailed", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserLogin {
            get {
                return ResourceManager.GetString("InterventionCodeUserLogin", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserLoginFailed {
            get {
                return ResourceManager.GetString("InterventionCodeUserLoginFailed", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserLogout {
            get {
                return ResourceManager.GetString("InterventionCodeUserLogout", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserPasswordChange {
            get {
                return ResourceManager.GetString("InterventionCodeUserPasswordChange", resourceCulture);
            }
        }
        
        public static string InterventionCodeUserPasswordChangeFailed {
            get {
                return ResourceManager.GetString("InterventionCodeUserPasswordChangeFailed", resourceCulture);
            }
        }
        
        public static string LogoBigPath {
            get {
                return ResourceManager.GetString("LogoBigPath", resourceCulture);
            }
        }
        
        public static string LogoSmallPath {
            get {
                return ResourceManager.GetString("LogoSmallPath", resourceCulture);
            }
        }
        
        public static string MainMenuAbout {
            get {
                return ResourceManager.GetString("MainMenuAbout", resourceCulture);
            }
        }
        
        public static string MainMenuAccount {
            get {
                return ResourceManager.GetString("MainMenuAccount", resourceCulture);
            }
        }
        
        public static string MainMenuAnalyzes {
            get {
                return ResourceManager.GetString("MainMenuAnalyzes", resourceCulture);
            }
        }
        
        public static string MainMenuArchive {
            get {
                return ResourceManager.GetString("MainMenuArchive", resourceCulture);
            }
        }
        
        public static string MainMenuCalibration {
            get {
                return ResourceManager.GetString("MainMenuCalibration", resourceCulture);
            }
        }
        
        public static string MainMenuHelp {
            get {
                return ResourceManager.GetString("MainMenuHelp", resourceCulture);
            }
        }
        
        public static string MainMenuIndex {
            get {
                return ResourceManager.GetString("MainMenuIndex", resourceCulture);
            }
        }
        
        public static string MainMenuSensors {
            get {
                return ResourceManager.GetString("MainMenuSensors", resourceCulture);
            }
        }
        
        public static string MainMenuSettings {
            get {
                return ResourceManager.GetString("MainMenuSettings", resourceCulture);
            }
        }
        
        public static string MainMenuVerification {
            get {
                return ResourceManager.GetString("MainMenuVerification", resourceCulture);
            }
        }
        
        public static string MeasureUnitA {
            get {
                return ResourceManager.GetString("MeasureUnitA", resourceCulture);
            }
        }
        
        public static string MeasureUnitAh {
            get {
                return ResourceManager.GetString("MeasureUnitAh", resourceCulture);
            }
        }
        
        public static string MeasureUnitcm3 {
            get {
                return ResourceManager.GetString("MeasureUnitcm3", resourceCulture);
            }
        }
        
        public static string MeasureUnitgcm3 {
            get {
                return ResourceManager.GetString("MeasureUnitgcm3", resourceCulture);
            }
        }
        
        public static string MeasureUnitgCs {
            get {
                return ResourceManager.GetString("MeasureUnitgCs", resourceCulture);
            }
        }
        
        public static string MeasureUnitgs {
            get {
                return ResourceManager.GetString("MeasureUnitgs", resourceCulture);
            }
        }
        
        public static string MeasureUnitgSs {
            get {
                return ResourceManager.GetString("MeasureUnitgSs", resourceCulture);
            }
        }
        
        public static string MeasureUnitHz {
            get {
                return ResourceManager.GetString("MeasureUnitHz", resourceCulture);
            }
        }
        
        public static string MeasureUnitkPa {
            get {
                return ResourceManager.GetString("MeasureUnitkPa", resourceCulture);
            }
        }
        
        public static string MeasureUnitmcl {
            get {
                return ResourceManager.GetString("MeasureUnitmcl", resourceCulture);
            }
        }
        
        public static string MeasureUnitmgml {
            get {
                return ResourceManager.GetString("MeasureUnitmgml", resourceCulture);
            }
        }
        
        public static string MeasureUnitmmHg {
            get {
                return ResourceManager.GetString("MeasureUnitmmHg", resourceCulture);
            }
        }
        
        public static string MeasureUnitV {
            get {
                return ResourceManager.GetString("MeasureUnitV", resourceCulture);
            }
        }
        
        public static string MeasureUnitVh {
            get {
                return ResourceManager.GetString("MeasureUnitVh", resourceCulture);
            }
        }
        
        public static string MeasureUnitvolperc {
            get {
                return ResourceManager.GetString("MeasureUnitvolperc", resourceCulture);
            }
        }
        
        public static string NavigationBack {
            get {
                return ResourceManager.GetString("NavigationBack", resourceCulture);
            }
        }
        
        public static string PaginationLabel {
            get {
                return ResourceManager.GetString("PaginationLabel", resourceCulture);
            }
        }
        
        public static string Parameter_Density {
            get {
                return ResourceManager.GetString("Parameter_Density", resourceCulture);
            }
        }
        
        public static string Parameter_NaphtaFraction {
            get {
                return ResourceManager.GetString("Parameter_NaphtaFraction", resourceCulture);
            }
        }
        
        public static string Parameter_Temperature {
            get {
                return ResourceManager.GetString("Parameter_Temperature", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008AtmosphericPressure {
            get {
                return ResourceManager.GetString("Property_Gost313692008AtmosphericPressure", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008BurnoutTemperature {
            get {
                return ResourceManager.GetString("Property_Gost313692008BurnoutTemperature", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008D {
            get {
                return ResourceManager.GetString("Property_Gost313692008D", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008D0 {
            get {
                return ResourceManager.GetString("Property_Gost313692008D0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HmassN {
            get {
                return ResourceManager.GetString("Property_Gost313692008HmassN", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HmassNKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008HmassNKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HmassV {
            get {
                return ResourceManager.GetString("Property_Gost313692008HmassV", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HmassVKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008HmassVKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HmolN {
            get {
                return ResourceManager.GetString("Property_Gost313692008HmolN", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HmolNCal {
            get {
                return ResourceManager.GetString("Property_Gost313692008HmolNCal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HmolV {
            get {
                return ResourceManager.GetString("Property_Gost313692008HmolV", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HmolVCal {
            get {
                return ResourceManager.GetString("Property_Gost313692008HmolVCal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HvolN {
            get {
                return ResourceManager.GetString("Property_Gost313692008HvolN", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HvolN0 {
            get {
                return ResourceManager.GetString("Property_Gost313692008HvolN0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HvolN0Kcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008HvolN0Kcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HvolNKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008HvolNKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HvolV {
            get {
                return ResourceManager.GetString("Property_Gost313692008HvolV", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HvolV0 {
            get {
                return ResourceManager.GetString("Property_Gost313692008HvolV0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HvolV0Kcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008HvolV0Kcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008HvolVKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008HvolVKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008IsMethaneByDifference {
            get {
                return ResourceManager.GetString("Property_Gost313692008IsMethaneByDifference", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008M {
            get {
                return ResourceManager.GetString("Property_Gost313692008M", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008MeasureTemperature {
            get {
                return ResourceManager.GetString("Property_Gost313692008MeasureTemperature", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008Ro {
            get {
                return ResourceManager.GetString("Property_Gost313692008Ro", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008Ro0 {
            get {
                return ResourceManager.GetString("Property_Gost313692008Ro0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008WobbeN {
            get {
                return ResourceManager.GetString("Property_Gost313692008WobbeN", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008WobbeN0 {
            get {
                return ResourceManager.GetString("Property_Gost313692008WobbeN0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008WobbeN0Kcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008WobbeN0Kcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008WobbeNKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008WobbeNKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008WobbeV {
            get {
                return ResourceManager.GetString("Property_Gost313692008WobbeV", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008WobbeV0 {
            get {
                return ResourceManager.GetString("Property_Gost313692008WobbeV0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008WobbeV0Kcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008WobbeV0Kcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008WobbeVKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692008WobbeVKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692008Zmix {
            get {
                return ResourceManager.GetString("Property_Gost313692008Zmix", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021AtmosphericPressure {
            get {
                return ResourceManager.GetString("Property_Gost313692021AtmosphericPressure", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021BurnoutTemperature {
            get {
                return ResourceManager.GetString("Property_Gost313692021BurnoutTemperature", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021D {
            get {
                return ResourceManager.GetString("Property_Gost313692021D", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021D0 {
            get {
                return ResourceManager.GetString("Property_Gost313692021D0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021G {
            get {
                return ResourceManager.GetString("Property_Gost313692021G", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021G0 {
            get {
                return ResourceManager.GetString("Property_Gost313692021G0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HmassG {
            get {
                return ResourceManager.GetString("Property_Gost313692021HmassG", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HmassGKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021HmassGKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HmassN {
            get {
                return ResourceManager.GetString("Property_Gost313692021HmassN", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HmassNKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021HmassNKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HmolG {
            get {
                return ResourceManager.GetString("Property_Gost313692021HmolG", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HmolGCal {
            get {
                return ResourceManager.GetString("Property_Gost313692021HmolGCal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HmolN {
            get {
                return ResourceManager.GetString("Property_Gost313692021HmolN", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HmolNCal {
            get {
                return ResourceManager.GetString("Property_Gost313692021HmolNCal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HvolG {
            get {
                return ResourceManager.GetString("Property_Gost313692021HvolG", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HvolG0 {
            get {
                return ResourceManager.GetString("Property_Gost313692021HvolG0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HvolG0Kcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021HvolG0Kcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HvolGKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021HvolGKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HvolN {
            get {
                return ResourceManager.GetString("Property_Gost313692021HvolN", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HvolN0 {
            get {
                return ResourceManager.GetString("Property_Gost313692021HvolN0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HvolN0Kcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021HvolN0Kcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021HvolNKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021HvolNKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021IsMethaneByDifference {
            get {
                return ResourceManager.GetString("Property_Gost313692021IsMethaneByDifference", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021MeasureTemperature {
            get {
                return ResourceManager.GetString("Property_Gost313692021MeasureTemperature", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021Mm {
            get {
                return ResourceManager.GetString("Property_Gost313692021Mm", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021WobbeG {
            get {
                return ResourceManager.GetString("Property_Gost313692021WobbeG", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021WobbeG0 {
            get {
                return ResourceManager.GetString("Property_Gost313692021WobbeG0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021WobbeG0Kcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021WobbeG0Kcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021WobbeGKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021WobbeGKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021WobbeN {
            get {
                return ResourceManager.GetString("Property_Gost313692021WobbeN", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021WobbeN0 {
            get {
                return ResourceManager.GetString("Property_Gost313692021WobbeN0", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021WobbeN0Kcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021WobbeN0Kcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021WobbeNKcal {
            get {
                return ResourceManager.GetString("Property_Gost313692021WobbeNKcal", resourceCulture);
            }
        }
        
        public static string Property_Gost313692021Z {
            get {
                return ResourceManager.GetString("Property_Gost313692021Z", resourceCulture);
            }
        }
        
        public static string Property_Gost347042020CM {
            get {
                return ResourceManager.GetString("Property_Gost347042020CM", resourceCulture);
            }
        }
        
        public static string Property_Gost347042020M {
            get {
                return ResourceManager.GetString("Property_Gost347042020M", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021ButylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021ButylMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021CarbonylSulfideSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021CarbonylSulfideSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021EthylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021EthylMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021GenericSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021GenericSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021HydrogenSulphideSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021HydrogenSulphideSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021IsobutylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021IsobutylMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021IsopropylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021IsopropylMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021MethylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021MethylMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021PropylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021PropylMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021SecButylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021SecButylMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021TertButylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021TertButylMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost347232021TotalMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost347232021TotalMercaptanSulphur", resourceCulture);
            }
        }
        
        public static string Property_Gost3522820242_5_DimethylthiopheneMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost3522820242,5-DimethylthiopheneMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost3522820242_5_DimethylthiopheneMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost3522820242,5-DimethylthiopheneMassPercent", resourceCulture);
            }
        }
        
        public static string Property_Gost3522820242_EthylthiopheneMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost3522820242-EthylthiopheneMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost3522820242_EthylthiopheneMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost3522820242-EthylthiopheneMassPercent", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024ButylMercaptanMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024ButylMercaptanMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024ButylMercaptanMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024ButylMercaptanMassPercent", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024CarbonDisulfideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024CarbonDisulfideMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024CarbonDisulfideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024CarbonDisulfideMassPercent", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024CarbonylSulfideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024CarbonylSulfideMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024CarbonylSulfideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024CarbonylSulfideMassPercent", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024DiethylDisulfideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024DiethylDisulfideMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024DiethylDisulfideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024DiethylDisulfideMassPercent", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024DiethylSulfideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024DiethylSulfideMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024DiethylSulfideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024DiethylSulfideMassPercent", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024DimethylDisulfideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024DimethylDisulfideMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024DimethylDisulfideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024DimethylDisulfideMassPercent", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024DimethylSulfideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024DimethylSulfideMassMgKg", resourceCulture);
            }
        }
        
        public static string Property_Gost352282024DimethylSulfideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024DimethylSulfideMassPercent", resourceCulture);
            }
        }
    }
}

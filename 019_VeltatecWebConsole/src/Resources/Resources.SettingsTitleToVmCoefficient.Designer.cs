namespace Veltatec.WebConsole.Resources
{
    public partial class Resources
    {
        /// <summary>
        /// Each property below is a thin typed accessor over ResourceManager.GetString. The literal
        /// key must match a resource entry exactly, including case, because a lookup by a missing
        /// name returns null rather than throwing. The compiler cannot catch a typo in the key.
        /// </summary>
        public static string SettingsTitleFlowMethodEdit
        {
            get
            {
                // When resourceCulture is null, ResourceManager uses the current UI culture of the
                // calling thread. A string missing for that culture falls back through the parent
                // cultures to the neutral resources, so a page can mix languages when a
                // translation is incomplete.
                return ResourceManager.GetString("SettingsTitleFlowMethodEdit", resourceCulture);
            }
        }

        public static string SettingsTitleFlowMethods
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleFlowMethods", resourceCulture);
            }
        }

        public static string SettingsTitleLog
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleLog", resourceCulture);
            }
        }

        public static string SettingsTitleManagement
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleManagement", resourceCulture);
            }
        }

        public static string SettingsTitleMixture
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleMixture", resourceCulture);
            }
        }

        public static string SettingsTitleMixtureCopy
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleMixtureCopy", resourceCulture);
            }
        }

        public static string SettingsTitleMixtureCreate
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleMixtureCreate", resourceCulture);
            }
        }

        public static string SettingsTitleMixtureDelete
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleMixtureDelete", resourceCulture);
            }
        }

        public static string SettingsTitleMixtureEdit
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleMixtureEdit", resourceCulture);
            }
        }

        public static string SettingsTitleMixtureSelect
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleMixtureSelect", resourceCulture);
            }
        }

        public static string SettingsTitleModbus
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleModbus", resourceCulture);
            }
        }

        public static string SettingsTitleModbusCreate
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleModbusCreate", resourceCulture);
            }
        }

        public static string SettingsTitleModbusDelete
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleModbusDelete", resourceCulture);
            }
        }

        public static string SettingsTitlePUK
        {
            get
            {
                return ResourceManager.GetString("SettingsTitlePUK", resourceCulture);
            }
        }

        public static string SettingsTitleRelativeCoefficients
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleRelativeCoefficients", resourceCulture);
            }
        }

        public static string SettingsTitleRelativeResponseTable
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleRelativeResponseTable", resourceCulture);
            }
        }

        public static string SettingsTitleRelativeResponseTableCreate
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleRelativeResponseTableCreate", resourceCulture);
            }
        }

        public static string SettingsTitleRelativeResponseTableDelete
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleRelativeResponseTableDelete", resourceCulture);
            }
        }

        public static string SettingsTitleRelativeResponseTableEdit
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleRelativeResponseTableEdit", resourceCulture);
            }
        }

        public static string SettingsTitleRelativeResponseTableSelectChromatogram
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleRelativeResponseTableSelectChromatogram", resourceCulture);
            }
        }

        public static string SettingsTitleReport
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleReport", resourceCulture);
            }
        }

        public static string SettingsTitleResponseFactorCreate
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleResponseFactorCreate", resourceCulture);
            }
        }

        public static string SettingsTitleResponseFactorDelete
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleResponseFactorDelete", resourceCulture);
            }
        }

        public static string SettingsTitleResponseFactorEdit
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleResponseFactorEdit", resourceCulture);
            }
        }

        public static string SettingsTitleResponseFactorsEdit
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleResponseFactorsEdit", resourceCulture);
            }
        }

        public static string SettingsTitleScheduler
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleScheduler", resourceCulture);
            }
        }

        public static string SettingsTitleSchedulerCreate
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSchedulerCreate", resourceCulture);
            }
        }

        public static string SettingsTitleSchedulerDelete
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSchedulerDelete", resourceCulture);
            }
        }

        public static string SettingsTitleSchedulerEdit
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSchedulerEdit", resourceCulture);
            }
        }

        public static string SettingsTitleSchedulerLastSequenceFlow
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSchedulerLastSequenceFlow", resourceCulture);
            }
        }

        public static string SettingsTitleSchedulerRunJob
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSchedulerRunJob", resourceCulture);
            }
        }

        public static string SettingsTitleSchedulerSequence
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSchedulerSequence", resourceCulture);
            }
        }

        public static string SettingsTitleSchedulerTime
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSchedulerTime", resourceCulture);
            }
        }

        public static string SettingsTitleSchewhartOptions
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSchewhartOptions", resourceCulture);
            }
        }

        public static string SettingsTitleSendError
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSendError", resourceCulture);
            }
        }

        public static string SettingsTitleSensorCreate
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSensorCreate", resourceCulture);
            }
        }

        public static string SettingsTitleSensorDelete
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSensorDelete", resourceCulture);
            }
        }

        public static string SettingsTitleSensorEdit
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSensorEdit", resourceCulture);
            }
        }

        public static string SettingsTitleSensorOptions
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSensorOptions", resourceCulture);
            }
        }

        public static string SettingsTitleSensorOptionsCreate
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSensorOptionsCreate", resourceCulture);
            }
        }

        public static string SettingsTitleSensorOptionsDelete
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSensorOptionsDelete", resourceCulture);
            }
        }

        public static string SettingsTitleSensorOptionsEdit
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSensorOptionsEdit", resourceCulture);
            }
        }

        public static string SettingsTitleSensors
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleSensors", resourceCulture);
            }
        }

        public static string SettingsTitleStartup
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleStartup", resourceCulture);
            }
        }

        public static string SettingsTitleVerificationOptions
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleVerificationOptions", resourceCulture);
            }
        }

        public static string SettingsTitleVerificationOptionsCreate
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleVerificationOptionsCreate", resourceCulture);
            }
        }

        public static string SettingsTitleVerificationOptionsDelete
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleVerificationOptionsDelete", resourceCulture);
            }
        }

        public static string SettingsTitleVerificationOptionsEdit
        {
            get
            {
                return ResourceManager.GetString("SettingsTitleVerificationOptionsEdit", resourceCulture);
            }
        }

        /// <summary>
        /// The SettingsVmButtonAction* entries hold button captions, and the matching SettingsVm*
        /// entries further down hold a separate text. The two sets are looked up independently, so
        /// adding an action needs an entry in each.
        /// </summary>
        public static string SettingsVmButtonActionClearError
        {
            get
            {
                // Views that show null from a missing key render an empty caption. Such a gap
                // shows up only at run time.
                return ResourceManager.GetString("SettingsVmButtonActionClearError", resourceCulture);
            }
        }

        public static string SettingsVmButtonActionDumpDatabase
        {
            get
            {
                return ResourceManager.GetString("SettingsVmButtonActionDumpDatabase", resourceCulture);
            }
        }

        public static string SettingsVmButtonActionPowerOffSystem
        {
            get
            {
                return ResourceManager.GetString("SettingsVmButtonActionPowerOffSystem", resourceCulture);
            }
        }

        public static string SettingsVmButtonActionRebootMapper
        {
            get
            {
                return ResourceManager.GetString("SettingsVmButtonActionRebootMapper", resourceCulture);
            }
        }

        public static string SettingsVmButtonActionRebootSystem
        {
            get
            {
                return ResourceManager.GetString("SettingsVmButtonActionRebootSystem", resourceCulture);
            }
        }

        public static string SettingsVmButtonActionSchedulerClearJobs
        {
            get
            {
                return ResourceManager.GetString("SettingsVmButtonActionSchedulerClearJobs", resourceCulture);
            }
        }

        public static string SettingsVmCheckUsedComponents
        {
            get
            {
                return ResourceManager.GetString("SettingsVmCheckUsedComponents", resourceCulture);
            }
        }

        /// <summary>
        /// This is the non-button counterpart of SettingsVmButtonActionClearError. It uses its own
        /// key, so editing one text does not change the other.
        /// </summary>
        public static string SettingsVmClearError
        {
            get
            {
                return ResourceManager.GetString("SettingsVmClearError", resourceCulture);
            }
        }

        public static string SettingsVmDumpDatabase
        {
            get
            {
                return ResourceManager.GetString("SettingsVmDumpDatabase", resourceCulture);
            }
        }

        public static string SettingsVmPowerOffSystem
        {
            get
            {
                return ResourceManager.GetString("SettingsVmPowerOffSystem", resourceCulture);
            }
        }

        public static string SettingsVmRebootMapper
        {
            get
            {
                return ResourceManager.GetString("SettingsVmRebootMapper", resourceCulture);
            }
        }

        public static string SettingsVmRebootSystem
        {
            get
            {
                return ResourceManager.GetString("SettingsVmRebootSystem", resourceCulture);
            }
        }

        /// <summary>
        /// There is no SettingsVmButtonActionResetCalibration accessor alongside this one. A button
        /// caption for this action needs its own key and property.
        /// </summary>
        public static string SettingsVmResetCalibration
        {
            get
            {
                return ResourceManager.GetString("SettingsVmResetCalibration", resourceCulture);
            }
        }

        public static string SettingsVmSchedulerClearJobs
        {
            get
            {
                return ResourceManager.GetString("SettingsVmSchedulerClearJobs", resourceCulture);
            }
        }

        public static string SettingsVmSchedulerRunJob
        {
            get
            {
                return ResourceManager.GetString("SettingsVmSchedulerRunJob", resourceCulture);
            }
        }

        public static string SettingsVmSendError
        {
            get
            {
                return ResourceManager.GetString("SettingsVmSendError", resourceCulture);
            }
        }

        public static string TableTitleName
        {
            get
            {
                return ResourceManager.GetString("TableTitleName", resourceCulture);
            }
        }

        public static string TableTitleNumber
        {
            get
            {
                return ResourceManager.GetString("TableTitleNumber", resourceCulture);
            }
        }

        public static string TableTitleValue
        {
            get
            {
                return ResourceManager.GetString("TableTitleValue", resourceCulture);
            }
        }

        public static string TableTitleVisible
        {
            get
            {
                return ResourceManager.GetString("TableTitleVisible", resourceCulture);
            }
        }

        /// <summary>
        /// The Unit_* entries are display labels for units of measure. The returned text is only
        /// what the resource file holds, so any conversion between units has to happen outside
        /// these accessors.
        /// </summary>
        public static string Unit_GDm3
        {
            get
            {
                return ResourceManager.GetString("Unit_GDm3", resourceCulture);
            }
        }

        public static string Unit_GM3
        {
            get
            {
                return ResourceManager.GetString("Unit_GM3", resourceCulture);
            }
        }

        public static string Unit_MassFrac
        {
            get
            {
                return ResourceManager.GetString("Unit_MassFrac", resourceCulture);
            }
        }

        public static string Unit_MassPPB
        {
            get
            {
                return ResourceManager.GetString("Unit_MassPPB", resourceCulture);
            }
        }

        public static string Unit_MassPPM
        {
            get
            {
                return ResourceManager.GetString("Unit_MassPPM", resourceCulture);
            }
        }

        public static string Unit_MgCm3
        {
            get
            {
                return ResourceManager.GetString("Unit_MgCm3", resourceCulture);
            }
        }

        public static string Unit_MgDm3
        {
            get
            {
                return ResourceManager.GetString("Unit_MgDm3", resourceCulture);
            }
        }

        public static string Unit_MgM3
        {
            get
            {
                return ResourceManager.GetString("Unit_MgM3", resourceCulture);
            }
        }

        public static string Unit_MoleFrac
        {
            get
            {
                return ResourceManager.GetString("Unit_MoleFrac", resourceCulture);
            }
        }

        public static string Unit_MolePPB
        {
            get
            {
                return ResourceManager.GetString("Unit_MolePPB", resourceCulture);
            }
        }

        public static string Unit_MolePPM
        {
            get
            {
                return ResourceManager.GetString("Unit_MolePPM", resourceCulture);
            }
        }

        /// <summary>
        /// Unit_None is a real resource entry like the others. It is not null or empty by
        /// definition, so callers get whatever the resource file holds for the no-unit case.
        /// </summary>
        public static string Unit_None
        {
            get
            {
                return ResourceManager.GetString("Unit_None", resourceCulture);
            }
        }

        public static string Unit_VolFrac
        {
            get
            {
                return ResourceManager.GetString("Unit_VolFrac", resourceCulture);
            }
        }

        public static string Unit_VolPPB
        {
            get
            {
                return ResourceManager.GetString("Unit_VolPPB", resourceCulture);
            }
        }

        public static string Unit_VolPPM
        {
            get
            {
                return ResourceManager.GetString("Unit_VolPPM", resourceCulture);
            }
        }

        /// <summary>
        /// The label text is localized, but nothing here affects how an export is produced.
        /// </summary>
        public static string VerificationLabelExportJSON
        {
            get
            {
                return ResourceManager.GetString("VerificationLabelExportJSON", resourceCulture);
            }
        }

        public static string VerificationTitleCalibration
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleCalibration", resourceCulture);
            }
        }

        public static string VerificationTitleDeviceName
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleDeviceName", resourceCulture);
            }
        }

        public static string VerificationTitleIdentificationData
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleIdentificationData", resourceCulture);
            }
        }

        public static string VerificationTitleMeasurement
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleMeasurement", resourceCulture);
            }
        }

        public static string VerificationTitleResults
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleResults", resourceCulture);
            }
        }

        public static string VerificationTitleVerification
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleVerification", resourceCulture);
            }
        }

        public static string VerificationTitleVerificationChromatograms
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleVerificationChromatograms", resourceCulture);
            }
        }

        public static string VerificationTitleVerificationConditions
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleVerificationConditions", resourceCulture);
            }
        }

        public static string VerificationTitleVerificationFailureReasons
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleVerificationFailureReasons", resourceCulture);
            }
        }

        public static string VerificationTitleVerificationParameters
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleVerificationParameters", resourceCulture);
            }
        }

        public static string VerificationTitleVerificationResults
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleVerificationResults", resourceCulture);
            }
        }

        public static string VerificationTitleVerificationResultsParams
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleVerificationResultsParams", resourceCulture);
            }
        }

        public static string VerificationTitleVerifications
        {
            get
            {
                return ResourceManager.GetString("VerificationTitleVerifications", resourceCulture);
            }
        }

        /// <summary>
        /// The VmAssembly* entries are captions for assembly details. The values they label come
        /// from elsewhere, not from the resource file.
        /// </summary>
        public static string VmAssemblyFullName
        {
            get
            {
                return ResourceManager.GetString("VmAssemblyFullName", resourceCulture);
            }
        }

        public static string VmAssemblyHashAlgorithm
        {
            get
            {
                return ResourceManager.GetString("VmAssemblyHashAlgorithm", resourceCulture);
            }
        }

        public static string VmAssemblyHashCode
        {
            get
            {
                return ResourceManager.GetString("VmAssemblyHashCode", resourceCulture);
            }
        }

        public static string VmAssemblyName
        {
            get
            {
                return ResourceManager.GetString("VmAssemblyName", resourceCulture);
            }
        }

        /// <summary>
        /// Each CalcLib accessor returns localized text for one assembly name. Only the resource
        /// key ties the property to its entry.
        /// </summary>
        public static string VmAssemblyNameCalcLib_34723_2021_dll
        {
            get
            {
                // The key keeps the dot of "CalcLib_34723_2021.dll", while the property name has
                // it as an underscore, because a dot is not allowed in a C# identifier. Any rename
                // in the resource file has to change this string literal, not the property name.
                return ResourceManager.GetString("VmAssemblyNameCalcLib_34723_2021.dll", resourceCulture);
            }
        }

        public static string VmAssemblyNameCalcLib3136921_dll
        {
            get
            {
                // The key here has a dot before "dll" where the property name has an underscore.
                // Keep both spellings as they are, or the lookup no longer matches the resource
                // entry.
                return ResourceManager.GetString("VmAssemblyNameCalcLib3136921.dll", resourceCulture);
            }
        }

        public static string VmAssemblyNameCalcLib31371720_dll
        {
            get
            {
                // The literal key differs from the property name at the ".dll" suffix. A search by
                // property name will not find this entry in the resource file.
                return ResourceManager.GetString("VmAssemblyNameCalcLib31371720.dll", resourceCulture);
            }
        }

        public static string VmAssemblyNameCalcLib3470420_dll
        {
            get
            {
                // Same key rule as the other CalcLib entries: the literal ends in ".dll" and the
                // property in "_dll". The compiler never checks that the two stay in step.
                return ResourceManager.GetString("VmAssemblyNameCalcLib3470420.dll", resourceCulture);
            }
        }

        public static string VmAssemblyVersion
        {
            get
            {
                return ResourceManager.GetString("VmAssemblyVersion", resourceCulture);
            }
        }

        public static string VmBotCalibrationSwitchToFlow
        {
            get
            {
                return ResourceManager.GetString("VmBotCalibrationSwitchToFlow", resourceCulture);
            }
        }

        public static string VmBotCalibrationSwitchToFlowPrevious
        {
            get
            {
                return ResourceManager.GetString("VmBotCalibrationSwitchToFlowPrevious", resourceCulture);
            }
        }

        public static string VmBotConditioningTimeout
        {
            get
            {
                return ResourceManager.GetString("VmBotConditioningTimeout", resourceCulture);
            }
        }

        public static string VmBotLogicQueueSize
        {
            get
            {
                return ResourceManager.GetString("VmBotLogicQueueSize", resourceCulture);
            }
        }

        public static string VmBotLogicThreads
        {
            get
            {
                return ResourceManager.GetString("VmBotLogicThreads", resourceCulture);
            }
        }

        public static string VmBotLogicTimeout
        {
            get
            {
                return ResourceManager.GetString("VmBotLogicTimeout", resourceCulture);
            }
        }

        public static string VmBotMethodConditioning
        {
            get
            {
                return ResourceManager.GetString("VmBotMethodConditioning", resourceCulture);
            }
        }

        public static string VmBotMethodCooling
        {
            get
            {
                return ResourceManager.GetString("VmBotMethodCooling", resourceCulture);
            }
        }

        public static string VmBotNetPreparationFlowCount
        {
            get
            {
                return ResourceManager.GetString("VmBotNetPreparationFlowCount", resourceCulture);
            }
        }

        public static string VmBotNetPreparationHostName
        {
            get
            {
                return ResourceManager.GetString("VmBotNetPreparationHostName", resourceCulture);
            }
        }

        public static string VmBotNetPreparationLinear
        {
            get
            {
                return ResourceManager.GetString("VmBotNetPreparationLinear", resourceCulture);
            }
        }

        public static string VmBotNetPreparationPort
        {
            get
            {
                return ResourceManager.GetString("VmBotNetPreparationPort", resourceCulture);
            }
        }

        public static string VmBotNetPreparationStartAddress
        {
            get
            {
                return ResourceManager.GetString("VmBotNetPreparationStartAddress", resourceCulture);
            }
        }

        public static string VmBotPathDatabaseDumps
        {
            get
            {
                return ResourceManager.GetString("VmBotPathDatabaseDumps", resourceCulture);
            }
        }

        public static string VmBotPollingRate
        {
            get
            {
                return ResourceManager.GetString("VmBotPollingRate", resourceCulture);
            }
        }

        public static string VmBotPreparationType
        {
            get
            {
                return ResourceManager.GetString("VmBotPreparationType", resourceCulture);
            }
        }

        /// <summary>
        /// The VmBotPreparationType* entries are display texts for the preparation type options.
        /// Keeping their keys distinct from VmBotPreparationType avoids a caption lookup returning
        /// an option text.
        /// </summary>
        public static string VmBotPreparationTypeVeltatec
        {
            get
            {
                return ResourceManager.GetString("VmBotPreparationTypeVeltatec", resourceCulture);
            }
        }

        public static string VmBotPreparationTypeComplex
        {
            get
            {
                return ResourceManager.GetString("VmBotPreparationTypeComplex", resourceCulture);
            }
        }

        public static string VmBotPreparationTypeNet
        {
            get
            {
                return ResourceManager.GetString("VmBotPreparationTypeNet", resourceCulture);
            }
        }

        public static string VmBotPreparationTypePUK
        {
            get
            {
                return ResourceManager.GetString("VmBotPreparationTypePUK", resourceCulture);
            }
        }

        public static string VmBotPUKDOBoard
        {
            get
            {
                return ResourceManager.GetString("VmBotPUKDOBoard", resourceCulture);
            }
        }

        public static string VmBotPUKDODevice
        {
            get
            {
                return ResourceManager.GetString("VmBotPUKDODevice", resourceCulture);
            }
        }

        public static string VmBotPUKDONumber
        {
            get
            {
                return ResourceManager.GetString("VmBotPUKDONumber", resourceCulture);
            }
        }

        public static string VmBotPUKDOType
        {
            get
            {
                return ResourceManager.GetString("VmBotPUKDOType", resourceCulture);
            }
        }

        /// <summary>
        /// The VmBotPUKDOType* entries pair with VmBotPUKDOType as option texts for one setting. An
        /// added option needs its own key here and in every culture's resource file, or it falls
        /// back to the neutral text.
        /// </summary>
        public static string VmBotPUKDOTypeChangeover
        {
            get
            {
                return ResourceManager.GetString("VmBotPUKDOTypeChangeover", resourceCulture);
            }
        }

        public static string VmBotPUKDOTypeNone
        {
            get
            {
                return ResourceManager.GetString("VmBotPUKDOTypeNone", resourceCulture);
            }
        }

        public static string VmBotPUKDOTypeSingle
        {
            get
            {
                return ResourceManager.GetString("VmBotPUKDOTypeSingle", resourceCulture);
            }
        }

        public static string VmCalcAssayThreshold
        {
            get
            {
                return ResourceManager.GetString("VmCalcAssayThreshold", resourceCulture);
            }
        }

        public static string VmCalcBurnoutTemperature
        {
            get
            {
                return ResourceManager.GetString("VmCalcBurnoutTemperature", resourceCulture);
            }
        }

        public static string VmCalcCalculatedTime
        {
            get
            {
                return ResourceManager.GetString("VmCalcCalculatedTime", resourceCulture);
            }
        }

        public static string VmCalcComponentRangeLowerRange
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentRangeLowerRange", resourceCulture);
            }
        }

        public static string VmCalcComponentRangeUpperRange
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentRangeUpperRange", resourceCulture);
            }
        }

        public static string VmCalcComponentTimeBiasStandard
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentTimeBiasStandard", resourceCulture);
            }
        }

        public static string VmCalcComponentTransformationFormula
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentTransformationFormula", resourceCulture);
            }
        }

        public static string VmCalcComponentTransformationName
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentTransformationName", resourceCulture);
            }
        }

        public static string VmCalcComponentTransformationNameId
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentTransformationNameId", resourceCulture);
            }
        }

        public static string VmCalcComponentTransformations
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentTransformations", resourceCulture);
            }
        }

        public static string VmCalcComponentUnitName
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentUnitName", resourceCulture);
            }
        }

        public static string VmCalcComponentUnitUnit
        {
            get
            {
                return ResourceManager.GetString("VmCalcComponentUnitUnit", resourceCulture);
            }
        }

        public static string VmCalcExternalComponentConcentration
        {
            get
            {
                return ResourceManager.GetString("VmCalcExternalComponentConcentration", resourceCulture);
            }
        }

        public static string VmCalcExternalComponentName
        {
            get
            {
                return ResourceManager.GetString("VmCalcExternalComponentName", resourceCulture);
            }
        }

        public static string VmCalcExternalComponentNameId
        {
            get
            {
                return ResourceManager.GetString("VmCalcExternalComponentNameId", resourceCulture);
            }
        }

        public static string VmCalcExternalComponentSourceId
        {
            get
            {
                return ResourceManager.GetString("VmCalcExternalComponentSourceId", resourceCulture);
            }
        }

        public static string VmCalcIsAtmospherePressure
        {
            get
            {
                return ResourceManager.GetString("VmCalcIsAtmospherePressure", resourceCulture);
            }
        }

        public static string VmCalcIsGlobalCalibration
        {
            get
            {
                return ResourceManager.GetString("VmCalcIsGlobalCalibration", resourceCulture);
            }
        }

        public static string VmCalcIsIgnoreMeasuringRange
        {
            get
            {
                return ResourceManager.GetString("VmCalcIsIgnoreMeasuringRange", resourceCulture);
            }
        }

        public static string VmCalcIsIgnoreMissingComponents
        {
            get
            {
                return ResourceManager.GetString("VmCalcIsIgnoreMissingComponents", resourceCulture);
            }
        }

        public static string VmCalcIsMethaneByDifference
        {
            get
            {
                return ResourceManager.GetString("VmCalcIsMethaneByDifference", resourceCulture);
            }
        }

        public static string VmCalcIsNormalization
        {
            get
            {
                return ResourceManager.GetString("VmCalcIsNormalization", resourceCulture);
            }
        }

        public static string VmCalcIsUseProcessingTime
        {
            get
            {
                return ResourceManager.GetString("VmCalcIsUseProcessingTime", resourceCulture);
            }
        }

        public static string VmCalcMainSubstance
        {
            get
            {
                return ResourceManager.GetString("VmCalcMainSubstance", resourceCulture);
            }
        }

        /// <summary>
        /// VmCalcMainSubstanceNone is the text for the no-selection case of VmCalcMainSubstance. It
        /// is a separate entry, so an empty selection does not show a blank.
        /// </summary>
        public static string VmCalcMainSubstanceNone
        {
            get
            {
                return ResourceManager.GetString("VmCalcMainSubstanceNone", resourceCulture);
            }
        }

        public static string VmCalcMeasureTemperature
        {
            get
            {
                return ResourceManager.GetString("VmCalcMeasureTemperature", resourceCulture);
            }
        }

        public static string VmCalcRelativeCoefficients
        {
            get
            {
                return ResourceManager.GetString("VmCalcRelativeCoefficients", resourceCulture);
            }
        }

        public static string VmCalibrationAtmospherePressure
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationAtmospherePressure", resourceCulture);
            }
        }

        public static string VmCalibrationCalibrationMixtureId
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationCalibrationMixtureId", resourceCulture);
            }
        }

        public static string VmCalibrationCalibrationMixtureName
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationCalibrationMixtureName", resourceCulture);
            }
        }

        public static string VmCalibrationChromatogram
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationChromatogram", resourceCulture);
            }
        }

        /// <summary>
        /// The numbered chromatogram captions are three fixed keys. A fourth slot would need a new
        /// entry and accessor, because no key is built from a number at run time.
        /// </summary>
        public static string VmCalibrationChromatogram1
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationChromatogram1", resourceCulture);
            }
        }

        public static string VmCalibrationChromatogram2
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationChromatogram2", resourceCulture);
            }
        }

        public static string VmCalibrationChromatogram3
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationChromatogram3", resourceCulture);
            }
        }

        public static string VmCalibrationCoefficients
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationCoefficients", resourceCulture);
            }
        }

        public static string VmCalibrationControlCalibrationDate
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationControlCalibrationDate", resourceCulture);
            }
        }

        public static string VmCalibrationCreated
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationCreated", resourceCulture);
            }
        }

        /// <summary>
        /// The VmCalibrationDateTimeRange* texts are separate from VmCalibrationIsActive, IsInitial
        /// and IsOk further down, though the names overlap. Changing one group does not change the
        /// other.
        /// </summary>
        public static string VmCalibrationDateTimeRangeAll
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationDateTimeRangeAll", resourceCulture);
            }
        }

        public static string VmCalibrationDateTimeRangeIsActive
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationDateTimeRangeIsActive", resourceCulture);
            }
        }

        public static string VmCalibrationDateTimeRangeIsInitial
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationDateTimeRangeIsInitial", resourceCulture);
            }
        }

        public static string VmCalibrationDateTimeRangeIsOk
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationDateTimeRangeIsOk", resourceCulture);
            }
        }

        /// <summary>
        /// The Yes and No texts are their own entries for this group. Other screens that show yes
        /// or no do not share them unless they use these keys.
        /// </summary>
        public static string VmCalibrationDateTimeRangeNo
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationDateTimeRangeNo", resourceCulture);
            }
        }

        public static string VmCalibrationDateTimeRangeYes
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationDateTimeRangeYes", resourceCulture);
            }
        }

        public static string VmCalibrationFlowNumber
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationFlowNumber", resourceCulture);
            }
        }

        public static string VmCalibrationFormula
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationFormula", resourceCulture);
            }
        }

        public static string VmCalibrationIsActive
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationIsActive", resourceCulture);
            }
        }

        public static string VmCalibrationIsInitial
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationIsInitial", resourceCulture);
            }
        }

        public static string VmCalibrationIsOk
        {
            get
            {
                return ResourceManager.GetString("VmCalibrationIsOk", resourceCulture);
            }
        }

        public static string VmChromatogramAssayDate
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayDate", resourceCulture);
            }
        }

        public static string VmChromatogramAssayType
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayType", resourceCulture);
            }
        }

        /// <summary>
        /// The VmChromatogramAssayType* entries give one text per assay type. A new assay type
        /// needs a matching key, because there is no generic fallback text in this class.
        /// </summary>
        public static string VmChromatogramAssayTypeCalibration
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayTypeCalibration", resourceCulture);
            }
        }

        public static string VmChromatogramAssayTypeControl
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayTypeControl", resourceCulture);
            }
        }

        public static string VmChromatogramAssayTypeDefect
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayTypeDefect", resourceCulture);
            }
        }

        public static string VmChromatogramAssayTypeManual
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayTypeManual", resourceCulture);
            }
        }

        /// <summary>
        /// VmChromatogramAssayTypeName is a caption, not one of the assay type values. Do not list
        /// it among the type options.
        /// </summary>
        public static string VmChromatogramAssayTypeName
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayTypeName", resourceCulture);
            }
        }

        public static string VmChromatogramAssayTypeNormal
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayTypeNormal", resourceCulture);
            }
        }

        public static string VmChromatogramAssayTypeVerification
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAssayTypeVerification", resourceCulture);
            }
        }

        public static string VmChromatogramAtmospherePressure
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramAtmospherePressure", resourceCulture);
            }
        }

        public static string VmChromatogramCalibrationId
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramCalibrationId", resourceCulture);
            }
        }

        public static string VmChromatogramFlowNumber
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramFlowNumber", resourceCulture);
            }
        }

        public static string VmChromatogramPeaks
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramPeaks", resourceCulture);
            }
        }

        public static string VmChromatogramProperties
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramProperties", resourceCulture);
            }
        }

        public static string VmChromatogramRelativeResponseTableId
        {
            get
            {
                return ResourceManager.GetString("VmChromatogramRelativeResponseTableId", resourceCulture);
            }
        }

        /// <summary>
        /// The coefficient captions keep the name casing as it stands, such as the lowercase "b" in
        /// VmCoefficientb. The key literal must keep that casing, because the lookup is case
        /// sensitive by default.
        /// </summary>
        public static string VmCoefficientA1
        {
            get
            {
                return ResourceManager.GetString("VmCoefficientA1", resourceCulture);
            }
        }

        public static string VmCoefficientA2
        {
            get
            {
                return ResourceManager.GetString("VmCoefficientA2", resourceCulture);
            }
        }

        public static string VmCoefficientAverageAreas
        {
            get
            {
                return ResourceManager.GetString("VmCoefficientAverageAreas", resourceCulture);
            }
        }

        public static string VmCoefficientAverageCoefficient
        {
            get
            {
                return ResourceManager.GetString("VmCoefficientAverageCoefficient", resourceCulture);
            }
        }

        public static string VmCoefficientAverageCoefficientError
        {
            get
            {
                return ResourceManager.GetString("VmCoefficientAverageCoefficientError", resourceCulture);
            }
        }

        /// <summary>
        /// Renaming this property to fix the casing would also require changing the key literal and
        /// the resource entry, or the caption comes back null.
        /// </summary>
        public static string VmCoefficientb
        {
            get
            {
                return ResourceManager.GetString("VmCoefficientb", resourceCulture);
            }
        }
    }
}

namespace DortaVan.Localization.Resources {
    public partial class AppResources {

        public static string CO_FORCE_FLASH_PST_WITH_CUSTOM_CODE_INFO {
            get {
                return ResourceManager.GetString("CO_FORCE_FLASH_PST_WITH_CUSTOM_CODE_INFO", resourceCulture);
            }
        }
        
        public static string CO_FORCE_FLASH_PST_WITHOUT_CUSTOM_CODE {
            get {
                return ResourceManager.GetString("CO_FORCE_FLASH_PST_WITHOUT_CUSTOM_CODE", resourceCulture);
            }
        }
        
        public static string CO_FORCE_FLASH_PST_WITHOUT_CUSTOM_CODE_INFO {
            get {
                return ResourceManager.GetString("CO_FORCE_FLASH_PST_WITHOUT_CUSTOM_CODE_INFO", resourceCulture);
            }
        }

        public static string CO_ForceFlashPst_Warning {
            get {
                return ResourceManager.GetString("CO_ForceFlashPst_Warning", resourceCulture);
            }
        }

        public static string CO_ForceFlashPst_Warning_Title {
            get {
                return ResourceManager.GetString("CO_ForceFlashPst_Warning_Title", resourceCulture);
            }
        }

        public static string CO_HPFPINSTALLED {
            get {
                return ResourceManager.GetString("CO_HPFPINSTALLED", resourceCulture);
            }
        }

        public static string CO_HPFPINSTALLED_Info {
            get {
                return ResourceManager.GetString("CO_HPFPINSTALLED_Info", resourceCulture);
            }
        }

        public static string CO_IdleRpm {
            get {
                return ResourceManager.GetString("CO_IdleRpm", resourceCulture);
            }
        }

        public static string CO_IdleRpm_Info {
            get {
                return ResourceManager.GetString("CO_IdleRpm_Info", resourceCulture);
            }
        }

        public static string CO_IdleRpm6mt {
            get {
                return ResourceManager.GetString("CO_IdleRpm6mt", resourceCulture);
            }
        }

        public static string CO_IdleRpm6mt_Info {
            get {
                return ResourceManager.GetString("CO_IdleRpm6mt_Info", resourceCulture);
            }
        }

        public static string CO_IdleRpmTargetClutchFast {
            get {
                return ResourceManager.GetString("CO_IdleRpmTargetClutchFast", resourceCulture);
            }
        }

        public static string CO_IdleRpmTargetClutchFast_Info {
            get {
                return ResourceManager.GetString("CO_IdleRpmTargetClutchFast_Info", resourceCulture);
            }
        }

        public static string CO_IntakeInstalled {
            get {
                return ResourceManager.GetString("CO_IntakeInstalled", resourceCulture);
            }
        }

        public static string CO_IntakeInstalled_Info {
            get {
                return ResourceManager.GetString("CO_IntakeInstalled_Info", resourceCulture);
            }
        }

        public static string CO_LsdInstalled {
            get {
                return ResourceManager.GetString("CO_LsdInstalled", resourceCulture);
            }
        }

        public static string CO_LsdInstalled_Info {
            get {
                return ResourceManager.GetString("CO_LsdInstalled_Info", resourceCulture);
            }
        }

        public static string CO_LsdInstalled_Warning {
            get {
                return ResourceManager.GetString("CO_LsdInstalled_Warning", resourceCulture);
            }
        }

        public static string CO_LsdInstalled_Warning_Title {
            get {
                return ResourceManager.GetString("CO_LsdInstalled_Warning_Title", resourceCulture);
            }
        }

        public static string CO_LsdInstalledFinalDrive_Warning {
            get {
                return ResourceManager.GetString("CO_LsdInstalledFinalDrive_Warning", resourceCulture);
            }
        }

        public static string CO_LsdInstalledFinalDrive_Warning_Title {
            get {
                return ResourceManager.GetString("CO_LsdInstalledFinalDrive_Warning_Title", resourceCulture);
            }
        }

        public static string CO_Max_Cooling_Info {
            get {
                return ResourceManager.GetString("CO_Max_Cooling_Info", resourceCulture);
            }
        }

        public static string CO_Max_Cooling_OnTheFly {
            get {
                return ResourceManager.GetString("CO_Max_Cooling_OnTheFly", resourceCulture);
            }
        }

        public static string CO_OPF_Delete {
            get {
                return ResourceManager.GetString("CO_OPF_Delete", resourceCulture);
            }
        }

        public static string CO_OpfDelete_Info {
            get {
                return ResourceManager.GetString("CO_OpfDelete_Info", resourceCulture);
            }
        }

        public static string CO_PowerGauge {
            get {
                return ResourceManager.GetString("CO_PowerGauge", resourceCulture);
            }
        }

        public static string CO_PowerGauge_Info {
            get {
                return ResourceManager.GetString("CO_PowerGauge_Info", resourceCulture);
            }
        }

        public static string CO_PrepareFileWithoutFlashing {
            get {
                return ResourceManager.GetString("CO_PrepareFileWithoutFlashing", resourceCulture);
            }
        }

        public static string CO_PrepareFileWithoutFlashing_Info {
            get {
                return ResourceManager.GetString("CO_PrepareFileWithoutFlashing_Info", resourceCulture);
            }
        }

        public static string CO_PREVENT_PST_FLASH {
            get {
                return ResourceManager.GetString("CO_PREVENT_PST_FLASH", resourceCulture);
            }
        }

        public static string CO_PREVENT_PST_FLASH_INFO {
            get {
                return ResourceManager.GetString("CO_PREVENT_PST_FLASH_INFO", resourceCulture);
            }
        }

        public static string CO_RADIATOR_FLAPS {
            get {
                return ResourceManager.GetString("CO_RADIATOR_FLAPS", resourceCulture);
            }
        }

        public static string CO_RadiatorFlap_Info {
            get {
                return ResourceManager.GetString("CO_RadiatorFlap_Info", resourceCulture);
            }
        }

        public static string CO_RemoveGeneralDtcCodes {
            get {
                return ResourceManager.GetString("CO_RemoveGeneralDtcCodes", resourceCulture);
            }
        }

        public static string CO_RemoveGeneralDtcCodes_Info {
            get {
                return ResourceManager.GetString("CO_RemoveGeneralDtcCodes_Info", resourceCulture);
            }
        }

        public static string CO_RemoveUserDtcCodes {
            get {
                return ResourceManager.GetString("CO_RemoveUserDtcCodes", resourceCulture);
            }
        }

        public static string CO_RemoveUserDtcCodes_Info {
            get {
                return ResourceManager.GetString("CO_RemoveUserDtcCodes_Info", resourceCulture);
            }
        }

        public static string CO_SkipCrcCorrection {
            get {
                return ResourceManager.GetString("CO_SkipCrcCorrection", resourceCulture);
            }
        }

        public static string CO_SkipCrcCorrection_Info {
            get {
                return ResourceManager.GetString("CO_SkipCrcCorrection_Info", resourceCulture);
            }
        }

        public static string CO_SpoolPerformance_Installed {
            get {
                return ResourceManager.GetString("CO_SpoolPerformance_Installed", resourceCulture);
            }
        }

        public static string CO_StartupRoar {
            get {
                return ResourceManager.GetString("CO_StartupRoar", resourceCulture);
            }
        }

        public static string CO_StartupRoar_Info {
            get {
                return ResourceManager.GetString("CO_StartupRoar_Info", resourceCulture);
            }
        }

        public static string CO_SWITCHABLE_MAPS {
            get {
                return ResourceManager.GetString("CO_SWITCHABLE_MAPS", resourceCulture);
            }
        }

        public static string CO_SWITCHABLE_MAPS_Info {
            get {
                return ResourceManager.GetString("CO_SWITCHABLE_MAPS_Info", resourceCulture);
            }
        }

        public static string CO_SWITCHABLE_MAPS_Warning {
            get {
                return ResourceManager.GetString("CO_SWITCHABLE_MAPS_Warning", resourceCulture);
            }
        }

        public static string CO_SWITCHABLE_MAPS_Warning_Title {
            get {
                return ResourceManager.GetString("CO_SWITCHABLE_MAPS_Warning_Title", resourceCulture);
            }
        }

        public static string CO_TcuLimiter {
            get {
                return ResourceManager.GetString("CO_TcuLimiter", resourceCulture);
            }
        }
        
        public static string CO_TcuLimiter_Info {
            get {
                return ResourceManager.GetString("CO_TcuLimiter_Info", resourceCulture);
            }
        }
        
        public static string CO_TcuLimiterDynamic {
            get {
                return ResourceManager.GetString("CO_TcuLimiterDynamic", resourceCulture);
            }
        }

        public static string CO_TcuLimiterDynamic_Info {
            get {
                return ResourceManager.GetString("CO_TcuLimiterDynamic_Info", resourceCulture);
            }
        }

        public static string CO_TcuLimiterStatic {
            get {
                return ResourceManager.GetString("CO_TcuLimiterStatic", resourceCulture);
            }
        }

        public static string CO_TcuLimiterStatic_Info {
            get {
                return ResourceManager.GetString("CO_TcuLimiterStatic_Info", resourceCulture);
            }
        }

        public static string CO_TorqueByGear {
            get {
                return ResourceManager.GetString("CO_TorqueByGear", resourceCulture);
            }
        }

        public static string CO_TorqueByGear_AllGears {
            get {
                return ResourceManager.GetString("CO_TorqueByGear_AllGears", resourceCulture);
            }
        }

        public static string CO_TorqueByGear_AllGears_Info {
            get {
                return ResourceManager.GetString("CO_TorqueByGear_AllGears_Info", resourceCulture);
            }
        }

        public static string CO_TorqueByGear_IndividualGears {
            get {
                return ResourceManager.GetString("CO_TorqueByGear_IndividualGears", resourceCulture);
            }
        }

        public static string CO_TorqueByGear_IndividualGears_Info {
            get {
                return ResourceManager.GetString("CO_TorqueByGear_IndividualGears_Info", resourceCulture);
            }
        }

        public static string CO_TorqueByGear_Info {
            get {
                return ResourceManager.GetString("CO_TorqueByGear_Info", resourceCulture);
            }
        }

        public static string CO_TorqueGauge {
            get {
                return ResourceManager.GetString("CO_TorqueGauge", resourceCulture);
            }
        }

        public static string CO_TorqueGauge_Info {
            get {
                return ResourceManager.GetString("CO_TorqueGauge_Info", resourceCulture);
            }
        }

        public static string CO_TunerOverride_Warning {
            get {
                return ResourceManager.GetString("CO_TunerOverride_Warning", resourceCulture);
            }
        }

        public static string CO_TunerOverride_Warning_Title {
            get {
                return ResourceManager.GetString("CO_TunerOverride_Warning_Title", resourceCulture);
            }
        }

        public static string CO_TunerOverrideDst {
            get {
                return ResourceManager.GetString("CO_TunerOverrideDst", resourceCulture);
            }
        }

        public static string CO_TunerOverrideDst_Info {
            get {
                return ResourceManager.GetString("CO_TunerOverrideDst_Info", resourceCulture);
            }
        }

        public static string CO_ValetMaxEngineSpeed {
            get {
                return ResourceManager.GetString("CO_ValetMaxEngineSpeed", resourceCulture);
            }
        }

        public static string CO_ValetMaxEngineSpeed_Info {
            get {
                return ResourceManager.GetString("CO_ValetMaxEngineSpeed_Info", resourceCulture);
            }
        }

        public static string CO_ValetMaxPedal {
            get {
                return ResourceManager.GetString("CO_ValetMaxPedal", resourceCulture);
            }
        }

        public static string CO_ValetMaxPedal_Info {
            get {
                return ResourceManager.GetString("CO_ValetMaxPedal_Info", resourceCulture);
            }
        }

        public static string CO_ValetMaxVehicleSpeed {
            get {
                return ResourceManager.GetString("CO_ValetMaxVehicleSpeed", resourceCulture);
            }
        }

        public static string CO_ValetMaxVehicleSpeed_Info {
            get {
                return ResourceManager.GetString("CO_ValetMaxVehicleSpeed_Info", resourceCulture);
            }
        }

        public static string CO_ValetMode {
            get {
                return ResourceManager.GetString("CO_ValetMode", resourceCulture);
            }
        }

        public static string CO_ValetMode_Info {
            get {
                return ResourceManager.GetString("CO_ValetMode_Info", resourceCulture);
            }
        }

        public static string CO_ValetRegularGreaterThanRestrictiveTorqueLevel_Warning {
            get {
                return ResourceManager.GetString("CO_ValetRegularGreaterThanRestrictiveTorqueLevel_Warning", resourceCulture);
            }
        }

        public static string CO_ValetRegularGreaterThanRestrictiveTorqueLevel_Warning_Title {
            get {
                return ResourceManager.GetString("CO_ValetRegularGreaterThanRestrictiveTorqueLevel_Warning_Title", resourceCulture);
            }
        }

        public static string CO_ValetRegularTorqueLevel {
            get {
                return ResourceManager.GetString("CO_ValetRegularTorqueLevel", resourceCulture);
            }
        }

        public static string CO_ValetRegularTorqueLevel_Info {
            get {
                return ResourceManager.GetString("CO_ValetRegularTorqueLevel_Info", resourceCulture);
            }
        }

        public static string CO_ValetRestrictiveTorqueLevel {
            get {
                return ResourceManager.GetString("CO_ValetRestrictiveTorqueLevel", resourceCulture);
            }
        }

        public static string CO_ValetRestrictiveTorqueLevel_Info {
            get {
                return ResourceManager.GetString("CO_ValetRestrictiveTorqueLevel_Info", resourceCulture);
            }
        }

        public static string CO_Vmax_Info {
            get {
                return ResourceManager.GetString("CO_Vmax_Info", resourceCulture);
            }
        }

        public static string CO_Vmax_SpeedLimit {
            get {
                return ResourceManager.GetString("CO_Vmax_SpeedLimit", resourceCulture);
            }
        }

        public static string ConfirmFileDelete {
            get {
                return ResourceManager.GetString("ConfirmFileDelete", resourceCulture);
            }
        }

        public static string ConfirmFileRename {
            get {
                return ResourceManager.GetString("ConfirmFileRename", resourceCulture);
            }
        }

        public static string Connect_Btn_Connect {
            get {
                return ResourceManager.GetString("Connect_Btn_Connect", resourceCulture);
            }
        }

        public static string Connect_Btn_Connected {
            get {
                return ResourceManager.GetString("Connect_Btn_Connected", resourceCulture);
            }
        }

        public static string Connect_Connected {
            get {
                return ResourceManager.GetString("Connect_Connected", resourceCulture);
            }
        }

        public static string Connect_Connecting {
            get {
                return ResourceManager.GetString("Connect_Connecting", resourceCulture);
            }
        }

        public static string Connect_Disconnected {
            get {
                return ResourceManager.GetString("Connect_Disconnected", resourceCulture);
            }
        }

        public static string Connect_Text {
            get {
                return ResourceManager.GetString("Connect_Text", resourceCulture);
            }
        }

        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }

        public static string CustomCode_AntilagUpdateFuelCut {
            get {
                return ResourceManager.GetString("CustomCode_AntilagUpdateFuelCut", resourceCulture);
            }
        }

        public static string CustomCode_AntilagUpdateFuelCut_Title {
            get {
                return ResourceManager.GetString("CustomCode_AntilagUpdateFuelCut_Title", resourceCulture);
            }
        }

        public static string CustomCode_Diagnostics_Headline {
            get {
                return ResourceManager.GetString("CustomCode_Diagnostics_Headline", resourceCulture);
            }
        }

        public static string CustomCode_Diagnostics_NoOptions {
            get {
                return ResourceManager.GetString("CustomCode_Diagnostics_NoOptions", resourceCulture);
            }
        }

        public static string CustomCodeAccessibilityLevel_Public {
            get {
                return ResourceManager.GetString("CustomCodeAccessibilityLevel_Public", resourceCulture);
            }
        }

        public static string CustomCodeChange {
            get {
                return ResourceManager.GetString("CustomCodeChange", resourceCulture);
            }
        }

        public static string CustomCodeCruiseControlDescription {
            get {
                return ResourceManager.GetString("CustomCodeCruiseControlDescription", resourceCulture);
            }
        }

        public static string CustomCodeData_CustomCodev60PlusNotAvailable {
            get {
                return ResourceManager.GetString("CustomCodeData_CustomCodev60PlusNotAvailable", resourceCulture);
            }
        }

        public static string CustomCodeData_CustomCodeVersionNotAvailable {
            get {
                return ResourceManager.GetString("CustomCodeData_CustomCodeVersionNotAvailable", resourceCulture);
            }
        }

        public static string CustomCodeData_IncorrectNumberOfRxHandles {
            get {
                return ResourceManager.GetString("CustomCodeData_IncorrectNumberOfRxHandles", resourceCulture);
            }
        }

        public static string CustomCodeData_IncorrectNumberOfTxHandles {
            get {
                return ResourceManager.GetString("CustomCodeData_IncorrectNumberOfTxHandles", resourceCulture);
            }
        }

        public static string CustomCodeData_TargetCustomCodeVersionMissing {
            get {
                return ResourceManager.GetString("CustomCodeData_TargetCustomCodeVersionMissing", resourceCulture);
            }
        }

        public static string CustomCodeData_TooManyCanBusHandles {
            get {
                return ResourceManager.GetString("CustomCodeData_TooManyCanBusHandles", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ActiveAntilagStandingRpmSetpoint {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ActiveAntilagStandingRpmSetpoint", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ActiveBurbleSlot {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ActiveBurbleSlot", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ActiveEthanolOverrideStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ActiveEthanolOverrideStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ActiveEthanolOverrideValue {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ActiveEthanolOverrideValue", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ActiveExhaustFlapOnTheFlyStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ActiveExhaustFlapOnTheFlyStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ActiveMaxCoolingStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ActiveMaxCoolingStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ActiveSwitchableMapSlot {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ActiveSwitchableMapSlot", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ActiveValetModeStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ActiveValetModeStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_CannotSaveEepromWhenEngineRunning {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_CannotSaveEepromWhenEngineRunning", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_Disabled {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_Disabled", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_Eeprom_Saved {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_Eeprom_Saved", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_Enabled {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_Enabled", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ExhaustFlapStatus_Closed {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ExhaustFlapStatus_Closed", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ExhaustFlapStatus_OEM {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ExhaustFlapStatus_OEM", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ExhaustFlapStatus_Open {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ExhaustFlapStatus_Open", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToExecuteCommand {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToExecuteCommand", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToFindRequiredAddress {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToFindRequiredAddress", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToFindRequiredConfirmationFlag {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToFindRequiredConfirmationFlag", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToParseUserInput {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToParseUserInput", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToReadValidAntilagStandingRpmSetpoint {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToReadValidAntilagStandingRpmSetpoint", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToReadValidBurbleSlot {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToReadValidBurbleSlot", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToReadValidEthanolOverrideStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToReadValidEthanolOverrideStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToReadValidEthanolOverrideValue {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToReadValidEthanolOverrideValue", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToReadValidExhaustFlapOnTheFlyStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToReadValidExhaustFlapOnTheFlyStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToReadValidMaxCoolingStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToReadValidMaxCoolingStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToReadValidSwitchableMapSlot {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToReadValidSwitchableMapSlot", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToReadValidValetModeStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToReadValidValetModeStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToSetValidAntilagStandingRpmSetpoint {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToSetValidAntilagStandingRpmSetpoint", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToSetValidBurbleSlot {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToSetValidBurbleSlot", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToSetValidEthanolOverrideStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToSetValidEthanolOverrideStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToSetValidEthanolOverrideValue {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToSetValidEthanolOverrideValue", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToSetValidExhaustFlapOnTheFlyStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToSetValidExhaustFlapOnTheFlyStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToSetValidMaxCoolingStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToSetValidMaxCoolingStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToSetValidSwitchableMapSlot {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToSetValidSwitchableMapSlot", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_FailedToSetValidValetModeStatus {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_FailedToSetValidValetModeStatus", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_MissingAddress {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_MissingAddress", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ReadAll_EepromData_Result {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ReadAll_EepromData_Result", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_Reading_InProgress {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_Reading_InProgress", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_ReadingValue_InProgress {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_ReadingValue_InProgress", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_Saving_InProgress {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_Saving_InProgress", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_SelectAntilagStandingRpmSetpoint {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_SelectAntilagStandingRpmSetpoint", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_SelectEthanolContentPercentage {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_SelectEthanolContentPercentage", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_SetAll_EepromData_Result {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_SetAll_EepromData_Result", resourceCulture);
            }
        }

        public static string CustomCodeDiagnostics_SettingValue_InProgress {
            get {
                return ResourceManager.GetString("CustomCodeDiagnostics_SettingValue_InProgress", resourceCulture);
            }
        }

        public static string CustomCodeName {
            get {
                return ResourceManager.GetString("CustomCodeName", resourceCulture);
            }
        }

        public static string CustomCodePedalDescription {
            get {
                return ResourceManager.GetString("CustomCodePedalDescription", resourceCulture);
            }
        }

        public static string CustomCodeSelectionWarning {
            get {
                return ResourceManager.GetString("CustomCodeSelectionWarning", resourceCulture);
            }
        }

        public static string CustomCodeSelectionWarningTitle {
            get {
                return ResourceManager.GetString("CustomCodeSelectionWarningTitle", resourceCulture);
            }
        }

        public static string CustomCodeVersion_AccessLevel {
            get {
                return ResourceManager.GetString("CustomCodeVersion_AccessLevel", resourceCulture);
            }
        }

        public static string CustomCodeVersion_Button {
            get {
                return ResourceManager.GetString("CustomCodeVersion_Button", resourceCulture);
            }
        }

        public static string CustomCodeVersion_ItemTitle {
            get {
                return ResourceManager.GetString("CustomCodeVersion_ItemTitle", resourceCulture);
            }
        }

        public static string CustomCodeVersion_ListOfCompatibleVersions {
            get {
                return ResourceManager.GetString("CustomCodeVersion_ListOfCompatibleVersions", resourceCulture);
            }
        }

        public static string CustomCodeVersion_NewestVersion {
            get {
                return ResourceManager.GetString("CustomCodeVersion_NewestVersion", resourceCulture);
            }
        }

        public static string CustomCodeVersion_NewVersion {
            get {
                return ResourceManager.GetString("CustomCodeVersion_NewVersion", resourceCulture);
            }
        }

        public static string CustomCodeVersion_OtsMapVersion {
            get {
                return ResourceManager.GetString("CustomCodeVersion_OtsMapVersion", resourceCulture);
            }
        }

        public static string CustomCodeVersion_ReleasedAt {
            get {
                return ResourceManager.GetString("CustomCodeVersion_ReleasedAt", resourceCulture);
            }
        }

        public static string CustomCodeVersion_ShowLess {
            get {
                return ResourceManager.GetString("CustomCodeVersion_ShowLess", resourceCulture);
            }
        }

        public static string CustomCodeVersion_ShowMore {
            get {
                return ResourceManager.GetString("CustomCodeVersion_ShowMore", resourceCulture);
            }
        }

        public static string CustomCodeVersion_Title {
            get {
                return ResourceManager.GetString("CustomCodeVersion_Title", resourceCulture);
            }
        }

        public static string CustomCodeVersion_VersionNumber {
            get {
                return ResourceManager.GetString("CustomCodeVersion_VersionNumber", resourceCulture);
            }
        }

        public static string CustomCodeVersions_EmptyReleaseNotes {
            get {
                return ResourceManager.GetString("CustomCodeVersions_EmptyReleaseNotes", resourceCulture);
            }
        }

        public static string CustomFlash_WithMissingCustomCodeVersions_NotifyUs {
            get {
                return ResourceManager.GetString("CustomFlash_WithMissingCustomCodeVersions_NotifyUs", resourceCulture);
            }
        }

        public static string CustomMap_FileAlreadyExists {
            get {
                return ResourceManager.GetString("CustomMap_FileAlreadyExists", resourceCulture);
            }
        }

        public static string CustomMap_FileIsNull {
            get {
                return ResourceManager.GetString("CustomMap_FileIsNull", resourceCulture);
            }
        }

        public static string CustomMap_PleaseChooseMap {
            get {
                return ResourceManager.GetString("CustomMap_PleaseChooseMap", resourceCulture);
            }
        }

        public static string CustomMap_PleaseSelectSingleMap {
            get {
                return ResourceManager.GetString("CustomMap_PleaseSelectSingleMap", resourceCulture);
            }
        }

        public static string CustomMapFilesPage_SyncAfterUpload {
            get {
                return ResourceManager.GetString("CustomMapFilesPage_SyncAfterUpload", resourceCulture);
            }
        }

        public static string CustomMapFilesPage_Title {
            get {
                return ResourceManager.GetString("CustomMapFilesPage_Title", resourceCulture);
            }
        }

        public static string CustomOptions_Default {
            get {
                return ResourceManager.GetString("CustomOptions_Default", resourceCulture);
            }
        }

        public static string CustomOptions_Flash {
            get {
                return ResourceManager.GetString("CustomOptions_Flash", resourceCulture);
            }
        }

        public static string CustomOptions_Headline {
            get {
                return ResourceManager.GetString("CustomOptions_Headline", resourceCulture);
            }
        }

        public static string Data_Downloading {
            get {
                return ResourceManager.GetString("Data_Downloading", resourceCulture);
            }
        }

        public static string Data_Downloading_Total {
            get {
                return ResourceManager.GetString("Data_Downloading_Total", resourceCulture);
            }
        }

        public static string Data_StageCouldNotBeDownloaded {
            get {
                return ResourceManager.GetString("Data_StageCouldNotBeDownloaded", resourceCulture);
            }
        }
        
        public static string Data_YoureOffline {
            get {
                return ResourceManager.GetString("Data_YoureOffline", resourceCulture);
            }
        }
        
        public static string DeletionFileCompleted {
            get {
                return ResourceManager.GetString("DeletionFileCompleted", resourceCulture);
            }
        }
        
        public static string Diagnostics_AntilagDiag_Label {
            get {
                return ResourceManager.GetString("Diagnostics_AntilagDiag_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_AutoExhaustFlap_Action {
            get {
                return ResourceManager.GetString("Diagnostics_AutoExhaustFlap_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_AutoExhaustFlap_Label {
            get {
                return ResourceManager.GetString("Diagnostics_AutoExhaustFlap_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_AutoWastegate_Action {
            get {
                return ResourceManager.GetString("Diagnostics_AutoWastegate_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_AutoWastegate_Label {
            get {
                return ResourceManager.GetString("Diagnostics_AutoWastegate_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_Btn_Label {
            get {
                return ResourceManager.GetString("Diagnostics_Btn_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_BurbleDiag_Label {
            get {
                return ResourceManager.GetString("Diagnostics_BurbleDiag_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ClearDtc_Action {
            get {
                return ResourceManager.GetString("Diagnostics_ClearDtc_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ClearDtc_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ClearDtc_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CloseExhaustFlap_Action {
            get {
                return ResourceManager.GetString("Diagnostics_CloseExhaustFlap_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_CloseExhaustFlap_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CloseExhaustFlap_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CloseWastegate_Action {
            get {
                return ResourceManager.GetString("Diagnostics_CloseWastegate_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_CloseWastegate_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CloseWastegate_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeClose_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeClose_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeConfigure_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeConfigure_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeDisable_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeDisable_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeEnable_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeEnable_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeFeatureDiagnostics_Action {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeFeatureDiagnostics_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeFeatureDiagnostics_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeFeatureDiagnostics_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeOem_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeOem_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeOpen_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeOpen_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeReadActiveStatus_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeReadActiveStatus_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeReadActiveValue_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeReadActiveValue_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeSlot0_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeSlot0_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeSlot1_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeSlot1_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeSlot2_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeSlot2_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeSlot3_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeSlot3_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeSlot4_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeSlot4_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_CustomCodeSlot5_Label {
            get {
                return ResourceManager.GetString("Diagnostics_CustomCodeSlot5_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_DownloadStockMap_Action {
            get {
                return ResourceManager.GetString("Diagnostics_DownloadStockMap_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_DownloadStockMap_Label {
            get {
                return ResourceManager.GetString("Diagnostics_DownloadStockMap_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_EthanolOverrideDiag_Label {
            get {
                return ResourceManager.GetString("Diagnostics_EthanolOverrideDiag_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ExhaustAuto_Success {
            get {
                return ResourceManager.GetString("Diagnostics_ExhaustAuto_Success", resourceCulture);
            }
        }
        
        public static string Diagnostics_ExhaustClosed_Success {
            get {
                return ResourceManager.GetString("Diagnostics_ExhaustClosed_Success", resourceCulture);
            }
        }
        
        public static string Diagnostics_ExhaustFlapDiag_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ExhaustFlapDiag_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ExhaustOpened_Success {
            get {
                return ResourceManager.GetString("Diagnostics_ExhaustOpened_Success", resourceCulture);
            }
        }
        
        public static string Diagnostics_IgnitionOff_Action {
            get {
                return ResourceManager.GetString("Diagnostics_IgnitionOff_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_IgnitionOff_Label {
            get {
                return ResourceManager.GetString("Diagnostics_IgnitionOff_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_IgnitionOff_Success {
            get {
                return ResourceManager.GetString("Diagnostics_IgnitionOff_Success", resourceCulture);
            }
        }
        
        public static string Diagnostics_IgnitionOn_Action {
            get {
                return ResourceManager.GetString("Diagnostics_IgnitionOn_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_IgnitionOn_Label {
            get {
                return ResourceManager.GetString("Diagnostics_IgnitionOn_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_IgnitionOn_Success {
            get {
                return ResourceManager.GetString("Diagnostics_IgnitionOn_Success", resourceCulture);
            }
        }
        
        public static string Diagnostics_Loading_StockMapDownload {
            get {
                return ResourceManager.GetString("Diagnostics_Loading_StockMapDownload", resourceCulture);
            }
        }
        
        public static string Diagnostics_MaxCoolingDiag_Label {
            get {
                return ResourceManager.GetString("Diagnostics_MaxCoolingDiag_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_Open_Action {
            get {
                return ResourceManager.GetString("Diagnostics_Open_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_OpenExhaustFlap_Action {
            get {
                return ResourceManager.GetString("Diagnostics_OpenExhaustFlap_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_OpenExhaustFlap_Label {
            get {
                return ResourceManager.GetString("Diagnostics_OpenExhaustFlap_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_OpenWastegate_Action {
            get {
                return ResourceManager.GetString("Diagnostics_OpenWastegate_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_OpenWastegate_Label {
            get {
                return ResourceManager.GetString("Diagnostics_OpenWastegate_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_Read_Action {
            get {
                return ResourceManager.GetString("Diagnostics_Read_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadDtc_Action {
            get {
                return ResourceManager.GetString("Diagnostics_ReadDtc_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadDtc_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ReadDtc_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadEcuCalibration_Action {
            get {
                return ResourceManager.GetString("Diagnostics_ReadEcuCalibration_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadEcuCalibration_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ReadEcuCalibration_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadEeprom_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ReadEeprom_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadModule_Action {
            get {
                return ResourceManager.GetString("Diagnostics_ReadModule_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadModule_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ReadModule_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadPartialEcu_Action {
            get {
                return ResourceManager.GetString("Diagnostics_ReadPartialEcu_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReadPartialEcu_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ReadPartialEcu_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ResetAdaption_Action {
            get {
                return ResourceManager.GetString("Diagnostics_ResetAdaption_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ResetAdaption_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ResetAdaption_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ResetEcu_Action {
            get {
                return ResourceManager.GetString("Diagnostics_ResetEcu_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ResetEcu_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ResetEcu_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_ResetFem_Action {
            get {
                return ResourceManager.GetString("Diagnostics_ResetFem_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_ResetFem_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ResetFem_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_RestoreBackup_Action {
            get {
                return ResourceManager.GetString("Diagnostics_RestoreBackup_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_RestoreBackup_Label {
            get {
                return ResourceManager.GetString("Diagnostics_RestoreBackup_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_RestoreCoding_Action {
            get {
                return ResourceManager.GetString("Diagnostics_RestoreCoding_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_RestoreCoding_Label {
            get {
                return ResourceManager.GetString("Diagnostics_RestoreCoding_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_Save_Action {
            get {
                return ResourceManager.GetString("Diagnostics_Save_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_SaveEeprom_Label {
            get {
                return ResourceManager.GetString("Diagnostics_SaveEeprom_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_Select_Action {
            get {
                return ResourceManager.GetString("Diagnostics_Select_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_Set_Action {
            get {
                return ResourceManager.GetString("Diagnostics_Set_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_SetAllEeprom_Label {
            get {
                return ResourceManager.GetString("Diagnostics_SetAllEeprom_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_SwitchableMapDiag_Label {
            get {
                return ResourceManager.GetString("Diagnostics_SwitchableMapDiag_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_TestWastegate_Action {
            get {
                return ResourceManager.GetString("Diagnostics_TestWastegate_Action", resourceCulture);
            }
        }
        
        public static string Diagnostics_TestWastegate_Label {
            get {
                return ResourceManager.GetString("Diagnostics_TestWastegate_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToSetExhaustStatusAuto {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToSetExhaustStatusAuto", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToSetExhaustStatusClose {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToSetExhaustStatusClose", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToSetExhaustStatusOpen {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToSetExhaustStatusOpen", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToSetIgnitionOff {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToSetIgnitionOff", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToSetIgnitionOn {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToSetIgnitionOn", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToSetWastegateStatusAuto {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToSetWastegateStatusAuto", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToSetWastegateStatusClose {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToSetWastegateStatusClose", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToSetWastegateStatusOpen {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToSetWastegateStatusOpen", resourceCulture);
            }
        }
        
        public static string Diagnostics_UnableToTestWastegate {
            get {
                return ResourceManager.GetString("Diagnostics_UnableToTestWastegate", resourceCulture);
            }
        }
        
        public static string Diagnostics_ValetModeDiag_Label {
            get {
                return ResourceManager.GetString("Diagnostics_ValetModeDiag_Label", resourceCulture);
            }
        }
        
        public static string Diagnostics_WastegateAuto_Success {
            get {
                return ResourceManager.GetString("Diagnostics_WastegateAuto_Success", resourceCulture);
            }
        }
        
        public static string Diagnostics_WastegateClosed_Success {
            get {
                return ResourceManager.GetString("Diagnostics_WastegateClosed_Success", resourceCulture);
            }
        }
        
        public static string Diagnostics_WastegateOpened_Success {
            get {
                return ResourceManager.GetString("Diagnostics_WastegateOpened_Success", resourceCulture);
            }
        }
        
        public static string DownloadFileCompleted {
            get {
                return ResourceManager.GetString("DownloadFileCompleted", resourceCulture);
            }
        }
        
        public static string DtcRemovalListPage_Submit_Confirmation {
            get {
                return ResourceManager.GetString("DtcRemovalListPage_Submit_Confirmation", resourceCulture);
            }
        }
        
        public static string DtcRemovalListPage_Submit_Confirmation_Confirmed {
            get {
                return ResourceManager.GetString("DtcRemovalListPage_Submit_Confirmation_Confirmed", resourceCulture);
            }
        }
        
        public static string DualEcuLogging_Info {
            get {
                return ResourceManager.GetString("DualEcuLogging_Info", resourceCulture);
            }
        }
        
        public static string EmailNotFound {
            get {
                return ResourceManager.GetString("EmailNotFound", resourceCulture);
            }
        }
        
        public static string EnetInternetSwitchPreference_Info {
            get {
                return ResourceManager.GetString("EnetInternetSwitchPreference_Info", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string Error_Occured {
            get {
                return ResourceManager.GetString("Error_Occured", resourceCulture);
            }
        }
        
        public static string Error_RegistrationError {
            get {
                return ResourceManager.GetString("Error_RegistrationError", resourceCulture);
            }
        }
        
        public static string ExternalServices_ApiKeyMustBeFilled {
            get {
                return ResourceManager.GetString("ExternalServices_ApiKeyMustBeFilled", resourceCulture);
            }
        }
        
        public static string Flasg_Msg_AllDtcsCleared {
            get {
                return ResourceManager.GetString("Flasg_Msg_AllDtcsCleared", resourceCulture);
            }
        }
        
        public static string Flash_Discarded_DueToMissingCustomCode {
            get {
                return ResourceManager.GetString("Flash_Discarded_DueToMissingCustomCode", resourceCulture);
            }
        }
        
        public static string Flash_Discarded_DueToMissingStages {
            get {
                return ResourceManager.GetString("Flash_Discarded_DueToMissingStages", resourceCulture);
            }
        }
        
        public static string Flash_Msg_ChooseMap {
            get {
                return ResourceManager.GetString("Flash_Msg_ChooseMap", resourceCulture);
            }
        }
        
        public static string Flash_Msg_CodingBackupLoaded {
            get {
                return ResourceManager.GetString("Flash_Msg_CodingBackupLoaded", resourceCulture);
            }
        }
        
        public static string Flash_Msg_CodingBackupNotFound {
            get {
                return ResourceManager.GetString("Flash_Msg_CodingBackupNotFound", resourceCulture);
            }
        }
        
        public static string Flash_Msg_CouldNotClearDtcs {
            get {
                return ResourceManager.GetString("Flash_Msg_CouldNotClearDtcs", resourceCulture);
            }
        }
        
        public static string Flash_Msg_CouldNotInitModule {
            get {
                return ResourceManager.GetString("Flash_Msg_CouldNotInitModule", resourceCulture);
            }
        }
        
        public static string Flash_Msg_CouldNotReadDTC {
            get {
                return ResourceManager.GetString("Flash_Msg_CouldNotReadDTC", resourceCulture);
            }
        }
        
        public static string Flash_Msg_CouldNotResetEcu {
            get {
                return ResourceManager.GetString("Flash_Msg_CouldNotResetEcu", resourceCulture);
            }
        }
        
        public static string Flash_Msg_Done {
            get {
                return ResourceManager.GetString("Flash_Msg_Done", resourceCulture);
            }
        }
        
        public static string Flash_Msg_DTCs {
            get {
                return ResourceManager.GetString("Flash_Msg_DTCs", resourceCulture);
            }
        }
        
        public static string Flash_Msg_Found {
            get {
                return ResourceManager.GetString("Flash_Msg_Found", resourceCulture);
            }
        }
        
        public static string Flash_Msg_LoadingCodingBackup {
            get {
                return ResourceManager.GetString("Flash_Msg_LoadingCodingBackup", resourceCulture);
            }
        }
        
        public static string Flash_Msg_PerformingCoding {
            get {
                return ResourceManager.GetString("Flash_Msg_PerformingCoding", resourceCulture);
            }
        }
        
        public static string Flash_Msg_PleaseConnectOBD {
            get {
                return ResourceManager.GetString("Flash_Msg_PleaseConnectOBD", resourceCulture);
            }
        }
        
        public static string Flash_Msg_RecodingModule {
            get {
                return ResourceManager.GetString("Flash_Msg_RecodingModule", resourceCulture);
            }
        }
        
        public static string Flash_Msg_ResetEcu_Success {
            get {
                return ResourceManager.GetString("Flash_Msg_ResetEcu_Success", resourceCulture);
            }
        }
        
        public static string Flash_Msg_ResetFem_Success {
            get {
                return ResourceManager.GetString("Flash_Msg_ResetFem_Success", resourceCulture);
            }
        }
    }
}

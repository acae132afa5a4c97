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
    }
}

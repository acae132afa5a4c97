namespace DortaVan.Localization.Resources {
    public partial class AppResources {
        
        public static string Flash_Msg_StageFileNotFound {
            get {
                return ResourceManager.GetString("Flash_Msg_StageFileNotFound", resourceCulture);
            }
        }
        
        public static string Flash_Msg_StockFileNotFound {
            get {
                return ResourceManager.GetString("Flash_Msg_StockFileNotFound", resourceCulture);
            }
        }
        
        public static string Flash_Msg_Success {
            get {
                return ResourceManager.GetString("Flash_Msg_Success", resourceCulture);
            }
        }
        
        public static string Flash_Msg_UnlockingEcu {
            get {
                return ResourceManager.GetString("Flash_Msg_UnlockingEcu", resourceCulture);
            }
        }
        
        public static string Flash_PreCheck_EcuNotUnlocked_Text {
            get {
                return ResourceManager.GetString("Flash_PreCheck_EcuNotUnlocked_Text", resourceCulture);
            }
        }
        
        public static string Flash_Precheck_EcuNotUnlocked_Title {
            get {
                return ResourceManager.GetString("Flash_Precheck_EcuNotUnlocked_Title", resourceCulture);
            }
        }
        
        public static string Flash_Precheck_UnknownBTLD_Title {
            get {
                return ResourceManager.GetString("Flash_Precheck_UnknownBTLD_Title", resourceCulture);
            }
        }
        
        public static string Flash_Progress_Finishing {
            get {
                return ResourceManager.GetString("Flash_Progress_Finishing", resourceCulture);
            }
        }
        
        public static string Flash_Progress_Preparing {
            get {
                return ResourceManager.GetString("Flash_Progress_Preparing", resourceCulture);
            }
        }
        
        public static string Flash_SelectCar {
            get {
                return ResourceManager.GetString("Flash_SelectCar", resourceCulture);
            }
        }
        
        public static string Flash_Stage {
            get {
                return ResourceManager.GetString("Flash_Stage", resourceCulture);
            }
        }
        
        public static string Flash_Status_Clearing_DTC {
            get {
                return ResourceManager.GetString("Flash_Status_Clearing_DTC", resourceCulture);
            }
        }
        
        public static string Flash_Status_Coding_Stored {
            get {
                return ResourceManager.GetString("Flash_Status_Coding_Stored", resourceCulture);
            }
        }
        
        public static string Flash_Status_Incompatible_Software_With_ECU {
            get {
                return ResourceManager.GetString("Flash_Status_Incompatible_Software_With_ECU", resourceCulture);
            }
        }
        
        public static string Flash_Status_Preparing_ECU {
            get {
                return ResourceManager.GetString("Flash_Status_Preparing_ECU", resourceCulture);
            }
        }
        
        public static string Flash_Status_Reading_Coding {
            get {
                return ResourceManager.GetString("Flash_Status_Reading_Coding", resourceCulture);
            }
        }
        
        public static string Flash_Status_Reading_ECU_Binary {
            get {
                return ResourceManager.GetString("Flash_Status_Reading_ECU_Binary", resourceCulture);
            }
        }
        
        public static string Flash_Status_Recoding {
            get {
                return ResourceManager.GetString("Flash_Status_Recoding", resourceCulture);
            }
        }
        
        public static string Flash_Status_Resetting {
            get {
                return ResourceManager.GetString("Flash_Status_Resetting", resourceCulture);
            }
        }
        
        public static string Flash_Status_Segment {
            get {
                return ResourceManager.GetString("Flash_Status_Segment", resourceCulture);
            }
        }
        
        public static string Flash_stock_newSecurity_Warning {
            get {
                return ResourceManager.GetString("Flash_stock_newSecurity_Warning", resourceCulture);
            }
        }
        
        public static string Flash_Warning_Full_Stock {
            get {
                return ResourceManager.GetString("Flash_Warning_Full_Stock", resourceCulture);
            }
        }
        
        public static string Flash_Warning_HighSecurity {
            get {
                return ResourceManager.GetString("Flash_Warning_HighSecurity", resourceCulture);
            }
        }
        
        public static string Flash_Warning_RequiresFemto {
            get {
                return ResourceManager.GetString("Flash_Warning_RequiresFemto", resourceCulture);
            }
        }
        
        public static string FlashAbortedByDev {
            get {
                return ResourceManager.GetString("FlashAbortedByDev", resourceCulture);
            }
        }
        
        public static string FlashAbortedByUser {
            get {
                return ResourceManager.GetString("FlashAbortedByUser", resourceCulture);
            }
        }
        
        public static string FlashCar_ChooseVersion {
            get {
                return ResourceManager.GetString("FlashCar_ChooseVersion", resourceCulture);
            }
        }
        
        public static string FlashCarAllowanceItem_Redeem {
            get {
                return ResourceManager.GetString("FlashCarAllowanceItem_Redeem", resourceCulture);
            }
        }
        
        public static string FlashCarAllowanceItem_View {
            get {
                return ResourceManager.GetString("FlashCarAllowanceItem_View", resourceCulture);
            }
        }
        
        public static string FlashCarStepsManagerPage_MissingAppFilesWarning {
            get {
                return ResourceManager.GetString("FlashCarStepsManagerPage_MissingAppFilesWarning", resourceCulture);
            }
        }
        
        public static string FlashCarStepsManagerPage_MissingEngineCodeWarning {
            get {
                return ResourceManager.GetString("FlashCarStepsManagerPage_MissingEngineCodeWarning", resourceCulture);
            }
        }
        
        public static string FlashCarStepsManagerPage_MissingFlashHistoryItemWarning {
            get {
                return ResourceManager.GetString("FlashCarStepsManagerPage_MissingFlashHistoryItemWarning", resourceCulture);
            }
        }
        
        public static string FlashCarStepsManagerPage_MissingLoggerAppFileWarning {
            get {
                return ResourceManager.GetString("FlashCarStepsManagerPage_MissingLoggerAppFileWarning", resourceCulture);
            }
        }
        
        public static string FlashFullStock {
            get {
                return ResourceManager.GetString("FlashFullStock", resourceCulture);
            }
        }
        
        public static string Flashing_in_Bootmode_Warning {
            get {
                return ResourceManager.GetString("Flashing_in_Bootmode_Warning", resourceCulture);
            }
        }
        
        public static string Flashing_in_Bootmode_Warning_Title {
            get {
                return ResourceManager.GetString("Flashing_in_Bootmode_Warning_Title", resourceCulture);
            }
        }
        
        public static string FlashingCar_Details {
            get {
                return ResourceManager.GetString("FlashingCar_Details", resourceCulture);
            }
        }
        
        public static string FlashingCar_Headline {
            get {
                return ResourceManager.GetString("FlashingCar_Headline", resourceCulture);
            }
        }
        
        public static string FlashingCar_Progress {
            get {
                return ResourceManager.GetString("FlashingCar_Progress", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness_Style1 {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness_Style1", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness_Style1_Description {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness_Style1_Description", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness_Style2 {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness_Style2", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness_Style2_Description {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness_Style2_Description", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness_Style3_Description {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness_Style3_Description", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness_Style3Normal {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness_Style3Normal", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness_Style3Sport {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness_Style3Sport", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Aggressiveness_StyleOff_Description {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Aggressiveness_StyleOff_Description", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagActivationDelay {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagActivationDelay", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagAggressionRoll {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagAggressionRoll", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagAggressionStand {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagAggressionStand", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagCoolantTempMax {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagCoolantTempMax", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagCoolantTempMin {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagCoolantTempMin", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagEgtTempMax {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagEgtTempMax", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagIatTempMax {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagIatTempMax", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagIgnRoll {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagIgnRoll", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagIgnStand {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagIgnStand", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagLambdaRoll {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagLambdaRoll", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagLambdaStand {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagLambdaStand", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagMaxDuration {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagMaxDuration", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagOverBoostThreshold {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagOverBoostThreshold", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagPedal {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagPedal", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagRequireDecat {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagRequireDecat", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagRollingSettings {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagRollingSettings", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagRollingSpeedThreshold {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagRollingSpeedThreshold", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagRollRpmMax {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagRollRpmMax", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagRollRpmMin {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagRollRpmMin", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagRpmDiffRoll {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagRpmDiffRoll", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagRpmDiffStand {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagRpmDiffStand", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagRpmSetpoint {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagRpmSetpoint", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagSafetySettings {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagSafetySettings", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagSafetyTorqueCap {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagSafetyTorqueCap", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagStandingSettings {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagStandingSettings", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagTargetBoostRoll {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagTargetBoostRoll", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_AntilagTargetBoostStand {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_AntilagTargetBoostStand", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleAggressionStyle_1 {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleAggressionStyle_1", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleAggressionStyle_2 {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleAggressionStyle_2", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleAggressionStyle_3 {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleAggressionStyle_3", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleAggressionStyle_Off {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleAggressionStyle_Off", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleFlameFuel {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleFlameFuel", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleFlamesRequireDecat {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleFlamesRequireDecat", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleFlamesUnsupportedSoftware {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleFlamesUnsupportedSoftware", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleFlameTiming {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleFlameTiming", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleStyle {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleStyle", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleUpShift_Hard {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleUpShift_Hard", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleUpShift_OEM {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleUpShift_OEM", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleUpShift_Soft {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleUpShift_Soft", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_BurbleUpShiftAggression {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_BurbleUpShiftAggression", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_Duration {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_Duration", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_DurationSport {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_DurationSport", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_DurationSportPlus {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_DurationSportPlus", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_FlexFuelDelayToShowOnDash_sUnit {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_FlexFuelDelayToShowOnDash_sUnit", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_FlexFuelEthanolContentSlot_PercentageUnit {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_FlexFuelEthanolContentSlot_PercentageUnit", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_IdleRpm_RpmUnit {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_IdleRpm_RpmUnit", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_IdleRpm_sUnit {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_IdleRpm_sUnit", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_IdleRpmTargetBase {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_IdleRpmTargetBase", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_IdleRpmTargetClutch {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_IdleRpmTargetClutch", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_IdleRpmTargetClutchDelay {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_IdleRpmTargetClutchDelay", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_LsdInstalledFinalDrive {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_LsdInstalledFinalDrive", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_MarkCcmForExhaustFlapOnTheFly {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_MarkCcmForExhaustFlapOnTheFly", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_MarkCcmForValetMode {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_MarkCcmForValetMode", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_MaxCoolingRegularTargetEngineTemperature {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_MaxCoolingRegularTargetEngineTemperature", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_MaxCoolingTargetIntercoolerCoolantVolumeFlow {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_MaxCoolingTargetIntercoolerCoolantVolumeFlow", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_PowerGauge_hp {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_PowerGauge_hp", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_PowerGauge_kW {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_PowerGauge_kW", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_RegularTargetEngineTemperature {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_RegularTargetEngineTemperature", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_RestoreDefaultConfirmationPrompt {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_RestoreDefaultConfirmationPrompt", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_RpmMax {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_RpmMax", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_RpmMin {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_RpmMin", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_SpeedMax {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_SpeedMax", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_SpeedMin {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_SpeedMin", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_StartupRoarAggression {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_StartupRoarAggression", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_StartupRoarDuration {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_StartupRoarDuration", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TcuLimiterStatic {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TcuLimiterStatic", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TcuLimiterStatic_DefaultLimit {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TcuLimiterStatic_DefaultLimit", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TcuLimiterTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TcuLimiterTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear0_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear0_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear1_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear1_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear2_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear2_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear3_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear3_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear4_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear4_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear5_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear5_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear6_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear6_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear7_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear7_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear8_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear8_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_Gear9_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_Gear9_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_GearAll_MaxTorque {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_GearAll_MaxTorque", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_NmUnit {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_NmUnit", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueByGear_NoLimit {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueByGear_NoLimit", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueGauge_kgm {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueGauge_kgm", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueGauge_lbft {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueGauge_lbft", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_TorqueGauge_Nm {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_TorqueGauge_Nm", resourceCulture);
            }
        }
        
        public static string FlashingCarOptionsPage_UnmarkSensorInstalledForEthanolContent {
            get {
                return ResourceManager.GetString("FlashingCarOptionsPage_UnmarkSensorInstalledForEthanolContent", resourceCulture);
            }
        }
        
        public static string FlashingCarWarning_General {
            get {
                return ResourceManager.GetString("FlashingCarWarning_General", resourceCulture);
            }
        }
        
        public static string FlashingCarWarning_Headline {
            get {
                return ResourceManager.GetString("FlashingCarWarning_Headline", resourceCulture);
            }
        }
        
        public static string FlashingCarWarning_RestoreBackup {
            get {
                return ResourceManager.GetString("FlashingCarWarning_RestoreBackup", resourceCulture);
            }
        }
        
        public static string FlashingCarWarning_Start {
            get {
                return ResourceManager.GetString("FlashingCarWarning_Start", resourceCulture);
            }
        }
        
        public static string FlashingCarWarning_Unlock {
            get {
                return ResourceManager.GetString("FlashingCarWarning_Unlock", resourceCulture);
            }
        }
        
        public static string FlashingCustomMap {
            get {
                return ResourceManager.GetString("FlashingCustomMap", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_CustomCodeVersion {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_CustomCodeVersion", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_Details {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_Details", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_FinishedAt {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_FinishedAt", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_Id {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_Id", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_StageType {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_StageType", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_StartedAt {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_StartedAt", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_Success {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_Success", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_Synced {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_Synced", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_Title {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_Title", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_VersionName {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_VersionName", resourceCulture);
            }
        }
        
        public static string FlashingHistoryDetailPage_VersionNumber {
            get {
                return ResourceManager.GetString("FlashingHistoryDetailPage_VersionNumber", resourceCulture);
            }
        }
        
        public static string FlashingHistoryPage_Item_Error {
            get {
                return ResourceManager.GetString("FlashingHistoryPage_Item_Error", resourceCulture);
            }
        }
        
        public static string FlashingHistoryPage_Item_NotSynced {
            get {
                return ResourceManager.GetString("FlashingHistoryPage_Item_NotSynced", resourceCulture);
            }
        }
        
        public static string FlashingHistoryPage_Item_Success {
            get {
                return ResourceManager.GetString("FlashingHistoryPage_Item_Success", resourceCulture);
            }
        }
        
        public static string FlashingHistoryPage_Title {
            get {
                return ResourceManager.GetString("FlashingHistoryPage_Title", resourceCulture);
            }
        }
        
        public static string FlashingPage_FemtoBlocksActivation {
            get {
                return ResourceManager.GetString("FlashingPage_FemtoBlocksActivation", resourceCulture);
            }
        }
        
        public static string FlashingPage_FemtoUnlockFound {
            get {
                return ResourceManager.GetString("FlashingPage_FemtoUnlockFound", resourceCulture);
            }
        }
        
        public static string FlashingStage {
            get {
                return ResourceManager.GetString("FlashingStage", resourceCulture);
            }
        }
        
        public static string ForgotPassword_Button {
            get {
                return ResourceManager.GetString("ForgotPassword_Button", resourceCulture);
            }
        }
        
        public static string ForgotPasswordPage_Title {
            get {
                return ResourceManager.GetString("ForgotPasswordPage_Title", resourceCulture);
            }
        }
        
        public static string FreeUser {
            get {
                return ResourceManager.GetString("FreeUser", resourceCulture);
            }
        }
        
        public static string Full_Stock_Flash_Connect_Car {
            get {
                return ResourceManager.GetString("Full_Stock_Flash_Connect_Car", resourceCulture);
            }
        }
        
        public static string GaugeItem_Misc_DecreaseSizeBy50Percent {
            get {
                return ResourceManager.GetString("GaugeItem_Misc_DecreaseSizeBy50Percent", resourceCulture);
            }
        }
        
        public static string GaugeItem_Misc_Edit {
            get {
                return ResourceManager.GetString("GaugeItem_Misc_Edit", resourceCulture);
            }
        }
        
        public static string GaugeModuleName_Master {
            get {
                return ResourceManager.GetString("GaugeModuleName_Master", resourceCulture);
            }
        }
        
        public static string GaugeModuleName_Slave {
            get {
                return ResourceManager.GetString("GaugeModuleName_Slave", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_AutoAdjust {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_AutoAdjust", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_AutoLogToFile_Disable {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_AutoLogToFile_Disable", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_AutoLogToFile_Enable {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_AutoLogToFile_Enable", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_Lock {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_Lock", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_LoggerAlerts {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_LoggerAlerts", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_LoggerDisplay {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_LoggerDisplay", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_LoggerParameters {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_LoggerParameters", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_LoggerUnits {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_LoggerUnits", resourceCulture);
            }
        }
        
        public static string GaugesDashboard_ContextOptions_Unlock {
            get {
                return ResourceManager.GetString("GaugesDashboard_ContextOptions_Unlock", resourceCulture);
            }
        }
        
        public static string IgnitionOff_InProgress {
            get {
                return ResourceManager.GetString("IgnitionOff_InProgress", resourceCulture);
            }
        }
        
        public static string IgnitionOn_InProgress {
            get {
                return ResourceManager.GetString("IgnitionOn_InProgress", resourceCulture);
            }
        }
        
        public static string IntegerValidatorBehavior_Text {
            get {
                return ResourceManager.GetString("IntegerValidatorBehavior_Text", resourceCulture);
            }
        }
        
        public static string InternetConnectionRequired {
            get {
                return ResourceManager.GetString("InternetConnectionRequired", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string Log_Share_Configuration {
            get {
                return ResourceManager.GetString("Log_Share_Configuration", resourceCulture);
            }
        }
        
        public static string Log_Share_MultipleFilesNotAvailable {
            get {
                return ResourceManager.GetString("Log_Share_MultipleFilesNotAvailable", resourceCulture);
            }
        }
        
        public static string Log_Share_Success_Link {
            get {
                return ResourceManager.GetString("Log_Share_Success_Link", resourceCulture);
            }
        }
        
        public static string Log_Share_Title {
            get {
                return ResourceManager.GetString("Log_Share_Title", resourceCulture);
            }
        }
        
        public static string Logger_Cannot_StartLog_VinMismatch {
            get {
                return ResourceManager.GetString("Logger_Cannot_StartLog_VinMismatch", resourceCulture);
            }
        }
        
        public static string Logger_Msg_CommunicationError {
            get {
                return ResourceManager.GetString("Logger_Msg_CommunicationError", resourceCulture);
            }
        }
        
        public static string Logger_NoMarkedParameters {
            get {
                return ResourceManager.GetString("Logger_NoMarkedParameters", resourceCulture);
            }
        }
        
        public static string Logger_Share_Title {
            get {
                return ResourceManager.GetString("Logger_Share_Title", resourceCulture);
            }
        }
        
        public static string Logger_Upload_Failed {
            get {
                return ResourceManager.GetString("Logger_Upload_Failed", resourceCulture);
            }
        }
        
        public static string Logger_Upload_Success_first {
            get {
                return ResourceManager.GetString("Logger_Upload_Success_first", resourceCulture);
            }
        }
        
        public static string Logger_Upload_Success_second {
            get {
                return ResourceManager.GetString("Logger_Upload_Success_second", resourceCulture);
            }
        }
        
        public static string Logger_Upload_XLSX_Success {
            get {
                return ResourceManager.GetString("Logger_Upload_XLSX_Success", resourceCulture);
            }
        }
        
        public static string Logger_ValueDefinitions_Incorrect_Extension {
            get {
                return ResourceManager.GetString("Logger_ValueDefinitions_Incorrect_Extension", resourceCulture);
            }
        }
        
        public static string LoggerAlertType_ArgumentName_Max {
            get {
                return ResourceManager.GetString("LoggerAlertType_ArgumentName_Max", resourceCulture);
            }
        }
        
        public static string LoggerAlertType_ArgumentName_Min {
            get {
                return ResourceManager.GetString("LoggerAlertType_ArgumentName_Min", resourceCulture);
            }
        }
        
        public static string LoggerAlertType_ArgumentName_Value {
            get {
                return ResourceManager.GetString("LoggerAlertType_ArgumentName_Value", resourceCulture);
            }
        }
        
        public static string LoggerDisplayGauges_Confirm_CorrectMe {
            get {
                return ResourceManager.GetString("LoggerDisplayGauges_Confirm_CorrectMe", resourceCulture);
            }
        }
        
        public static string LoggerDisplayGauges_NoVisibleParameters {
            get {
                return ResourceManager.GetString("LoggerDisplayGauges_NoVisibleParameters", resourceCulture);
            }
        }
        
        public static string LoggerDisplayGauges_TooManyParametersSelected {
            get {
                return ResourceManager.GetString("LoggerDisplayGauges_TooManyParametersSelected", resourceCulture);
            }
        }
        
        public static string LoggerDisplayPage_Misc_AutoAdjustToFitItems {
            get {
                return ResourceManager.GetString("LoggerDisplayPage_Misc_AutoAdjustToFitItems", resourceCulture);
            }
        }
        
        public static string LoggerDisplayPage_Misc_AutoAdjustToGrid {
            get {
                return ResourceManager.GetString("LoggerDisplayPage_Misc_AutoAdjustToGrid", resourceCulture);
            }
        }
        
        public static string LoggerDisplayPage_Misc_MarkAllAsHidden {
            get {
                return ResourceManager.GetString("LoggerDisplayPage_Misc_MarkAllAsHidden", resourceCulture);
            }
        }
        
        public static string LoggerDisplayPage_Misc_MarkAllAsVisible {
            get {
                return ResourceManager.GetString("LoggerDisplayPage_Misc_MarkAllAsVisible", resourceCulture);
            }
        }
        
        public static string LoggerDisplayPage_Misc_SetAllToCircularType {
            get {
                return ResourceManager.GetString("LoggerDisplayPage_Misc_SetAllToCircularType", resourceCulture);
            }
        }
        
        public static string LoggerDisplayPage_Misc_SetAllToRectangleType {
            get {
                return ResourceManager.GetString("LoggerDisplayPage_Misc_SetAllToRectangleType", resourceCulture);
            }
        }
        
        public static string LoggerFiles_CannotRenameFileAlreadyExists {
            get {
                return ResourceManager.GetString("LoggerFiles_CannotRenameFileAlreadyExists", resourceCulture);
            }
        }
        
        public static string LoggerFiles_ConfirmDelete {
            get {
                return ResourceManager.GetString("LoggerFiles_ConfirmDelete", resourceCulture);
            }
        }
        
        public static string LoggerFiles_ConfirmRename {
            get {
                return ResourceManager.GetString("LoggerFiles_ConfirmRename", resourceCulture);
            }
        }
        
        public static string LoggerFiles_DeletionCompleted {
            get {
                return ResourceManager.GetString("LoggerFiles_DeletionCompleted", resourceCulture);
            }
        }
        
        public static string LoggerFiles_PleaseSelectSingleFile {
            get {
                return ResourceManager.GetString("LoggerFiles_PleaseSelectSingleFile", resourceCulture);
            }
        }
        
        public static string LoggerFiles_Share_SelectAtLeastOne {
            get {
                return ResourceManager.GetString("LoggerFiles_Share_SelectAtLeastOne", resourceCulture);
            }
        }
        
        public static string LoggerPage_StartingLogger {
            get {
                return ResourceManager.GetString("LoggerPage_StartingLogger", resourceCulture);
            }
        }
    }
}

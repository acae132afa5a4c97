namespace DortaVan.Localization.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DortaVan.Localization.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About_Block1 {
            get {
                return ResourceManager.GetString("About_Block1", resourceCulture);
            }
        }
        
        public static string About_Diagnostics {
            get {
                return ResourceManager.GetString("About_Diagnostics", resourceCulture);
            }
        }
        
        public static string About_OverrideEnetIp_InvalidIp {
            get {
                return ResourceManager.GetString("About_OverrideEnetIp_InvalidIp", resourceCulture);
            }
        }
        
        public static string About_OverrideEnetIp_Message {
            get {
                return ResourceManager.GetString("About_OverrideEnetIp_Message", resourceCulture);
            }
        }
        
        public static string About_OverrideEnetIp_Ok {
            get {
                return ResourceManager.GetString("About_OverrideEnetIp_Ok", resourceCulture);
            }
        }
        
        public static string About_OverrideEnetIp_Title {
            get {
                return ResourceManager.GetString("About_OverrideEnetIp_Title", resourceCulture);
            }
        }
        
        public static string Activate_Upgrade_Confirm_Ok {
            get {
                return ResourceManager.GetString("Activate_Upgrade_Confirm_Ok", resourceCulture);
            }
        }
        
        public static string Activate_Upgrade_Confirm_Text {
            get {
                return ResourceManager.GetString("Activate_Upgrade_Confirm_Text", resourceCulture);
            }
        }
        
        public static string ActivateEcu_Error_BtldPatchUnknown {
            get {
                return ResourceManager.GetString("ActivateEcu_Error_BtldPatchUnknown", resourceCulture);
            }
        }
        
        public static string ActivateEcu_Error_LowBtldSecurity_TargetingHighSecurity {
            get {
                return ResourceManager.GetString("ActivateEcu_Error_LowBtldSecurity_TargetingHighSecurity", resourceCulture);
            }
        }
        
        public static string ActivateEcu_Error_NewBtldSecurity {
            get {
                return ResourceManager.GetString("ActivateEcu_Error_NewBtldSecurity", resourceCulture);
            }
        }
        
        public static string Adaptions_Options_FuelSystem {
            get {
                return ResourceManager.GetString("Adaptions_Options_FuelSystem", resourceCulture);
            }
        }
        
        public static string Adaptions_Options_IncrementWheel {
            get {
                return ResourceManager.GetString("Adaptions_Options_IncrementWheel", resourceCulture);
            }
        }
        
        public static string Adaptions_Options_MixtureAdaptions {
            get {
                return ResourceManager.GetString("Adaptions_Options_MixtureAdaptions", resourceCulture);
            }
        }
        
        public static string Adaptions_Options_ValvetronicLift {
            get {
                return ResourceManager.GetString("Adaptions_Options_ValvetronicLift", resourceCulture);
            }
        }
        
        public static string Adaptions_Options_Vanos {
            get {
                return ResourceManager.GetString("Adaptions_Options_Vanos", resourceCulture);
            }
        }
        
        public static string Adaptions_Reset_Error {
            get {
                return ResourceManager.GetString("Adaptions_Reset_Error", resourceCulture);
            }
        }
        
        public static string Adaptions_Reset_InProgress {
            get {
                return ResourceManager.GetString("Adaptions_Reset_InProgress", resourceCulture);
            }
        }
        
        public static string Adaptions_Reset_Success {
            get {
                return ResourceManager.GetString("Adaptions_Reset_Success", resourceCulture);
            }
        }
        
        public static string Administrator {
            get {
                return ResourceManager.GetString("Administrator", resourceCulture);
            }
        }
        
        public static string Antilag_Diagnostics_Headline {
            get {
                return ResourceManager.GetString("Antilag_Diagnostics_Headline", resourceCulture);
            }
        }
        
        public static string App_Car_VinFingerprintMismatch {
            get {
                return ResourceManager.GetString("App_Car_VinFingerprintMismatch", resourceCulture);
            }
        }
        
        public static string App_Review_Button {
            get {
                return ResourceManager.GetString("App_Review_Button", resourceCulture);
            }
        }
        
        public static string App_Review_Prompt {
            get {
                return ResourceManager.GetString("App_Review_Prompt", resourceCulture);
            }
        }
        
        public static string App_Review_Title {
            get {
                return ResourceManager.GetString("App_Review_Title", resourceCulture);
            }
        }
        
        public static string App_Upgrade_Required {
            get {
                return ResourceManager.GetString("App_Upgrade_Required", resourceCulture);
            }
        }
        
        public static string App_Upgrade_Required_Title {
            get {
                return ResourceManager.GetString("App_Upgrade_Required_Title", resourceCulture);
            }
        }
        
        public static string ATTENTION_FLASING_DURATION {
            get {
                return ResourceManager.GetString("ATTENTION_FLASING_DURATION", resourceCulture);
            }
        }
        
        public static string Authorized_Dealer {
            get {
                return ResourceManager.GetString("Authorized_Dealer", resourceCulture);
            }
        }
        
        public static string AutoExhaustFlap_InProgress {
            get {
                return ResourceManager.GetString("AutoExhaustFlap_InProgress", resourceCulture);
            }
        }
        
        public static string AutoWastegate_InProgress {
            get {
                return ResourceManager.GetString("AutoWastegate_InProgress", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_Button {
            get {
                return ResourceManager.GetString("AvailableStageVersion_Button", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_Changelog {
            get {
                return ResourceManager.GetString("AvailableStageVersion_Changelog", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_EmptyReleaseNotes {
            get {
                return ResourceManager.GetString("AvailableStageVersion_EmptyReleaseNotes", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_NewestVersion {
            get {
                return ResourceManager.GetString("AvailableStageVersion_NewestVersion", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_NewVersion {
            get {
                return ResourceManager.GetString("AvailableStageVersion_NewVersion", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_OtsPatch {
            get {
                return ResourceManager.GetString("AvailableStageVersion_OtsPatch", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_ReleasedAt {
            get {
                return ResourceManager.GetString("AvailableStageVersion_ReleasedAt", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_ShowLess {
            get {
                return ResourceManager.GetString("AvailableStageVersion_ShowLess", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_ShowMore {
            get {
                return ResourceManager.GetString("AvailableStageVersion_ShowMore", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_Title {
            get {
                return ResourceManager.GetString("AvailableStageVersion_Title", resourceCulture);
            }
        }
        
        public static string AvailableStageVersion_VersionNumber {
            get {
                return ResourceManager.GetString("AvailableStageVersion_VersionNumber", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage1_Block1 {
            get {
                return ResourceManager.GetString("B48_Stage_Stage1_Block1", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage1_Block1_Aurix {
            get {
                return ResourceManager.GetString("B48_Stage_Stage1_Block1_Aurix", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage1_Block2 {
            get {
                return ResourceManager.GetString("B48_Stage_Stage1_Block2", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage1_Block2_Aurix {
            get {
                return ResourceManager.GetString("B48_Stage_Stage1_Block2_Aurix", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage1_List {
            get {
                return ResourceManager.GetString("B48_Stage_Stage1_List", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage1_Subline1 {
            get {
                return ResourceManager.GetString("B48_Stage_Stage1_Subline1", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage1_Subline1_Aurix {
            get {
                return ResourceManager.GetString("B48_Stage_Stage1_Subline1_Aurix", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage2_5_Subline1 {
            get {
                return ResourceManager.GetString("B48_Stage_Stage2_5_Subline1", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage2_5_Subline1_Aurix {
            get {
                return ResourceManager.GetString("B48_Stage_Stage2_5_Subline1_Aurix", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage2_Block2 {
            get {
                return ResourceManager.GetString("B48_Stage_Stage2_Block2", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage2_Block2_Aurix {
            get {
                return ResourceManager.GetString("B48_Stage_Stage2_Block2_Aurix", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage2_List {
            get {
                return ResourceManager.GetString("B48_Stage_Stage2_List", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage2_Subline1 {
            get {
                return ResourceManager.GetString("B48_Stage_Stage2_Subline1", resourceCulture);
            }
        }
        
        public static string B48_Stage_Stage2_Subline1_Aurix {
            get {
                return ResourceManager.GetString("B48_Stage_Stage2_Subline1_Aurix", resourceCulture);
            }
        }
        
        public static string BigGaugeView_Max {
            get {
                return ResourceManager.GetString("BigGaugeView_Max", resourceCulture);
            }
        }
        
        public static string BigGaugeView_Min {
            get {
                return ResourceManager.GetString("BigGaugeView_Min", resourceCulture);
            }
        }
        
        public static string BoostPressure_Absolute {
            get {
                return ResourceManager.GetString("BoostPressure_Absolute", resourceCulture);
            }
        }
        
        public static string BoostPressure_Relative {
            get {
                return ResourceManager.GetString("BoostPressure_Relative", resourceCulture);
            }
        }
        
        public static string Bootmode_ChooseDME {
            get {
                return ResourceManager.GetString("Bootmode_ChooseDME", resourceCulture);
            }
        }
        
        public static string BootMode_Femto_Pst_Flash_Confirm_Text {
            get {
                return ResourceManager.GetString("BootMode_Femto_Pst_Flash_Confirm_Text", resourceCulture);
            }
        }
        
        public static string BootmodePatchedBtldCheck {
            get {
                return ResourceManager.GetString("BootmodePatchedBtldCheck", resourceCulture);
            }
        }
        
        public static string BtldPatchUnknown {
            get {
                return ResourceManager.GetString("BtldPatchUnknown", resourceCulture);
            }
        }
        
        public static string Burble_Diagnostics_Headline {
            get {
                return ResourceManager.GetString("Burble_Diagnostics_Headline", resourceCulture);
            }
        }
        
        public static string Buy_CouldNotCompletedPurchase_Text {
            get {
                return ResourceManager.GetString("Buy_CouldNotCompletedPurchase_Text", resourceCulture);
            }
        }
        
        public static string Buy_CouldNotConnectToBilling {
            get {
                return ResourceManager.GetString("Buy_CouldNotConnectToBilling", resourceCulture);
            }
        }
        
        public static string Buy_License_Description_StageFlasher {
            get {
                return ResourceManager.GetString("Buy_License_Description_StageFlasher", resourceCulture);
            }
        }
        
        public static string BuyFlashStagePage_DownloadAndShareStockMap {
            get {
                return ResourceManager.GetString("BuyFlashStagePage_DownloadAndShareStockMap", resourceCulture);
            }
        }
        
        public static string BuyFlashStagePage_Flash {
            get {
                return ResourceManager.GetString("BuyFlashStagePage_Flash", resourceCulture);
            }
        }
        
        public static string BuyFlashStagePage_IncludedInProducts {
            get {
                return ResourceManager.GetString("BuyFlashStagePage_IncludedInProducts", resourceCulture);
            }
        }
        
        public static string BuyFlashStagePage_OpenProductPage {
            get {
                return ResourceManager.GetString("BuyFlashStagePage_OpenProductPage", resourceCulture);
            }
        }
        
        public static string BuyFlashStagePage_Redeem {
            get {
                return ResourceManager.GetString("BuyFlashStagePage_Redeem", resourceCulture);
            }
        }
        
        public static string BuyFlashStagePageViewModel_FuelType_Any {
            get {
                return ResourceManager.GetString("BuyFlashStagePageViewModel_FuelType_Any", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Car_Connectivity_Connected {
            get {
                return ResourceManager.GetString("Car_Connectivity_Connected", resourceCulture);
            }
        }
        
        public static string Car_Connectivity_EnetConnected {
            get {
                return ResourceManager.GetString("Car_Connectivity_EnetConnected", resourceCulture);
            }
        }
        
        public static string Car_Connectivity_NotConnected {
            get {
                return ResourceManager.GetString("Car_Connectivity_NotConnected", resourceCulture);
            }
        }
        
        public static string Car_Maps_Sync {
            get {
                return ResourceManager.GetString("Car_Maps_Sync", resourceCulture);
            }
        }
        
        public static string Car_Region_Unsupported_Message {
            get {
                return ResourceManager.GetString("Car_Region_Unsupported_Message", resourceCulture);
            }
        }
        
        public static string Car_Sync {
            get {
                return ResourceManager.GetString("Car_Sync", resourceCulture);
            }
        }
        
        public static string Car_Sync_Success {
            get {
                return ResourceManager.GetString("Car_Sync_Success", resourceCulture);
            }
        }
        
        public static string CheckCredentials_CustomerNotExist {
            get {
                return ResourceManager.GetString("CheckCredentials_CustomerNotExist", resourceCulture);
            }
        }
        
        public static string CheckCredentials_Deleted {
            get {
                return ResourceManager.GetString("CheckCredentials_Deleted", resourceCulture);
            }
        }
        
        public static string CheckCredentials_EmailRequired {
            get {
                return ResourceManager.GetString("CheckCredentials_EmailRequired", resourceCulture);
            }
        }
        
        public static string CheckCredentials_LockedOut {
            get {
                return ResourceManager.GetString("CheckCredentials_LockedOut", resourceCulture);
            }
        }
        
        public static string CheckCredentials_NotActive {
            get {
                return ResourceManager.GetString("CheckCredentials_NotActive", resourceCulture);
            }
        }
        
        public static string CheckCredentials_NotRegistered {
            get {
                return ResourceManager.GetString("CheckCredentials_NotRegistered", resourceCulture);
            }
        }
        
        public static string CheckCredentials_WrongPassword {
            get {
                return ResourceManager.GetString("CheckCredentials_WrongPassword", resourceCulture);
            }
        }
        
        public static string ChooseCarAction {
            get {
                return ResourceManager.GetString("ChooseCarAction", resourceCulture);
            }
        }
        
        public static string ChooseDme {
            get {
                return ResourceManager.GetString("ChooseDme", resourceCulture);
            }
        }
        
        public static string ChooseGaugeItemOptionsPage_ChangeGauge {
            get {
                return ResourceManager.GetString("ChooseGaugeItemOptionsPage_ChangeGauge", resourceCulture);
            }
        }
        
        public static string ChooseGaugeItemOptionsPage_Save {
            get {
                return ResourceManager.GetString("ChooseGaugeItemOptionsPage_Save", resourceCulture);
            }
        }
        
        public static string ClearDtc_InProgress {
            get {
                return ResourceManager.GetString("ClearDtc_InProgress", resourceCulture);
            }
        }
        
        public static string CloseExhaustFlap_InProgress {
            get {
                return ResourceManager.GetString("CloseExhaustFlap_InProgress", resourceCulture);
            }
        }
        
        public static string CloseWastegate_InProgress {
            get {
                return ResourceManager.GetString("CloseWastegate_InProgress", resourceCulture);
            }
        }
        
        public static string CO_8HP_Not_Installed {
            get {
                return ResourceManager.GetString("CO_8HP_Not_Installed", resourceCulture);
            }
        }
        
        public static string CO_8HP_Not_Installed_Info {
            get {
                return ResourceManager.GetString("CO_8HP_Not_Installed_Info", resourceCulture);
            }
        }
        
        public static string CO_Antilag {
            get {
                return ResourceManager.GetString("CO_Antilag", resourceCulture);
            }
        }
        
        public static string CO_Antilag_HighBoost_Warning {
            get {
                return ResourceManager.GetString("CO_Antilag_HighBoost_Warning", resourceCulture);
            }
        }
        
        public static string CO_Antilag_HighBoost_Warning_Title {
            get {
                return ResourceManager.GetString("CO_Antilag_HighBoost_Warning_Title", resourceCulture);
            }
        }
        
        public static string CO_Antilag_IgnitionCut_Warning {
            get {
                return ResourceManager.GetString("CO_Antilag_IgnitionCut_Warning", resourceCulture);
            }
        }
        
        public static string CO_Antilag_IgnitionCut_Warning_Title {
            get {
                return ResourceManager.GetString("CO_Antilag_IgnitionCut_Warning_Title", resourceCulture);
            }
        }
        
        public static string CO_Antilag_Info {
            get {
                return ResourceManager.GetString("CO_Antilag_Info", resourceCulture);
            }
        }
        
        public static string CO_Antilag_Warning {
            get {
                return ResourceManager.GetString("CO_Antilag_Warning", resourceCulture);
            }
        }
        
        public static string CO_Antilag_Warning_Title {
            get {
                return ResourceManager.GetString("CO_Antilag_Warning_Title", resourceCulture);
            }
        }
        
        public static string CO_AntilagDevOptions {
            get {
                return ResourceManager.GetString("CO_AntilagDevOptions", resourceCulture);
            }
        }
        
        public static string CO_AntilagDevOptions_Info {
            get {
                return ResourceManager.GetString("CO_AntilagDevOptions_Info", resourceCulture);
            }
        }
        
        public static string CO_AntilagExpert {
            get {
                return ResourceManager.GetString("CO_AntilagExpert", resourceCulture);
            }
        }
        
        public static string CO_AntilagExpert_Info {
            get {
                return ResourceManager.GetString("CO_AntilagExpert_Info", resourceCulture);
            }
        }
        
        public static string CO_AntilagUseIgnitionCut {
            get {
                return ResourceManager.GetString("CO_AntilagUseIgnitionCut", resourceCulture);
            }
        }
        
        public static string CO_AntilagUseIgnitionCut_Info {
            get {
                return ResourceManager.GetString("CO_AntilagUseIgnitionCut_Info", resourceCulture);
            }
        }
        
        public static string CO_B58TU_Installed {
            get {
                return ResourceManager.GetString("CO_B58TU_Installed", resourceCulture);
            }
        }
        
        public static string CO_Burble {
            get {
                return ResourceManager.GetString("CO_Burble", resourceCulture);
            }
        }
        
        public static string CO_Burble_CW_SOUND {
            get {
                return ResourceManager.GetString("CO_Burble_CW_SOUND", resourceCulture);
            }
        }
        
        public static string CO_Burble_CW_SOUND_Info {
            get {
                return ResourceManager.GetString("CO_Burble_CW_SOUND_Info", resourceCulture);
            }
        }
        
        public static string CO_Burble_Info {
            get {
                return ResourceManager.GetString("CO_Burble_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleDownShift {
            get {
                return ResourceManager.GetString("CO_BurbleDownShift", resourceCulture);
            }
        }
        
        public static string CO_BurbleDownShift_Info {
            get {
                return ResourceManager.GetString("CO_BurbleDownShift_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableComfortDrivingMode {
            get {
                return ResourceManager.GetString("CO_BurbleEnableComfortDrivingMode", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableComfortDrivingMode_Info {
            get {
                return ResourceManager.GetString("CO_BurbleEnableComfortDrivingMode_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableComfortPlusDrivingMode {
            get {
                return ResourceManager.GetString("CO_BurbleEnableComfortPlusDrivingMode", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableComfortPlusDrivingMode_Info {
            get {
                return ResourceManager.GetString("CO_BurbleEnableComfortPlusDrivingMode_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableEcoDrivingMode {
            get {
                return ResourceManager.GetString("CO_BurbleEnableEcoDrivingMode", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableEcoDrivingMode_Info {
            get {
                return ResourceManager.GetString("CO_BurbleEnableEcoDrivingMode_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableEcoPlusDrivingMode {
            get {
                return ResourceManager.GetString("CO_BurbleEnableEcoPlusDrivingMode", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableEcoPlusDrivingMode_Info {
            get {
                return ResourceManager.GetString("CO_BurbleEnableEcoPlusDrivingMode_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableSportDrivingMode {
            get {
                return ResourceManager.GetString("CO_BurbleEnableSportDrivingMode", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableSportDrivingMode_Info {
            get {
                return ResourceManager.GetString("CO_BurbleEnableSportDrivingMode_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableSportPlusDrivingMode {
            get {
                return ResourceManager.GetString("CO_BurbleEnableSportPlusDrivingMode", resourceCulture);
            }
        }
        
        public static string CO_BurbleEnableSportPlusDrivingMode_Info {
            get {
                return ResourceManager.GetString("CO_BurbleEnableSportPlusDrivingMode_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleFlame {
            get {
                return ResourceManager.GetString("CO_BurbleFlame", resourceCulture);
            }
        }
        
        public static string CO_BurbleFlame_Info {
            get {
                return ResourceManager.GetString("CO_BurbleFlame_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleFlame_Warning {
            get {
                return ResourceManager.GetString("CO_BurbleFlame_Warning", resourceCulture);
            }
        }
        
        public static string CO_BurbleFlame_Warning_Title {
            get {
                return ResourceManager.GetString("CO_BurbleFlame_Warning_Title", resourceCulture);
            }
        }
        
        public static string CO_BurbleSpecifyDrivingModes {
            get {
                return ResourceManager.GetString("CO_BurbleSpecifyDrivingModes", resourceCulture);
            }
        }
        
        public static string CO_BurbleSpecifyDrivingModes_Info {
            get {
                return ResourceManager.GetString("CO_BurbleSpecifyDrivingModes_Info", resourceCulture);
            }
        }
        
        public static string CO_BurbleUpShift {
            get {
                return ResourceManager.GetString("CO_BurbleUpShift", resourceCulture);
            }
        }
        
        public static string CO_BurbleUpShift_Info {
            get {
                return ResourceManager.GetString("CO_BurbleUpShift_Info", resourceCulture);
            }
        }
        
        public static string CO_Cold_Start_Delete {
            get {
                return ResourceManager.GetString("CO_Cold_Start_Delete", resourceCulture);
            }
        }
        
        public static string CO_ColdStartDelete_Info {
            get {
                return ResourceManager.GetString("CO_ColdStartDelete_Info", resourceCulture);
            }
        }
        
        public static string CO_ColdStartDeleteAlways {
            get {
                return ResourceManager.GetString("CO_ColdStartDeleteAlways", resourceCulture);
            }
        }
        
        public static string CO_ColdStartDeleteAlways_Info {
            get {
                return ResourceManager.GetString("CO_ColdStartDeleteAlways_Info", resourceCulture);
            }
        }
        
        public static string CO_ColdStartDeleteIfWarm {
            get {
                return ResourceManager.GetString("CO_ColdStartDeleteIfWarm", resourceCulture);
            }
        }
        
        public static string CO_ColdStartDeleteIfWarm_Info {
            get {
                return ResourceManager.GetString("CO_ColdStartDeleteIfWarm_Info", resourceCulture);
            }
        }
        
        public static string CO_Cooling {
            get {
                return ResourceManager.GetString("CO_Cooling", resourceCulture);
            }
        }
        
        public static string CO_Cooling_Info {
            get {
                return ResourceManager.GetString("CO_Cooling_Info", resourceCulture);
            }
        }
        
        public static string CO_CustomCodeMenu {
            get {
                return ResourceManager.GetString("CO_CustomCodeMenu", resourceCulture);
            }
        }
        
        public static string CO_CustomCodeMenu_Info {
            get {
                return ResourceManager.GetString("CO_CustomCodeMenu_Info", resourceCulture);
            }
        }
        
        public static string CO_CustomCodeMenuDelayToEnter {
            get {
                return ResourceManager.GetString("CO_CustomCodeMenuDelayToEnter", resourceCulture);
            }
        }
        
        public static string CO_CustomCodeMenuDelayToEnter_Info {
            get {
                return ResourceManager.GetString("CO_CustomCodeMenuDelayToEnter_Info", resourceCulture);
            }
        }
        
        public static string CO_CustomCodeMenuTimeout {
            get {
                return ResourceManager.GetString("CO_CustomCodeMenuTimeout", resourceCulture);
            }
        }
        
        public static string CO_CustomCodeMenuTimeout_Info {
            get {
                return ResourceManager.GetString("CO_CustomCodeMenuTimeout_Info", resourceCulture);
            }
        }
        
        public static string CO_Dcat {
            get {
                return ResourceManager.GetString("CO_Dcat", resourceCulture);
            }
        }
        
        public static string CO_Dcat_Info {
            get {
                return ResourceManager.GetString("CO_Dcat_Info", resourceCulture);
            }
        }
        
        public static string CO_Dorch_Stage1_Installed {
            get {
                return ResourceManager.GetString("CO_Dorch_Stage1_Installed", resourceCulture);
            }
        }
        
        public static string CO_Dorch_Stage2_Installed {
            get {
                return ResourceManager.GetString("CO_Dorch_Stage2_Installed", resourceCulture);
            }
        }
        
        public static string CO_DtcCodeMasking {
            get {
                return ResourceManager.GetString("CO_DtcCodeMasking", resourceCulture);
            }
        }
        
        public static string CO_DtcCodeMasking_Info {
            get {
                return ResourceManager.GetString("CO_DtcCodeMasking_Info", resourceCulture);
            }
        }
        
        public static string CO_Ethanol {
            get {
                return ResourceManager.GetString("CO_Ethanol", resourceCulture);
            }
        }
        
        public static string CO_Ethanol_Info {
            get {
                return ResourceManager.GetString("CO_Ethanol_Info", resourceCulture);
            }
        }
        
        public static string CO_EXHAUST_FLAPS_ALWAYS_OPEN {
            get {
                return ResourceManager.GetString("CO_EXHAUST_FLAPS_ALWAYS_OPEN", resourceCulture);
            }
        }
        
        public static string CO_ExhaustFlapOnTheFly {
            get {
                return ResourceManager.GetString("CO_ExhaustFlapOnTheFly", resourceCulture);
            }
        }
        
        public static string CO_ExhaustFlapOnTheFly_Info {
            get {
                return ResourceManager.GetString("CO_ExhaustFlapOnTheFly_Info", resourceCulture);
            }
        }
        
        public static string CO_ExhaustFlapOnTheFlyMaxLoad {
            get {
                return ResourceManager.GetString("CO_ExhaustFlapOnTheFlyMaxLoad", resourceCulture);
            }
        }
        
        public static string CO_ExhaustFlapOnTheFlyMaxLoad_Info {
            get {
                return ResourceManager.GetString("CO_ExhaustFlapOnTheFlyMaxLoad_Info", resourceCulture);
            }
        }
        
        public static string CO_ExhaustFlapOnTheFlyMaxLoad_Warning {
            get {
                return ResourceManager.GetString("CO_ExhaustFlapOnTheFlyMaxLoad_Warning", resourceCulture);
            }
        }
        
        public static string CO_ExhaustFlapOnTheFlyMaxLoad_Warning_Title {
            get {
                return ResourceManager.GetString("CO_ExhaustFlapOnTheFlyMaxLoad_Warning_Title", resourceCulture);
            }
        }
        
        public static string CO_ExhautFlap_Info {
            get {
                return ResourceManager.GetString("CO_ExhautFlap_Info", resourceCulture);
            }
        }
        
        public static string CO_FlashingSegmentOptions {
            get {
                return ResourceManager.GetString("CO_FlashingSegmentOptions", resourceCulture);
            }
        }
        
        public static string CO_FlashingSegmentOptions_Info {
            get {
                return ResourceManager.GetString("CO_FlashingSegmentOptions_Info", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelBlending {
            get {
                return ResourceManager.GetString("CO_FlexFuelBlending", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelBlending_Info {
            get {
                return ResourceManager.GetString("CO_FlexFuelBlending_Info", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelDelayToShowOnDash {
            get {
                return ResourceManager.GetString("CO_FlexFuelDelayToShowOnDash", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelDelayToShowOnDash_Info {
            get {
                return ResourceManager.GetString("CO_FlexFuelDelayToShowOnDash_Info", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelEthanolContent {
            get {
                return ResourceManager.GetString("CO_FlexFuelEthanolContent", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelEthanolContent_Info {
            get {
                return ResourceManager.GetString("CO_FlexFuelEthanolContent_Info", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelEthanolContentSlot0 {
            get {
                return ResourceManager.GetString("CO_FlexFuelEthanolContentSlot0", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelEthanolContentSlot1 {
            get {
                return ResourceManager.GetString("CO_FlexFuelEthanolContentSlot1", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelEthanolContentSlot2 {
            get {
                return ResourceManager.GetString("CO_FlexFuelEthanolContentSlot2", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelEthanolContentSlot3 {
            get {
                return ResourceManager.GetString("CO_FlexFuelEthanolContentSlot3", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelEthanolContentSlot4 {
            get {
                return ResourceManager.GetString("CO_FlexFuelEthanolContentSlot4", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelSensorInstalled {
            get {
                return ResourceManager.GetString("CO_FlexFuelSensorInstalled", resourceCulture);
            }
        }
        
        public static string CO_FlexFuelSensorInstalled_Info {
            get {
                return ResourceManager.GetString("CO_FlexFuelSensorInstalled_Info", resourceCulture);
            }
        }
        
        public static string CO_FORCE_FLASH_PST {
            get {
                return ResourceManager.GetString("CO_FORCE_FLASH_PST", resourceCulture);
            }
        }
        
        public static string CO_FORCE_FLASH_PST_WITH_CUSTOM_CODE {
            get {
                return ResourceManager.GetString("CO_FORCE_FLASH_PST_WITH_CUSTOM_CODE", resourceCulture);
            }
        }
    }
}

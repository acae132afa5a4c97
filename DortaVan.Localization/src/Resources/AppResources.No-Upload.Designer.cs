namespace DortaVan.Localization.Resources {
    public partial class AppResources {
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NotificationChannelDescription {
            get {
                return ResourceManager.GetString("NotificationChannelDescription", resourceCulture);
            }
        }
        
        public static string NotificationChannelName {
            get {
                return ResourceManager.GetString("NotificationChannelName", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string OpenExhaustFlap_InProgress {
            get {
                return ResourceManager.GetString("OpenExhaustFlap_InProgress", resourceCulture);
            }
        }
        
        public static string OpenWastegate_InProgress {
            get {
                return ResourceManager.GetString("OpenWastegate_InProgress", resourceCulture);
            }
        }
        
        public static string PasswordRecoveryInitialized {
            get {
                return ResourceManager.GetString("PasswordRecoveryInitialized", resourceCulture);
            }
        }
        
        public static string PreFlashCheck_BatteryTooLow {
            get {
                return ResourceManager.GetString("PreFlashCheck_BatteryTooLow", resourceCulture);
            }
        }
        
        public static string PreFlashCheck_BatteryTooLow_PleaseCharge {
            get {
                return ResourceManager.GetString("PreFlashCheck_BatteryTooLow_PleaseCharge", resourceCulture);
            }
        }
        
        public static string PreFlashCheck_BatteryUnknown {
            get {
                return ResourceManager.GetString("PreFlashCheck_BatteryUnknown", resourceCulture);
            }
        }
        
        public static string PreFlashCheck_EngineIsRunning {
            get {
                return ResourceManager.GetString("PreFlashCheck_EngineIsRunning", resourceCulture);
            }
        }
        
        public static string PreFlashCheck_EngineOn {
            get {
                return ResourceManager.GetString("PreFlashCheck_EngineOn", resourceCulture);
            }
        }
        
        public static string PreFlashCheck_EngineUnknown {
            get {
                return ResourceManager.GetString("PreFlashCheck_EngineUnknown", resourceCulture);
            }
        }
        
        public static string PreFlashCheck_IgnitionOff {
            get {
                return ResourceManager.GetString("PreFlashCheck_IgnitionOff", resourceCulture);
            }
        }
        
        public static string PreFlashCheck_IgnitionUnknown {
            get {
                return ResourceManager.GetString("PreFlashCheck_IgnitionUnknown", resourceCulture);
            }
        }
        
        public static string Previous_Activation_Failed {
            get {
                return ResourceManager.GetString("Previous_Activation_Failed", resourceCulture);
            }
        }
        
        public static string ProcessCompleted_Back {
            get {
                return ResourceManager.GetString("ProcessCompleted_Back", resourceCulture);
            }
        }
        
        public static string ProcessCompletedPage_Title {
            get {
                return ResourceManager.GetString("ProcessCompletedPage_Title", resourceCulture);
            }
        }
        
        public static string Product_ChooseVersion {
            get {
                return ResourceManager.GetString("Product_ChooseVersion", resourceCulture);
            }
        }
        
        public static string ProductType_Flasher {
            get {
                return ResourceManager.GetString("ProductType_Flasher", resourceCulture);
            }
        }
        
        public static string ProductType_Flasher_Block2 {
            get {
                return ResourceManager.GetString("ProductType_Flasher_Block2", resourceCulture);
            }
        }
        
        public static string ProductType_Flasher_Description_Headline {
            get {
                return ResourceManager.GetString("ProductType_Flasher_Description_Headline", resourceCulture);
            }
        }
        
        public static string ProductType_Flasher_Description_Text {
            get {
                return ResourceManager.GetString("ProductType_Flasher_Description_Text", resourceCulture);
            }
        }
        
        public static string ProductType_Flasher_List {
            get {
                return ResourceManager.GetString("ProductType_Flasher_List", resourceCulture);
            }
        }
        
        public static string ProductType_OtsMapBundle {
            get {
                return ResourceManager.GetString("ProductType_OtsMapBundle", resourceCulture);
            }
        }
        
        public static string ProductType_OtsMapBundle_Description_Headline {
            get {
                return ResourceManager.GetString("ProductType_OtsMapBundle_Description_Headline", resourceCulture);
            }
        }
        
        public static string ProductType_OtsMapBundle_Description_Text {
            get {
                return ResourceManager.GetString("ProductType_OtsMapBundle_Description_Text", resourceCulture);
            }
        }
        
        public static string ProductType_OtsMapBundle_Upgrade {
            get {
                return ResourceManager.GetString("ProductType_OtsMapBundle_Upgrade", resourceCulture);
            }
        }
        
        public static string ProductType_Stock_Description_Headline {
            get {
                return ResourceManager.GetString("ProductType_Stock_Description_Headline", resourceCulture);
            }
        }
        
        public static string ProductType_Stock_Description_Text {
            get {
                return ResourceManager.GetString("ProductType_Stock_Description_Text", resourceCulture);
            }
        }
        
        public static string ProductType_Ultimate {
            get {
                return ResourceManager.GetString("ProductType_Ultimate", resourceCulture);
            }
        }
        
        public static string ProductType_Ultimate_Description_Headline {
            get {
                return ResourceManager.GetString("ProductType_Ultimate_Description_Headline", resourceCulture);
            }
        }
        
        public static string ProductType_Ultimate_Description_Text {
            get {
                return ResourceManager.GetString("ProductType_Ultimate_Description_Text", resourceCulture);
            }
        }
        
        public static string PST_CustomCode_Change_Confirm_Text {
            get {
                return ResourceManager.GetString("PST_CustomCode_Change_Confirm_Text", resourceCulture);
            }
        }
        
        public static string PST_Force_Flash_Confirm_Text {
            get {
                return ResourceManager.GetString("PST_Force_Flash_Confirm_Text", resourceCulture);
            }
        }
        
        public static string PST_Upgrade_Confirm_Ok {
            get {
                return ResourceManager.GetString("PST_Upgrade_Confirm_Ok", resourceCulture);
            }
        }
        
        public static string ReadDtc_Clear {
            get {
                return ResourceManager.GetString("ReadDtc_Clear", resourceCulture);
            }
        }
        
        public static string ReadDtc_Headline {
            get {
                return ResourceManager.GetString("ReadDtc_Headline", resourceCulture);
            }
        }
        
        public static string ReadDtc_InProgress {
            get {
                return ResourceManager.GetString("ReadDtc_InProgress", resourceCulture);
            }
        }
        
        public static string ReadDtc_ShadowCode {
            get {
                return ResourceManager.GetString("ReadDtc_ShadowCode", resourceCulture);
            }
        }
        
        public static string ReadDtc_SlaveDme {
            get {
                return ResourceManager.GetString("ReadDtc_SlaveDme", resourceCulture);
            }
        }
        
        public static string ReadEcu_Error_Account_Permissions {
            get {
                return ResourceManager.GetString("ReadEcu_Error_Account_Permissions", resourceCulture);
            }
        }
        
        public static string ReadEcu_Error_Activated {
            get {
                return ResourceManager.GetString("ReadEcu_Error_Activated", resourceCulture);
            }
        }
        
        public static string ReadEcu_Error_BtldPatchUnknown {
            get {
                return ResourceManager.GetString("ReadEcu_Error_BtldPatchUnknown", resourceCulture);
            }
        }
        
        public static string ReadEcu_InProgress {
            get {
                return ResourceManager.GetString("ReadEcu_InProgress", resourceCulture);
            }
        }
        
        public static string ReadEcu_Success {
            get {
                return ResourceManager.GetString("ReadEcu_Success", resourceCulture);
            }
        }
        
        public static string ReadEcu_Warning {
            get {
                return ResourceManager.GetString("ReadEcu_Warning", resourceCulture);
            }
        }
        
        public static string ReadModule_BootctrlVersion {
            get {
                return ResourceManager.GetString("ReadModule_BootctrlVersion", resourceCulture);
            }
        }
        
        public static string ReadModule_CALID {
            get {
                return ResourceManager.GetString("ReadModule_CALID", resourceCulture);
            }
        }
        
        public static string ReadModule_CALID_Slave {
            get {
                return ResourceManager.GetString("ReadModule_CALID_Slave", resourceCulture);
            }
        }
        
        public static string ReadModule_CustomCodeVersion {
            get {
                return ResourceManager.GetString("ReadModule_CustomCodeVersion", resourceCulture);
            }
        }
        
        public static string ReadModule_CustomCodeVersion_Slave {
            get {
                return ResourceManager.GetString("ReadModule_CustomCodeVersion_Slave", resourceCulture);
            }
        }
        
        public static string ReadModule_CVN {
            get {
                return ResourceManager.GetString("ReadModule_CVN", resourceCulture);
            }
        }
        
        public static string ReadModule_CVN_Slave {
            get {
                return ResourceManager.GetString("ReadModule_CVN_Slave", resourceCulture);
            }
        }
        
        public static string ReadModule_FoundSlaveEcu {
            get {
                return ResourceManager.GetString("ReadModule_FoundSlaveEcu", resourceCulture);
            }
        }
        
        public static string ReadModule_Headline {
            get {
                return ResourceManager.GetString("ReadModule_Headline", resourceCulture);
            }
        }
        
        public static string ReadModule_InProgress {
            get {
                return ResourceManager.GetString("ReadModule_InProgress", resourceCulture);
            }
        }
        
        public static string ReadModule_ManufacturingDate {
            get {
                return ResourceManager.GetString("ReadModule_ManufacturingDate", resourceCulture);
            }
        }
        
        public static string ReadModule_NoItems {
            get {
                return ResourceManager.GetString("ReadModule_NoItems", resourceCulture);
            }
        }
        
        public static string ReadModule_NoOtherSweLists {
            get {
                return ResourceManager.GetString("ReadModule_NoOtherSweLists", resourceCulture);
            }
        }
        
        public static string ReadModule_SelectSweList {
            get {
                return ResourceManager.GetString("ReadModule_SelectSweList", resourceCulture);
            }
        }
        
        public static string ReadModule_SlaveStatus {
            get {
                return ResourceManager.GetString("ReadModule_SlaveStatus", resourceCulture);
            }
        }
        
        public static string ReadModule_SlaveSwe {
            get {
                return ResourceManager.GetString("ReadModule_SlaveSwe", resourceCulture);
            }
        }
        
        public static string ReadModule_Status {
            get {
                return ResourceManager.GetString("ReadModule_Status", resourceCulture);
            }
        }
        
        public static string ReadModule_Status_Bootmode {
            get {
                return ResourceManager.GetString("ReadModule_Status_Bootmode", resourceCulture);
            }
        }
        
        public static string ReadModule_Status_Locked {
            get {
                return ResourceManager.GetString("ReadModule_Status_Locked", resourceCulture);
            }
        }
        
        public static string ReadModule_Status_Unlocked {
            get {
                return ResourceManager.GetString("ReadModule_Status_Unlocked", resourceCulture);
            }
        }
        
        public static string ReadModule_Swe {
            get {
                return ResourceManager.GetString("ReadModule_Swe", resourceCulture);
            }
        }
        
        public static string ReadModule_Xwe {
            get {
                return ResourceManager.GetString("ReadModule_Xwe", resourceCulture);
            }
        }
        
        public static string ReadModuleExt_DifVariante {
            get {
                return ResourceManager.GetString("ReadModuleExt_DifVariante", resourceCulture);
            }
        }
        
        public static string ReadModuleInfo_SendFeedback {
            get {
                return ResourceManager.GetString("ReadModuleInfo_SendFeedback", resourceCulture);
            }
        }
        
        public static string Redeem_Completed {
            get {
                return ResourceManager.GetString("Redeem_Completed", resourceCulture);
            }
        }
        
        public static string Redeem_Completed_WithMissingStages {
            get {
                return ResourceManager.GetString("Redeem_Completed_WithMissingStages", resourceCulture);
            }
        }
        
        public static string Redeem_Completed_WithMissingStages_Confirmed {
            get {
                return ResourceManager.GetString("Redeem_Completed_WithMissingStages_Confirmed", resourceCulture);
            }
        }
        
        public static string Redeem_Completed_WithMissingStages_FuelSelection {
            get {
                return ResourceManager.GetString("Redeem_Completed_WithMissingStages_FuelSelection", resourceCulture);
            }
        }
        
        public static string Redeem_Completed_WithMissingStages_NotifyUs {
            get {
                return ResourceManager.GetString("Redeem_Completed_WithMissingStages_NotifyUs", resourceCulture);
            }
        }
        
        public static string Redeem_Confirmation {
            get {
                return ResourceManager.GetString("Redeem_Confirmation", resourceCulture);
            }
        }
        
        public static string Redeem_PurchaseAlreadyRedeemed {
            get {
                return ResourceManager.GetString("Redeem_PurchaseAlreadyRedeemed", resourceCulture);
            }
        }
        
        public static string Redeem_PurchaseDoesntExists {
            get {
                return ResourceManager.GetString("Redeem_PurchaseDoesntExists", resourceCulture);
            }
        }
        
        public static string Redeem_UnknownError {
            get {
                return ResourceManager.GetString("Redeem_UnknownError", resourceCulture);
            }
        }
        
        public static string Redemption_OpenShopWebsite {
            get {
                return ResourceManager.GetString("Redemption_OpenShopWebsite", resourceCulture);
            }
        }
        
        public static string Register_AdminApproval {
            get {
                return ResourceManager.GetString("Register_AdminApproval", resourceCulture);
            }
        }
        
        public static string Register_Email {
            get {
                return ResourceManager.GetString("Register_Email", resourceCulture);
            }
        }
        
        public static string Register_EmailVerification {
            get {
                return ResourceManager.GetString("Register_EmailVerification", resourceCulture);
            }
        }
        
        public static string Register_FirstName {
            get {
                return ResourceManager.GetString("Register_FirstName", resourceCulture);
            }
        }
        
        public static string Register_InProgress {
            get {
                return ResourceManager.GetString("Register_InProgress", resourceCulture);
            }
        }
        
        public static string Register_LastName {
            get {
                return ResourceManager.GetString("Register_LastName", resourceCulture);
            }
        }
        
        public static string Register_Password {
            get {
                return ResourceManager.GetString("Register_Password", resourceCulture);
            }
        }
        
        public static string Register_Phone {
            get {
                return ResourceManager.GetString("Register_Phone", resourceCulture);
            }
        }
        
        public static string Register_Succesful {
            get {
                return ResourceManager.GetString("Register_Succesful", resourceCulture);
            }
        }
        
        public static string RegisterPage_Title {
            get {
                return ResourceManager.GetString("RegisterPage_Title", resourceCulture);
            }
        }
        
        public static string Remind_Me_Later {
            get {
                return ResourceManager.GetString("Remind_Me_Later", resourceCulture);
            }
        }
        
        public static string RemoveSavePoint {
            get {
                return ResourceManager.GetString("RemoveSavePoint", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string ResetAdaption_Headline {
            get {
                return ResourceManager.GetString("ResetAdaption_Headline", resourceCulture);
            }
        }
        
        public static string ResetAdaption_MarkAll {
            get {
                return ResourceManager.GetString("ResetAdaption_MarkAll", resourceCulture);
            }
        }
        
        public static string ResetAdaption_Reset {
            get {
                return ResourceManager.GetString("ResetAdaption_Reset", resourceCulture);
            }
        }
        
        public static string ResetEcu_InProgress {
            get {
                return ResourceManager.GetString("ResetEcu_InProgress", resourceCulture);
            }
        }
        
        public static string ResetFem_InProgress {
            get {
                return ResourceManager.GetString("ResetFem_InProgress", resourceCulture);
            }
        }
        
        public static string SearchableSfListView_SearchToFilter {
            get {
                return ResourceManager.GetString("SearchableSfListView_SearchToFilter", resourceCulture);
            }
        }
        
        public static string SelectAtLeastOneFile {
            get {
                return ResourceManager.GetString("SelectAtLeastOneFile", resourceCulture);
            }
        }
        
        public static string Selected {
            get {
                return ResourceManager.GetString("Selected", resourceCulture);
            }
        }
        
        public static string Send_Feedback_Success {
            get {
                return ResourceManager.GetString("Send_Feedback_Success", resourceCulture);
            }
        }
        
        public static string Settings_InternetPreference_Configure {
            get {
                return ResourceManager.GetString("Settings_InternetPreference_Configure", resourceCulture);
            }
        }
        
        public static string SettingsPage_AdjustNetworkPreference {
            get {
                return ResourceManager.GetString("SettingsPage_AdjustNetworkPreference", resourceCulture);
            }
        }
        
        public static string SettingsPage_DualEcuLogging_Title {
            get {
                return ResourceManager.GetString("SettingsPage_DualEcuLogging_Title", resourceCulture);
            }
        }
        
        public static string SettingsPage_LoggerGaugePresentationType_Title {
            get {
                return ResourceManager.GetString("SettingsPage_LoggerGaugePresentationType_Title", resourceCulture);
            }
        }
        
        public static string SettingsPage_Preferences_EnetAdapter_Title {
            get {
                return ResourceManager.GetString("SettingsPage_Preferences_EnetAdapter_Title", resourceCulture);
            }
        }
        
        public static string SettingsPage_Preferences_Internet_Title {
            get {
                return ResourceManager.GetString("SettingsPage_Preferences_Internet_Title", resourceCulture);
            }
        }
        
        public static string SettingsPage_Preferences_Title {
            get {
                return ResourceManager.GetString("SettingsPage_Preferences_Title", resourceCulture);
            }
        }
        
        public static string SettingsPage_Title {
            get {
                return ResourceManager.GetString("SettingsPage_Title", resourceCulture);
            }
        }
        
        public static string SideMenu_WeChatContactReference {
            get {
                return ResourceManager.GetString("SideMenu_WeChatContactReference", resourceCulture);
            }
        }
        
        public static string SmallGaugeView_Max {
            get {
                return ResourceManager.GetString("SmallGaugeView_Max", resourceCulture);
            }
        }
        
        public static string SmallGaugeView_Min {
            get {
                return ResourceManager.GetString("SmallGaugeView_Min", resourceCulture);
            }
        }
        
        public static string SMS_Login_AuthStatus_InvalidPhoneNumber {
            get {
                return ResourceManager.GetString("SMS_Login_AuthStatus_InvalidPhoneNumber", resourceCulture);
            }
        }
        
        public static string SMS_Login_AuthStatus_Unknown {
            get {
                return ResourceManager.GetString("SMS_Login_AuthStatus_Unknown", resourceCulture);
            }
        }
        
        public static string SMS_Login_AuthStatus_VerificationPending {
            get {
                return ResourceManager.GetString("SMS_Login_AuthStatus_VerificationPending", resourceCulture);
            }
        }
        
        public static string SpoolStreet_ApiProblem {
            get {
                return ResourceManager.GetString("SpoolStreet_ApiProblem", resourceCulture);
            }
        }
        
        public static string Spoolstreet_Sending_Loading {
            get {
                return ResourceManager.GetString("Spoolstreet_Sending_Loading", resourceCulture);
            }
        }
        
        public static string Stage_CustomMap {
            get {
                return ResourceManager.GetString("Stage_CustomMap", resourceCulture);
            }
        }
        
        public static string Stage_CustomMap_Block1 {
            get {
                return ResourceManager.GetString("Stage_CustomMap_Block1", resourceCulture);
            }
        }
        
        public static string Stage_CustomMap_List1 {
            get {
                return ResourceManager.GetString("Stage_CustomMap_List1", resourceCulture);
            }
        }
        
        public static string Stage_E30_Note {
            get {
                return ResourceManager.GetString("Stage_E30_Note", resourceCulture);
            }
        }
        
        public static string Stage_Headline_BaseMap {
            get {
                return ResourceManager.GetString("Stage_Headline_BaseMap", resourceCulture);
            }
        }
        
        public static string Stage_Headline_SupportedFuelMaps {
            get {
                return ResourceManager.GetString("Stage_Headline_SupportedFuelMaps", resourceCulture);
            }
        }
        
        public static string Stage_Headline_SwitchableMapSlots {
            get {
                return ResourceManager.GetString("Stage_Headline_SwitchableMapSlots", resourceCulture);
            }
        }
        
        public static string Stage_Headline1 {
            get {
                return ResourceManager.GetString("Stage_Headline1", resourceCulture);
            }
        }
        
        public static string Stage_Headline2 {
            get {
                return ResourceManager.GetString("Stage_Headline2", resourceCulture);
            }
        }
        
        public static string Stage_Logger {
            get {
                return ResourceManager.GetString("Stage_Logger", resourceCulture);
            }
        }
        
        public static string Stage_MissingEngineModel {
            get {
                return ResourceManager.GetString("Stage_MissingEngineModel", resourceCulture);
            }
        }
        
        public static string Stage_Stage1 {
            get {
                return ResourceManager.GetString("Stage_Stage1", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Block1 {
            get {
                return ResourceManager.GetString("Stage_Stage1_Block1", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Block1_Aurix {
            get {
                return ResourceManager.GetString("Stage_Stage1_Block1_Aurix", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Block2 {
            get {
                return ResourceManager.GetString("Stage_Stage1_Block2", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Block2_Aurix {
            get {
                return ResourceManager.GetString("Stage_Stage1_Block2_Aurix", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Block2_Mini_140KW {
            get {
                return ResourceManager.GetString("Stage_Stage1_Block2_Mini_140KW", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Headline {
            get {
                return ResourceManager.GetString("Stage_Stage1_Headline", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_List2_Headline {
            get {
                return ResourceManager.GetString("Stage_Stage1_List2_Headline", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Subline1 {
            get {
                return ResourceManager.GetString("Stage_Stage1_Subline1", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Subline1_Aurix {
            get {
                return ResourceManager.GetString("Stage_Stage1_Subline1_Aurix", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Subline1_Mini_140KW {
            get {
                return ResourceManager.GetString("Stage_Stage1_Subline1_Mini_140KW", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Subline1_Mini_170KW {
            get {
                return ResourceManager.GetString("Stage_Stage1_Subline1_Mini_170KW", resourceCulture);
            }
        }
        
        public static string Stage_Stage1_Subline1_Mini_225KW {
            get {
                return ResourceManager.GetString("Stage_Stage1_Subline1_Mini_225KW", resourceCulture);
            }
        }
        
        public static string Stage_Stage2 {
            get {
                return ResourceManager.GetString("Stage_Stage2", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_5 {
            get {
                return ResourceManager.GetString("Stage_Stage2_5", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_5_Block1 {
            get {
                return ResourceManager.GetString("Stage_Stage2_5_Block1", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_5_Headline {
            get {
                return ResourceManager.GetString("Stage_Stage2_5_Headline", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_5_Subline1 {
            get {
                return ResourceManager.GetString("Stage_Stage2_5_Subline1", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_5_Subline1_Aurix {
            get {
                return ResourceManager.GetString("Stage_Stage2_5_Subline1_Aurix", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Block1 {
            get {
                return ResourceManager.GetString("Stage_Stage2_Block1", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Block2 {
            get {
                return ResourceManager.GetString("Stage_Stage2_Block2", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Block2_Aurix {
            get {
                return ResourceManager.GetString("Stage_Stage2_Block2_Aurix", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Block2_Mini_140KW {
            get {
                return ResourceManager.GetString("Stage_Stage2_Block2_Mini_140KW", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Headline {
            get {
                return ResourceManager.GetString("Stage_Stage2_Headline", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_List2_Headline {
            get {
                return ResourceManager.GetString("Stage_Stage2_List2_Headline", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Subline1 {
            get {
                return ResourceManager.GetString("Stage_Stage2_Subline1", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Subline1_Aurix {
            get {
                return ResourceManager.GetString("Stage_Stage2_Subline1_Aurix", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Subline1_Mini_140KW {
            get {
                return ResourceManager.GetString("Stage_Stage2_Subline1_Mini_140KW", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Subline1_Mini_170KW {
            get {
                return ResourceManager.GetString("Stage_Stage2_Subline1_Mini_170KW", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Subline1_Mini_225KW {
            get {
                return ResourceManager.GetString("Stage_Stage2_Subline1_Mini_225KW", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Subline4 {
            get {
                return ResourceManager.GetString("Stage_Stage2_Subline4", resourceCulture);
            }
        }
        
        public static string Stage_Stage2_Subline4_Aurix {
            get {
                return ResourceManager.GetString("Stage_Stage2_Subline4_Aurix", resourceCulture);
            }
        }
        
        public static string Stage_Stage3 {
            get {
                return ResourceManager.GetString("Stage_Stage3", resourceCulture);
            }
        }
        
        public static string Stage_StageX_List {
            get {
                return ResourceManager.GetString("Stage_StageX_List", resourceCulture);
            }
        }
        
        public static string Stage_StageX_List2 {
            get {
                return ResourceManager.GetString("Stage_StageX_List2", resourceCulture);
            }
        }
        
        public static string Stage_Stock {
            get {
                return ResourceManager.GetString("Stage_Stock", resourceCulture);
            }
        }
        
        public static string Stage_Super {
            get {
                return ResourceManager.GetString("Stage_Super", resourceCulture);
            }
        }
        
        public static string Stage_Super_Upgrade {
            get {
                return ResourceManager.GetString("Stage_Super_Upgrade", resourceCulture);
            }
        }
        
        public static string Stage_SupportedFuelViaSwitchableMaps {
            get {
                return ResourceManager.GetString("Stage_SupportedFuelViaSwitchableMaps", resourceCulture);
            }
        }
        
        public static string StageFile_DoesntExists {
            get {
                return ResourceManager.GetString("StageFile_DoesntExists", resourceCulture);
            }
        }
        
        public static string Stock_File_Internet_Access {
            get {
                return ResourceManager.GetString("Stock_File_Internet_Access", resourceCulture);
            }
        }
        
        public static string StockFile_DoesntExist {
            get {
                return ResourceManager.GetString("StockFile_DoesntExist", resourceCulture);
            }
        }
        
        public static string StockFlash_ConfirmLockECU {
            get {
                return ResourceManager.GetString("StockFlash_ConfirmLockECU", resourceCulture);
            }
        }
        
        public static string StockFlash_ConfirmLockECU_Title {
            get {
                return ResourceManager.GetString("StockFlash_ConfirmLockECU_Title", resourceCulture);
            }
        }
        
        public static string StockFlash_DoNotLockECU {
            get {
                return ResourceManager.GetString("StockFlash_DoNotLockECU", resourceCulture);
            }
        }
        
        public static string StockFlash_KeepUnlockedECU_Option {
            get {
                return ResourceManager.GetString("StockFlash_KeepUnlockedECU_Option", resourceCulture);
            }
        }
        
        public static string StockFlash_LockECU {
            get {
                return ResourceManager.GetString("StockFlash_LockECU", resourceCulture);
            }
        }
        
        public static string StockFlash_LockECU_Option {
            get {
                return ResourceManager.GetString("StockFlash_LockECU_Option", resourceCulture);
            }
        }
        
        public static string StockFlash_SelectSoftware {
            get {
                return ResourceManager.GetString("StockFlash_SelectSoftware", resourceCulture);
            }
        }
        
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        
        public static string SwitchableMaps_Diagnostics_Headline {
            get {
                return ResourceManager.GetString("SwitchableMaps_Diagnostics_Headline", resourceCulture);
            }
        }
        
        public static string SwitchableMaps_OTSminVersionWarning {
            get {
                return ResourceManager.GetString("SwitchableMaps_OTSminVersionWarning", resourceCulture);
            }
        }
        
        public static string SwitchableMaps_OTSminVersionWarning_Title {
            get {
                return ResourceManager.GetString("SwitchableMaps_OTSminVersionWarning_Title", resourceCulture);
            }
        }
        
        public static string SyncPage_Advantage_1 {
            get {
                return ResourceManager.GetString("SyncPage_Advantage_1", resourceCulture);
            }
        }
        
        public static string SyncPage_Advantage_2 {
            get {
                return ResourceManager.GetString("SyncPage_Advantage_2", resourceCulture);
            }
        }
        
        public static string SyncPage_Advantage_3 {
            get {
                return ResourceManager.GetString("SyncPage_Advantage_3", resourceCulture);
            }
        }
        
        public static string SyncPage_Advantage_4 {
            get {
                return ResourceManager.GetString("SyncPage_Advantage_4", resourceCulture);
            }
        }
        
        public static string SyncPage_GeneralInformation {
            get {
                return ResourceManager.GetString("SyncPage_GeneralInformation", resourceCulture);
            }
        }
        
        public static string SyncPage_Submit {
            get {
                return ResourceManager.GetString("SyncPage_Submit", resourceCulture);
            }
        }
        
        public static string SyncPage_Title {
            get {
                return ResourceManager.GetString("SyncPage_Title", resourceCulture);
            }
        }
        
        public static string SyncPageButtonText {
            get {
                return ResourceManager.GetString("SyncPageButtonText", resourceCulture);
            }
        }
        
        public static string TesterAntilag {
            get {
                return ResourceManager.GetString("TesterAntilag", resourceCulture);
            }
        }
        
        public static string TesterAurix {
            get {
                return ResourceManager.GetString("TesterAurix", resourceCulture);
            }
        }
        
        public static string TesterPST {
            get {
                return ResourceManager.GetString("TesterPST", resourceCulture);
            }
        }
        
        public static string TesterSwitchableMaps {
            get {
                return ResourceManager.GetString("TesterSwitchableMaps", resourceCulture);
            }
        }
        
        public static string TestWastegate_InProgress {
            get {
                return ResourceManager.GetString("TestWastegate_InProgress", resourceCulture);
            }
        }
        
        public static string ThirdPartyUnlock_Femto_Text {
            get {
                return ResourceManager.GetString("ThirdPartyUnlock_Femto_Text", resourceCulture);
            }
        }
        
        public static string ThirdPartyUnlock_Text {
            get {
                return ResourceManager.GetString("ThirdPartyUnlock_Text", resourceCulture);
            }
        }
        
        public static string Troubleshooter {
            get {
                return ResourceManager.GetString("Troubleshooter", resourceCulture);
            }
        }
        
        public static string Tuner {
            get {
                return ResourceManager.GetString("Tuner", resourceCulture);
            }
        }
        
        public static string UnknownBTLDflashtostock {
            get {
                return ResourceManager.GetString("UnknownBTLDflashtostock", resourceCulture);
            }
        }
        
        public static string UnknownSoftware {
            get {
                return ResourceManager.GetString("UnknownSoftware", resourceCulture);
            }
        }
        
        public static string UnsupportedEcuBootctrlVersion {
            get {
                return ResourceManager.GetString("UnsupportedEcuBootctrlVersion", resourceCulture);
            }
        }
        
        public static string UnsupportedEcuManufacturingDate {
            get {
                return ResourceManager.GetString("UnsupportedEcuManufacturingDate", resourceCulture);
            }
        }
        
        public static string UnsupportedModule {
            get {
                return ResourceManager.GetString("UnsupportedModule", resourceCulture);
            }
        }
        
        public static string Upload_Title {
            get {
                return ResourceManager.GetString("Upload_Title", resourceCulture);
            }
        }
    }
}

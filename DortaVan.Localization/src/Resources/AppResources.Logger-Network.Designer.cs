namespace DortaVan.Localization.Resources {
    public partial class AppResources {
        
        public static string LoggerParametersPage_RestartingLogger {
            get {
                return ResourceManager.GetString("LoggerParametersPage_RestartingLogger", resourceCulture);
            }
        }
        
        public static string LoggerParametersPage_Tab_Master {
            get {
                return ResourceManager.GetString("LoggerParametersPage_Tab_Master", resourceCulture);
            }
        }
        
        public static string LoggerParametersPage_Tab_Preferences {
            get {
                return ResourceManager.GetString("LoggerParametersPage_Tab_Preferences", resourceCulture);
            }
        }
        
        public static string LoggerParametersPage_Tab_Slave {
            get {
                return ResourceManager.GetString("LoggerParametersPage_Tab_Slave", resourceCulture);
            }
        }
        
        public static string LoggerParametersPreferences_CustomLoggerVariablesCleared {
            get {
                return ResourceManager.GetString("LoggerParametersPreferences_CustomLoggerVariablesCleared", resourceCulture);
            }
        }
        
        public static string LoggerPreference_BigGauge {
            get {
                return ResourceManager.GetString("LoggerPreference_BigGauge", resourceCulture);
            }
        }
        
        public static string LoggerPreference_BothEcus {
            get {
                return ResourceManager.GetString("LoggerPreference_BothEcus", resourceCulture);
            }
        }
        
        public static string LoggerPreference_CircularGauge {
            get {
                return ResourceManager.GetString("LoggerPreference_CircularGauge", resourceCulture);
            }
        }
        
        public static string LoggerPreference_MasterOnly {
            get {
                return ResourceManager.GetString("LoggerPreference_MasterOnly", resourceCulture);
            }
        }
        
        public static string LoggerPreference_NormalGauge {
            get {
                return ResourceManager.GetString("LoggerPreference_NormalGauge", resourceCulture);
            }
        }
        
        public static string LoggerPreference_RectangleGauge {
            get {
                return ResourceManager.GetString("LoggerPreference_RectangleGauge", resourceCulture);
            }
        }
        
        public static string LoggerPreference_SlaveOnly {
            get {
                return ResourceManager.GetString("LoggerPreference_SlaveOnly", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_CustomLoggerVariablesUpload_Button {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_CustomLoggerVariablesUpload_Button", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_CustomLoggerVariablesUpload_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_CustomLoggerVariablesUpload_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_FakeValueLogging_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_FakeValueLogging_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_LogAllModulesToSingleFile_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_LogAllModulesToSingleFile_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_LogEcuCommunication_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_LogEcuCommunication_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_LoggerFileBufferSize_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_LoggerFileBufferSize_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_LogMasterAsSlave_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_LogMasterAsSlave_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_PresentA2lMeasurementNameInGauges_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_PresentA2lMeasurementNameInGauges_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_PresentA2lMeasurementNameInParams_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_PresentA2lMeasurementNameInParams_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_StartLoggerInstantlyOnPageNavigation_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_StartLoggerInstantlyOnPageNavigation_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_UploadedLoggerVariables_Title {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_UploadedLoggerVariables_Title", resourceCulture);
            }
        }
        
        public static string LoggerPreferencesPage_UploadedLoggerVariablesClear_Button {
            get {
                return ResourceManager.GetString("LoggerPreferencesPage_UploadedLoggerVariablesClear_Button", resourceCulture);
            }
        }
        
        public static string LoggerReplaceGaugeItemPage_Submit {
            get {
                return ResourceManager.GetString("LoggerReplaceGaugeItemPage_Submit", resourceCulture);
            }
        }
        
        public static string LoggerReplaceGaugeItemPage_Title {
            get {
                return ResourceManager.GetString("LoggerReplaceGaugeItemPage_Title", resourceCulture);
            }
        }
        
        public static string LoggerServices_EmptyParameterList {
            get {
                return ResourceManager.GetString("LoggerServices_EmptyParameterList", resourceCulture);
            }
        }
        
        public static string LoggerServices_EmptyUnitSettings {
            get {
                return ResourceManager.GetString("LoggerServices_EmptyUnitSettings", resourceCulture);
            }
        }
        
        public static string LoggerServices_RejectedListDDDI {
            get {
                return ResourceManager.GetString("LoggerServices_RejectedListDDDI", resourceCulture);
            }
        }
        
        public static string LoggerServices_TooManyParametersSelected {
            get {
                return ResourceManager.GetString("LoggerServices_TooManyParametersSelected", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_AirFlow {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_AirFlow", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_AirFuel {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_AirFuel", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_AirPressure {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_AirPressure", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_Defaults {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_Defaults", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_FuelPressure {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_FuelPressure", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_OilPressure {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_OilPressure", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_Power {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_Power", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_PowerCalculation {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_PowerCalculation", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_Save {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_Save", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_SelectUnit {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_SelectUnit", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_Temperature {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_Temperature", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_TimeStamp {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_TimeStamp", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_Title {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_Title", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_Torque {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_Torque", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_VehicleSpeed {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_VehicleSpeed", resourceCulture);
            }
        }
        
        public static string LoggerUnitsPage_Volume {
            get {
                return ResourceManager.GetString("LoggerUnitsPage_Volume", resourceCulture);
            }
        }
        
        public static string Login_Button {
            get {
                return ResourceManager.GetString("Login_Button", resourceCulture);
            }
        }
        
        public static string Login_Button_SendVerificationCode {
            get {
                return ResourceManager.GetString("Login_Button_SendVerificationCode", resourceCulture);
            }
        }
        
        public static string Login_China_MOTV {
            get {
                return ResourceManager.GetString("Login_China_MOTV", resourceCulture);
            }
        }
        
        public static string Login_Email {
            get {
                return ResourceManager.GetString("Login_Email", resourceCulture);
            }
        }
        
        public static string Login_ForgotPassword {
            get {
                return ResourceManager.GetString("Login_ForgotPassword", resourceCulture);
            }
        }
        
        public static string Login_InProgress {
            get {
                return ResourceManager.GetString("Login_InProgress", resourceCulture);
            }
        }
        
        public static string Login_InvalidVerificationCode {
            get {
                return ResourceManager.GetString("Login_InvalidVerificationCode", resourceCulture);
            }
        }
        
        public static string Login_MOTV {
            get {
                return ResourceManager.GetString("Login_MOTV", resourceCulture);
            }
        }
        
        public static string Login_or {
            get {
                return ResourceManager.GetString("Login_or", resourceCulture);
            }
        }
        
        public static string Login_Password {
            get {
                return ResourceManager.GetString("Login_Password", resourceCulture);
            }
        }
        
        public static string Login_PhoneNumber {
            get {
                return ResourceManager.GetString("Login_PhoneNumber", resourceCulture);
            }
        }
        
        public static string Login_PleaseEnterEmail {
            get {
                return ResourceManager.GetString("Login_PleaseEnterEmail", resourceCulture);
            }
        }
        
        public static string Login_PleaseEnterPassword {
            get {
                return ResourceManager.GetString("Login_PleaseEnterPassword", resourceCulture);
            }
        }
        
        public static string Login_PleaseEnterPhoneNumber {
            get {
                return ResourceManager.GetString("Login_PleaseEnterPhoneNumber", resourceCulture);
            }
        }
        
        public static string Login_PleaseEnterVerificationCode {
            get {
                return ResourceManager.GetString("Login_PleaseEnterVerificationCode", resourceCulture);
            }
        }
        
        public static string Login_PleaseSignInToMakeRedeem {
            get {
                return ResourceManager.GetString("Login_PleaseSignInToMakeRedeem", resourceCulture);
            }
        }
        
        public static string Login_Register {
            get {
                return ResourceManager.GetString("Login_Register", resourceCulture);
            }
        }
        
        public static string Login_Resend {
            get {
                return ResourceManager.GetString("Login_Resend", resourceCulture);
            }
        }
        
        public static string Login_Resend_InProgress {
            get {
                return ResourceManager.GetString("Login_Resend_InProgress", resourceCulture);
            }
        }
        
        public static string Login_SmsVerificationCode {
            get {
                return ResourceManager.GetString("Login_SmsVerificationCode", resourceCulture);
            }
        }
        
        public static string LoginPage_SignInWithApple {
            get {
                return ResourceManager.GetString("LoginPage_SignInWithApple", resourceCulture);
            }
        }
        
        public static string LoginPage_Title {
            get {
                return ResourceManager.GetString("LoginPage_Title", resourceCulture);
            }
        }
        
        public static string LogMasterModuleAsSlave_Info {
            get {
                return ResourceManager.GetString("LogMasterModuleAsSlave_Info", resourceCulture);
            }
        }
        
        public static string LogsCloudExporterProvider_Default_Title {
            get {
                return ResourceManager.GetString("LogsCloudExporterProvider_Default_Title", resourceCulture);
            }
        }
        
        public static string Map_Rename_Ok {
            get {
                return ResourceManager.GetString("Map_Rename_Ok", resourceCulture);
            }
        }
        
        public static string Map_Rename_Title {
            get {
                return ResourceManager.GetString("Map_Rename_Title", resourceCulture);
            }
        }
        
        public static string Map_Version_100 {
            get {
                return ResourceManager.GetString("Map_Version_100", resourceCulture);
            }
        }
        
        public static string Map_Version_102 {
            get {
                return ResourceManager.GetString("Map_Version_102", resourceCulture);
            }
        }
        
        public static string Map_Version_89 {
            get {
                return ResourceManager.GetString("Map_Version_89", resourceCulture);
            }
        }
        
        public static string Map_Version_91 {
            get {
                return ResourceManager.GetString("Map_Version_91", resourceCulture);
            }
        }
        
        public static string Map_Version_95 {
            get {
                return ResourceManager.GetString("Map_Version_95", resourceCulture);
            }
        }
        
        public static string Map_Version_98 {
            get {
                return ResourceManager.GetString("Map_Version_98", resourceCulture);
            }
        }
        
        public static string Map_Version_E30 {
            get {
                return ResourceManager.GetString("Map_Version_E30", resourceCulture);
            }
        }
        
        public static string Map_Version_E50 {
            get {
                return ResourceManager.GetString("Map_Version_E50", resourceCulture);
            }
        }
        
        public static string Map_Version_E85 {
            get {
                return ResourceManager.GetString("Map_Version_E85", resourceCulture);
            }
        }
        
        public static string MapID {
            get {
                return ResourceManager.GetString("MapID", resourceCulture);
            }
        }
        
        public static string MaxCooling_Diagnostics_Headline {
            get {
                return ResourceManager.GetString("MaxCooling_Diagnostics_Headline", resourceCulture);
            }
        }
        
        public static string Menu_About {
            get {
                return ResourceManager.GetString("Menu_About", resourceCulture);
            }
        }
        
        public static string Menu_About_Share_Log_Failure {
            get {
                return ResourceManager.GetString("Menu_About_Share_Log_Failure", resourceCulture);
            }
        }
        
        public static string Menu_Connect {
            get {
                return ResourceManager.GetString("Menu_Connect", resourceCulture);
            }
        }
        
        public static string Menu_CustomTuners {
            get {
                return ResourceManager.GetString("Menu_CustomTuners", resourceCulture);
            }
        }
        
        public static string Menu_Dealers {
            get {
                return ResourceManager.GetString("Menu_Dealers", resourceCulture);
            }
        }
        
        public static string Menu_Exit {
            get {
                return ResourceManager.GetString("Menu_Exit", resourceCulture);
            }
        }
        
        public static string Menu_ExternalServices {
            get {
                return ResourceManager.GetString("Menu_ExternalServices", resourceCulture);
            }
        }
        
        public static string Menu_Faq {
            get {
                return ResourceManager.GetString("Menu_Faq", resourceCulture);
            }
        }
        
        public static string Menu_Feedback {
            get {
                return ResourceManager.GetString("Menu_Feedback", resourceCulture);
            }
        }
        
        public static string Menu_MyCars {
            get {
                return ResourceManager.GetString("Menu_MyCars", resourceCulture);
            }
        }
        
        public static string Menu_Settings {
            get {
                return ResourceManager.GetString("Menu_Settings", resourceCulture);
            }
        }
        
        public static string Menu_Support {
            get {
                return ResourceManager.GetString("Menu_Support", resourceCulture);
            }
        }
        
        public static string Menu_User {
            get {
                return ResourceManager.GetString("Menu_User", resourceCulture);
            }
        }
        
        public static string Menu_UserManual {
            get {
                return ResourceManager.GetString("Menu_UserManual", resourceCulture);
            }
        }
        
        public static string Messag_Already_Activated {
            get {
                return ResourceManager.GetString("Messag_Already_Activated", resourceCulture);
            }
        }
        
        public static string Message_Activate_BuyLicenseFirst {
            get {
                return ResourceManager.GetString("Message_Activate_BuyLicenseFirst", resourceCulture);
            }
        }
        
        public static string Message_Buy_AlreadyPurchased {
            get {
                return ResourceManager.GetString("Message_Buy_AlreadyPurchased", resourceCulture);
            }
        }
        
        public static string Message_BuyStage_BuyFlasherLicenseFirst {
            get {
                return ResourceManager.GetString("Message_BuyStage_BuyFlasherLicenseFirst", resourceCulture);
            }
        }
        
        public static string DortaVan {
            get {
                return ResourceManager.GetString("DortaVan", resourceCulture);
            }
        }
        
        public static string DortaVan_China {
            get {
                return ResourceManager.GetString("DortaVan_China", resourceCulture);
            }
        }
        
        public static string DortaVanCloud_ApiProblem {
            get {
                return ResourceManager.GetString("DortaVanCloud_ApiProblem", resourceCulture);
            }
        }
        
        public static string DortaVanCloud_ApiUnknownProblem {
            get {
                return ResourceManager.GetString("DortaVanCloud_ApiUnknownProblem", resourceCulture);
            }
        }
        
        public static string Misc_Delete {
            get {
                return ResourceManager.GetString("Misc_Delete", resourceCulture);
            }
        }
        
        public static string Misc_DeleteDebugBackup {
            get {
                return ResourceManager.GetString("Misc_DeleteDebugBackup", resourceCulture);
            }
        }
        
        public static string Misc_DownloadCustomStock {
            get {
                return ResourceManager.GetString("Misc_DownloadCustomStock", resourceCulture);
            }
        }
        
        public static string Misc_DownloadStock {
            get {
                return ResourceManager.GetString("Misc_DownloadStock", resourceCulture);
            }
        }
        
        public static string Misc_DownloadStockAndCustomMaps {
            get {
                return ResourceManager.GetString("Misc_DownloadStockAndCustomMaps", resourceCulture);
            }
        }
        
        public static string Misc_FileInfo {
            get {
                return ResourceManager.GetString("Misc_FileInfo", resourceCulture);
            }
        }
        
        public static string Misc_FileInfo_WrongCar {
            get {
                return ResourceManager.GetString("Misc_FileInfo_WrongCar", resourceCulture);
            }
        }
        
        public static string Misc_FileInfo_WrongCarEncrypted {
            get {
                return ResourceManager.GetString("Misc_FileInfo_WrongCarEncrypted", resourceCulture);
            }
        }
        
        public static string Misc_LoggerDisplay {
            get {
                return ResourceManager.GetString("Misc_LoggerDisplay", resourceCulture);
            }
        }
        
        public static string Misc_LoggerParameters {
            get {
                return ResourceManager.GetString("Misc_LoggerParameters", resourceCulture);
            }
        }
        
        public static string Misc_LoggerRestart {
            get {
                return ResourceManager.GetString("Misc_LoggerRestart", resourceCulture);
            }
        }
        
        public static string Misc_LoggerUnits {
            get {
                return ResourceManager.GetString("Misc_LoggerUnits", resourceCulture);
            }
        }
        
        public static string Misc_MarkAll {
            get {
                return ResourceManager.GetString("Misc_MarkAll", resourceCulture);
            }
        }
        
        public static string Misc_OverrideEnetIp {
            get {
                return ResourceManager.GetString("Misc_OverrideEnetIp", resourceCulture);
            }
        }
        
        public static string Misc_ReadPartialEcu {
            get {
                return ResourceManager.GetString("Misc_ReadPartialEcu", resourceCulture);
            }
        }
        
        public static string Misc_Rename {
            get {
                return ResourceManager.GetString("Misc_Rename", resourceCulture);
            }
        }
        
        public static string Misc_Share {
            get {
                return ResourceManager.GetString("Misc_Share", resourceCulture);
            }
        }
        
        public static string Misc_Title {
            get {
                return ResourceManager.GetString("Misc_Title", resourceCulture);
            }
        }
        
        public static string MissingStockFiles {
            get {
                return ResourceManager.GetString("MissingStockFiles", resourceCulture);
            }
        }
        
        public static string MyCar_Bootmode {
            get {
                return ResourceManager.GetString("MyCar_Bootmode", resourceCulture);
            }
        }
        
        public static string MyCar_Bootmode_Message {
            get {
                return ResourceManager.GetString("MyCar_Bootmode_Message", resourceCulture);
            }
        }
        
        public static string MyCar_Calibration {
            get {
                return ResourceManager.GetString("MyCar_Calibration", resourceCulture);
            }
        }
        
        public static string MyCar_CheckSupport {
            get {
                return ResourceManager.GetString("MyCar_CheckSupport", resourceCulture);
            }
        }
        
        public static string MyCar_CheckSupport_Supported {
            get {
                return ResourceManager.GetString("MyCar_CheckSupport_Supported", resourceCulture);
            }
        }
        
        public static string MyCar_CheckSupport_Supported_Title {
            get {
                return ResourceManager.GetString("MyCar_CheckSupport_Supported_Title", resourceCulture);
            }
        }
        
        public static string MyCar_CheckSupport_ThirdPartySupported {
            get {
                return ResourceManager.GetString("MyCar_CheckSupport_ThirdPartySupported", resourceCulture);
            }
        }
        
        public static string MyCar_CheckSupport_Unable {
            get {
                return ResourceManager.GetString("MyCar_CheckSupport_Unable", resourceCulture);
            }
        }
        
        public static string MyCar_CheckSupport_Unsupported {
            get {
                return ResourceManager.GetString("MyCar_CheckSupport_Unsupported", resourceCulture);
            }
        }
        
        public static string MyCar_CustomCodeVersion {
            get {
                return ResourceManager.GetString("MyCar_CustomCodeVersion", resourceCulture);
            }
        }
        
        public static string MyCar_Engine {
            get {
                return ResourceManager.GetString("MyCar_Engine", resourceCulture);
            }
        }
        
        public static string MyCar_Flash {
            get {
                return ResourceManager.GetString("MyCar_Flash", resourceCulture);
            }
        }
        
        public static string MyCar_Misc_GoToFlashHistoryPage {
            get {
                return ResourceManager.GetString("MyCar_Misc_GoToFlashHistoryPage", resourceCulture);
            }
        }
        
        public static string MyCar_Misc_GoToMyCarDetailsPage {
            get {
                return ResourceManager.GetString("MyCar_Misc_GoToMyCarDetailsPage", resourceCulture);
            }
        }
        
        public static string MyCar_Misc_GoToSyncPage {
            get {
                return ResourceManager.GetString("MyCar_Misc_GoToSyncPage", resourceCulture);
            }
        }
        
        public static string MyCar_MissingUserCarName {
            get {
                return ResourceManager.GetString("MyCar_MissingUserCarName", resourceCulture);
            }
        }
        
        public static string MyCar_Name {
            get {
                return ResourceManager.GetString("MyCar_Name", resourceCulture);
            }
        }
        
        public static string MyCar_NoUpdate {
            get {
                return ResourceManager.GetString("MyCar_NoUpdate", resourceCulture);
            }
        }
        
        public static string MyCar_OtsMap {
            get {
                return ResourceManager.GetString("MyCar_OtsMap", resourceCulture);
            }
        }
        
        public static string MyCar_OTSMapsNotFoundMsg {
            get {
                return ResourceManager.GetString("MyCar_OTSMapsNotFoundMsg", resourceCulture);
            }
        }
        
        public static string MyCar_OTSMapsNotFoundTitle {
            get {
                return ResourceManager.GetString("MyCar_OTSMapsNotFoundTitle", resourceCulture);
            }
        }
        
        public static string MyCar_Prompt3rdPartyUnlockStatus {
            get {
                return ResourceManager.GetString("MyCar_Prompt3rdPartyUnlockStatus", resourceCulture);
            }
        }
        
        public static string MyCar_Prompt3rdPartyUnlockStatus_Confirmed {
            get {
                return ResourceManager.GetString("MyCar_Prompt3rdPartyUnlockStatus_Confirmed", resourceCulture);
            }
        }
        
        public static string MyCar_Prompt3rdPartyUnlockStatus_Denied {
            get {
                return ResourceManager.GetString("MyCar_Prompt3rdPartyUnlockStatus_Denied", resourceCulture);
            }
        }
        
        public static string MyCar_PromptFemtoUnlockStatus {
            get {
                return ResourceManager.GetString("MyCar_PromptFemtoUnlockStatus", resourceCulture);
            }
        }
        
        public static string MyCar_PromptUserCarName {
            get {
                return ResourceManager.GetString("MyCar_PromptUserCarName", resourceCulture);
            }
        }
        
        public static string MyCar_Status {
            get {
                return ResourceManager.GetString("MyCar_Status", resourceCulture);
            }
        }
        
        public static string MyCar_Status_Locked {
            get {
                return ResourceManager.GetString("MyCar_Status_Locked", resourceCulture);
            }
        }
        
        public static string MyCar_Status_Unlocked {
            get {
                return ResourceManager.GetString("MyCar_Status_Unlocked", resourceCulture);
            }
        }
        
        public static string MyCar_SwitchableMapsSlotInfo {
            get {
                return ResourceManager.GetString("MyCar_SwitchableMapsSlotInfo", resourceCulture);
            }
        }
        
        public static string MyCar_SwitchableMapsSlotTitle {
            get {
                return ResourceManager.GetString("MyCar_SwitchableMapsSlotTitle", resourceCulture);
            }
        }
        
        public static string MyCar_UpdateAvailable {
            get {
                return ResourceManager.GetString("MyCar_UpdateAvailable", resourceCulture);
            }
        }
        
        public static string MyCar_UpdateInfo_InProgress {
            get {
                return ResourceManager.GetString("MyCar_UpdateInfo_InProgress", resourceCulture);
            }
        }
        
        public static string MyCar_Vin {
            get {
                return ResourceManager.GetString("MyCar_Vin", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_A2L {
            get {
                return ResourceManager.GetString("MyCarDetailPage_A2L", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_BootctrlVersion {
            get {
                return ResourceManager.GetString("MyCarDetailPage_BootctrlVersion", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_BTLD {
            get {
                return ResourceManager.GetString("MyCarDetailPage_BTLD", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_CAFD {
            get {
                return ResourceManager.GetString("MyCarDetailPage_CAFD", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_Calid {
            get {
                return ResourceManager.GetString("MyCarDetailPage_Calid", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_ConnectionHost {
            get {
                return ResourceManager.GetString("MyCarDetailPage_ConnectionHost", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_ConnectionPort {
            get {
                return ResourceManager.GetString("MyCarDetailPage_ConnectionPort", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_CustomCode {
            get {
                return ResourceManager.GetString("MyCarDetailPage_CustomCode", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_CVN {
            get {
                return ResourceManager.GetString("MyCarDetailPage_CVN", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_Engine {
            get {
                return ResourceManager.GetString("MyCarDetailPage_Engine", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_HWAP {
            get {
                return ResourceManager.GetString("MyCarDetailPage_HWAP", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_HWEL {
            get {
                return ResourceManager.GetString("MyCarDetailPage_HWEL", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_LastConnectedOn {
            get {
                return ResourceManager.GetString("MyCarDetailPage_LastConnectedOn", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_LastSyncedOn {
            get {
                return ResourceManager.GetString("MyCarDetailPage_LastSyncedOn", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_Logistikbereich {
            get {
                return ResourceManager.GetString("MyCarDetailPage_Logistikbereich", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_ManufacturingDate {
            get {
                return ResourceManager.GetString("MyCarDetailPage_ManufacturingDate", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_ProcessorType {
            get {
                return ResourceManager.GetString("MyCarDetailPage_ProcessorType", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_Region {
            get {
                return ResourceManager.GetString("MyCarDetailPage_Region", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_SerialNo {
            get {
                return ResourceManager.GetString("MyCarDetailPage_SerialNo", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_SgbdIndex {
            get {
                return ResourceManager.GetString("MyCarDetailPage_SgbdIndex", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_SWFK {
            get {
                return ResourceManager.GetString("MyCarDetailPage_SWFK", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_SWFL {
            get {
                return ResourceManager.GetString("MyCarDetailPage_SWFL", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_Tab_Connection {
            get {
                return ResourceManager.GetString("MyCarDetailPage_Tab_Connection", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_Tab_General {
            get {
                return ResourceManager.GetString("MyCarDetailPage_Tab_General", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_Tab_Software {
            get {
                return ResourceManager.GetString("MyCarDetailPage_Tab_Software", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_Title {
            get {
                return ResourceManager.GetString("MyCarDetailPage_Title", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_UserCarName {
            get {
                return ResourceManager.GetString("MyCarDetailPage_UserCarName", resourceCulture);
            }
        }
        
        public static string MyCarDetailPage_VIN {
            get {
                return ResourceManager.GetString("MyCarDetailPage_VIN", resourceCulture);
            }
        }
        
        public static string MyCarPage_CustomCodeUpdateAvailable {
            get {
                return ResourceManager.GetString("MyCarPage_CustomCodeUpdateAvailable", resourceCulture);
            }
        }
        
        public static string MyCarPage_OtsMapUpdateAvailable {
            get {
                return ResourceManager.GetString("MyCarPage_OtsMapUpdateAvailable", resourceCulture);
            }
        }
        
        public static string MyCarPage_Title {
            get {
                return ResourceManager.GetString("MyCarPage_Title", resourceCulture);
            }
        }
        
        public static string MyCars_ConfirmDelete {
            get {
                return ResourceManager.GetString("MyCars_ConfirmDelete", resourceCulture);
            }
        }
        
        public static string MyCars_DeleteCar {
            get {
                return ResourceManager.GetString("MyCars_DeleteCar", resourceCulture);
            }
        }
        
        public static string MyCars_Headline {
            get {
                return ResourceManager.GetString("MyCars_Headline", resourceCulture);
            }
        }
        
        public static string MyCars_MissingUserCarName {
            get {
                return ResourceManager.GetString("MyCars_MissingUserCarName", resourceCulture);
            }
        }
        
        public static string MyCars_RenameCar {
            get {
                return ResourceManager.GetString("MyCars_RenameCar", resourceCulture);
            }
        }
        
        public static string MyCars_ViewCar {
            get {
                return ResourceManager.GetString("MyCars_ViewCar", resourceCulture);
            }
        }
        
        public static string NetworkPreference_Action_Text {
            get {
                return ResourceManager.GetString("NetworkPreference_Action_Text", resourceCulture);
            }
        }
        
        public static string NetworkPreference_IOS {
            get {
                return ResourceManager.GetString("NetworkPreference_IOS", resourceCulture);
            }
        }
        
        public static string NetworkPreference_UseCellular {
            get {
                return ResourceManager.GetString("NetworkPreference_UseCellular", resourceCulture);
            }
        }
        
        public static string NetworkPreference_UseWiFi {
            get {
                return ResourceManager.GetString("NetworkPreference_UseWiFi", resourceCulture);
            }
        }
    }
}

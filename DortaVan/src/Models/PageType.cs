/*
 * Lists every page the app can open. Some members carry a CustomNavigation attribute, given a
 * target page and a flag, a flag alone, or a retail mode. Attribute arguments must be constants,
 * so the AppContext alias above lets one member take a retail mode instead of a page. Member
 * values are implicit and count up from zero, so inserting or reordering a member renumbers every
 * later one.
 */
using AppContext = DortaVan.Flasher.Services.AppContext;

namespace DortaVan.Models
{
    public enum PageType
    {
        /// <summary>
        /// Enum members are constants in scope here, so Logger can name FlashCarStepsManager even
        /// though it is declared further down.
        /// </summary>
        [CustomNavigation(FlashCarStepsManager, false)]
        Logger,

        [CustomNavigation(FlashCarStepsManager, false)]
        Diagnostics,

        [CustomNavigation(MyCar, false)]
        FlashCarStepsManager,

        [CustomNavigation(FlashCarStepsManager, false)]
        BuyFlashStage,

        [CustomNavigation(true)]
        User,

        MyCar,

        ReadDtc,

        CustomCodeFeatureDiagnostics,

        SwitchableMapDiagnostics,

        BurbleDiagnostics,

        MaxCoolinDiagnostics,

        AntilagDiagnostics,

        EthanolOverrideDiagnostics,

        ExhaustFlapDiagnostics,

        ValetModeDiagnostics,

        FlashingCar,

        ProcessCompleted,

        FlashingCarOptions,

        FlashingCarWarningInfo,

        ResetAdaptation,

        LoggerParameters,

        LoggerFiles,

        Pending,

        [CustomNavigation(Diagnostics, false)]
        ReadModule,

        About,

        CustomMapFiles,

        [CustomNavigation(Login, false)]
        ForgotPassword,

        Login,

        [CustomNavigation(Login, false)]
        Register,

        [CustomNavigation(true)]
        CableNotConnected,

        [CustomNavigation(true)]
        MyCars,

        LoggerUnits,

        /// <summary>
        /// Unlike the others, this attribute takes a retail mode through the AppContext alias
        /// rather than a page or flag.
        /// </summary>
        [CustomNavigation(AppContext.RetailModeEnum.China)]
        Feedback,

        StageVersions,

        SyncPage,

        LoggerFile,

        [CustomNavigation(true)]
        Settings,

        CustomCodeVersions,

        LoggerDisplay,

        LoggerDisplayGaugeItem,

        LoggerReplaceGaugeItem,

        LoggerAlerts,

        LoggerAlertItem,

        MyCarDetails,

        [CustomNavigation(FlashingCarOptions, false)]
        UserDtcRemovalList,

        [CustomNavigation(FlashingCarOptions, false)]
        FlashingCarOptionsItem,

        FlashingHistory,

        FlashHistoryDetail
    }
}

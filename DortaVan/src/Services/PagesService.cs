/*
 * Maps a PageType identifier to a newly created page deriving from BasePage, so callers can ask
 * for a screen by identifier rather than by concrete type. Nothing is cached: two requests for the
 * same identifier give two separate instances. The only state is the injected app context, read
 * solely to choose between two login screens by retail mode. Identifiers without a case, and Login
 * under an unhandled retail mode, end in a NotImplementedException.
 */
using System;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Models;
using DortaVan.Views;
using DortaVan.Views.FlashingCarOptions;
using DortaVan.Views.Logger;

namespace DortaVan.Services
{
    /// <summary>
    /// Holds no page state of its own, so one instance can serve any number of lookups.
    /// </summary>
    public class PagesService : IPagesService
    {
        /// <summary>
        /// Consulted only in the Login case, and its RetailMode is read at lookup time, so a change
        /// of retail mode after construction affects the next Login request.
        /// </summary>
        private readonly IAppContext _appContext;

        /// <summary>
        /// The context is stored as given; a null context is not rejected here and would only fail,
        /// on the RetailMode read, when a Login page is requested.
        /// </summary>
        public PagesService(IAppContext appContext)
        {
            _appContext = appContext;
        }

        /// <summary>
        /// Every case but Login returns directly. Login may break out instead, and any identifier
        /// without a case falls past the switch to the exception below.
        /// </summary>
        public BasePage GetPage(PageType id)
        {
            // Case order carries no meaning, since each identifier appears once; adding a page
            // means adding one case here, or the new identifier reaches the exception.
            switch (id)
            {
                case PageType.CableNotConnected:
                    return new CableNotConnectedPage();
                case PageType.Diagnostics:
                    return new DiagnosticsPage();
                case PageType.CustomCodeFeatureDiagnostics:
                    return new CustomCodeFeatureDiagnosticsPage();
                case PageType.AntilagDiagnostics:
                    return new AntilagDiagnosticsPage();
                case PageType.BurbleDiagnostics:
                    return new BurbleDiagnosticsPage();
                case PageType.EthanolOverrideDiagnostics:
                    return new EthanolOverrideDiagnosticsPage();
                case PageType.ExhaustFlapDiagnostics:
                    return new ExhaustFlapDiagnosticsPage();
                case PageType.MaxCoolinDiagnostics:
                    return new MaxCoolinDiagnosticsPage();
                case PageType.ValetModeDiagnostics:
                    return new ValetModeDiagnosticsPage();
                case PageType.SwitchableMapDiagnostics:
                    return new SwitchableMapDiagnosticsPage();
                case PageType.Logger:
                    return new LoggerPage();
                case PageType.MyCars:
                    return new MyCarsPage();
                case PageType.MyCar:
                    return new MyCarPage();
                // Identifier and class names do not always match (MyCarDetails gives
                // MyCarDetailPage, FlashHistoryDetail gives FlashingHistoryDetailPage,
                // LoggerDisplay gives LoggerDisplayPageView), so look up the case rather than
                // guessing the class.
                case PageType.MyCarDetails:
                    return new MyCarDetailPage();
                case PageType.FlashCarStepsManager:
                    return new FlashCarStepsManagerPage();
                case PageType.ReadDtc:
                    return new ReadDtcPage();
                case PageType.ProcessCompleted:
                    return new ProcessCompletedPage();
                case PageType.FlashingCarOptions:
                    return new FlashingCarOptionsPage();
                case PageType.FlashingCarWarningInfo:
                    return new FlashingCarWarningInfoPage();
                case PageType.FlashingHistory:
                    return new FlashingHistoryPage();
                case PageType.FlashHistoryDetail:
                    return new FlashingHistoryDetailPage();
                case PageType.ResetAdaptation:
                    return new ResetAdaptationPage();
                case PageType.LoggerParameters:
                    return new LoggerParametersPage();
                case PageType.LoggerFiles:
                    return new LoggerFilesPage();
                case PageType.LoggerUnits:
                    return new LoggerUnitsPage();
                case PageType.LoggerDisplay:
                    return new LoggerDisplayPageView();
                case PageType.LoggerDisplayGaugeItem:
                    return new LoggerDisplayGaugeItemPage();
                case PageType.LoggerReplaceGaugeItem:
                    return new LoggerReplaceGaugeItemPage();
                case PageType.LoggerAlerts:
                    return new LoggerAlertsPage();
                case PageType.LoggerAlertItem:
                    return new LoggerAlertItemPage();
                case PageType.BuyFlashStage:
                    return new BuyFlashStagePage();
                case PageType.FlashingCar:
                    return new FlashingCarPage();
                case PageType.ReadModule:
                    return new ReadModulePage();
                case PageType.Pending:
                    return new PendingPage();
                case PageType.About:
                    return new AboutPage();
                case PageType.CustomMapFiles:
                    return new CustomMapFilesPage();
                case PageType.Login:
                    // Example: with RetailMode DortaVan this test returns LoginPage at once; with
                    // China it fails and the next test returns SmsLoginPage.
                    if (_appContext.RetailMode == RetailModeEnum.DortaVan)
                    {
                        return new LoginPage();
                    }

                    if (_appContext.RetailMode == RetailModeEnum.China)
                    {
                        return new SmsLoginPage();
                    }
                    // A retail mode other than DortaVan (e-mail) or China (SMS) leaves the switch here, so a Login
                    // request then fails with the same exception as an unknown identifier.
                    break;
                case PageType.User:
                    return new UserPage();
                case PageType.Feedback:
                    return new FeedbackPage();
                case PageType.Register:
                    return new RegisterPage();
                case PageType.ForgotPassword:
                    return new ForgotPasswordPage();
                case PageType.StageVersions:
                    return new StageVersionsPage();
                case PageType.CustomCodeVersions:
                    return new CustomCodeVersionsPage();
                case PageType.SyncPage:
                    return new SyncPage();
                case PageType.Settings:
                    return new SettingsPage();
                case PageType.UserDtcRemovalList:
                    return new UserDtcRemovalListPage();
                // FlashingCarOptionsItem and FlashingCarOptions are distinct identifiers with
                // distinct page classes, so each needs its own case.
                case PageType.FlashingCarOptionsItem:
                    return new FlashingCarOptionsItemPage();
            }

            // Reached only when no case returned a page; the message is fixed text without the
            // identifier, so the caller must know which PageType it asked for.
            throw new NotImplementedException("There is no view associated with the page id");
        }
    }
}

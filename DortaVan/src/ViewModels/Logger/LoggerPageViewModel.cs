/*
 * Drives the logger screen by starting and stopping a car logger service, switching logging to a
 * file on and off, and copying the service's state into bindable properties. The navigation hooks
 * treat a fixed set of logger sub-pages as one session. Entering from any other page subscribes to
 * service events and may start the logger at once. Leaving for any other page unsubscribes and
 * stops it. Service events are handed to the main thread before they touch properties or the gauge
 * dashboard.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using Xamarin.Forms;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerPageViewModel : PageViewModel, IContextOptionsViewModel
    {
        private readonly ILoggerService _loggerService;
        private readonly IUserDialogs _userDialogs;
        private readonly ICarConnectivityStatusChecker _carConnectivityStatusChecker;
        private readonly ILoggerPreferenceService _loggerPreferenceService;
        
        private bool _loggingToFile;
        private bool _loggerStarted;
        
        public bool LoggingToFile
        {
            get => _loggingToFile;
            private set => SetProperty(ref _loggingToFile, value);
        }

        public bool LoggerStarted
        {
            get => _loggerStarted;
            private set
            {
                SetProperty(ref _loggerStarted, value);

                // Both file commands test LoggerStarted in their can-execute check, so they must
                // be re-evaluated on every change or their buttons would keep a stale enabled
                // state.
                StartLogToFileCommand.ChangeCanExecute();
                StopLogToFileCommand.ChangeCanExecute();
            }
        }
        
        public LoggerGaugesDashboardViewModel GaugesDashboardViewModel { get; }
        
        public TraceableCommand GoToLogsCommand { get; }
        public TraceableCommand StartLogToFileCommand { get; }
        public TraceableCommand StopLogToFileCommand { get; }
        public TraceableCommand TryStartLoggerCommand { get; }

        /// <summary>
        /// Pages that count as part of the logger session, including the logger page itself. Moving
        /// between this page and any of these neither resubscribes nor stops the logger.
        /// </summary>
        private static readonly PageType[] SubPages =
            {
                PageType.Logger,
                PageType.LoggerFile,
                PageType.LoggerFiles,
                PageType.LoggerUnits,
                PageType.LoggerParameters,
                PageType.LoggerDisplay,
                PageType.LoggerDisplayGaugeItem,
                PageType.LoggerReplaceGaugeItem,
                PageType.LoggerAlerts,
                PageType.LoggerAlertItem
            };
        
        /// <summary>
        /// The context menu entries come straight from the gauge dashboard.
        /// </summary>
        public Dictionary<string, Action> ContextOptions => GaugesDashboardViewModel.ContextOptions;

        public LoggerPageViewModel(
            ILoggerService loggerService,
            IUserDialogs userDialogs,
            ICarConnectivityStatusChecker carConnectivityStatusChecker,
            ILoggerPreferenceService loggerPreferenceService,
            INavigationService navigationService,
            LoggerGaugesDashboardViewModel gaugesDashboardViewModel
        )
        {
            GaugesDashboardViewModel = gaugesDashboardViewModel;
            
            // Both file commands are enabled only while the logger runs. The check is refreshed
            // solely through the LoggerStarted setter.
            StartLogToFileCommand = new TraceableCommand(StartLogToFile, _ => LoggerStarted, nameof(StartLogToFile));
            StopLogToFileCommand = new TraceableCommand(StopLogToFile, _ => LoggerStarted, nameof(StopLogToFile));
            
            TryStartLoggerCommand = new TraceableCommand(async () => await TryStartLoggerServiceFromUserRequest(), nameof(TryStartLoggerServiceFromUserRequest));
            
            
            GoToLogsCommand = new TraceableCommand(async () => await navigationService.NavigateAsync(PageType.LoggerFiles), "GoToLogs");

            _loggerService = loggerService;
            _userDialogs = userDialogs;
            _carConnectivityStatusChecker = carConnectivityStatusChecker;
            _loggerPreferenceService = loggerPreferenceService;
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // The dashboard is told of every arrival, including returns from sub-pages.
            await GaugesDashboardViewModel.OnNavigatedToAsync(previousPage, arg);
            
            // Only an arrival from outside the session subscribes. Returning from, say,
            // LoggerUnits skips this block, so handlers are not attached twice.
            if (!previousPage.In(SubPages))
            {
                _loggerService.LoggingToFileChanged += OnLoggingToFileChanged;
                _loggerService.ConnectionLost += OnLoggerConnectionLost;
                _loggerService.VinMismatchDetected += OnVinMismatchDetected;
            
                // Reads the service's current state first, so a logger that is already running is
                // not started again.
                LoggerStarted = _loggerService.IsLoggerStarted;

                CarLoggerPreferenceConfiguration preferences = await _loggerPreferenceService.GetCarConfiguration();
                // Auto-start needs all three conditions: the logger is stopped, the saved
                // preference asks for it, and the car reports CarConnected.
                if (!LoggerStarted && preferences.StartLoggerInstantlyOnPageNavigation &&
                    _carConnectivityStatusChecker.Status == Flasher.Services.Models.CarConnectivity.CarConnected)
                {
                    await TryStartLoggerServiceFromUserRequest();
                }
            }
        }

        public override async Task OnNavigatedFromAsync(PageType nextPage)
        {
            // Going to a sub-page keeps the logger running. Any other destination ends the
            // session.
            if (!nextPage.In(SubPages))
            {
                await TryStopLoggerServiceAsync();
            }
        }

        private async void StartLogToFile(object obj)
        {
            // The command can fire while a file log is already running, so the service's flag is
            // checked before starting.
            if (_loggerService.IsLoggingToFile)
            {
                Logger.Info("Logging to file already started");
                return;
            }

            await _loggerService.StartLoggingToFileAsync();
        }

        private async void StopLogToFile(object obj)
        {
            if (!_loggerService.IsLoggingToFile)
            {
                Logger.Info("Logging to file already stopped");
                return;
            }
            
            await _loggerService.StopLoggingToFileAsync();
        }

        private void OnLoggingToFileChanged(object sender, bool e)
        {
            // The service may raise this off the UI thread, so the bound property is set on the
            // main thread.
            Device.BeginInvokeOnMainThread(() => LoggingToFile = e);
        }

        private void OnLoggerConnectionLost(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // After a lost connection the gauges are emptied and both flags are read back from
                // the service rather than assumed to be false.
                GaugesDashboardViewModel.ClearGaugeItems();

                LoggerStarted = _loggerService.IsLoggerStarted;
                LoggingToFile = _loggerService.IsLoggingToFile;
            });
        }
        
        private void OnVinMismatchDetected(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => await _userDialogs.AlertAsync(AppResources.Logger_Cannot_StartLog_VinMismatch, null, AppResources.Ok));
        }

        private async Task TryStartLoggerServiceFromUserRequest()
        {
            try
            {
                // The loading dialog is disposed when the using block exits, whether StartAsync
                // finishes or throws, so it is gone before any error alert appears.
                using (_userDialogs.Loading(AppResources.LoggerPage_StartingLogger, null, null, true))
                {
                    await _loggerService.StartAsync();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not start logger");
                await _userDialogs.AlertAsync(AppResources.Logger_Msg_CommunicationError, null, AppResources.Ok);
            }
            finally
            {
                // Runs on success and on failure, so LoggerStarted always matches the service, and
                // its setter also refreshes the file commands.
                LoggerStarted = _loggerService.IsLoggerStarted;
            }
        }

        private async Task TryStopLoggerServiceAsync()
        {
            try
            {
                // Handlers are removed first, so events raised while stopping no longer update
                // this page.
                _loggerService.LoggingToFileChanged -= OnLoggingToFileChanged;
                _loggerService.ConnectionLost -= OnLoggerConnectionLost;
                _loggerService.VinMismatchDetected -= OnVinMismatchDetected;
            
                GaugesDashboardViewModel.ClearGaugeItems();
                // Waits at most three seconds. If StopAsync is slower, the method goes on while
                // the stop keeps running. WhenAny does not throw when the stop task faults.
                Task forceBreak = Task.Delay(TimeSpan.FromSeconds(3));
                Task stop = _loggerService.StopAsync();
                await Task.WhenAny(forceBreak, stop);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not stop logger");
            }
            finally
            {
                // The flags are read back after a possible timeout, so LoggerStarted can still be
                // true here.
                LoggerStarted = _loggerService.IsLoggerStarted;
                LoggingToFile = _loggerService.IsLoggingToFile;
            }
        }
    }
}

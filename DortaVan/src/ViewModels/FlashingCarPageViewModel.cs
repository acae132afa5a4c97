/*
 * Runs a continuous flasher command that arrives through the navigation arguments, and shows its
 * progress and log messages on the page. On arrival the view model resets its state, subscribes to
 * the command's three events, calls Init on the command when options are given, and then starts
 * execution on a background task without awaiting it. The event handlers move their updates onto
 * the main thread. Completion, or an exception before completion, navigates to the
 * ProcessCompleted page with a result. Leaving the page removes the handlers, so the command no
 * longer calls back into this instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    public class FlashingCarPageViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;
        private int _progress;
        private ObservableCollection<EventMessageModel> _messages;
        private FlashingCarPageNavigationArgs _flashingCarPageArguments;
        private IContinousFlasherCommand _continousReportCommand;
        /// <summary>
        /// Set by OnCompleted and read in ExecuteCommand's catch block, so a failure after
        /// completion does not start a second navigation.
        /// </summary>
        private bool _completed;

        public FlashingCarPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        
        public int Progress
        {
            get => _progress;
            private set => SetProperty(ref _progress, value);
        }

        public ObservableCollection<EventMessageModel> Messages
        {
            get => _messages;
            private set => SetProperty(ref _messages, value);
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // An argument of another type makes this cast throw, and a null argument fails on the
            // next line.
            _flashingCarPageArguments = (FlashingCarPageNavigationArgs) arg;
            _continousReportCommand = _flashingCarPageArguments.ContinousCommand;
            Progress = 0;
            _completed = false;
            Messages = new ObservableCollection<EventMessageModel>();
            // Handlers are attached before execution starts, so early events still reach the page.
            InitCommand();

            // Navigation returns at once without waiting for flashing; exceptions are handled
            // inside ExecuteCommand.
            Task.Run(async () => { await ExecuteCommand(); });
            return base.OnNavigatedToAsync(previousPage, arg);
        }

        public override Task OnNavigatedFromAsync(PageType nextPage)
        {
            // Mirrors the three subscriptions made in InitCommand.
            _continousReportCommand.LogMessageArrived -= OnLogMessageArrived;
            _continousReportCommand.ProgressChanged -= OnProgressChanged;
            _continousReportCommand.Completed -= OnCompleted;
            return base.OnNavigatedFromAsync(nextPage);
        }


        private async Task ExecuteCommand()
        {
            try
            {
                // IsBusy stays true for the whole run and is reset in the finally block even when
                // the command throws.
                IsBusy = true;
                await _continousReportCommand.ExecuteAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Flashing execution failed");
                // A command that fails before raising Completed leaves no result, so the error is
                // shown here; after Completed the result page is already on its way.
                if (!_completed)
                {
                    var result = new CommandResult(ex.Message, CommandResultType.Error);
                    Device.BeginInvokeOnMainThread(async () => await _navigationService.NavigateAsync(PageType.ProcessCompleted, result));
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void InitCommand()
        {
            _continousReportCommand.LogMessageArrived += OnLogMessageArrived;
            _continousReportCommand.ProgressChanged += OnProgressChanged;
            _continousReportCommand.Completed += OnCompleted;

            if (_flashingCarPageArguments.Options != null)
            {
                _continousReportCommand.Init(_flashingCarPageArguments.Options);
            }
        }

        /// <summary>
        /// The flag is set before navigation is queued, so an exception that ExecuteAsync throws
        /// afterwards sees it. The result is read on the main thread just before navigating.
        /// </summary>
        private void OnCompleted(object sender, bool success)
        {
            _completed = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = _continousReportCommand.GetResult();
                Logger.Info("result => {Message}, {Result}", result.Message, result.Result);
                await _navigationService.NavigateAsync(PageType.ProcessCompleted, result);
            });
        }

        private void OnProgressChanged(object sender, int e)
        {
            // The event may be raised from the background task, so the bound property is updated
            // on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Progress = e;
            });
        }

        private void OnLogMessageArrived(object sender, string e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var message = new EventMessageModel(e);

                // Each message goes into the bound list and is also sent under
                // "FlashingCarMessageArrived", with the message as sender, to any MessagingCenter
                // subscribers.
                Messages.Add(message);
                MessagingCenter.Send<object>(message, "FlashingCarMessageArrived");
            });
        }
    }
}

/*
 * Drives the password recovery form. The user enters an email, and the recover command checks
 * connectivity, asks the user service to start recovery and shows the outcome as a message.
 * CanRecover combines the email, its validity flag, the completed flag and the busy state, so each
 * setter that changes one of these also raises CanRecover. A successful request sets Completed,
 * which keeps recovery disabled until the next navigation to the page resets the state.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using NLog;

namespace DortaVan.ViewModels
{
    public class ForgotPasswordPageViewModel : PageViewModel
    {
        private readonly IUserService _userService;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly IUserDialogs _userDialogs;
        private string _email;
        private string _message;
        /// <summary>
        /// Assigned only through the public setter; nothing in this class computes it.
        /// </summary>
        private bool _isEmailValid;
        private bool _hasMessage;
        private bool _completed;

        public bool IsEmailValid
        {
            get => _isEmailValid;
            set
            {
                SetProperty(ref _isEmailValid, value);
                OnPropertyChanged(nameof(CanRecover));
            }
        }

        public bool Completed
        {
            get => _completed;
            set
            {
                SetProperty(ref _completed, value);
                OnPropertyChanged(nameof(CanRecover));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                OnPropertyChanged(nameof(CanRecover));
            }
        }

        public bool HasMessage
        {
            get => _hasMessage;
            private set => SetProperty(ref _hasMessage, value);
        }

        public string Message
        {
            get => _message;
            private set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// Recovery is possible only with a non-empty email flagged valid, no successful request
        /// yet and no request in flight.
        /// </summary>
        public bool CanRecover => !string.IsNullOrEmpty(_email) && _isEmailValid && !_completed && !IsBusy;

        public ICommand RecoverCommand { get; }

        public ForgotPasswordPageViewModel(IUserService userService, IConnectivityStatusAccessor connectivityStatusAccessor, IUserDialogs userDialogs)
        {
            _userService = userService;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _userDialogs = userDialogs;
            RecoverCommand = new TraceableCommand(Recover);
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            IsBusy = false;
            Completed = false;
            // An email handed over in login arguments takes precedence; otherwise whatever was
            // typed before stays.
            Email = (arg as LoginPageNavigationArgs)?.Email ?? Email;
            SetMessage(null);
            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private async void Recover()
        {
            try
            {
                SetMessage(null);
                SetIsBusyWithCommandExecutionNotification(true);
                // When offline, an alert is shown and the method returns, and the finally block
                // still clears the busy state.
                if (!await _connectivityStatusAccessor.IsConnected())
                {
                    await _userDialogs.AlertAsync(AppResources.InternetConnectionRequired, okText: AppResources.Ok);
                    return;
                }

                RecoverPasswordStatus status;
                // The loading indicator is disposed as soon as the service call completes or
                // throws.
                using (var disposable = _userDialogs.Loading(AppResources.Loading))
                {
                    status = await _userService.RecoverPassword(Email);
                }
                // Any status other than Ok is reported as an unknown email, and only Ok marks the
                // flow completed.
                SetMessage(status == RecoverPasswordStatus.Ok ? AppResources.PasswordRecoveryInitialized : AppResources.EmailNotFound);
                Completed = status == RecoverPasswordStatus.Ok;
            }
            catch (Exception)
            {
                // Any failure, including one from the connectivity check or a dialog, ends with
                // the generic error message.
                SetMessage(AppResources.Error_Occured);
            }
            finally
            {
                SetIsBusyWithCommandExecutionNotification(false);
            }
        }

        private void SetMessage(string message)
        {
            HasMessage = !string.IsNullOrEmpty(message);
            Message = message;
        }

        /// <summary>
        /// IsBusy feeds CanRecover, so the derived property has to be announced again each time
        /// IsBusy changes.
        /// </summary>
        private void SetIsBusyWithCommandExecutionNotification(bool value)
        {
            IsBusy = value;
            OnPropertyChanged(nameof(CanRecover));
        }
    }
}

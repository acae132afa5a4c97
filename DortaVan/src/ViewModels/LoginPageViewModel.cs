/*
 * Backs the sign-in form, signing in with either typed credentials or an external provider and
 * then moving on to a destination carried in the navigation arguments. The arguments are resolved
 * on each arrival and reused by the register and forgot-password commands, so the destination
 * survives detours to those pages. CanLogin depends on the email, its validity flag, the password
 * and the busy state, and each setter that touches one of them announces it again. Errors end up
 * in Message, and HasMessage tracks whether anything is shown.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using NLog;

namespace DortaVan.ViewModels
{
    public class LoginPageViewModel : PageViewModel
    {
        private readonly IUserService _userService;
        private readonly INavigationService _navigationService;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly IAppContext _appContext;
        private readonly IUserDialogs _userDialogs;
        private string _email;
        private string _password;
        private string _errorMessage;
        private bool _loginErrorOccured;
        private bool _isEmailValid;
        /// <summary>
        /// Shared with Register and ForgotPassword and changed by ForgotPassword, so those edits
        /// carry over when the page is shown again without arguments.
        /// </summary>
        private LoginPageNavigationArgs _args;

        public bool IsEmailValid
        {
            get => _isEmailValid;
            set
            {
                SetProperty(ref _isEmailValid, value);
                OnPropertyChanged(nameof(CanLogin));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                OnPropertyChanged(nameof(CanLogin));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value);
                OnPropertyChanged(nameof(CanLogin));
            }
        }

        public string Message
        {
            get => _errorMessage;
            private set => SetProperty(ref _errorMessage, value);
        }

        public bool HasMessage
        {
            get => _loginErrorOccured;
            private set => SetProperty(ref _loginErrorOccured, value);
        }

        /// <summary>
        /// Login is enabled only when both fields are non-empty, the email is flagged valid and no
        /// sign-in is running.
        /// </summary>
        public bool CanLogin => !string.IsNullOrEmpty(_email) && _isEmailValid && !string.IsNullOrEmpty(_password) && !IsBusy;
        public ICommand LoginCommand { get; }
        public ICommand RegisterCommand { get; }
        public ICommand ForgotPasswordCommand { get; }

        public LoginPageViewModel(
            IUserService userService, 
            INavigationService navigationService, 
            IConnectivityStatusAccessor connectivityStatusAccessor,
            IAppContext appContext,
            IUserDialogs userDialogs)
        {
            _userService = userService;
            _navigationService = navigationService;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _appContext = appContext;
            _userDialogs = userDialogs;
            LoginCommand = new TraceableCommand(Login);
            RegisterCommand = new TraceableCommand(Register);
            ForgotPasswordCommand = new TraceableCommand(ForgotPassword);
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            SetArgs(arg);
            IsBusy = false;
            SetViewModel();
            SetMessage(null);
            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private void SetArgs(object arg)
        {
            // Resolution order: the arguments passed now, then those from the previous visit, then
            // a default that leads to CableNotConnected and prefills the current user's stored
            // email when that chain of values exists.
            _args = arg as LoginPageNavigationArgs ?? (_args ?? new LoginPageNavigationArgs
            {
                NextPage = PageType.CableNotConnected,
                Email = _appContext.CurrentUser?.Context?.Credentials?.Email
            });
        }

        private void SetViewModel()
        {
            // The fields are overwritten only when the arguments carry an email, and the password
            // is copied along with it even when it is null.
            if (!string.IsNullOrEmpty(_args.Email))
            {
                Email = _args.Email;
                Password = _args.Password;
            }
        }

        private async void Register()
        {
            await _navigationService.NavigateAsync(PageType.Register, _args);
        }

        private async void ForgotPassword()
        {
            // Copies the typed email into the shared arguments so the recovery page can prefill
            // it.
            _args.Email = Email;
            await _navigationService.NavigateAsync(PageType.ForgotPassword, _args);
        }

        private async void Login(object arg)
        {
            // A string parameter names an external sign-in scheme; any other value, including
            // none, means sign-in with credentials.
            string scheme = arg as string;
            try
            {
                // The in-progress text appears before the connectivity check and is cleared on
                // each path that returns normally.
                SetMessage(AppResources.Login_InProgress);
                SetIsBusyWithCommandExecutionNotification(true);
                if (!await _connectivityStatusAccessor.IsConnected())
                {
                    await _userDialogs.AlertAsync(AppResources.InternetConnectionRequired, okText: AppResources.Ok);
                    SetMessage(null);
                    return;
                }
                
                await SignIn(scheme);

                // Reached only after SignIn completes without throwing, so a failed sign-in stays
                // on this page.
                await _navigationService.NavigateAsync(_args.NextPage, _args.NextPageArguments);
                
                SetMessage(null);
            }
            catch (UserAuthenticationException e)
            {
                // Authentication failures show the exception's own text; other exceptions show the
                // generic error.
                SetMessage(e.Message);
            }
            catch (Exception)
            {
                SetMessage(AppResources.Error_Occured);
            }
            finally
            {
                SetIsBusyWithCommandExecutionNotification(false);
            }
        }

        private void SetMessage(string error)
        {
            HasMessage = !string.IsNullOrEmpty(error);
            Message = error;
        }

        private async Task SignIn(string scheme)
        {
            if (scheme == null)
            {
                var credentials = CreateCredentials();
                await _userService.SignIn(credentials);
            }
            else
            {
                await _userService.SignInByExternalProvider(scheme);
            }
        }

        /// <summary>
        /// Raising CanLogin here disables the button while the attempt runs, and the call in the
        /// finally block enables it again.
        /// </summary>
        private void SetIsBusyWithCommandExecutionNotification(bool value)
        {
            IsBusy = value;
            OnPropertyChanged(nameof(CanLogin));
        }

        private UserCredentialsDto CreateCredentials()
        {
            return new UserCredentialsDto
            {
                Email = Email,
                Password = Password
            };
        }
    }
}

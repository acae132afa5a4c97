/*
 * Drives a two-step phone sign-in. The first step sends the phone number to request a verification
 * SMS. Once the code field is shown, the number and code sign the user in, and navigation
 * continues to the page named in the navigation arguments. Login handles both steps and branches
 * on VerificationCodeVisible, while Resend only repeats the SMS request. Both commands raise
 * IsBusy around their work and report progress or failure through SetMessage. CanLogin has no
 * backing field, so each value it reads raises its change notification by hand. OnNavigatedToAsync
 * puts the page back at the send-code step on every visit.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Shop.Contract;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    public partial class SmsLoginPageViewModel : PageViewModel
    {
        readonly IUserService _userService;
        readonly INavigationService _navigationService;
        readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        readonly IUserDialogs _userDialogs;

        string _phoneNumber;
        string _errorMessage;
        string _verificationCode;
        string _loginButtonText;
        bool _verificationCodeVisible;
        bool _loginErrorOccured;
        bool _isPhoneNumberValid;

        LoginPageNavigationArgs _args;

        /// <summary>
        /// Nothing in this class sets this. CanLogin needs it to be true as well as a non-empty
        /// PhoneNumber.
        /// </summary>
        public bool IsPhoneNumberValid
        {
            get { return _isPhoneNumberValid; }
            set
            {
                SetProperty(ref _isPhoneNumberValid, value);

                // CanLogin is computed, so without this notification the bound login button would
                // not re-evaluate when validity changes.
                OnPropertyChanged(nameof(CanLogin));
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                SetProperty(ref _phoneNumber, value);

                OnPropertyChanged(nameof(CanLogin));
            }
        }

        /// <summary>
        /// The backing field is named for errors, but it also holds progress and status text such
        /// as the in-progress and SMS status strings.
        /// </summary>
        public string Message
        {
            get { return _errorMessage; }
            private set { SetProperty(ref _errorMessage, value); }
        }

        public string LoginButtonText
        {
            get { return _loginButtonText; }
            private set { SetProperty(ref _loginButtonText, value); }
        }

        /// <summary>
        /// True exactly when Message is non-empty. Both are written only through SetMessage, which
        /// keeps them in step.
        /// </summary>
        public bool HasMessage
        {
            get { return _loginErrorOccured; }
            private set { SetProperty(ref _loginErrorOccured, value); }
        }

        public bool VerificationCodeVisible
        {
            get { return _verificationCodeVisible; }
            private set
            {
                SetProperty(ref _verificationCodeVisible, value);

                OnPropertyChanged(nameof(CanLogin));
            }
        }

        public string VerificationCode
        {
            get { return _verificationCode; }
            set
            {
                SetProperty(ref _verificationCode, value);

                OnPropertyChanged(nameof(CanLogin));
            }
        }

        public bool CanLogin
        {
            get
            {
                // For example, a null or empty number returns false, and so does a filled number
                // while IsPhoneNumberValid is false.
                if (string.IsNullOrEmpty(_phoneNumber) || !_isPhoneNumberValid) return false;

                // In the code step an empty code blocks login. In the send-code step the code is
                // not checked at all.
                if (VerificationCodeVisible && string.IsNullOrEmpty(_verificationCode)) return false;

                // This also blocks a second tap while a request is running, because both commands
                // raise IsBusy first.
                return !IsBusy;
            }
        }

        public ICommand LoginCommand { get; }
        public ICommand ResendCommand { get; }

        public SmsLoginPageViewModel(
            IUserService userService,
            INavigationService navigationService,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            IUserDialogs userDialogs)
        {
            _userService = userService;
            _navigationService = navigationService;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _userDialogs = userDialogs;

            LoginCommand = new TraceableCommand(Login, nameof(Login));
            ResendCommand = new TraceableCommand(Resend, nameof(Resend));
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // Arguments are resolved before anything else so that a later SignIn knows where to
            // go.
            SetArgs(arg);

            IsBusy = false;

            // Each visit starts again at the send-code step with an empty code and the matching
            // button text.
            HideVerificationCode();

            SetMessage(null);

            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private void SetArgs(object arg)
        {
            // A new LoginPageNavigationArgs wins. With any other or null argument, the earlier
            // arguments are kept. Only on a first visit with none does it fall back to NextPage
            // CableNotConnected.
            _args = arg as LoginPageNavigationArgs ?? _args ?? new LoginPageNavigationArgs()
            {
                NextPage = PageType.CableNotConnected
            };
        }

        /// <summary>
        /// Requests a new SMS without signing in. Every failure, including a rejected number, shows
        /// the generic error text.
        /// </summary>
        private async void Resend()
        {
            try
            {
                SetMessage(AppResources.Login_Resend_InProgress);

                SetIsBusyWithCommandExecutionNotification(true);

                var isConnected = await _connectivityStatusAccessor.IsConnected();
                if (!isConnected)
                {
                    await _userDialogs.AlertAsync(AppResources.InternetConnectionRequired, null, AppResources.Ok);
                    // Returning here still runs the finally block, so IsBusy is cleared.
                    return;
                }

                await AuthenticateBySms();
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

        /// <summary>
        /// The first step sends the verification code; once the code field is shown, the code signs
        /// the user in. A rejected code shows its message in place of the in-progress text.
        /// </summary>
        private async void Login()
        {
            try
            {
                SetMessage(AppResources.Login_InProgress);
                SetIsBusyWithCommandExecutionNotification(true);

                if (!await _connectivityStatusAccessor.IsConnected())
                {
                    await _userDialogs.AlertAsync(AppResources.InternetConnectionRequired, null, AppResources.Ok);
                    // Clears the in-progress text so that only the alert explains why nothing
                    // happened.
                    SetMessage(null);
                    return;
                }

                // The visible code field means a code was already sent, so this tap signs in
                // rather than asking for another SMS.
                if (VerificationCodeVisible)
                    await SignIn();
                else
                    await AuthenticateBySms();
            }
            catch (UserAuthenticationException e)
            {
                // A WrongPassword result becomes the localized invalid-code text. Any other login
                // result shows the exception's own message.
                SetMessage(e.LoginResult == CustomerLoginResults.WrongPassword ? AppResources.Login_InvalidVerificationCode : e.Message);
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

        private async Task AuthenticateBySms()
        {
            // The service returns a status rather than throwing for ordinary outcomes, so this
            // method decides the next step itself.
            var status = await _userService.AuthenticateBySms(PhoneNumber);

            // Only VerificationSent moves on to the code step. Any other status returns to the
            // send-code step and clears the code.
            if (status == SmsAuthenticationStatus.VerificationSent)
                ShowVerificationCode();
            else
                HideVerificationCode();

            // The resource key is built from the enum name. For example, VerificationSent looks up
            // SMS_Login_AuthStatus_VerificationSent.
            SetMessage(TranslateHelper.GetString($"SMS_Login_AuthStatus_{status}"));
        }

        private async Task SignIn()
        {
            // If sign-in throws, navigation is skipped and Login's catch blocks show the message.
            await _userService.SignInBySmsProvider(PhoneNumber, VerificationCode);

            await _navigationService.NavigateAsync(_args.NextPage, _args.NextPageArguments);

            // Runs only after navigation has succeeded.
            SetMessage(null);
        }

        private void ShowVerificationCode()
        {
            // The code is cleared on both step changes so that a code typed for an earlier SMS is
            // never sent.
            VerificationCode = null;
            VerificationCodeVisible = true;

            LoginButtonText = AppResources.Login_Button;
        }

        private void HideVerificationCode()
        {
            VerificationCode = null;
            VerificationCodeVisible = false;

            LoginButtonText = AppResources.Login_Button_SendVerificationCode;
        }

        private void SetMessage(string error)
        {
            HasMessage = !string.IsNullOrEmpty(error);
            Message = error;
        }

        /// <summary>
        /// IsBusy lives in the base class, and CanLogin reads it, so the notification has to be
        /// raised here by hand.
        /// </summary>
        private void SetIsBusyWithCommandExecutionNotification(bool value)
        {
            IsBusy = value;
            OnPropertyChanged(nameof(CanLogin));
        }
    }
}

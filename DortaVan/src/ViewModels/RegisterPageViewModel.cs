/*
 * Gathers a customer's registration details through bound properties and sends them to the user
 * service when RegisterCommand runs. CanRegister is recomputed and re-announced whenever an input
 * or the busy state changes, so bindings can enable the action only for a complete,
 * not-in-progress form. Navigation arguments arrive in OnNavigatedToAsync and are kept for use
 * after registration. Register checks connectivity, shows a loading indicator while the request is
 * sent, and then hands the result to HandleRegistrationSuccess to choose an alert and a
 * destination. Failures are turned into alerts rather than propagated.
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
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    public class RegisterPageViewModel : PageViewModel
    {
        private readonly IUserService _userService;
        private readonly INavigationService _navigationService;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly IUserDialogs _userDialogs;
        private string _email;
        private string _password;
        private string _firstName;
        private string _lastName;
        private string _phone;
        /// <summary>
        /// Nothing in this class computes this flag; it is set from outside and only read by
        /// CanRegister.
        /// </summary>
        private bool _isEmailValid;
        /// <summary>
        /// Kept from the last navigation; later read for the next page and filled with the typed
        /// credentials before going to login.
        /// </summary>
        private LoginPageNavigationArgs _args;

        public bool IsEmailValid
        {
            get => _isEmailValid;
            set
            {
                this.SetProperty(ref _isEmailValid, value);
                // Each setter here also raises a change for CanRegister, because that property is
                // computed from the backing fields and cannot notify by itself.
                OnPropertyChanged(nameof(CanRegister));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                this.SetProperty(ref _email, value);
                OnPropertyChanged(nameof(CanRegister));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                this.SetProperty(ref _password, value);
                OnPropertyChanged(nameof(CanRegister));
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                this.SetProperty(ref _firstName, value);
                OnPropertyChanged(nameof(CanRegister));
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                this.SetProperty(ref _lastName, value);
                OnPropertyChanged(nameof(CanRegister));
            }
        }

        public string Phone
        {
            get => _phone;
            set
            {
                this.SetProperty(ref _phone, value);
                OnPropertyChanged(nameof(CanRegister));
            }
        }

        /// <summary>
        /// Example: all five strings filled but IsEmailValid false gives false; a null or empty
        /// field, or IsBusy during a request, also gives false, which blocks a second submit.
        /// </summary>
        public bool CanRegister => !string.IsNullOrEmpty(_email) && _isEmailValid && !string.IsNullOrEmpty(_firstName) && !string.IsNullOrEmpty(_lastName) && !string.IsNullOrEmpty(_phone) && !string.IsNullOrEmpty(_password) && !IsBusy;

        public ICommand RegisterCommand { get; }

        public RegisterPageViewModel(IUserService userService, INavigationService navigationService, IConnectivityStatusAccessor connectivityStatusAccessor, IUserDialogs userDialogs)
        {
            _userService = userService;
            _navigationService = navigationService;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _userDialogs = userDialogs;
            RegisterCommand = new TraceableCommand(Register, nameof(Register));
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // A direct cast: an argument of any other type throws InvalidCastException, while null
            // is stored as null.
            _args = (LoginPageNavigationArgs)arg;
            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private async void Register()
        {
            try
            {
                // Busy is raised before the connectivity check so CanRegister is false for the
                // whole attempt; the finally block clears it on every exit, including the offline
                // early return.
                SetIsBusyWithCommandExecutionNotification(true);

                if (!await _connectivityStatusAccessor.IsConnected())
                {
                    await _userDialogs.AlertAsync(AppResources.InternetConnectionRequired, okText: AppResources.Ok);
                    return;
                }

                var result = await RegisterUser();
                await HandleRegistrationSuccess(result);
            }
            catch (UserRegistrationException ex)
            {
                // The server's error messages are joined one per line with CRLF into the localized
                // text; C# requires this specific handler to come before the general one.
                await _userDialogs.AlertAsync(string.Format(AppResources.Error_RegistrationError, string.Join("\r\n", ex.Errors)), AppResources.Error, AppResources.Ok);
                return;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and shown only as a generic alert, without its
                // details.
                Logger.Error(ex, "Error!");
                await _userDialogs.AlertAsync(AppResources.Error_Occured, AppResources.Error, AppResources.Ok);
                return;
            }
            finally
            {
                SetIsBusyWithCommandExecutionNotification(false);
            }
        }

        /// <summary>
        /// On Success it navigates to the page the arguments name; the other results navigate to login.
        /// Unknown values throw, which the caller's general handler turns into a generic alert.
        /// </summary>
        private async Task HandleRegistrationSuccess(UserRegistrationType userRegistrationType)
        {
            if (userRegistrationType == UserRegistrationType.Success)
            {
                await _userDialogs.AlertAsync(AppResources.Register_Succesful, okText: AppResources.Ok);
                await _navigationService.NavigateAsync(_args.NextPage, _args.NextPageArguments);
                return;
            }
            else if (userRegistrationType == UserRegistrationType.AdminApprovalRequired)
            {
                await _userDialogs.AlertAsync(AppResources.Register_AdminApproval, okText: AppResources.Ok);
            }
            else if (userRegistrationType == UserRegistrationType.EmailVerificationRequired)
            {
                await _userDialogs.AlertAsync(AppResources.Register_EmailVerification, okText: AppResources.Ok);
            }
            else
            {
                throw new InvalidOperationException("Not supported registration type");
            }

            // The copy goes into the same args instance that is then passed to the login page, so
            // that page receives the email and password just entered.
            _args.Email = Email;
            _args.Password = Password;
            await _navigationService.NavigateAsync(PageType.Login, _args);
        }

        private async Task<UserRegistrationType> RegisterUser()
        {
            // Disposing the loading indicator when the using block exits, after the request
            // returns or throws, removes it before any result or error alert appears.
            using (var loading = _userDialogs.Loading(AppResources.Register_InProgress))
            {
                var registrationRequest = CreateRegistrationRequest();
                return await _userService.Register(registrationRequest);
            }
        }

        private void SetIsBusyWithCommandExecutionNotification(bool value)
        {
            // CanRegister reads IsBusy, so it has to be re-announced alongside the busy change.
            IsBusy = value;
            OnPropertyChanged(nameof(CanRegister));
        }

        private RegisterCustomerRequest CreateRegistrationRequest()
        {
            // Takes the property values as they are at this moment; edits made later do not change
            // the request being sent.
            return new RegisterCustomerRequest()
            {
                FirstName = FirstName,
                LastName = LastName,
                Phone = Phone,
                Credentials = new UserCredentials()
                {
                    Email = Email,
                    Password = Password
                }
            };
        }
    }
}

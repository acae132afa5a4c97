/*
 * Collects a feedback subject, message and contact email, then sends them to the backend together
 * with car and app details. OnNavigatedToAsync must run before Submit, because it stores the
 * navigation arguments (or a regular-feedback default) that CreateRequest reads, and it prefills
 * the fields from them and from the signed-in user's email. Every input setter and every busy
 * toggle re-announces CanSubmit, which requires all three fields, an externally set email-valid
 * flag and no submission in progress. Submit builds the request, checks connectivity, posts it and
 * reports the outcome in an alert, and its finally block clears the busy state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Backend;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using Acr.UserDialogs;
using DortaVan.Ecu.Common;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    public class FeedbackPageViewModel: PageViewModel
    {
        private readonly IBackendService _backendService;
        private readonly IDCANService _dCANService;
        private readonly IAppContext _appContext;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly ICarsService _carsService;
        private readonly IUserDialogs _userDialogs;
        private FeedbackPageNavigationArgs _args;
        private string _subject;
        private string _customerEmail;
        private string _message;
        /// <summary>
        /// Set from outside, since nothing here validates the address; CanSubmit stays false until
        /// this flag is true.
        /// </summary>
        private bool _isCustomerEmailValid;


        public bool IsCustomerEmailValid
        {
            get => _isCustomerEmailValid;
            set
            {
                SetProperty(ref _isCustomerEmailValid, value);
                // CanSubmit is computed, so each input it reads must raise its change notification
                // explicitly.
                OnPropertyChanged(nameof(CanSubmit));
            }
        }

        public string Subject
        {
            get => _subject;
            set
            {
                SetProperty(ref _subject, value);
                OnPropertyChanged(nameof(CanSubmit));
            }
        }

        public string CustomerEmail
        {
            get => _customerEmail;
            set
            {
                SetProperty(ref _customerEmail, value);
                OnPropertyChanged(nameof(CanSubmit));
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                SetProperty(ref _message, value);
                OnPropertyChanged(nameof(CanSubmit));
            }
        }

        /// <summary>
        /// For example, a valid email and a subject with an empty message gives false, and so does
        /// any state while a submission is running.
        /// </summary>
        public bool CanSubmit =>
            !string.IsNullOrEmpty(_customerEmail) &&
            _isCustomerEmailValid &&
            !string.IsNullOrEmpty(_subject) &&
            !string.IsNullOrEmpty(_message) &&
            !IsBusy;

        public ICommand SubmitCommand { get; }

        public FeedbackPageViewModel(
            IBackendService backendService,
            IDCANService dCANService,
            IAppContext appContext,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            ICarsService carsService,
            IUserDialogs userDialogs
            )
        {
            _backendService = backendService;
            _dCANService = dCANService;
            _appContext = appContext;
            _carsService = carsService;
            _userDialogs = userDialogs;
            _connectivityStatusAccessor = connectivityStatusAccessor;

            SubmitCommand = new TraceableCommand(Submit, nameof(Submit));
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // Must come before the assignments below, which read _args.
            SetFeedbackViewModelArgs(arg);

            Subject = _args.Subject;
            Message = _args.Message;
            // Null when no user is signed in, which keeps CanSubmit false until an email is typed.
            CustomerEmail = _appContext.CurrentUser?.Context?.Credentials?.Email;

            // Resets a busy flag left over from an earlier visit so the form can be submitted
            // again.
            IsBusy = false;
            OnPropertyChanged(nameof(CanSubmit));

            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private async void Submit()
        {
            try
            {
                SetIsBusyWithCommandExecutionNotification(true);

                // The request is built before the connectivity check, so the car lookups still run
                // when offline.
                var request = await CreateRequest();

                if (!await _connectivityStatusAccessor.IsConnected())
                {
                    await _userDialogs.AlertAsync(AppResources.Data_YoureOffline, null, AppResources.Ok);
                    return;
                }

                var response = await _backendService.SendFeedback(request);

                // A null response and a false Success both fall through to the generic error
                // alert.
                if (response?.Success == true)
                {
                    await _userDialogs.AlertAsync(AppResources.Send_Feedback_Success, null, AppResources.Ok);
                    return;
                }

                await _userDialogs.AlertAsync(AppResources.Error_Occured, null, AppResources.Ok);
            }
            finally
            {
                // Also runs on the early offline return and when an exception escapes, so IsBusy
                // is reset on those exits too.
                SetIsBusyWithCommandExecutionNotification(false);
            }
        }

        private void SetIsBusyWithCommandExecutionNotification(bool value)
        {
            IsBusy = value;

            OnPropertyChanged(nameof(CanSubmit));
        }

        private async Task<FeedbackRequest> CreateRequest()
        {
            // Prefers the live connection and falls back to the last connected car; when neither
            // exists, the fingerprint and VIN fields are null.
            var car = await _dCANService.GetConnectedCar() ?? await _carsService.GetLastConnectedCar();

            // App-Version joins the version and build strings with " / ".
            var fields = new Dictionary<string, string>
            {
                ["System-Subject"] = _args.SystemSubject.ToString(),
                ["User-Subject"] = Subject,
                ["User-Email"] = CustomerEmail,
                ["User-Car-Fingerprint"] = car?.Fingerprint,
                ["User-Car-VIN"] = car?.VIN,
                ["App-Platform"] = Device.RuntimePlatform,
                ["App-Version"] = AppInfo.VersionString + " / " + AppInfo.BuildString
            };

            // Dictionary.Add throws on a duplicate key, so additional properties cannot reuse a
            // fixed field name such as "User-Email".
            if (_args.AdditionalProperties != null)
            {
                foreach (var property in _args.AdditionalProperties)
                {
                    fields.Add(property.Key, property.Value);
                }
            }

            return new FeedbackRequest
            {
                Message = Message,
                Fields = fields
            };
        }

        private void SetFeedbackViewModelArgs(object arg)
        {
            if (arg is FeedbackPageNavigationArgs feedbackViewModelArgs)
            {
                _args = feedbackViewModelArgs;
                return;
            }

            // Any other argument, including null, gives regular feedback with Subject, Message and
            // AdditionalProperties left at their defaults.
            _args = CreateDefaultArgs();
        }

        private FeedbackPageNavigationArgs CreateDefaultArgs()
        {
            return new FeedbackPageNavigationArgs
            {
                SystemSubject = SystemFeedbackSubject.RegularFeedback
            };
        }
    }
}

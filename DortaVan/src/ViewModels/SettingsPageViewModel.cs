/*
 * Drives the settings page, which edits exporter service credentials and the network preferences
 * for ENET and internet connections. OnNavigatedToAsync loads the non-File providers and the
 * stored network configuration, subscribes to each item's changes and clears the modified flag.
 * The three preference setters and the items' Modified property decide CanSubmit, which is
 * refreshed whenever either changes. Submit saves providers and preferences only when they were
 * edited, then navigates on. OnNavigatedFromAsync unsubscribes, clears the items and resets the
 * selections and flag, ready for the next visit.
 */
using Acr.UserDialogs;
using DortaVan.Flasher.Services.CarLogger.Exporters;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;
using DortaVan.Flasher.Services.NetworkPreferences;
using DortaVan.Localization.Resources;
using DortaVan.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace DortaVan.ViewModels
{
    public class SettingsPageViewModel : PageViewModel
    {
        private readonly IExporterProviderSettingsService _exporterProviderSettingsService;
        private readonly INavigationService _navigationService;
        private readonly INetworkPreferenceService _networkPreferenceService;
        private readonly IUserDialogs _userDialogs;

        private PreferenceTypeViewModel _selectedEnetPreference;
        private PreferenceTypeViewModel _selectedInternetPreference;

        private ObservableCollection<ExternalServiceItemViewModel> _externalServiceItems;
        private ObservableCollection<PreferenceTypeViewModel> _enetPreferenceTypes;
        private ObservableCollection<PreferenceTypeViewModel> _internetPreferenceTypes;
        /// <summary>
        /// Set to true by the three preference setters whenever a value actually changes, and reset
        /// to false after loading and on leaving, so it records only the user's edits.
        /// </summary>
        private bool _preferenceConfigurationModified;
        private bool _enetInternetPreferenceEnabled;

        private Models.PageType _previousPage;

        public ObservableCollection<PreferenceTypeViewModel> EnetPreferenceTypes
        {
            get => _enetPreferenceTypes;
            private set => SetProperty(ref _enetPreferenceTypes, value);
        }

        public ObservableCollection<PreferenceTypeViewModel> InternetPreferenceTypes
        {
            get => _internetPreferenceTypes;
            private set => SetProperty(ref _internetPreferenceTypes, value);
        }

        public bool EnetInternetPreferenceEnabled
        {
            get => _enetInternetPreferenceEnabled;
            set
            {
                // The change notifications below are raised even when the value is equal, so
                // CanSubmit is re-evaluated on every assignment.
                if (_enetInternetPreferenceEnabled != value)
                {
                    _enetInternetPreferenceEnabled = value;
                    _preferenceConfigurationModified = true;
                }

                OnPropertyChanged();
                OnPropertyChanged(nameof(CanSubmit));
            }
        }

        public PreferenceTypeViewModel SelectedInternetPreference
        {
            get => _selectedInternetPreference;
            set
            {
                if (_selectedInternetPreference != value)
                {
                    _selectedInternetPreference = value;
                    _preferenceConfigurationModified = true;
                }
                
                OnPropertyChanged();
                OnPropertyChanged(nameof(CanSubmit));
            }
        }

        public PreferenceTypeViewModel SelectedEnetPreference
        {
            get => _selectedEnetPreference;
            set
            {
                if (_selectedEnetPreference != value)
                {
                    _selectedEnetPreference = value;
                    _preferenceConfigurationModified = true;
                }

                OnPropertyChanged();
                OnPropertyChanged(nameof(CanSubmit));
            }
        }

        public ObservableCollection<ExternalServiceItemViewModel> ExternalServiceItems
        {
            get => _externalServiceItems;
            set => SetProperty(ref _externalServiceItems, value);
        }

        /// <summary>
        /// Evaluated on every read rather than stored; each place that changes its inputs raises a
        /// notification for it by hand.
        /// </summary>
        public bool CanSubmit
        {
            get
            {
                if (IsBusy)
                    return false;

                // ExternalServiceItems starts as an empty collection and is cleared rather than
                // nulled, so Any does not meet a null list in this class's own code.
                return ExternalServiceItems.Any(si => si.Modified) || _preferenceConfigurationModified;
            }
        }

        public ICommand SubmitCommand { get; }
        public ICommand ShowConfigureWifiInSettingsPromptCommand { get; }
        public ICommand ShowEnetInternetPreferenceInfoCommand { get; }
        public ICommand ShowDualEcuLoggingInfoCommand { get; }

        public SettingsPageViewModel(IExporterProviderSettingsService exporterProviderSettingsService,
                                     INavigationService navigationService,
                                     INetworkPreferenceService networkPreferenceService,
                                     IUserDialogs userDialogs)
        {
            _exporterProviderSettingsService = exporterProviderSettingsService;
            _navigationService = navigationService;
            _networkPreferenceService = networkPreferenceService;
            _userDialogs = userDialogs;
            // Gives CanSubmit an empty list to query before the first navigation.
            _externalServiceItems = new ObservableCollection<ExternalServiceItemViewModel>();

            SubmitCommand = new TraceableCommand(Submit, nameof(Submit));
            ShowConfigureWifiInSettingsPromptCommand = new TraceableCommand(ShowConfigureWifiInSettingsPrompt, nameof(ShowConfigureWifiInSettingsPrompt));
            ShowEnetInternetPreferenceInfoCommand = new TraceableCommand(ShowEnetInternetPreferenceInfo, nameof(ShowEnetInternetPreferenceInfo));
            ShowDualEcuLoggingInfoCommand = new TraceableCommand(ShowDualEcuLoggingInfo, nameof(ShowDualEcuLoggingInfo));

            // Each list holds exactly two fixed entries; the stored configuration is matched to
            // them by casting PreferenceType back to the matching enum.
            InternetPreferenceTypes = new ObservableCollection<PreferenceTypeViewModel>
            {
                new PreferenceTypeViewModel(InternetConnectionPreferenceType.WiFi),
                new PreferenceTypeViewModel(InternetConnectionPreferenceType.Cellular)
            };

            EnetPreferenceTypes = new ObservableCollection<PreferenceTypeViewModel>
            {
                new PreferenceTypeViewModel(EnetConnectionPreferenceType.WiFi),
                new PreferenceTypeViewModel(EnetConnectionPreferenceType.Ethernet)
            };
        }

        public override async Task OnNavigatedToAsync(Models.PageType previousPage, object arg)
        {
            _previousPage = previousPage;

            // File providers are filtered out here. They are never shown and never passed to
            // SetProviderSettings.
            var providerApis = await _exporterProviderSettingsService.GetAll();

            var externalServicesItems = providerApis
                .Where(x => x.Type != ExporterProviderType.File)
                .Select(s => new ExternalServiceItemViewModel(s))
                .ToList();

            ExternalServiceItems = new ObservableCollection<ExternalServiceItemViewModel>(externalServicesItems);
            // Each item's PropertyChanged is hooked so a change to Modified refreshes CanSubmit;
            // OnNavigatedFromAsync removes these handlers.
            ExternalServiceItems.ForEach(vm => vm.PropertyChanged += OnItemPropertyChanged);

            var configuration = await _networkPreferenceService.GetConfiguration();
            // FirstOrDefault gives null when the stored value matches neither entry; Submit then
            // keeps the stored value for that field.
            SelectedEnetPreference = EnetPreferenceTypes.FirstOrDefault(x => (EnetConnectionPreferenceType)x.PreferenceType == configuration.EnetPreference);
            SelectedInternetPreference = InternetPreferenceTypes.FirstOrDefault(x => (InternetConnectionPreferenceType)x.PreferenceType == configuration.InternetPreference);
            EnetInternetPreferenceEnabled = configuration.Enabled;
            // Assigning the three properties above sets the modified flag, so it is reset here so
            // that loaded values do not count as user edits.
            _preferenceConfigurationModified = false;

            OnPropertyChanged(nameof(CanSubmit));
        }

        public override Task OnNavigatedFromAsync(Models.PageType nextPage)
        {
            // Handlers are removed before Clear so that the discarded items no longer raise
            // CanSubmit updates here.
            ExternalServiceItems?.ForEach(vm => vm.PropertyChanged -= OnItemPropertyChanged);
            ExternalServiceItems?.Clear();

            // These property assignments set the modified flag again, which the following line
            // clears.
            SelectedEnetPreference = null;
            SelectedInternetPreference = null;
            EnetInternetPreferenceEnabled = false;
            _preferenceConfigurationModified = false;

            return base.OnNavigatedFromAsync(nextPage);
        }

        private async void ShowDualEcuLoggingInfo(object obj)
        {
            await _userDialogs.AlertAsync(AppResources.DualEcuLogging_Info);
        }

        private async void ShowEnetInternetPreferenceInfo(object obj)
        {
            await _userDialogs.AlertAsync(AppResources.EnetInternetSwitchPreference_Info);
        }

        private async void ShowConfigureWifiInSettingsPrompt(object obj)
        {
            await _networkPreferenceService.ShowConfigureWifiInSettingsPrompt();
        }

        /// <summary>
        /// Only changes to Modified affect CanSubmit; other item properties are ignored.
        /// </summary>
        private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ExternalServiceItemViewModel.Modified))
            {
                OnPropertyChanged(nameof(CanSubmit));
            }
        }

        /// <summary>
        /// Setting IsBusy first makes CanSubmit false for the whole run, so the submit action is
        /// disabled until the finally block.
        /// </summary>
        private async void Submit()
        {
            try
            {
                IsBusy = true;
                OnPropertyChanged(nameof(CanSubmit));

                // If any item is modified, every listed provider is sent, including the unchanged
                // ones.
                if (ExternalServiceItems.Any(x => x.Modified))
                {
                    var providers = ExternalServiceItems.Select(si => si.GetModel()).ToList();

                    // A User provider with an empty API key aborts the whole submit before
                    // anything is saved, including network preferences. The finally block still
                    // clears IsBusy.
                    if (providers.Any(c => c.AuthenticationType == ExporterProviderAuthenticationType.User &&
                                           string.IsNullOrEmpty(c.UserApiKey)))
                    {
                        await _userDialogs.AlertAsync(AppResources.ExternalServices_ApiKeyMustBeFilled, AppResources.Error, AppResources.Ok);
                        return;
                    }

                    await _exporterProviderSettingsService.SetProviderSettings(providers);
                }

                if (_preferenceConfigurationModified)
                {
                    // The stored configuration is reloaded and only these three fields are
                    // overwritten. A selection left empty keeps the stored value.
                    var networkConfiguration = await _networkPreferenceService.GetConfiguration();
                    networkConfiguration.EnetPreference = (EnetConnectionPreferenceType?)SelectedEnetPreference?.PreferenceType ?? networkConfiguration.EnetPreference;
                    networkConfiguration.InternetPreference = (InternetConnectionPreferenceType?)SelectedInternetPreference?.PreferenceType ?? networkConfiguration.InternetPreference;
                    // Enabled is always written from the field, unlike the two selections, which
                    // fall back to the stored values.
                    networkConfiguration.Enabled = _enetInternetPreferenceEnabled;
                    await _networkPreferenceService.ApplyConfiguration(networkConfiguration);
                }

                // When the page was reached from Login, the user moves forward to
                // CableNotConnected instead of returning to Login.
                if (_previousPage == Models.PageType.Login)
                {
                    await _navigationService.NavigateAsync(Models.PageType.CableNotConnected);
                    return;
                }

                await _navigationService.NavigateToPreviousAsync();
            }
            finally
            {
                IsBusy = false;
                OnPropertyChanged(nameof(CanSubmit));
            }
        }
    }
}

/*
 * Wraps one exporter provider's API settings for editing. The constructor builds a localized list
 * of the allowed authentication types, and the AuthenticationType and ApiKey setters write
 * straight into the wrapped settings object, which GetModel returns as the same instance. ApiKey
 * sets Modified only when the key actually changes. Choosing Anonymous clears the key through
 * ApiKey, so a cleared key also flags the item. ShouldPresentApiKeyInput is read from the settings
 * and announced whenever the authentication type changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DortaVan.Ecu.Common;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;
using DortaVan.Localization;
using Xamarin.Essentials;

namespace DortaVan.ViewModels
{
    public class ExternalServiceItemAuthTypeViewModel
    {
        public ExporterProviderAuthenticationType Type { get; }
        public string Translation { get; }

        public ExternalServiceItemAuthTypeViewModel(ExporterProviderAuthenticationType type)
        {
            Type = type;
            // The localization key is built from the enum member name, so a User type looks up
            // "ExternalServiceAuthType_User".
            Translation = TranslateHelper.GetString($"ExternalServiceAuthType_{type}");
        }
    }

    public class ExternalServiceItemViewModel : BaseViewModel
    {
        private bool _modified = false;
        private ObservableCollection<ExternalServiceItemAuthTypeViewModel> _authTypes;
        private readonly ExporterProviderApiSettings _model;
        
        public ICommand RetrieveApiKeyCommand { get; }

        public string ServiceName => TranslateHelper.GetString($"ExternalService_{_model.Type}");

        public ObservableCollection<ExternalServiceItemAuthTypeViewModel> AuthTypes
        {
            get => _authTypes;
            set => SetProperty(ref _authTypes, value);
        }

        public ExternalServiceItemAuthTypeViewModel AuthenticationType
        {
            // When the stored type is not in AuthTypes, the first listed type is shown without
            // being written back to the settings; an empty list yields null.
            get => AuthTypes.FirstOrDefault(vm => vm.Type == _model.AuthenticationType) ?? AuthTypes.FirstOrDefault();
            set
            {
                // A null selection resets to the first allowed type, or User when no allowed
                // types exist; the nullable cast lets FirstOrDefault yield null instead of the
                // enum's default.
                _model.AuthenticationType = value?.Type ?? _model.AllowedAuthenticationTypes
                    ?.Select(s => (ExporterProviderAuthenticationType?)s)
                    .FirstOrDefault() ?? ExporterProviderAuthenticationType.User;

                OnPropertyChanged(nameof(AuthenticationType));
                OnPropertyChanged(nameof(ShouldPresentApiKeyInput));

                // Switching to Anonymous clears the stored key, which also sets Modified when a key was
                // present.
                if (_model.AuthenticationType == ExporterProviderAuthenticationType.Anonymous)
                {
                    ApiKey = null;
                }
            }
        }

        public string ApiKey
        {
            get => _model.UserApiKey;
            set
            {
                // Comparing first means assigning the same key again, including null over null,
                // neither sets Modified nor raises a change notification.
                if (_model.UserApiKey != value)
                {
                    _model.UserApiKey = value;
                    Modified = true;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Derived entirely from the settings, so it raises no notification of its own; the
        /// AuthenticationType setter announces it.
        /// </summary>
        public bool ShouldPresentApiKeyInput => _model.AuthenticationType == ExporterProviderAuthenticationType.User;

        public bool Modified { get => _modified; set => SetProperty(ref _modified, value); }

        public ExternalServiceItemViewModel(ExporterProviderApiSettings model)
        {
            _model = model;
            
            // A null AllowedAuthenticationTypes becomes an empty collection, so the
            // AuthenticationType getter returns null instead of throwing.
            var authTypes = model.AllowedAuthenticationTypes
                ?.Select(s => new ExternalServiceItemAuthTypeViewModel(s))
                ?? Enumerable.Empty<ExternalServiceItemAuthTypeViewModel>();
            AuthTypes = new ObservableCollection<ExternalServiceItemAuthTypeViewModel>(authTypes);
            
            RetrieveApiKeyCommand = new TraceableCommand(RetrieveApiKey, nameof(RetrieveApiKey));
        }

        public ExporterProviderApiSettings GetModel()
        {
            return _model;
        }

        /// <summary>
        /// The Uri constructor throws when the retrieval link is null or not an absolute URI.
        /// </summary>
        private async void RetrieveApiKey()
        {
            await Launcher.OpenAsync(new Uri(_model.UserApiKeyRetrievalLink));
        }
    }
}

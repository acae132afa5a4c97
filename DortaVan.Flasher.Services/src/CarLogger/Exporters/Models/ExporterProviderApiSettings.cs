/*
 * Holds one exporter's API settings, chooses which key to send from the selected authentication
 * type, and makes independent copies.
 */
using System.Linq;

namespace DortaVan.Flasher.Services.CarLogger.Exporters.Models
{
    public class ExporterProviderApiSettings
    {
        public ExporterProviderType Type { get; set; }
        public ExporterProviderAuthenticationType AuthenticationType { get; set; }
        public string UserApiKeyRetrievalLink { get; set; }
        public string UserApiKey { get; set; }
        public string AnonymousApiKey { get; set; }
        public ExporterProviderAuthenticationType[] AllowedAuthenticationTypes { get; set; }

        public string GetApiKey()
        {
            // Anonymous yields AnonymousApiKey; any other type, User included, yields UserApiKey,
            // which stays null until a user key is saved.
            if (AuthenticationType == ExporterProviderAuthenticationType.Anonymous)
            {
                return AnonymousApiKey;
            }

            return UserApiKey;
        }

        /// <summary>
        /// ToArray gives the copy its own array, so changes to it do not reach the original; a null
        /// array stays null.
        /// </summary>
        public ExporterProviderApiSettings Clone()
        {
            return new ExporterProviderApiSettings
            {
                AnonymousApiKey = AnonymousApiKey,
                AuthenticationType = AuthenticationType,
                Type = Type,
                UserApiKey = UserApiKey,
                UserApiKeyRetrievalLink = UserApiKeyRetrievalLink,
                AllowedAuthenticationTypes = AllowedAuthenticationTypes?.ToArray(),
            };
        }
    }
}

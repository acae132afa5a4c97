/*
 * Wraps a private list of exporter API settings as a read-only collection that can still be merged
 * in place. Default builds the two built-in entries used when nothing is cached. Update copies the
 * user-editable fields from incoming settings onto the entry of the same type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Flasher.Services.CarLogger.Exporters.Models
{
    public class ExporterProviderApiSettingsCollection : IReadOnlyCollection<ExporterProviderApiSettings>
    {
        private List<ExporterProviderApiSettings> _list;

        public ExporterProviderApiSettingsCollection(ICollection<ExporterProviderApiSettings> items)
        {
            // Copying into a new list means later changes to the caller's collection do not affect
            // this one; null gives an empty collection.
            _list = items?.ToList() ?? new List<ExporterProviderApiSettings>();
        }

        public void Update(IReadOnlyCollection<ExporterProviderApiSettings> exporterProviderApiSettings)
        {
            foreach (var settings in exporterProviderApiSettings)
            {
                // Each incoming type must already be in the list, otherwise existing is null and
                // the assignment throws. If a type appears twice in the input, the later entry
                // wins.
                var existing = _list.FirstOrDefault(l => l.Type == settings.Type);
                // Only AuthenticationType and UserApiKey are taken over; links, the anonymous key
                // and the allowed types keep their stored values.
                existing.AuthenticationType = settings.AuthenticationType;
                existing.UserApiKey = settings.UserApiKey;
            }
        }

        public ExporterProviderApiSettings this[int index] => _list[index];

        public int Count => _list.Count;

        public IEnumerator<ExporterProviderApiSettings> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Both entries start with Anonymous authentication and no user key.
        /// </summary>
        public static ExporterProviderApiSettingsCollection Default()
        {
            var items = new List<ExporterProviderApiSettings>();
            items.Add(new ExporterProviderApiSettings
            {
                Type = ExporterProviderType.DortaVanLogsCloud,
                UserApiKeyRetrievalLink = "https://logs.vendor.example",
                AnonymousApiKey = "anonymous",
                AuthenticationType = ExporterProviderAuthenticationType.Anonymous,
                UserApiKey = null,
                AllowedAuthenticationTypes = new[] { ExporterProviderAuthenticationType.User },
            });
            items.Add(new ExporterProviderApiSettings
            {
                Type = ExporterProviderType.Spoolstreet,
                UserApiKeyRetrievalLink = "https://www.spoolstreet.com/account/api-keys/",
                AnonymousApiKey = "<SPOOLSTREET_ANONYMOUS_API_KEY>",
                AuthenticationType = ExporterProviderAuthenticationType.Anonymous,
                UserApiKey = null,
                AllowedAuthenticationTypes = new[] { ExporterProviderAuthenticationType.User, ExporterProviderAuthenticationType.Anonymous }
            });

            return new ExporterProviderApiSettingsCollection(items);
        }
    }
}

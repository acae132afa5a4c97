/*
 * Uploads one log file through the Spoolstreet client using an API key and returns the view link
 * from the response; it needs internet. The key is fixed when Init runs, so the provider must be
 * initialized, as ExporterProvidersFactory.Create does, before Export is used.
 */
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Files;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Spoolstreet;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Services.CarLogger.Exporters.Providers
{
    public class SpoolstreetExporterProvider : BaseExporterProvider, IExporterApiProvider, IExporterProvider
    {
        private readonly ISpoolstreetClient _spoolstreetClient;
        private string _apiKey;

        public ExporterProviderType Type => ExporterProviderType.Spoolstreet;

        public SpoolstreetExporterProvider(
            IDirectoryPathFactory directoryPathFactory,
            ISpoolstreetClient spoolstreetClient,
            IConnectivityStatusAccessor connectivityStatusAccessor) :
            base(directoryPathFactory, connectivityStatusAccessor, true, LogManager.GetCurrentClassLogger())
        {
            _spoolstreetClient = spoolstreetClient;
        }

        public void Init(ExporterProviderApiSettings settings)
        {
            // GetApiKey picks the anonymous or the user key by the authentication type saved at
            // this moment; later changes to the settings need a new Init.
            _apiKey = settings.GetApiKey();
        }

        protected override async Task<string> ExportInternal(string vin, params string[] logFileNames)
        {
            // Only the first name is uploaded; Validate is what keeps users to a single selected
            // file.
            var filename = logFileNames.First();
            var filePath = GetFilePath(vin, filename);

            var response = await _spoolstreetClient.UploadFileAsync(_apiKey, filePath);

            // A null response, Success false, or an empty view URL each count as failure.
            if (response == null || !response.Success || string.IsNullOrEmpty(response.Graph?.ViewUrl))
            {
                throw new DortaVanException(AppResources.SpoolStreet_ApiProblem);
            }

            return response.Graph.ViewUrl;
        }

        public string Validate(string[] selectedItems)
        {
            // More than one selected item returns the localized message; null means the selection
            // is allowed.
            if (selectedItems.Length > 1)
            {
                return AppResources.Log_Share_MultipleFilesNotAvailable;
            }

            return null;
        }
    }
}

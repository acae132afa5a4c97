/*
 * Uploads log files to the logs cloud service as datalog packs and returns a public link; it needs
 * internet. Files are loaded with their attributes and grouped by the VIN in those attributes.
 * Each group is sent as one pack tagged with the current user's email. Failures inside the upload
 * loop are logged and replaced by a DortaVanException carrying a localized message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Files;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Client.Logs.Contract;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.CarLogger.Exporters.Models;
using DortaVan.Flasher.Services.LogsCloud;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using Newtonsoft.Json;
using NLog;
using System.Net;

namespace DortaVan.Flasher.Services.CarLogger.Exporters.Providers
{
    public class LogsCloudExporterProvider : BaseExporterProvider, IExporterApiProvider, IExporterProvider
    {
        private readonly ILoggerFileService _loggerFileService;
        private readonly ILogsCloudService _logsCloudService;
        private readonly IAppContext _appContext;
        private ExporterProviderAuthenticationType _authType;

        public ExporterProviderType Type => ExporterProviderType.DortaVanLogsCloud;

        public LogsCloudExporterProvider(
            IDirectoryPathFactory directoryPathFactory,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            ILoggerFileService loggerFileService,
            ILogsCloudService logsCloudService,
            IAppContext appContext)
            : base(directoryPathFactory, connectivityStatusAccessor, true, LogManager.GetCurrentClassLogger())
        {
            _loggerFileService = loggerFileService;
            _logsCloudService = logsCloudService;
            _appContext = appContext;
        }

        /// <summary>
        /// ExporterProvidersFactory.Create calls this with the entry of matching Type; only the
        /// authentication type is kept.
        /// </summary>
        public void Init(ExporterProviderApiSettings settings)
        {
            _authType = settings.AuthenticationType;
        }

        protected override async Task<string> ExportInternal(string vin, params string[] logFileNames)
        {
            // The files load concurrently, and the results keep the order of logFileNames; each
            // result carries attrs and the content cnt.
            var fileAttributes = await Task.WhenAll(logFileNames.Select(filename => _loggerFileService.GetFile(vin, filename)));
            // Files that have no attributes or no VIN all fall into one group keyed "-".
            var filesGroupedByVin = fileAttributes
                .GroupBy(f => f.attrs?.VIN ?? "-");

            string datalogUrl = "";
            try
            {
                foreach (var vinFiles in filesGroupedByVin)
                {
                    // The title falls back from the first file's attribute filename, to the first
                    // requested name, to "logger_file".
                    var title = vinFiles.First().attrs?.Filename ?? logFileNames?.FirstOrDefault() ?? "logger_file";
                    var request = new CreateDatalogPackRequest
                    {
                        VIN = vinFiles.Key ?? vin,
                        Title = title,
                        UserEmail = _appContext.CurrentUser.Context.Credentials.Email,
                        Files = vinFiles.Select(x => new DatalogPackFileDto
                        {
                            Content = x.cnt,
                            Filename = x.attrs?.Filename ?? title,
                            MapId = x.attrs?.MapId
                        }).ToList()
                    };

                    var result = await _logsCloudService.CreateDatalogPack(request);
                    if (string.IsNullOrEmpty(result?.DatalogId))
                    {
                        throw new DortaVanException(AppResources.DortaVanCloud_ApiProblem);
                    }

                    // The link is overwritten on each pass. Files from two VINs create two packs,
                    // but only the last group's link is returned; with no files the result is an
                    // empty string.
                    datalogUrl = GetPublicLogsCloudEndpoint() + "log/" + result.DatalogId;
                }

                return datalogUrl;
            }
            catch (HttpClientHandledException ex) when (ex.StatusCode == HttpStatusCode.UnprocessableEntity)
            {
                // Only a 422 response reaches this clause. It is reported as the API problem, and
                // C# does not pass this rethrow to the next catch.
                Logger.Info(ex, "Logs cloud rejected package");
                var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(ex.ErrorContent);
                throw new DortaVanException(AppResources.DortaVanCloud_ApiProblem);
            }
            catch (Exception ex)
            {
                // Other exceptions from the loop are logged as errors and replaced by the
                // unknown-problem message.
                Logger.Error(ex, "Error during logs cloud communication");
                throw new DortaVanException(AppResources.DortaVanCloud_ApiUnknownProblem);
            }
        }

        /// <summary>
        /// The link is this base plus "log/" plus the datalog id, so id "abc" gives base +
        /// "log/abc"; China retail mode uses a different base.
        /// </summary>
        private string GetPublicLogsCloudEndpoint()
        {
            if (_appContext.RetailMode == RetailModeEnum.China)
            {
                return "https://www.vendor.example/logs-china/";
            }

            return "https://logs.vendor.example/";
        }

        /// <summary>
        /// Null means any selection is accepted; several files are packed per VIN group.
        /// </summary>
        public string Validate(string[] selectedItems)
        {
            return null;
        }
    }
}

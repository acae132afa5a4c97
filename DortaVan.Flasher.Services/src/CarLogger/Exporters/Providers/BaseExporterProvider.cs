/*
 * Shared base for exporters. Export logs the request and refuses to run when the provider needs
 * internet and the connectivity check reports offline; otherwise it hands off to the subclass's
 * ExportInternal. GetFilePath turns a log file name into a path on disk for subclasses.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DortaVan.Files;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Services.CarLogger.Exporters.Providers
{
    public abstract class BaseExporterProvider
    {
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly bool _internetRequired;

        protected ILogger Logger { get; }

        public BaseExporterProvider(
            IDirectoryPathFactory directoryPathFactory,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            bool internetRequired,
            ILogger logger)
        {
            _directoryPathFactory = directoryPathFactory;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _internetRequired = internetRequired;
            Logger = logger;
        }

        public async Task<string> Export(string vin, params string[] logFileNames)
        {
            Logger.Info("Sharing {LogFileNames}...", logFileNames);

            // Providers built with internetRequired false skip the connectivity check entirely, so
            // they also work offline.
            if (_internetRequired && !await _connectivityStatusAccessor.IsConnected())
            {
                throw new DortaVanException(AppResources.InternetConnectionRequired);
            }

            return await ExportInternal(vin, logFileNames);
        }

        protected abstract Task<string> ExportInternal(string vin, params string[] logFileNames);

        protected string GetFilePath(string vin, string logFileName)
        {
            // For VIN "ABC" and "a.csv", GetCarLoggerPath("ABC")/a.csv is tried first, then
            // GetLoggerPath()/a.csv; if neither exists, the method throws.
            var filePath = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), logFileName);

            if (!File.Exists(filePath))
            {
                filePath = Path.Combine(_directoryPathFactory.GetLoggerPath(), logFileName);
            }

            if (File.Exists(filePath))
            {
                return filePath;
            }

            throw new Exception("File doesn't exist!");
        }
    }
}

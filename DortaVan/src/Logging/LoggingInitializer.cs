using System.Collections.Generic;
using System.IO;
using DortaVan.Files;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace DortaVan.Logging
{
    public class LoggingInitializer : ILoggingInitializer
    {
        /// <summary>Name of the data logger's logger and target (LoggerFileScope logs through it).</summary>
        public const string CsvLoggerName = "Logger";
        /// <summary>Name of the target of the app's own log file.</summary>
        public const string AppTargetName = "App";

        private readonly IEnumerable<ILayoutRenderer> _layoutRenderers;
        private readonly IDirectoryPathFactory _directoryPathFactory;

        public LoggingInitializer(IEnumerable<ILayoutRenderer> layoutRenderers, IDirectoryPathFactory directoryPathFactory)
        {
            _layoutRenderers = layoutRenderers;
            _directoryPathFactory = directoryPathFactory;
        }

        public void Initialize()
        {
            foreach (var renderer in _layoutRenderers)
            {
                LogManager.Setup().SetupExtensions(s => s.RegisterLayoutRenderer(renderer.Name, renderer.Create));
            }

            var config = new LoggingConfiguration();

            // Each CSV event carries "vin/filename" as logTimestamp: the file is <car logger folder>/<filename>.csv.
            var csvTarget = new FileTarget(CsvLoggerName)
            {
                FileName = Layout.FromMethod(CsvFilePath),
                Layout = "${message}"
            };
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, csvTarget, CsvLoggerName, true);

            var appTarget = new FileTarget(AppTargetName)
            {
                FileName = Path.Combine(_directoryPathFactory.GetDataPath(), "logs", "app.log"),
                Layout = "${longdate}|${level:uppercase=true}|${logger}|${app-user-id}|${app-context}|${message}${onexception:|${exception:format=tostring}}",
                ArchiveAboveSize = 1024 * 1024,
                MaxArchiveFiles = 5
            };
            config.AddRule(LogLevel.Info, LogLevel.Fatal, appTarget);

            LogManager.Configuration = config;
        }

        private object CsvFilePath(LogEventInfo logEvent)
        {
            var vinAndName = logEvent.Properties.TryGetValue("logTimestamp", out var value) ? value?.ToString() : null;
            var separator = vinAndName?.IndexOf('/') ?? -1;
            return separator < 0
                ? Path.Combine(_directoryPathFactory.GetLoggerPath(), (vinAndName ?? "logger") + ".csv")
                : Path.Combine(_directoryPathFactory.GetCarLoggerPath(vinAndName.Substring(0, separator)), vinAndName.Substring(separator + 1) + ".csv");
        }
    }
}

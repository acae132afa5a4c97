using System;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.ViewModels.Logger.Models
{
    /// <summary>
    /// The alert the alert item page edits: a new one for a module, or an existing one with the
    /// id of its row.
    /// </summary>
    public class LoggerAlertItemPageNavigationArgs
    {
        private LoggerAlertItemPageNavigationArgs(LoggerAlertUserConfiguration item, bool addMode, Guid correlationId)
        {
            Item = item;
            AddMode = addMode;
            CorrelationId = correlationId;
        }

        public LoggerAlertUserConfiguration Item { get; }
        public bool AddMode { get; }
        public Guid CorrelationId { get; }

        public static LoggerAlertItemPageNavigationArgs New(ModuleId moduleId) =>
            new LoggerAlertItemPageNavigationArgs(new LoggerAlertUserConfiguration { ModuleId = moduleId, Enabled = true }, true, Guid.NewGuid());

        public static LoggerAlertItemPageNavigationArgs Edit(LoggerAlertUserConfiguration item, Guid correlationId) =>
            new LoggerAlertItemPageNavigationArgs(item, false, correlationId);
    }
}

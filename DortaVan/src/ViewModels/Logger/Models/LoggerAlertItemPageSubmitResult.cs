using System;
using DortaVan.Ecu.Logger.Configuration.User.Storage;

namespace DortaVan.ViewModels.Logger.Models
{
    /// <summary>The alert saved on the alert item page, new or the edit of the row with CorrelationId.</summary>
    public class LoggerAlertItemPageSubmitResult
    {
        public LoggerAlertItemPageSubmitResult(LoggerAlertUserConfiguration item, bool isNew, Guid correlationId)
        {
            Item = item;
            IsNew = isNew;
            CorrelationId = correlationId;
        }

        public LoggerAlertUserConfiguration Item { get; }
        public bool IsNew { get; }
        public Guid CorrelationId { get; }
    }
}

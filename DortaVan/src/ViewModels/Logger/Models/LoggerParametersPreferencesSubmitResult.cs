namespace DortaVan.ViewModels.Logger.Models
{
    /// <summary>Whether the logger preferences were saved, and whether the logger must restart to use them.</summary>
    public class LoggerParametersPreferencesSubmitResult
    {
        public LoggerParametersPreferencesSubmitResult(bool valid, bool shouldRestartLogger)
        {
            Valid = valid;
            ShouldRestartLogger = shouldRestartLogger;
        }

        public bool Valid { get; }
        public bool ShouldRestartLogger { get; }
    }
}

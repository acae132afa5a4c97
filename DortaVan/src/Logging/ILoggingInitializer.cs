namespace DortaVan.Logging
{
    public interface ILoggingInitializer
    {
        /// <summary>
        /// Sets up NLog: the app log, and the "Logger" target that writes the data logger's CSV files.
        /// </summary>
        void Initialize();
    }
}

/*
 * Handle for an open log file that accepts one message per call to append.
 */
namespace DortaVan.Flasher.Services.CarLogger
{
    public interface ILoggerFileScope
    {
        void AppendFile(string message);
    }
}

/*
 * Adds an NLog logger extension that writes an Info message with arguments unless the ignore flag
 * is set.
 */
using NLog;

namespace BrameVex.DiagProtocolInterface
{
    public static class LoggerExtensions
    {
        public static void LogInfo(this ILogger logger, string message, bool ignore, params object[] args)
        {
            if (!ignore)
            { 
                logger.Info(message, args);
            }
        }
    }
}

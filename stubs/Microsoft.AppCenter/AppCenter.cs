// Stands in for Microsoft.AppCenter's AppCenter and Microsoft.AppCenter.Analytics' Analytics: nothing is sent;
// each event is logged with the user id last set.
using NLog;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        internal static string UserId { get; private set; }

        /// <summary>Only kept: the logger calls this while rendering every log line, so it must not log.</summary>
        public static void SetUserId(string userId) => UserId = userId;
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static void TrackEvent(string name) => Logger.Info("Analytics event '{Name}' (user {UserId})", name, AppCenter.UserId ?? "none");
    }
}

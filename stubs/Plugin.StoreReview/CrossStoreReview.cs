// Stands in for Plugin.StoreReview's CrossStoreReview: this machine has no app store, so the review
// requests are logged.
using NLog;

namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        void RequestReview(bool testMode);
        void OpenStoreReviewPage(string appId);
    }

    public static class CrossStoreReview
    {
        public static IStoreReview Current { get; } = new StoreReview();

        private sealed class StoreReview : IStoreReview
        {
            private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

            public void RequestReview(bool testMode) => Logger.Info("App store review requested (test mode: {TestMode})", testMode);

            public void OpenStoreReviewPage(string appId) => Logger.Info("App store review page opened for {AppId}", appId);
        }
    }
}

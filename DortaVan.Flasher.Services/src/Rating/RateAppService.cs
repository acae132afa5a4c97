/*
 * Decides whether and when to ask the user to rate or review the app through the store review
 * plugin. Both prompts first pass the retail-mode and platform gate in CanReviewOrRate. The review
 * prompt also rolls a random chance and reads a per-user RateAppUserConfig stored as a user
 * attribute. It then asks through a confirm dialog and writes the updated config back through the
 * user service. Failures are logged and swallowed, so callers do not see an exception.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.NetworkPreferences;
using DortaVan.Flasher.Services.User;
using NLog;
using Plugin.StoreReview;
using Xamarin.Forms;

namespace DortaVan.Flasher.Services.Rating
{
    public class RateAppService : IRateAppService
    {
        /// <summary>
        /// User attribute key under which the serialized RateAppUserConfig is read and written.
        /// </summary>
        private const string RateAppUserConfigKey = "UserRatedAppKey";

        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IUserService _userService;

        private readonly IAppContext _appContext;

        private readonly INetworkPreferenceService _networkPreferenceService;

        private readonly IUserDialogs _userDialogs;

        /// <summary>
        /// One instance per service, so successive rolls in RandomizeReviewPrompt come from the
        /// same sequence.
        /// </summary>
        private readonly Random _random;

        public RateAppService(
            IUserService userService,
            IAppContext appContext,
            INetworkPreferenceService networkPreferenceService,
            IUserDialogs userDialogs
            )
        {
            _userService = userService;
            _appContext = appContext;
            _networkPreferenceService = networkPreferenceService;
            _userDialogs = userDialogs;
            _random = new Random();
        }

        public Task ShowRateAppPrompt()
        {
            try
            {
                if (!CanReviewOrRate())
                {
                    return Task.CompletedTask;
                }

                // Runs synchronously, and the method returns an already completed task on every
                // path.
                CrossStoreReview.Current.RequestReview(false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ShowRateAppPrompt exception");
            }

            return Task.CompletedTask;
        }

        public async Task ShowReviewAppPrompt()
        {
            try
            {
                if (!CanReviewOrRate())
                {
                    return;
                }

                var configAttr = await _userService.GetCurrentUserAttribute(RateAppUserConfigKey);
                var config = configAttr.GetTypedValue<RateAppUserConfig>();

                // All three must hold: the random roll succeeds, the user has not accepted before,
                // and any lock date has passed. The lock is compared in local time.
                if (RandomizeReviewPrompt()
                    && !config.UserReviewedApp
                    && (!config.RatePromptLock.HasValue || (config.RatePromptLock.HasValue && config.RatePromptLock.Value <= DateTime.Now))
                   )
                {
                    var yes =
                        await _userDialogs.ConfirmAsync(
                            DortaVan.Localization.Resources.AppResources.App_Review_Prompt,
                            DortaVan.Localization.Resources.AppResources.App_Review_Title,
                            DortaVan.Localization.Resources.AppResources.App_Review_Button,
                            DortaVan.Localization.Resources.AppResources.Remind_Me_Later);

                    if (yes)
                    {
                        Logger.Info("User accepted write review prompt");
                        // Accepting marks the user as reviewed, so later calls never prompt again.
                        // The network preference is set before the store page opens.
                        config.UserReviewedApp = true;
                        await _networkPreferenceService.SetNetworkPreferenceForInternetUse();
                        CrossStoreReview.Current.OpenStoreReviewPage(GetAppId());
                    }
                    else
                    {
                        config.UserReviewedApp = false;
                        // Declining or choosing remind me later suppresses the prompt for three
                        // days. For example, a decline at noon blocks prompts until noon three
                        // days later.
                        config.RatePromptLock = DateTime.Now.AddDays(3);

                        Logger.Info("User did not accept write review prompt. Setting lock to {Date}", config.RatePromptLock);
                    }

                    // Saving happens only after the branch finishes. If opening the store page
                    // throws, control jumps to the catch below and the updated config is not
                    // stored.
                    configAttr.SetTypedValue(config);
                    await _userService.SetCurrentUserAttribute(configAttr);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ShowReviewAppPrompt exception");
            }
        }

        private static string GetAppId()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return "YOUR_APP_STORE_ID";

                case Device.Android:
                    return "YOUR_ANDROID_PACKAGE_NAME";
            }

            // Platforms other than iOS and Android end up here; inside ShowReviewAppPrompt this
            // exception is caught and logged.
            throw new NotSupportedException();
        }

        public bool CanReviewOrRate()
        {
            // Only the China retail mode on Android disables prompting; every other combination
            // allows it.
            if (_appContext.RetailMode == RetailModeEnum.China && Device.RuntimePlatform == Device.Android)
            {
                return false;
            }

            return true;
        }

        private bool RandomizeReviewPrompt()
        {
            // Next(1, 100) returns 1 to 99. Of those, 15, 30, 45, 60, 75 and 90 pass, so about 6
            // in 99 calls (roughly 6%) show the prompt.
            return _random.Next(1, 100) % 15 == 0;
        }
    }
}

/*
 * Shows a translated message in an alert once per distinct text by storing a ComputeMd5Hex hash of
 * the text in preferences under a "motv."-prefixed key. Later calls compare against the stored
 * hash.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Localization;
using DortaVan.Localization.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DortaVan.Services
{
    public class MessageOfTheDayService : IMessageOfTheDayService
    {
        private readonly IUserDialogs _userDialogs;

        public MessageOfTheDayService(IUserDialogs userDialogs)
        {
            _userDialogs = userDialogs;
        }

        public async Task ShowIfRequired(string resourceKey)
        {
            var key = "motv." + resourceKey;
            var content = TranslateHelper.GetString(resourceKey);
            var msgHash = content.ComputeMd5Hex();
            // Editing the translation yields a new hash, so the changed message appears again. An
            // empty text is never shown.
            if (msgHash != Preferences.Get(key, string.Empty) && !string.IsNullOrEmpty(content))
            {
                //wait a bit before showing the message
                await Task.Delay(1500);
                
                //save message hash to show only once
                Preferences.Set(key, msgHash);

                //show message dialog
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The alert runs on the UI thread, and ShowIfRequired returns without waiting
                    // for the user to dismiss it.
                    await _userDialogs.AlertAsync(content, null, AppResources.Ok);
                });
            }
        }
    }
}

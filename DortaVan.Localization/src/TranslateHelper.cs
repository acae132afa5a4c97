using System;
using System.Globalization;
using System.Resources;

namespace DortaVan.Localization
{
    /// <summary>
    /// Helps to translate text at runtime.
    /// </summary>
    public static class TranslateHelper
    {
        /// <summary>
        /// Lazy defers building the ResourceManager until the first lookup and then shares that one
        /// instance; Lazy's default mode makes first creation thread-safe.
        /// </summary>
        private static readonly Lazy<ResourceManager> ResManager = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(Resources.AppResources).Assembly));
        /// <summary>
        /// Must match the full name of the embedded AppResources resource, or lookups find no
        /// resource set.
        /// </summary>
        private const string ResourceId = "DortaVan.Localization.Resources.AppResources";

        /// <summary> Tries to translate the given key in the application's resource file. </summary>
        /// <param name="key"> The key to be translated. </param>
        /// <returns> The translated value of the key. Returns the key itself, if its value could not be determined. Returns an empty string for a null key. </returns>
        public static string TryGetString(string key)
        {
            if (key == null) return "";

            // InstalledUICulture is the culture installed with the operating system, so this
            // ignores CurrentUICulture set on the running thread.
            var ci = CultureInfo.InstalledUICulture;
            // A key with no entry yields null, so the key itself is returned as the visible text.
            return ResManager.Value.GetString(key, ci) ?? key;
        }

        /// <summary>
        /// Translates a string with the AppResources file
        /// </summary>
        /// <param name="key">The string you want to translate</param>
        /// <returns>Returns the translated string</returns>
        public static string GetString(string key)
        {
            if (key == null) return "";

            var ci       = CultureInfo.InstalledUICulture;
            var resource = ResManager.Value.GetString(key, ci);
            return GetTranslatedText(key, ci, resource);
        }


        /// <summary>
        /// Returns the translation, or the key itself if no translation was found
        /// </summary>
        /// <param name="key">The string you want to translate</param>
        /// <param name="ci">The culture used for the lookup</param>
        /// <param name="translation">The translation found, or null</param>
        /// <returns>Returns the translated string</returns>
        private static string GetTranslatedText(string key, CultureInfo ci, string translation)
        {
            // A null translation means the key was not found; an empty translation is kept as is.
            if (translation == null)
            {
                translation = key;
            }

            return translation;
        }
    }
}

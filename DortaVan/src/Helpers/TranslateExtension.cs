using System;
using DortaVan.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Helpers
{
    /// <summary>
    /// {i18n:Translate Key}: the text of the key in AppResources, or the key itself when it has none.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider) => TranslateHelper.GetString(Text);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}

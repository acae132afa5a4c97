/*
 * Builds list-cell templates for the flash stage page. Three factory methods choose an icon and an
 * optional converter key, then share one builder. For each cell, that builder makes a horizontal
 * row holding a cached image and a label bound to the item itself. Resources are looked up on the
 * page first, then on the application.
 */
using DortaVan.Flasher.Services;
using DortaVan.ViewModels;
using DortaVan.Models;
using NLog;
using DortaVan.Ecu.Logger;
using Rg.Plugins.Popup.Extensions;
using DortaVan.CustomCode;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace DortaVan.Views;

public partial class BuyFlashStagePage : BasePage
{
    private DataTemplate CreateVersionItemTemplate()
    {
        // Only this template passes item text through a converter; the other two bind the item
        // unconverted.
        return CreateIconItemTemplate("oksmall.png", "VersionNameToTextConverter");
    }

    private DataTemplate CreateCheckedItemTemplate()
    {
        return CreateIconItemTemplate("oksmall.png", null);
    }

    private DataTemplate CreateResetItemTemplate()
    {
        return CreateIconItemTemplate("resetecusmall.png", null);
    }

    private DataTemplate CreateIconItemTemplate(string iconSource, string converterKey)
    {
        return new DataTemplate(() =>
        {
            // The lambda runs once per cell, so every cell gets its own label. The cast requires
            // the resource to hold a double.
            var label = new Label
            {
                FontSize = (double)FindStaticResource("SecondaryFontSize")
            };
            var converter = converterKey == null
                ? null
                : (IValueConverter)FindStaticResource(converterKey);
            label.SetBinding(Label.TextProperty, new Binding(".", converter: converter));

            return new ViewCell
            {
                View = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new CachedImage { Source = iconSource },
                        label
                    }
                }
            };
        });
    }

    private object FindStaticResource(string key)
    {
        // A page resource wins over an application resource with the same key.
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // If the key is missing here too, the indexer throws.
        return Application.Current.Resources[key];
    }
}

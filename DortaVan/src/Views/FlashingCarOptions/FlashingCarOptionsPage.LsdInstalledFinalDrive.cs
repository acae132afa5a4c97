/*
 * Builds the reusable view template for the LSD final drive setting: a translated caption beside a
 * small numeric entry whose text is bound to the item's LsdInstalledFinalDrive property.
 */
using DortaVan.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace DortaVan.Views.FlashingCarOptions
{
    public partial class FlashingCarOptionsPage : BasePage
    {
        private static DataTemplate CreateLsdInstalledFinalDriveTemplate()
        {
            // Each instantiation of the template runs this lambda, so every row gets its own
            // label, entry and layouts.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = (string)((IMarkupExtension)new TranslateExtension
                    {
                        Text = "FlashingCarOptionsPage_LsdInstalledFinalDrive"
                    }).ProvideValue(null)
                };

                var entry = new Entry
                {
                    Keyboard = Keyboard.Numeric,
                    IsTextPredictionEnabled = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 100d,
                    MaxLength = 5
                };
                // With no mode given, Entry text's default two-way binding applies against the
                // inherited BindingContext.
                entry.SetBinding(Entry.TextProperty, "LsdInstalledFinalDrive");

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // Label goes first and expands, pushing the entry to the right.
                row.Children.Add(label);
                row.Children.Add(entry);

                var container = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };
                container.Children.Add(row);

                return container;
            });
        }
    }
}

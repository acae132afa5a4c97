/*
 * Builds the list-item template for the exhaust flap on-the-fly max load option: a header with a
 * translated caption and a converted value, a small translated info line, and a slider. The value
 * label and the slider bind to the same ExhaustFlapOnTheFlyMaxLoad property on the item's binding
 * context. TranslateKey resolves text keys through TranslateExtension. FindPageResource looks up
 * converters and font sizes, checking the page before the application.
 */
using DortaVan.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    public partial class FlashingCarOptionsPage : BasePage
    {
        private DataTemplate CreateExhaustFlapOnTheFlyMaxLoadTemplate()
        {
            // The factory runs for each item built from the template, so every item gets its own
            // controls and bindings.
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var caption = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = TranslateKey("CO_ExhaustFlapOnTheFlyMaxLoad")
                };
                header.Children.Add(caption);

                var valueLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The label shows the value through the converter resource rather than the raw
                // slider number.
                valueLabel.SetBinding(Label.TextProperty, new Binding(
                    "ExhaustFlapOnTheFlyMaxLoad",
                    converter: (IValueConverter)FindPageResource("ExhaustFlapOnTheFlyLoadConverter")));
                header.Children.Add(valueLabel);

                container.Children.Add(header);

                var info = new Label
                {
                    FontSize = (OnIdiom<double>)FindPageResource("ExtraSmallFontSize"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = TranslateKey("CO_ExhaustFlapOnTheFlyMaxLoad_Info")
                };
                container.Children.Add(info);

                var slider = new Slider();
                // The range is 0 to 30. Slider's Value property binds two-way by default, so
                // dragging writes back to the property and the value label updates.
                slider.SetValue(Slider.MaximumProperty, 30d);
                slider.SetValue(Slider.MinimumProperty, 0d);
                slider.SetBinding(Slider.ValueProperty, new Binding("ExhaustFlapOnTheFlyMaxLoad"));
                container.Children.Add(slider);

                return container;
            });
        }

        private static string TranslateKey(string key)
        {
            var extension = new TranslateExtension { Text = key };
            // Calls the markup extension from code with no service provider and casts its result
            // to string.
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        private object FindPageResource(string key)
        {
            // A page resource overrides an application resource with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Returns null when neither dictionary has the key, and callers cast this result
            // directly.
            return null;
        }
    }
}

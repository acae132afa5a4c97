/*
 * Builds a data-template view in code with two labeled sliders that edit the
 * CustomCodeMenuDelayToEnter and CustomCodeMenuTimeout properties of the bound item. Each setting
 * gets a header row that shows the current value through a resource converter, a smaller info text
 * and a slider bound to the same property, so moving the slider updates the header. Converters and
 * font sizes come from FindResource, which searches the elements in parentValues before the
 * application resources. parentValues must therefore be set before LoadDataTemplate is called.
 */
using DortaVan.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    public partial class FlashingCarOptionsPage : BasePage
    {
        private sealed partial class CustomCodeMenuTemplate
        {
            /// <summary>
            /// Elements that FindResource searches in order; this must be non-null before
            /// LoadDataTemplate runs, or enumerating it throws.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Returns a new vertical StackLayout on each call; the bindings name no source, so
            /// they resolve against the BindingContext inherited where the layout is placed.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new StackLayout { Orientation = StackOrientation.Vertical };

                var delayToEnterHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
                delayToEnterHeader.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("CO_CustomCodeMenuDelayToEnter")
                });
                var delayToEnterValue = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                // Same path as the slider below; Slider.Value binds two-way by default, so
                // dragging writes the property and this label re-reads it through the converter.
                delayToEnterValue.SetBinding(Label.TextProperty,
                    new Binding("CustomCodeMenuDelayToEnter", converter: (IValueConverter)FindResource("CustomCodeMenuTime1Converter")));
                delayToEnterHeader.Children.Add(delayToEnterValue);
                root.Children.Add(delayToEnterHeader);

                root.Children.Add(new Label
                {
                    FontSize = (OnIdiom<double>)FindResource("ExtraSmallFontSize"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("CO_CustomCodeMenuDelayToEnter_Info")
                });

                var delayToEnterSlider = new Slider { Maximum = 50d, Minimum = 1d };
                delayToEnterSlider.SetBinding(Slider.ValueProperty, new Binding("CustomCodeMenuDelayToEnter"));
                root.Children.Add(delayToEnterSlider);

                var timeoutHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
                timeoutHeader.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("CO_CustomCodeMenuTimeout")
                });
                var timeoutValue = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                timeoutValue.SetBinding(Label.TextProperty,
                    new Binding("CustomCodeMenuTimeout", converter: (IValueConverter)FindResource("CustomCodeMenuTime10Converter")));
                timeoutHeader.Children.Add(timeoutValue);
                root.Children.Add(timeoutHeader);

                root.Children.Add(new Label
                {
                    FontSize = (OnIdiom<double>)FindResource("ExtraSmallFontSize"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("CO_CustomCodeMenuTimeout_Info")
                });

                // Timeout uses a range of 1 to 60 and is displayed through a different converter
                // than the delay.
                var timeoutSlider = new Slider { Maximum = 60d, Minimum = 1d };
                timeoutSlider.SetBinding(Slider.ValueProperty, new Binding("CustomCodeMenuTimeout"));
                root.Children.Add(timeoutSlider);

                return root;
            }

            private static string Translate(string key)
            {
                // Invokes the extension directly with no service provider and casts the result to
                // string.
                return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            private object FindResource(string key)
            {
                // The first element in parentValues whose own Resources holds the key wins, even
                // if a later element also defines it.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                // Fallback lookup; the indexer throws if the key is missing here as well.
                return Application.Current.Resources[key];
            }
        }
    }
}

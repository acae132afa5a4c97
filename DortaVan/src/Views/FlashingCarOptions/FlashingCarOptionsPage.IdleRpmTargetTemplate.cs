/*
 * Builds, in code, the view for the idle RPM target option: a base-target slider with a formatted
 * readout, a checkbox row bound to the IdleRpm6mt object, and a shaded panel of clutch settings
 * that is visible only while that object's IsChecked is true. LoadDataTemplate creates a new
 * element tree on each call. Every control is wired by a relative binding path, so the tree holds
 * no values of its own and shows whatever binding context it is given. Label text comes from a
 * translation markup extension, and value labels look up converters on the owning page's resources
 * first, then on the application's.
 */
using DortaVan.Helpers;
using DortaVan.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
	public partial class FlashingCarOptionsPage : BasePage
    {
        /// <summary>
        /// Keeps the owning page only so converter lookups can see that page's resources.
        /// </summary>
        private sealed class IdleRpmTargetTemplate
        {
            private readonly FlashingCarOptionsPage page;

            internal IdleRpmTargetTemplate(FlashingCarOptionsPage page)
            {
                this.page = page;
            }

            /// <summary>
            /// The paths below resolve against the returned root's binding context, which the
            /// caller supplies.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new StackLayout { Orientation = StackOrientation.Vertical };

                var baseHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
                baseHeader.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("FlashingCarOptionsPage_IdleRpmTargetBase")
                });
                var baseValue = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                // The label and the slider share the same path: the slider writes the raw double
                // and the label shows it through the converter.
                baseValue.SetBinding(Label.TextProperty, new Binding("IdleRpmTargetBase", converter: FindConverter("IdleRpmTargetConverter")));
                baseHeader.Children.Add(baseValue);
                root.Children.Add(baseHeader);

                // Maximum is set before Minimum because a Xamarin.Forms Slider throws if Minimum
                // would exceed the current Maximum, which defaults to 1; set the other way round,
                // Minimum 60 would fail.
                var baseSlider = new Slider { Maximum = 150d, Minimum = 60d };
                baseSlider.SetBinding(Slider.ValueProperty, new Binding("IdleRpmTargetBase"));
                root.Children.Add(baseSlider);

                var manualGearboxRow = new CustomOptionCheckboxRow();
                // The row's own bindings then resolve against the IdleRpm6mt sub-object rather
                // than the page's item.
                manualGearboxRow.SetBinding(BindableObject.BindingContextProperty, new Binding("IdleRpm6mt"));
                root.Children.Add(manualGearboxRow);

                // Translucent black, about 13% opacity, shades the clutch panel.
                var clutchBackground = new StackLayout { BackgroundColor = new Color(0d, 0d, 0d, 0.13333334028720856) };

                var clutchOptions = new StackLayout
                {
                    Margin = new Thickness(10d),
                    Orientation = StackOrientation.Vertical
                };
                // Hiding this panel also hides the clutch groups inside it, which bind to the same
                // flag.
                clutchOptions.SetBinding(VisualElement.IsVisibleProperty, new Binding("IdleRpm6mt.IsChecked"));

                var clutchTarget = new StackLayout
                {
                    Spacing = 10d,
                    Margin = new Thickness(0d, 0d, 0d, 20d)
                };
                clutchTarget.SetBinding(VisualElement.IsVisibleProperty, new Binding("IdleRpm6mt.IsChecked"));
                var clutchTargetHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
                clutchTargetHeader.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("FlashingCarOptionsPage_IdleRpmTargetClutch")
                });
                var clutchTargetValue = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                clutchTargetValue.SetBinding(Label.TextProperty, new Binding("IdleRpmTargetClutch", converter: FindConverter("IdleRpmTargetClutchConverter")));
                clutchTargetHeader.Children.Add(clutchTargetValue);
                clutchTarget.Children.Add(clutchTargetHeader);
                var clutchTargetSlider = new Slider { Maximum = 150d, Minimum = 60d };
                clutchTargetSlider.SetBinding(Slider.ValueProperty, new Binding("IdleRpmTargetClutch"));
                clutchTarget.Children.Add(clutchTargetSlider);
                clutchOptions.Children.Add(clutchTarget);

                var clutchDelay = new StackLayout
                {
                    Spacing = 10d,
                    Margin = new Thickness(0d, 0d, 0d, 20d)
                };
                clutchDelay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IdleRpm6mt.IsChecked"));
                var clutchDelayHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
                clutchDelayHeader.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("FlashingCarOptionsPage_IdleRpmTargetClutchDelay")
                });
                var clutchDelayValue = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                clutchDelayValue.SetBinding(Label.TextProperty, new Binding("IdleRpmTargetClutchDelay", converter: FindConverter("IdleRpmTargetClutchDelayConverter")));
                clutchDelayHeader.Children.Add(clutchDelayValue);
                clutchDelay.Children.Add(clutchDelayHeader);
                // The delay range is 1 to 30, with Maximum again set first for the reason given
                // above.
                var clutchDelaySlider = new Slider { Maximum = 30d, Minimum = 1d };
                clutchDelaySlider.SetBinding(Slider.ValueProperty, new Binding("IdleRpmTargetClutchDelay"));
                clutchDelay.Children.Add(clutchDelaySlider);
                clutchOptions.Children.Add(clutchDelay);

                var clutchFastRow = new CustomOptionCheckboxRow();
                // Like the gearbox row, this row takes its own sub-object as binding context.
                clutchFastRow.SetBinding(BindableObject.BindingContextProperty, new Binding("IdleRpmTargetClutchFast"));
                clutchOptions.Children.Add(clutchFastRow);

                clutchBackground.Children.Add(clutchOptions);
                root.Children.Add(clutchBackground);

                return root;
            }

            private static string Translate(string key)
            {
                // The result is cast to string, so a non-string value from the extension would
                // throw InvalidCastException.
                return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            private IValueConverter FindConverter(string key)
            {
                // A page-level entry overrides an application-wide one. If the key is missing in
                // both, the application dictionary's indexer throws KeyNotFoundException, and a
                // value that is not an IValueConverter fails the cast.
                if (page.Resources != null && page.Resources.TryGetValue(key, out var value))
                    return (IValueConverter)value;
                return (IValueConverter)Application.Current.Resources[key];
            }
        }
	}
}

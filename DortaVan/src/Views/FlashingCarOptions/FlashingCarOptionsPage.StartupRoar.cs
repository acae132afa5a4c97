/*
 * Builds a data template for the start-up roar settings: two stacked sections, each with a
 * translated title, a value label and a slider. Each slider and its value label bind to the same
 * view-model property, StartupRoarDuration or StartupRoarAggression, so moving the slider updates
 * the label. The label shows the value through a converter found by key, first in the page's
 * resources and then in the application's.
 */
namespace DortaVan.Views.FlashingCarOptions
{
    using DortaVan.Helpers;
    using DortaVan.ViewModels.FlashingCarOptions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class FlashingCarOptionsPage : BasePage
    {
        // Template with the start-up roar duration and aggression sliders
        private DataTemplate CreateStartupRoarTemplate()
        {
            // The factory runs each time the template is instantiated, so every created view gets
            // its own controls, and the bindings resolve against that view's BindingContext.
            return new DataTemplate(() =>
            {
                Label durationTitle = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("FlashingCarOptionsPage_StartupRoarDuration")
                };

                Label durationValue = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                durationValue.SetBinding(Label.TextProperty, new Binding("StartupRoarDuration", converter: GetConverter("StartupRoarDurationConverter")));

                // Slider.Value binds two-way by default, so dragging writes back to
                // StartupRoarDuration within 1 to 11.
                Slider durationSlider = new Slider { Maximum = 11d, Minimum = 1d };
                durationSlider.SetBinding(Slider.ValueProperty, new Binding("StartupRoarDuration"));

                StackLayout durationSection = new StackLayout
                {
                    Spacing = 10d,
                    Margin = new Thickness(0d, 0d, 0d, 20d),
                    Children =
                    {
                        new StackLayout
                        {
                            // The title expands from the start and the value label from the end,
                            // which pushes the value to the right edge.
                            Orientation = StackOrientation.Horizontal,
                            Children = { durationTitle, durationValue }
                        },
                        durationSlider
                    }
                };

                Label aggressionTitle = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Text = Translate("FlashingCarOptionsPage_StartupRoarAggression")
                };

                Label aggressionValue = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                aggressionValue.SetBinding(Label.TextProperty, new Binding("StartupRoarAggression", converter: GetConverter("StartupRoarAggressionConverter")));

                // Aggression uses the same pattern with a range of 1 to 102.
                Slider aggressionSlider = new Slider { Maximum = 102d, Minimum = 1d };
                aggressionSlider.SetBinding(Slider.ValueProperty, new Binding("StartupRoarAggression"));

                StackLayout aggressionSection = new StackLayout
                {
                    Spacing = 10d,
                    Margin = new Thickness(0d, 0d, 0d, 20d),
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { aggressionTitle, aggressionValue }
                        },
                        aggressionSlider
                    }
                };

                return new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { durationSection, aggressionSection }
                };
            });
        }

        private IValueConverter GetConverter(string key)
        {
            // Page resources are checked first, so a converter defined on the page takes
            // precedence over an application-wide one with the same key.
            if (this.Resources != null && this.Resources.TryGetValue(key, out object value))
            {
                return (IValueConverter)value;
            }

            // The dictionary indexer throws if the key is missing here too, and the cast throws if
            // the entry is not an IValueConverter.
            return (IValueConverter)Application.Current.Resources[key];
        }

    }
}

/*
 * Builds the torque gauge section of the options page in code as three identical groups, for N·m,
 * lb·ft and kg·m, stacked vertically. In each group a slider and a value label bind to the same
 * property. Moving the slider writes the value back through the Slider's default two-way binding,
 * and the label then shows it through that unit's converter. The bindings name no source, so they
 * resolve against the BindingContext the panel inherits once it is attached. The captions are
 * translated once, when the panel is built.
 */
using DortaVan.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    public partial class FlashingCarOptionsPage : BasePage
    {
        /// <summary>
        /// Builds the torque gauge options panel in code so each unit's converter can be taken from
        /// the resources at build time.
        /// </summary>
        private object LoadTorqueGaugesTemplate()
        {
            // EndAndExpand pushes the value to the right edge of its row, across from the caption.
            var torqueGaugeValue_Nm = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The converter is looked up by key in this page's Resources, then the app's (App.xaml).
            torqueGaugeValue_Nm.SetBinding(Label.TextProperty, new Binding("TorqueGaugeMax_Nm", converter: (IValueConverter) FindResource("TorqueGauge_Nm_ToTextConverter")));

            // The slider has no step, so it yields any double between 1 and 12, not only whole
            // numbers.
            var torqueGaugeSlider_Nm = new Slider
            {
                Maximum = 12,
                Minimum = 1
            };
            // This binds the same path as the value label above, which keeps the displayed text
            // and the slider position in step.
            torqueGaugeSlider_Nm.SetBinding(Slider.ValueProperty, "TorqueGaugeMax_Nm");

            var torqueGauge_Nm = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 20),
                Spacing = 10,
                Children =
                {
                    new StackLayout
                    {
                        // The horizontal row puts the caption and the value on one line above the
                        // slider. The 20-unit bottom margin separates this group from the next
                        // one.
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                // The translation is assigned as a plain string, not bound, so the
                                // caption keeps this text until the panel is built again.
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Text = (string) ((IMarkupExtension) new TranslateExtension { Text = "FlashingCarOptionsPage_TorqueGauge_Nm" }).ProvideValue(null)
                            },
                            torqueGaugeValue_Nm
                        }
                    },
                    torqueGaugeSlider_Nm
                }
            };

            // This is the lb·ft group, built the same way as the N·m group but with its own
            // property, converter and caption key.
            var torqueGaugeValue_lbft = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            torqueGaugeValue_lbft.SetBinding(Label.TextProperty, new Binding("TorqueGaugeMax_lbft", converter: (IValueConverter) FindResource("TorqueGauge_lbft_ToTextConverter")));

            // The lb·ft slider runs from 1 to 10.
            var torqueGaugeSlider_lbft = new Slider
            {
                Maximum = 10,
                Minimum = 1
            };
            torqueGaugeSlider_lbft.SetBinding(Slider.ValueProperty, "TorqueGaugeMax_lbft");

            var torqueGauge_lbft = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 20),
                Spacing = 10,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Text = (string) ((IMarkupExtension) new TranslateExtension { Text = "FlashingCarOptionsPage_TorqueGauge_lbft" }).ProvideValue(null)
                            },
                            torqueGaugeValue_lbft
                        }
                    },
                    torqueGaugeSlider_lbft
                }
            };

            // This is the kg·m group, built the same way as the other two.
            var torqueGaugeValue_kgm = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            torqueGaugeValue_kgm.SetBinding(Label.TextProperty, new Binding("TorqueGaugeMax_kgm", converter: (IValueConverter) FindResource("TorqueGauge_kgm_ToTextConverter")));

            // The kg·m slider has the narrowest range of the three, from 1 to 4.
            var torqueGaugeSlider_kgm = new Slider
            {
                Maximum = 4,
                Minimum = 1
            };
            torqueGaugeSlider_kgm.SetBinding(Slider.ValueProperty, "TorqueGaugeMax_kgm");

            var torqueGauge_kgm = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 20),
                Spacing = 10,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Text = (string) ((IMarkupExtension) new TranslateExtension { Text = "FlashingCarOptionsPage_TorqueGauge_kgm" }).ProvideValue(null)
                            },
                            torqueGaugeValue_kgm
                        }
                    },
                    torqueGaugeSlider_kgm
                }
            };

            // The groups appear in the order they are listed, so N·m is on top and kg·m is at the
            // bottom. The method is typed to return object, so a caller must cast the result to
            // use it as a view.
            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = {torqueGauge_Nm, torqueGauge_lbft, torqueGauge_kgm}
            };
        }
    }
}

/*
 * Builds Xamarin.Forms data templates in code for three option sections of the flashing options
 * page: a vertical radio group of installed hardware choices, a static TCU torque limiter row with
 * a numeric entry, unit label and slider, and a two-choice cold start radio group. Each template
 * creates new views whenever it is inflated, and those views resolve their bindings against the
 * binding context the host gives them. Every radio button comes from one helper that binds its
 * text and checked state under a given option path.
 */
using DortaVan.Helpers;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions {
    public partial class FlashingCarOptionsPage : BasePage {
        private static DataTemplate CreateInstalledHardwareTemplate() {
            return new DataTemplate(() => {
                // Placing the buttons in one SfRadioGroup makes them mutually exclusive, so only
                // one installed hardware choice can be checked at a time.
                var radioGroup = new SfRadioGroup {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10d
                };
                radioGroup.Children.Add(CreateOptionRadioButton("B58TU_Installed"));
                radioGroup.Children.Add(CreateOptionRadioButton("SpoolPerformance_Installed"));
                radioGroup.Children.Add(CreateOptionRadioButton("Dorch_Stage1_Installed"));
                radioGroup.Children.Add(CreateOptionRadioButton("Dorch_Stage2_Installed"));

                var layout = new StackLayout();
                layout.Children.Add(radioGroup);
                return layout;
            });
        }

        private static DataTemplate CreateTcuLimiterStaticTemplate() {
            return new DataTemplate(() => {
                var nameLabel = new Label {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, "TcuLimiterStatic_Name");

                var torqueEntry = new Entry {
                    Keyboard = Keyboard.Numeric,
                    IsTextPredictionEnabled = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 100d,
                    MaxLength = 4
                };
                // The entry and the slider both bind TcuLimiterStaticTorque, so dragging the
                // slider changes the shown text and a typed number moves the slider.
                torqueEntry.SetBinding(Entry.TextProperty, "TcuLimiterStaticTorque");

                var unitLabel = new Label {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Text = Translate("FlashingCarOptionsPage_TorqueByGear_NmUnit"),
                    VerticalTextAlignment = TextAlignment.Center
                };

                var torqueLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                torqueLayout.Children.Add(torqueEntry);
                torqueLayout.Children.Add(unitLabel);

                var headerLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                headerLayout.Children.Add(nameLabel);
                headerLayout.Children.Add(torqueLayout);

                // Maximum must be set before Minimum: the slider starts with a maximum of 1, and a
                // minimum above the current maximum makes Xamarin.Forms throw.
                var torqueSlider = new Slider {
                    Maximum = 1000d,
                    Minimum = 250d
                };
                torqueSlider.SetBinding(Slider.ValueProperty, "TcuLimiterStaticTorque");

                var layout = new StackLayout { Spacing = 20d };
                layout.Children.Add(headerLayout);
                layout.Children.Add(torqueSlider);
                return layout;
            });
        }

        private static DataTemplate CreateColdStartDeleteTemplate() {
            return new DataTemplate(() => {
                var radioGroup = new SfRadioGroup {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10d
                };
                radioGroup.Children.Add(CreateOptionRadioButton("ColdStartDeleteAlways"));
                radioGroup.Children.Add(CreateOptionRadioButton("ColdStartDeleteIfWarm"));

                var layout = new StackLayout();
                layout.Children.Add(radioGroup);
                return layout;
            });
        }

        private static SfRadioButton CreateOptionRadioButton(string optionPath) {
            var radioButton = new SfRadioButton();
            // The option path is used as a prefix, so "ColdStartDeleteIfWarm" becomes the bindings
            // "ColdStartDeleteIfWarm.Option" and "ColdStartDeleteIfWarm.IsChecked" on the binding
            // context.
            radioButton.SetBinding(ToggleButton.TextProperty, optionPath + ".Option");
            radioButton.SetBinding(ToggleButton.IsCheckedProperty, optionPath + ".IsChecked");
            return radioButton;
        }
    }
}

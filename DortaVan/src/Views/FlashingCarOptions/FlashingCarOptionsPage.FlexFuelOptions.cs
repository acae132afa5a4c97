/*
 * Builds the flex-fuel part of the car options page in code, as nested Xamarin.Forms layouts whose
 * values and visibility come entirely from bindings against the page's binding context.
 * CreateFlexFuelOptionsTemplate lays out a sensor checkbox row, a delay section and an ethanol
 * section. It calls CreateEthanolContentSlot five times to fill the ethanol section with slot
 * editors. The property names bound here, and the FlexFuelTimeConverter and InvertedBoolConverter
 * resources looked up through FindResource, must all be available when the template is built.
 */
using DortaVan.CustomCode.Options;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.Ecu.Client;
using DortaVan.Ecu.Common;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Commands;
using DortaVan.Helpers;
using DortaVan.Localization;
using DortaVan.ViewModels.FlashingCarOptions;
using DortaVan.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    public partial class FlashingCarOptionsPage : BasePage
    {
        /// <summary>
        /// Each call returns a new, unconnected view tree; nothing shows real data until a binding
        /// context supplies the FlexFuel properties named below.
        /// </summary>
        private View CreateFlexFuelOptionsTemplate()
        {
            var root = new StackLayout { Orientation = StackOrientation.Vertical };

            var sensorInstalledRow = new CustomOptionCheckboxRow();
            // Binding BindingContext hands the row the FlexFuelSensorInstalled option object
            // itself, so the row's own bindings resolve against that option instead of the page
            // context.
            sensorInstalledRow.SetBinding(BindableObject.BindingContextProperty, "FlexFuelSensorInstalled");
            root.Children.Add(sensorInstalledRow);

            var delaySection = new StackLayout { Margin = new Thickness(0, 0, 0, 20) };
            // This flag shows or hides the header and slider of the delay block together.
            delaySection.SetBinding(VisualElement.IsVisibleProperty, "FlexFuelDelayToShowOnDashAllowed");

            var delayHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            delayHeader.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = Translate("CO_FlexFuelDelayToShowOnDash")
            });
            var delayValueLabel = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
            // The label and the slider share one source property; the converter changes only how
            // the label displays the number, while the slider reads and writes the raw value.
            delayValueLabel.SetBinding(Label.TextProperty,
                new Binding("FlexFuelDelayToShowOnDash", converter: (IValueConverter)FindResource("FlexFuelTimeConverter")));
            delayHeader.Children.Add(delayValueLabel);
            delaySection.Children.Add(delayHeader);

            // The slider offers delays from 1 to 50, so it can never produce zero.
            var delaySlider = new Slider { Maximum = 50, Minimum = 1 };
            delaySlider.SetBinding(Slider.ValueProperty, "FlexFuelDelayToShowOnDash");
            delaySection.Children.Add(delaySlider);
            root.Children.Add(delaySection);

            var ethanolSection = new StackLayout
            {
                Margin = new Thickness(10),
                Orientation = StackOrientation.Vertical
            };
            ethanolSection.SetBinding(VisualElement.IsVisibleProperty, "FlexFuelEthanolContentAllowed");

            var blendingRow = new CustomOptionCheckboxRow();
            blendingRow.SetBinding(BindableObject.BindingContextProperty, "FlexFuelBlending");
            ethanolSection.Children.Add(blendingRow);

            var unmarkSensorLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 20),
                HorizontalOptions = LayoutOptions.Center,
                Text = Translate("FlashingCarOptionsPage_UnmarkSensorInstalledForEthanolContent")
            };
            // The hint appears only while the sensor is marked installed, which is exactly when
            // the ethanol content controls below are hidden.
            unmarkSensorLabel.SetBinding(VisualElement.IsVisibleProperty, "FlexFuelSensorInstalled.IsChecked");
            ethanolSection.Children.Add(unmarkSensorLabel);

            var ethanolContentSection = new StackLayout();
            // Inverting the same IsChecked value means that, inside a visible ethanol section,
            // exactly one of the hint or the ethanol content block is on screen.
            ethanolContentSection.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("FlexFuelSensorInstalled.IsChecked", converter: (IValueConverter)FindResource("InvertedBoolConverter")));

            var ethanolContentRow = new CustomOptionCheckboxRow();
            ethanolContentRow.SetBinding(BindableObject.BindingContextProperty, "FlexFuelEthanolContent");
            ethanolContentSection.Children.Add(ethanolContentRow);

            var slots = new StackLayout { Margin = new Thickness(20, 0, 20, 0) };
            // Indices 0 through 4 give the five binding paths FlexFuelEthanolContentSlot0 to
            // FlexFuelEthanolContentSlot4.
            for (var slot = 0; slot < 5; slot++)
            {
                slots.Children.Add(CreateEthanolContentSlot(slot));
            }
            ethanolContentSection.Children.Add(slots);
            ethanolSection.Children.Add(ethanolContentSection);
            root.Children.Add(ethanolSection);

            return root;
        }

        /// <summary>
        /// Static because it uses only its argument and binding paths. For slot 2, both controls
        /// bind to "FlexFuelEthanolContentSlot2", and the header label is translated from
        /// "CO_FlexFuelEthanolContentSlot2".
        /// </summary>
        private static View CreateEthanolContentSlot(int slot)
        {
            var path = "FlexFuelEthanolContentSlot" + slot;

            var slotLayout = new StackLayout
            {
                Spacing = 10,
                Margin = new Thickness(0, 0, 0, 20)
            };
            // Each slot binds to the ethanol content checkbox on its own, so the slots disappear
            // when it is unchecked even though the row stays visible.
            slotLayout.SetBinding(VisualElement.IsVisibleProperty, "FlexFuelEthanolContent.IsChecked");

            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = Translate("CO_" + path)
            });

            var valueLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The entry caps typed text at four characters.
            var valueEntry = new Entry
            {
                Keyboard = Keyboard.Numeric,
                IsTextPredictionEnabled = false,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 100,
                MaxLength = 4
            };
            // The entry and the slider below bind to the same path, so typing a number moves the
            // slider and dragging the slider rewrites the text, both through the shared property.
            valueEntry.SetBinding(Entry.TextProperty, path);
            valueLayout.Children.Add(valueEntry);
            valueLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = Translate("FlashingCarOptionsPage_FlexFuelEthanolContentSlot_PercentageUnit"),
                VerticalTextAlignment = TextAlignment.Center
            });
            header.Children.Add(valueLayout);
            slotLayout.Children.Add(header);

            // A range of 0 to 100 matches the percentage unit shown next to the entry.
            var slider = new Slider { Maximum = 100, Minimum = 0 };
            slider.SetBinding(Slider.ValueProperty, path);
            slotLayout.Children.Add(slider);

            return slotLayout;
        }
    }
}

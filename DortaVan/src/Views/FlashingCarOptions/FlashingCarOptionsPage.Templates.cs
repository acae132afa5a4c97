using DortaVan.Views.Controls;
using Xamarin.Forms;

namespace DortaVan.Views.FlashingCarOptions
{
    /// <summary>
    /// The named rows InitializeComponent registers, and the settings templates of Antilag, Burble,
    /// TorqueByGear and Cooling: a number entry per value, a check row per sub-option.
    /// </summary>
    public partial class FlashingCarOptionsPage
    {
        private ScrollView scrollView;
        private CustomOptionCheckboxRow DcatRow;
        private CustomOptionCheckboxRow CustomCodeMenuRow;

        private static DataTemplate CreateAntilagTemplate() => new DataTemplate(() =>
        {
            var layout = new StackLayout();
            AddNumbers(layout, null, "AntilagTargetBoostRoll", "AntilagTargetBoostStand", "AntilagRpmSetpoint", "AntilagRollingSpeedThreshold",
                "AntilagRollRpmMin", "AntilagRollRpmMax", "AntilagAggressionRoll", "AntilagAggressionStand", "AntilagPedal",
                "AntilagActivationDelay", "AntilagMaxDuration", "AntilagEngineSlot");
            layout.Children.Add(CreateCheckRow("AntilagUseIgnitionCut"));
            layout.Children.Add(CreateCheckRow("AntilagExpertOptions"));
            AddNumbers(layout, "AntilagExpertOptions.IsChecked", "AntilagRpmDiffRoll", "AntilagRpmDiffStand", "AntilagOverBoostThreshold",
                "AntilagCoolantTempMin", "AntilagCoolantTempMax", "AntilagEgtTempMax", "AntilagIatTempMax", "AntilagCurveSafetyTorqueCap",
                "AntilagCurveIgnStand", "AntilagCurveIgnRoll", "AntilagCurveLambdaStand", "AntilagCurveLambdaRoll");
            layout.Children.Add(CreateCheckRow("AntilagDevOptions"));
            AddNumbers(layout, "AntilagDevOptions.IsChecked", "AntilagFlatSafetyTorqueCap", "AntilagFlatIgnStand", "AntilagFlatIgnRoll",
                "AntilagFlatLambdaStand", "AntilagFlatLambdaRoll");
            return layout;
        });

        private static DataTemplate CreateBurbleTemplate() => new DataTemplate(() =>
        {
            var layout = new StackLayout();
            var style = new Picker { Title = Translate("FlashingCarOptionsPage_BurbleStyle") };
            style.SetBinding(Picker.ItemsSourceProperty, "BurbleStyleList");
            style.SetBinding(Picker.SelectedItemProperty, "BurbleAggressionStyle");
            layout.Children.Add(style);
            AddNumbers(layout, null, "BurbleStyle1Aggressiveness", "BurbleStyle2Aggressiveness", "BurbleStyle3SportAggressiveness",
                "BurbleStyle3NormalAggressiveness", "BurbleDurationSport", "BurbleDurationSportPlus", "BurbleRpmMin", "BurbleRpmMax",
                "BurbleSpeedMin", "BurbleSpeedMax");
            layout.Children.Add(CreateCheckRow("BurbleSpecifyDrivingModes"));
            foreach (var mode in new[] { "Eco", "EcoPlus", "Comfort", "ComfortPlus", "Sport", "SportPlus" })
            {
                var row = CreateCheckRow($"BurbleEnable{mode}DrivingMode");
                row.SetBinding(IsVisibleProperty, "BurbleSpecifyDrivingModes.IsChecked");
                layout.Children.Add(row);
            }
            layout.Children.Add(CreateCheckRow("BurbleUpShift"));
            AddNumbers(layout, "BurbleUpShift.IsChecked", "BurbleUpShiftAggression");
            layout.Children.Add(CreateCheckRow("Burble_CW_SOUND"));
            AddNumbers(layout, "Burble_CW_SOUND.IsChecked", "Burble_CW_SOUND_Value");
            layout.Children.Add(CreateCheckRow("BurbleFlame"));
            AddNumbers(layout, "BurbleFlame.IsChecked", "BurbleFlameTiming", "BurbleFlameFuel");
            return layout;
        });

        private static DataTemplate CreateTorqueByGearTemplate() => new DataTemplate(() =>
        {
            var layout = new StackLayout();
            layout.Children.Add(CreateCheckRow("TorqueByGear_AllGears"));
            AddNumbers(layout, "TorqueByGear_AllGears.IsChecked", "TorqueByGear_GearAll_MaxTorque");
            layout.Children.Add(CreateCheckRow("TorqueByGear_IndividualGears"));
            for (var gear = 0; gear <= 9; gear++)
                AddNumbers(layout, "TorqueByGear_IndividualGears.IsChecked", $"TorqueByGear_Gear{gear}_MaxTorque");
            return layout;
        });

        /// <summary>The Max-Cooling settings (the layout of FlashingPage.xaml, which is left out of the build).</summary>
        private DataTemplate CreateCoolingTemplate() => new DataTemplate(() =>
        {
            var layout = new StackLayout();
            layout.Children.Add(CreateSliderRow("FlashingCarOptionsPage_RegularTargetEngineTemperature", "MaxCoolingRegularTargetEngineTemperature", "MaxCoolingTargetEngineTemperatureConverter", 80, 110, null));
            var maxCooling = CreateCheckRow("MaxCooling");
            maxCooling.SetBinding(IsVisibleProperty, "MaxCooling.IsVisible");
            layout.Children.Add(maxCooling);
            layout.Children.Add(CreateSliderRow("FlashingCarOptionsPage_MaxCoolingRegularTargetEngineTemperature", "MaxCoolingTargetEngineTemperature", "MaxCoolingTargetEngineTemperatureConverter", 80, 110, "MaxCooling.IsChecked"));
            layout.Children.Add(CreateSliderRow("FlashingCarOptionsPage_MaxCoolingTargetIntercoolerCoolantVolumeFlow", "MaxCoolingTargetIntercoolerCoolantVolumeFlow", "MaxCoolingTargetIntercoolerCoolantVolumeFlowConverter", 1500, 1800, "MaxCooling.IsChecked"));
            return layout;
        });

        private View CreateSliderRow(string textKey, string property, string converterKey, double minimum, double maximum, string visibleWhen)
        {
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(new Label { Text = Translate(textKey), HorizontalOptions = LayoutOptions.StartAndExpand });
            var value = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
            value.SetBinding(Label.TextProperty, new Binding(property, converter: FindResource(converterKey) as IValueConverter));
            header.Children.Add(value);
            var slider = new Slider { Maximum = maximum, Minimum = minimum };
            slider.SetBinding(Slider.ValueProperty, property);
            var row = new StackLayout { Spacing = 10 };
            row.Children.Add(header);
            row.Children.Add(slider);
            if (visibleWhen != null)
                row.SetBinding(IsVisibleProperty, visibleWhen);
            return row;
        }

        private static CustomOptionCheckboxRow CreateCheckRow(string optionPath)
        {
            var row = new CustomOptionCheckboxRow();
            row.SetBinding(BindingContextProperty, optionPath);
            return row;
        }

        /// <summary>A label ("FlashingCarOptionsPage_" + property, the page's texts) and a number entry per property, shown while visibleWhen is true.</summary>
        private static void AddNumbers(StackLayout layout, string visibleWhen, params string[] properties)
        {
            foreach (var property in properties)
            {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                row.Children.Add(new Label { Text = Translate("FlashingCarOptionsPage_" + property), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center });
                var entry = new Entry { Keyboard = Keyboard.Numeric, WidthRequest = 100d, HorizontalTextAlignment = TextAlignment.End };
                entry.SetBinding(Entry.TextProperty, property);
                row.Children.Add(entry);
                if (visibleWhen != null)
                    row.SetBinding(IsVisibleProperty, visibleWhen);
                layout.Children.Add(row);
            }
        }
    }
}

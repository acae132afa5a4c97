/*
 * Builds the options page in code: a three-row grid holding a translated title, a scrolling stack
 * of option rows and Default/Flash buttons bound to DefaultCommand and SubmitCommand. Each row
 * takes its binding context from a named property of the page's context, and most rows bind their
 * visibility to that option's IsVisible. Some rows and hints combine several conditions through
 * AllTrueMultiConverter. Styles, colors and converters are found on the page first, then on the
 * application.
 */
using DortaVan.Helpers;
using DortaVan.Views.Controls;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    public partial class FlashingCarOptionsPage : BasePage
    {
        /// <summary>
        /// Row heights are Auto, 10* and 1*, so after the title the scroll view gets 10/11 of the
        /// remaining height and the buttons 1/11.
        /// </summary>
        private void InitializeComponent()
        {
            var mainGrid = new Grid();
            scrollView = new ScrollView();
            var optionsLayout = new StackLayout();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("scrollView", scrollView);
            if (scrollView.StyleId == null)
                scrollView.StyleId = "scrollView";

            var labelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)FindResource("Xamarin.Forms.Label")
            };
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("SmallFontSize") });
            var radioButtonStyle = new Style(typeof(SfRadioButton));
            radioButtonStyle.Setters.Add(new Setter { Property = ToggleButton.FontSizeProperty, Value = FindResource("SmallFontSize") });
            var resources = new ResourceDictionary();
            resources.Add(labelStyle);
            resources.Add(radioButtonStyle);
            optionsLayout.Resources = resources;

            SetValue(BasePage.HasBarBackButtonProperty, true);

            mainGrid.Style = (Style)FindResource("MainGridPageStyle");
            mainGrid.RowSpacing = 10d;
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headline = new Label
            {
                Style = (Style)FindResource("LabelPageTitleStyle"),
                Text = Translate("CustomOptions_Headline")
            };
            Grid.SetRow(headline, 0);
            mainGrid.Children.Add(headline);

            Grid.SetRow(scrollView, 1);
            optionsLayout.Orientation = StackOrientation.Vertical;

            optionsLayout.Children.Add(CreateOptionRow("SkipCrcCorrection"));
            optionsLayout.Children.Add(CreateOptionRow("PrepareFileWithoutFlashing"));
            optionsLayout.Children.Add(CreateOptionRow("FlashingSegmentOptions"));

            var segmentOptionsLayout = new StackLayout { Margin = new Thickness(10, 0, 0, 0) };
            segmentOptionsLayout.SetBinding(IsVisibleProperty, new Binding("FlashingSegmentOptions.IsChecked"));

            var pstGroup = new SfRadioGroup { Orientation = StackOrientation.Vertical, Spacing = 10d };
            pstGroup.Children.Add(CreateRadioButton("PreventPSTFlash"));
            pstGroup.Children.Add(CreateRadioButton("ForceFlashPST"));
            segmentOptionsLayout.Children.Add(pstGroup);

            var forceFlashPstGroup = new SfRadioGroup { Margin = new Thickness(10, 0, 0, 0) };
            forceFlashPstGroup.SetBinding(IsVisibleProperty, new Binding("ForceFlashPST.IsChecked"));
            forceFlashPstGroup.Orientation = StackOrientation.Vertical;
            forceFlashPstGroup.Spacing = 10d;
            forceFlashPstGroup.Children.Add(CreateRadioButton("ForceFlashPST_WithCustomCode"));
            forceFlashPstGroup.Children.Add(CreateRadioButton("ForceFlashPST_WithoutCustomCode"));
            segmentOptionsLayout.Children.Add(forceFlashPstGroup);
            optionsLayout.Children.Add(segmentOptionsLayout);

            optionsLayout.Children.Add(CreateOptionRow("RemoveGeneralDtcCodes"));
            optionsLayout.Children.Add(CreateOptionRow("RemoveUserDtcCodes"));
            optionsLayout.Children.Add(CreateOptionRow("TunerOverrideDst"));

            DcatRow = CreateOptionRow("Dcat", bindIsVisible: false);
            nameScope.RegisterName("DcatRow", DcatRow);
            if (DcatRow.StyleId == null)
                DcatRow.StyleId = "DcatRow";
            optionsLayout.Children.Add(DcatRow);

            optionsLayout.Children.Add(CreateOptionRow("SwitchableMaps"));

            var antilagHint = new Label
            {
                Margin = new Thickness(20, 0, 0, 10),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = Translate("FlashingCarOptionsPage_AntilagRequireDecat")
            };
            var antilagHintVisibility = new MultiBinding { Converter = (IMultiValueConverter)FindResource("AllTrueMultiConverter") };
            antilagHintVisibility.Bindings.Add(new Binding("Antilag.IsVisible", BindingMode.OneWay));
            antilagHintVisibility.Bindings.Add(new Binding("Dcat.IsChecked", BindingMode.OneWay, (IValueConverter)FindResource("InvertedBoolConverter")));
            antilagHint.SetBinding(IsVisibleProperty, antilagHintVisibility);
            optionsLayout.Children.Add(antilagHint);

            var antilagRow = CreateOptionRow("Antilag", bindIsVisible: false);
            var antilagVisibility = new MultiBinding { Converter = (IMultiValueConverter)FindResource("AllTrueMultiConverter") };
            antilagVisibility.Bindings.Add(new Binding("IsVisible", BindingMode.OneWay));
            antilagVisibility.Bindings.Add(new Binding("BindingContext.IsChecked", BindingMode.OneWay, source: DcatRow));
            antilagRow.SetBinding(IsVisibleProperty, antilagVisibility);
            var antilagTemplate = CreateAntilagTemplate();
            antilagRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, antilagTemplate);
            optionsLayout.Children.Add(antilagRow);

            optionsLayout.Children.Add(CreateOptionRow("IntakeInstalled"));

            var hpfpRow = CreateOptionRow("HPFPInstalled");
            var hpfpTemplate = CreateInstalledHardwareTemplate();
            hpfpRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, hpfpTemplate);
            optionsLayout.Children.Add(hpfpRow);

            optionsLayout.Children.Add(CreateOptionRow("OpfDelete"));
            optionsLayout.Children.Add(CreateOptionRow("TcuLimiterDynamic"));

            var tcuLimiterStaticRow = CreateOptionRow("TcuLimiterStatic");
            var tcuLimiterStaticTemplate = CreateTcuLimiterStaticTemplate();
            tcuLimiterStaticRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, tcuLimiterStaticTemplate);
            optionsLayout.Children.Add(tcuLimiterStaticRow);

            var coldStartDeleteRow = CreateOptionRow("ColdStartDelete", bindIsVisible: false);
            var coldStartDeleteTemplate = CreateColdStartDeleteTemplate();
            coldStartDeleteRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, coldStartDeleteTemplate);
            optionsLayout.Children.Add(coldStartDeleteRow);

            optionsLayout.Children.Add(CreateOptionRow("Vmax", bindIsVisible: false));
            optionsLayout.Children.Add(CreateOptionRow("ExhautFlap", bindIsVisible: false));
            optionsLayout.Children.Add(CreateOptionRow("RadiatorFlap"));

            var powerGaugeRow = CreateOptionRow("PowerGauge");
            var powerGaugeTemplate = new DataTemplate(CreatePowerGaugeOptionsView);
            powerGaugeRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, powerGaugeTemplate);
            optionsLayout.Children.Add(powerGaugeRow);

            var torqueGaugeRow = CreateOptionRow("TorqueGauge");
            var torqueGaugeTemplate = new DataTemplate(LoadTorqueGaugesTemplate);
            torqueGaugeRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, torqueGaugeTemplate);
            optionsLayout.Children.Add(torqueGaugeRow);

            var burbleRow = CreateOptionRow("Burble", bindIsVisible: false);
            var burbleTemplate = CreateBurbleTemplate();
            burbleRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, burbleTemplate);
            optionsLayout.Children.Add(burbleRow);

            var coolingRow = CreateOptionRow("Cooling");
            var coolingTemplate = CreateCoolingTemplate();
            coolingRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, coolingTemplate);
            optionsLayout.Children.Add(coolingRow);

            var startupRoarRow = CreateOptionRow("StartupRoar");
            var startupRoarTemplate = CreateStartupRoarTemplate();
            startupRoarRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, startupRoarTemplate);
            optionsLayout.Children.Add(startupRoarRow);

            var lsdInstalledRow = CreateOptionRow("LsdInstalled", bindIsVisible: false);
            var lsdInstalledTemplate = CreateLsdInstalledFinalDriveTemplate();
            lsdInstalledRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, lsdInstalledTemplate);
            optionsLayout.Children.Add(lsdInstalledRow);

            var torqueByGearRow = CreateOptionRow("TorqueByGear", bindIsVisible: false);
            var torqueByGearTemplate = CreateTorqueByGearTemplate();
            torqueByGearRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, torqueByGearTemplate);
            optionsLayout.Children.Add(torqueByGearRow);

            var idleRpmRow = CreateOptionRow("IdleRpm", bindIsVisible: false);
            var idleRpmTemplate = new DataTemplate(new IdleRpmTargetTemplate(this).LoadDataTemplate);
            idleRpmRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, idleRpmTemplate);
            optionsLayout.Children.Add(idleRpmRow);

            var ethanolSupportRow = CreateOptionRow("EthanolSupport");
            var ethanolSupportTemplate = new DataTemplate(CreateFlexFuelOptionsTemplate);
            ethanolSupportRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, ethanolSupportTemplate);
            optionsLayout.Children.Add(ethanolSupportRow);

            CustomCodeMenuRow = CreateOptionRow("CustomCodeMenu");
            nameScope.RegisterName("CustomCodeMenuRow", CustomCodeMenuRow);
            if (CustomCodeMenuRow.StyleId == null)
                CustomCodeMenuRow.StyleId = "CustomCodeMenuRow";
            var customCodeMenuTemplate = new DataTemplate(new CustomCodeMenuTemplate { parentValues = TemplateParents(null, CustomCodeMenuRow, optionsLayout, mainGrid) }.LoadDataTemplate);
            CustomCodeMenuRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, customCodeMenuTemplate);
            optionsLayout.Children.Add(CustomCodeMenuRow);

            optionsLayout.Children.Add(CreateCustomCodeHint("FlashingCarOptionsPage_MarkCcmForExhaustFlapOnTheFly", "ExhaustFlapOnTheFly"));

            var exhaustFlapOnTheFlyRow = CreateCustomCodeOptionRow("ExhaustFlapOnTheFly");
            var exhaustFlapOnTheFlyTemplate = CreateExhaustFlapOnTheFlyMaxLoadTemplate();
            exhaustFlapOnTheFlyRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, exhaustFlapOnTheFlyTemplate);
            optionsLayout.Children.Add(exhaustFlapOnTheFlyRow);

            optionsLayout.Children.Add(CreateCustomCodeHint("FlashingCarOptionsPage_MarkCcmForValetMode", "ValetMode"));

            var valetModeRow = CreateCustomCodeOptionRow("ValetMode");
            var valetModeTemplate = new DataTemplate(CreateValetOptionsTemplate);
            valetModeRow.SetValue(CustomOptionCheckboxRow.ItemTemplateProperty, valetModeTemplate);
            optionsLayout.Children.Add(valetModeRow);

            scrollView.Content = optionsLayout;
            mainGrid.Children.Add(scrollView);

            var buttonsGrid = new Grid();
            Grid.SetRow(buttonsGrid, 2);
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var defaultButton = new Button
            {
                BackgroundColor = (Color)FindResource("AccentTextColor"),
                Text = Translate("CustomOptions_Default")
            };
            Grid.SetColumn(defaultButton, 0);
            defaultButton.SetBinding(Button.CommandProperty, new Binding("DefaultCommand"));
            buttonsGrid.Children.Add(defaultButton);

            var flashButton = new Button
            {
                BackgroundColor = (Color)FindResource("PrimarySuccessColor"),
                Text = Translate("CustomOptions_Flash")
            };
            Grid.SetColumn(flashButton, 1);
            flashButton.SetBinding(Button.CommandProperty, new Binding("SubmitCommand"));
            buttonsGrid.Children.Add(flashButton);

            mainGrid.Children.Add(buttonsGrid);

            SetValue(BasePage.BodyProperty, mainGrid);
        }

        private object[] TemplateParents(DataTemplate template, View row, View optionsLayout, View mainGrid)
        {
            // Ordered from the template outward to the page; the one caller passes null for the
            // template.
            return new object[] { template, row, optionsLayout, scrollView, mainGrid, this };
        }

        /// <summary>
        /// With bindIsVisible false, the caller may set its own visibility binding afterwards, as
        /// the Antilag row does.
        /// </summary>
        private static CustomOptionCheckboxRow CreateOptionRow(string contextPath, bool bindIsVisible = true)
        {
            var row = new CustomOptionCheckboxRow();
            row.SetBinding(BindableObject.BindingContextProperty, new Binding(contextPath));
            if (bindIsVisible)
                row.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible"));
            return row;
        }

        private static SfRadioButton CreateRadioButton(string contextPath)
        {
            var radioButton = new SfRadioButton();
            radioButton.SetBinding(BindableObject.BindingContextProperty, new Binding(contextPath));
            radioButton.SetBinding(ToggleButton.TextProperty, new Binding("Option"));
            radioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked"));
            return radioButton;
        }

        /// <summary>
        /// The hint shows only while the custom code menu is visible but unchecked and the given
        /// option is visible.
        /// </summary>
        private Label CreateCustomCodeHint(string textKey, string optionPath)
        {
            var hint = new Label
            {
                Margin = new Thickness(20, 0, 0, 10),
                Text = Translate(textKey)
            };
            var visibility = new MultiBinding { Converter = (IMultiValueConverter)FindResource("AllTrueMultiConverter") };
            visibility.Bindings.Add(new Binding("CustomCodeMenu.IsVisible", BindingMode.OneWay));
            visibility.Bindings.Add(new Binding("CustomCodeMenu.IsChecked", BindingMode.OneWay, (IValueConverter)FindResource("InvertedBoolConverter")));
            visibility.Bindings.Add(new Binding(optionPath + ".IsVisible", BindingMode.OneWay));
            hint.SetBinding(VisualElement.IsVisibleProperty, visibility);
            return hint;
        }

        /// <summary>
        /// Reads CustomCodeMenuRow as a binding source, so call it only after that field is
        /// assigned.
        /// </summary>
        private CustomOptionCheckboxRow CreateCustomCodeOptionRow(string contextPath)
        {
            var row = new CustomOptionCheckboxRow { Margin = new Thickness(10, 0, 0, 10) };
            row.SetBinding(BindableObject.BindingContextProperty, new Binding(contextPath));
            var visibility = new MultiBinding { Converter = (IMultiValueConverter)FindResource("AllTrueMultiConverter") };
            visibility.Bindings.Add(new Binding("IsVisible", BindingMode.OneWay));
            // The row shows only when its own option is visible and the menu row's option is both
            // visible and checked.
            visibility.Bindings.Add(new Binding("BindingContext.IsVisible", BindingMode.OneWay, source: CustomCodeMenuRow));
            visibility.Bindings.Add(new Binding("BindingContext.IsChecked", BindingMode.OneWay, source: CustomCodeMenuRow));
            row.SetBinding(VisualElement.IsVisibleProperty, visibility);
            return row;
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The null-conditional call below may skip TryGetValue, so value needs a default here;
            // a key missing from both dictionaries gives null.
            value = null;
            Application.Current?.Resources?.TryGetValue(key, out value);
            return value;
        }
    }
}

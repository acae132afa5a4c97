using DortaVan.ViewModels;
using DortaVan.ViewModels.FlashingCarOptions;
using Xamarin.Forms;

namespace DortaVan.Views.Controls
{
    /// <summary>
    /// One option row: check box, name and info of the option it is bound to. An option with
    /// settings (ItemTemplate) gets a button that opens them while it is checked; the template binds
    /// to the view model of the row's parent (the options page's). An option with a
    /// CustomizeCommand of its own gets the same button.
    /// </summary>
    public class CustomOptionCheckboxRow : ContentView
    {
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate),
            typeof(CustomOptionCheckboxRow), propertyChanged: (b, o, n) => ((CustomOptionCheckboxRow)b).HandOverTemplate());

        private readonly Button _settingsButton;

        public CustomOptionCheckboxRow()
        {
            var checkBox = new CheckBox { VerticalOptions = LayoutOptions.Center };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
            var option = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
            option.SetBinding(Label.TextProperty, "Option");
            _settingsButton = new Button { Text = "…", IsVisible = false };
            _settingsButton.SetBinding(Button.CommandProperty, "CustomizeCommand");
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(checkBox);
            header.Children.Add(option);
            header.Children.Add(_settingsButton);
            var info = new Label { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
            info.SetBinding(Label.TextProperty, "Info");
            var layout = new StackLayout { Spacing = 0 };
            layout.Children.Add(header);
            layout.Children.Add(info);
            Content = layout;
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            HandOverTemplate();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            HandOverTemplate();
        }

        private void HandOverTemplate()
        {
            var customizable = BindingContext as CustomizableCustomOptionViewModel;
            if (customizable != null && ItemTemplate != null)
            {
                customizable.ItemTemplate = ItemTemplate;
                customizable.ItemTemplateViewModel = Parent?.BindingContext;
                _settingsButton.SetBinding(IsVisibleProperty, "IsChecked");
            }
            else if (customizable == null && BindingContext is CustomOptionViewModel { CustomizeCommand: not null })
            {
                _settingsButton.SetBinding(IsVisibleProperty, "IsChecked");
            }
            else
            {
                _settingsButton.RemoveBinding(IsVisibleProperty);
                _settingsButton.IsVisible = false;
            }
        }
    }
}

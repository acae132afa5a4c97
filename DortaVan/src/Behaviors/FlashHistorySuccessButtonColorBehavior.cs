/*
 * Sets a Syncfusion button's look from a bound Value. True shows the localized success text on the
 * success color; false shows the error text on the important color.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace DortaVan.Behaviors
{
    public class FlashHistorySuccessButtonColorBehavior : BehaviorBase<SfButton>
    {
        /// <summary>
        /// Typed as object so any binding can target it, but only boolean values change the button.
        /// </summary>
        public static readonly BindableProperty ValueProperty = 
            BindableProperty.Create(
                nameof(Value), 
                typeof(object), 
                typeof(FlashHistorySuccessButtonColorBehavior), 
                propertyChanged: OnPropertyChanged);

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
        
        /// <summary>
        /// Runs statically on every change of Value; the bindable passed in is the behavior itself,
        /// not the button.
        /// </summary>
        private static void OnPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = bindable as FlashHistorySuccessButtonColorBehavior;
            // Non-boolean values, null included, leave the button as it is.
            if (!(newValue is bool value) || behavior == null) return;

            behavior.AssociatedObject.Text = value 
                ? Localization.Resources.AppResources.FlashingHistoryPage_Item_Success
                : Localization.Resources.AppResources.FlashingHistoryPage_Item_Error;

            behavior.AssociatedObject.BackgroundColor = value == true 
                ? (Color)Application.Current.Resources["PrimarySuccessTextColor"] 
                : (Color)Application.Current.Resources["PrimaryImportantTextColor"];
        }
    }
}

/*
 * Colors an SfButton's background from a bound value of any type, choosing an application resource
 * color based on the value's runtime type and content. The color is applied once when the behavior
 * attaches and again each time Value changes. A single static mapper, GetColor, serves both paths,
 * so both always agree.
 */
using DortaVan.Behaviors;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace DortaVan.Views.Logger.Behaviors
{
    public class LoggerDisplayButtonColorBehavior : BehaviorBase<SfButton>
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value),
            typeof(object),
            typeof(LoggerDisplayButtonColorBehavior),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnEnumPropertyChanged);

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnEnumPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = bindable as LoggerDisplayButtonColorBehavior;

            if (behavior?.AssociatedObject != null)
            {
                // Changes that arrive before attachment are not stored separately; OnAttachedTo
                // reads the current Value instead.
                behavior.AssociatedObject.BackgroundColor = GetColor(newValue);
            }
        }

        protected override void OnAttachedTo(SfButton bindable)
        {
            base.OnAttachedTo(bindable);
            // Applies the color for whatever Value holds at attach time, covering bindings that
            // resolved before the button existed.
            bindable.BackgroundColor = GetColor(Value);
        }

        private static Color GetColor(object value)
        {
            Color result;
            // Type patterns are tried in order; a null value matches none of them and falls to the
            // default color.
            switch (value)
            {
                case ModuleId id:
                    // ModuleId.Ecm gives AccentSuccessTextColor, and every other module gives
                    // PrimarySuccessColor, a different key from the text colors used elsewhere
                    // here.
                    result = id switch
                    {
                        ModuleId.Ecm => (Color)Application.Current.Resources["AccentSuccessTextColor"],
                        _ => (Color)Application.Current.Resources["PrimarySuccessColor"],
                    };
                    break;
                case GaugePresentationType id:
                    result = id switch
                    {
                        GaugePresentationType.Rectangle => (Color)Application.Current.Resources["PrimarySuccessTextColor"],
                        _ => (Color)Application.Current.Resources["AccentSuccessTextColor"],
                    };
                    break;
                case bool id:
                    // False maps to PrimaryImportantTextColor and true to PrimarySuccessTextColor,
                    // as the discard arm can only be true.
                    result = id switch
                    {
                        false => (Color)Application.Current.Resources["PrimaryImportantTextColor"],
                        _ => (Color)Application.Current.Resources["PrimarySuccessTextColor"],
                    };
                    break;
                case LoggerAlertType id:
                    // Each of the five listed alert types has its own color; any other value
                    // throws NotImplementedException, which propagates to whoever set Value or
                    // attached the behavior.
                    result = id switch
                    {
                        LoggerAlertType.Above => (Color)Application.Current.Resources["PrimarySuccessTextColor"],
                        LoggerAlertType.Below => (Color)Application.Current.Resources["PrimaryImportantTextColor"],
                        LoggerAlertType.Equals => (Color)Application.Current.Resources["AccentSuccessTextColor"],
                        LoggerAlertType.OutsideRange => (Color)Application.Current.Resources["GaugeValueLinePrimaryColor"],
                        LoggerAlertType.InsideRange => (Color)Application.Current.Resources["GaugeValuePrimaryColor"],
                        _ => throw new System.NotImplementedException("Not supported logger alert type"),
                    };
                    break;
                case Color id:
                    // A Color value is used as given, allowing a binding to supply the color
                    // directly.
                    result = id;
                    break;
                default:
                    // Used for null and for every type not listed above, such as strings or
                    // numbers.
                    result = (Color)Application.Current.Resources["AccentSuccessTextColor"];
                    break;
            }

            return result;
        }
    }
}

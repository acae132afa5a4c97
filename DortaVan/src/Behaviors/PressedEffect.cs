/*
 * Declares three attached command properties, for pressed, long-pressed and double-pressed, that
 * can be set on any view alongside this effect. The effect itself holds no logic. The string
 * passed to the base constructor is how Xamarin.Forms finds the platform effect, which must be
 * exported under a matching resolution group and name.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DortaVan.Behaviors
{
    public class PressedEffect : RoutingEffect
    {
        public static readonly BindableProperty LongPressedCommandProperty = BindableProperty.CreateAttached(
            "LongPressedCommand",
            typeof(ICommand),
            typeof(PressedEffect),
            null);

        public static readonly BindableProperty PressedCommandProperty = BindableProperty.CreateAttached(
            "PressedCommand",
            typeof(ICommand),
            typeof(PressedEffect),
            null);

        public static readonly BindableProperty DoublePressedCommandProperty = BindableProperty.CreateAttached(
            "DoublePressedCommand",
            typeof(ICommand),
            typeof(PressedEffect),
            null);
        
        /// <summary>
        /// The ID takes the form "group.name". If no platform effect is registered under it,
        /// nothing is attached to the view.
        /// </summary>
        public PressedEffect() : base("DortaVan.Behaviors.PressedEffect")
        {
        }

        /// <summary>
        /// These static Get/Set pairs follow the naming pattern XAML needs to set the attached
        /// properties as PressedEffect.PressedCommand and so on.
        /// </summary>
        public static ICommand GetLongPressedCommand(BindableObject view)
        {
            return (ICommand) view.GetValue(LongPressedCommandProperty);
        }

        public static ICommand GetPressedCommand(BindableObject view)
        {
            return (ICommand) view.GetValue(PressedCommandProperty);
        }

        public static ICommand GetDoublePressedCommand(BindableObject view)
        {
            return (ICommand) view.GetValue(DoublePressedCommandProperty);
        }

        public static void SetLongPressedCommand(BindableObject view, ICommand value)
        {
            view.SetValue(LongPressedCommandProperty, value);
        }

        public static void SetPressedCommand(BindableObject view, ICommand value)
        {
            view.SetValue(PressedCommandProperty, value);
        }

        public static void SetDoublePressedCommand(BindableObject view, ICommand value)
        {
            view.SetValue(DoublePressedCommandProperty, value);
        }
    }
}

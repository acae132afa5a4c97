using System.Linq;
using Android.Views;
using DortaVan.Behaviors;
using DortaVan.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportEffect(typeof(AndroidTouchEffect), nameof(TouchEffect))]

namespace DortaVan.Droid.Renderers
{
    /// <summary>
    /// The platform side of TouchEffect: the view's touches reach the effect's subscribers as pressed, moved and
    /// released actions, located in the view's device-independent units.
    /// </summary>
    public class AndroidTouchEffect : PlatformEffect
    {
        private TouchEffect _effect;

        protected override void OnAttached()
        {
            _effect = Element.Effects.OfType<TouchEffect>().FirstOrDefault();
            (Control ?? Container).Touch += OnTouch;
        }

        protected override void OnDetached() => (Control ?? Container).Touch -= OnTouch;

        private void OnTouch(object sender, Android.Views.View.TouchEventArgs args)
        {
            var type = args.Event.ActionMasked switch
            {
                MotionEventActions.Down => TouchActionType.Pressed,
                MotionEventActions.Move => TouchActionType.Moved,
                MotionEventActions.Up => TouchActionType.Released,
                _ => TouchActionType.Cancelled
            };
            var scale = Device.Info.ScalingFactor;
            _effect?.OnTouchAction(Element, new TouchActionEventArgs(args.Event.GetPointerId(0), type,
                new Point(args.Event.GetX() / scale, args.Event.GetY() / scale), type == TouchActionType.Pressed || type == TouchActionType.Moved));
        }
    }
}

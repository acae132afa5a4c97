/*
 * A routing effect that passes touch actions to TouchAction subscribers, with the touched element
 * as the sender; Capture is a plain setting with no bindable backing.
 */
using System;
using Xamarin.Forms;

namespace DortaVan.Behaviors
{
    public class TouchEffect : RoutingEffect
    {
        public TouchEffect() : base("DortaVan.Behaviors.TouchEffect")
        {
        }

        public bool Capture { set; get; }

        public event EventHandler<TouchActionEventArgs> TouchAction;

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}

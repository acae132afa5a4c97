// Stands in for SlideOverKit.Droid's MenuContainerPageDroidRenderer: the Android page renderer apps derive from for a
// MenuContainerPage (the host shows the page's slide menu while it IsShown).
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace SlideOverKit.Droid
{
    public class MenuContainerPageDroidRenderer : PageRenderer
    {
        public MenuContainerPageDroidRenderer(Context context) : base(context)
        {
        }
    }
}

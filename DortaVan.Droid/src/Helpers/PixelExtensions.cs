/*
 * Converts density-independent pixels to physical pixels using the current activity's display
 * density.
 */
using Android.Content;

namespace DortaVan.Droid.Helpers
{
    public static class PixelExtensions
    {
        public static int ToPixels(this double dps)
        {
            return ToPixels((float)dps);
        }

        public static int ToPixels(this int dps)
        {
            return ToPixels((float)dps);
        }

        public static int ToPixels(this float dps)
        {
            var context = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as Context;
            var scale = context.Resources.DisplayMetrics.Density;
            // Adding 0.5 rounds to the nearest pixel: 10 dp at density 2.625 gives 26.25 + 0.5,
            // truncated to 26.
            return (int)((dps * scale) + 0.5f);
        }
    }
}

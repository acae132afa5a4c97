/*
 * Holds one shared highlight color, converted from a System.Drawing ARGB value.
 */
using Xamarin.Forms;

namespace DortaVan.Helpers
{
    public static class ColorConstants
    {
        public static readonly Color HighlightColor = (Color)System.Drawing.Color.FromArgb(75, 65, 65, 65);
    }
}

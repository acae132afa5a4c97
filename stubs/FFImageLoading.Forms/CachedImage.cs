// Stands in for FFImageLoading.Forms' CachedImage, ImageSourceConverter and CachedImageRenderer.Init:
// the image is a Xamarin.Forms Image; "resource://name" names an embedded resource of the app.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }

    public class ImageSourceConverter : TypeConverter
    {
        private const string ResourceScheme = "resource://";

        public override object ConvertFromInvariantString(string value)
        {
            if (value.StartsWith(ResourceScheme, StringComparison.OrdinalIgnoreCase))
            {
                return ImageSource.FromResource(value.Substring(ResourceScheme.Length), Application.Current?.GetType().Assembly);
            }

            return new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>
        /// Android's start-up call. CachedImage is drawn as a Xamarin.Forms Image, so no renderer of its
        /// own needs registering.
        /// </summary>
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

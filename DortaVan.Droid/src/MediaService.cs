/*
 * Shrinks an image stream to fit a target size and returns it as PNG bytes, exposed through the
 * Xamarin.Forms dependency service. The source aspect ratio is kept, and native bitmap memory is
 * recycled as soon as each bitmap is no longer needed.
 */
using System.IO;
using Android.Graphics;
using DortaVan.Services;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.MediaService))]

namespace DortaVan.Droid
{
    public class MediaService : IMediaService
    {
        public byte[] ResizeImage(Stream imageData, float width, float height)
        {
            byte[] resizedImage;

            Bitmap originalImage = BitmapFactory.DecodeStream(imageData);

            float actualHeight = originalImage.Height;
            float actualWidth = originalImage.Width;
            float newWidth, newHeight;
            // Only the longer side is bound. A 3000x4000 portrait image with height 800 gives
            // ratio 5, so the result is 600x800. Landscape and square images use the width
            // parameter instead.
            if (actualHeight > actualWidth)
            {
                newHeight = height;
                var ratio = actualHeight / height;
                newWidth = actualWidth / ratio;
            }
            else
            {
                newWidth = width;
                var ratio = actualWidth / width;
                newHeight = actualHeight / ratio;
            }

            // The float sizes are truncated to whole pixels by the int casts. The filter flag
            // turns on bilinear smoothing.
            var resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, (int)newWidth, (int)newHeight, true);

            // Recycled right after scaling to free the original's native pixel memory before
            // encoding, unless scaling returned the original itself.
            if (!resizedBitmap.Equals(originalImage))
            {
                originalImage.Recycle();
            }

            using (var ms = new MemoryStream())
            {
                // PNG is lossless, so Android ignores the quality value of 100.
                resizedBitmap.Compress(Bitmap.CompressFormat.Png, 100, ms);

                // The pixels are already encoded into the stream, so the bitmap can be recycled
                // before its bytes are copied out.
                resizedBitmap.Recycle();

                resizedImage = ms.ToArray();
            }

            return resizedImage;
        }
    }
}

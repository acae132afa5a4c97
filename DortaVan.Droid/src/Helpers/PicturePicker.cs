/*
 * Opens the system chooser for any image type and returns the task of a new completion source.
 * That source is stored on MainActivity, whose result handling for request code PickImageId is
 * left to complete the task with the picked image's stream.
 */
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.Helpers.PicturePicker))]

namespace DortaVan.Droid.Helpers
{
    public class PicturePicker : DortaVan.Helpers.IPicturePicker
    {
        /// <summary>
        /// Resolved on every access, so it targets whichever activity is current; the cast throws
        /// if that activity is not MainActivity.
        /// </summary>
        private MainActivity MainActivity => (MainActivity)CrossCurrentActivity.Current.Activity;

        public Task<Stream> GetImageStreamAsync()
        {
            // Define the Intent for getting images
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);

            // Start the picture-picker activity
            MainActivity.StartActivityForResult(
                Intent.CreateChooser(intent, "Select Picture"),
                MainActivity.PickImageId);
            // Each call replaces the stored source, so only the most recent call's task can be
            // completed through MainActivity.
            MainActivity.PickImageTaskCompletionSource = new TaskCompletionSource<System.IO.Stream>();

            // Return Task object
            return MainActivity.PickImageTaskCompletionSource.Task;
        }
    }
}

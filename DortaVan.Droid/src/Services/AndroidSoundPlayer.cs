/*
 * Plays the app's bundled notification alert sound through one MediaPlayer that is reused for
 * every call.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Media;
using DortaVan.Flasher.Services.CarLogger.Alerts;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.Services.AndroidSoundPlayer))]

namespace DortaVan.Droid.Services
{
    public class AndroidSoundPlayer : ISoundPlayer
    {
        private readonly MediaPlayer mediaPlayer;

        public AndroidSoundPlayer()
        {
            mediaPlayer = new MediaPlayer();
        }

        public async Task PlayAsync()
        {
            AssetFileDescriptor alarmNoise = Application.Context.Resources.OpenRawResourceFd(Resource.Raw.notification_alert);
            // Reset returns the player to its idle state, so a new data source can be set on each
            // repeat call.
            mediaPlayer.Reset();
            await mediaPlayer.SetDataSourceAsync(alarmNoise);
            // Prepare blocks until the player is ready, and Start needs a prepared player.
            mediaPlayer.Prepare();
            mediaPlayer.Start();
        }
    }
}

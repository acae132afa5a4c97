/*
 * Closes the app by finishing the current activity, which must be a MainActivity or the cast
 * throws. It then kills its own process.
 */
using DortaVan.Services;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.Services.CloseAppService))]

namespace DortaVan.Droid.Services
{
    public class CloseAppService : ICloseAppService
    {
        private MainActivity GetMainActivity
            => (MainActivity) Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;

        public void CloseApplication()
        {
            var activity = GetMainActivity;
            activity.Finish();
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}

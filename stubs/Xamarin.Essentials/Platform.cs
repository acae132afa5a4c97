// Stands in for Xamarin.Essentials' Platform (Android): the activity Essentials works with.
using Android.App;
using Android.OS;
using Permission = Android.Content.PM.Permission;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnResume(Activity activity)
        {
            if (activity != null)
                CurrentActivity = activity;
        }

        /// <summary>Essentials asks for no permission here (its Permissions API is not used), so no request waits for this.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

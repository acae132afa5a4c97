/*
 * Hosts the Xamarin.Forms app as the Android launcher activity. OnCreate first wires global
 * exception logging, then initializes the plugins and Forms, then asks for any permissions that
 * are not yet granted. The Forms App is loaded either at once when nothing is missing, or from
 * OnRequestPermissionsResult once the user has answered. Image picking reaches async code through
 * a shared TaskCompletionSource, which OnActivityResult completes with the picked stream or with
 * null.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using FFImageLoading.Forms.Platform;
using Java.Lang;
using DortaVan.Droid.Helpers;
using DortaVan.Droid.Renderers;
using NLog;
using Plugin.CurrentActivity;
using Plugin.InputKit.Platforms.Droid;
using Rg.Plugins.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Exception = System.Exception;

namespace DortaVan.Droid
{
    [Activity(Label = "DortaVan", Icon = "@drawable/Icon", Theme = "@style/MainTheme", MainLauncher = true,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges =
            ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        HardwareAccelerated = true, Exported = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Request code for starting an image picker; OnActivityResult compares each result's code
        /// with it.
        /// </summary>
        public static readonly int PickImageId = 1000;

        /// <summary>
        /// Request code sent with the whole permission request, which covers every permission in
        /// the list below.
        /// </summary>
        private const int RequestLocationId = 10;
        private TaskCompletionSource<Stream> _pickImageTaskCompletionSource;

        /// <summary>
        /// Callers must store a fresh source here before starting the picker with PickImageId,
        /// because OnActivityResult completes whatever instance is stored and a source can be
        /// completed only once.
        /// </summary>
        public TaskCompletionSource<Stream> PickImageTaskCompletionSource
        {
            get => _pickImageTaskCompletionSource;
            set => _pickImageTaskCompletionSource = value;
        }

        public MainActivity()
        {
            JavaSystem.LoadLibrary("timud");
            JavaSystem.LoadLibrary(StringLookup.Lookup(20010));
            JavaSystem.LoadLibrary(StringLookup.Lookup(19977));
        }
        protected override void OnResume()
        {
            base.OnResume();
            Xamarin.Essentials.Platform.OnResume(null);
        }
        
        protected override void
            OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);
            if (requestCode == PickImageId)
            {
                // A cancelled pick or a missing intent completes the task with null instead of
                // faulting it, so awaiting code must handle a null stream.
                if (resultCode == Result.Ok && intent != null)
                {
                    var uri = intent.Data;
                    Stream stream = ContentResolver.OpenInputStream(uri);

                    PickImageTaskCompletionSource.SetResult(stream);
                }
                else
                {
                    PickImageTaskCompletionSource.SetResult(default);
                }
            }
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            var currentDomain       = AppDomain.CurrentDomain;

            // These handlers are attached before anything else so that failures during the
            // initialization below are logged; only objects of type Exception are logged.
            currentDomain.UnhandledException +=
                (a, b) => 
                {
                    if (b?.ExceptionObject is Exception)
                    {
                        Log.Error("UnhandledException.", b.ExceptionObject);
                    }
                };

            TaskScheduler.UnobservedTaskException +=
                (a, b) => Log.Error<AggregateException>("UnobservedTaskException", b?.Exception);

            // These layouts must be set before base.OnCreate, which reads them when it builds the
            // tab and toolbar views.
            TabLayoutResource = Resource.Layout.tabs;
            ToolbarResource = Resource.Layout.toolbar;
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            Popup.Init(this);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            CachedImageRenderer.Init(false);
            AndroidPressedEffect.Init();
            // Forms.Init must run before RequestPermissionsIfNeeded, because that method may call
            // LoadApplication straight away.
            Forms.Init(this, savedInstanceState);
            NavigationButtonsContainer.Init();
            Config.Init(this, savedInstanceState);
            RequestPermissionsIfNeeded();

            Window.SetBackgroundDrawable(null);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Passing the request code makes RequestPermissionsIfNeeded skip a second prompt and
            // load the app, whether or not the user granted the permissions.
            if (requestCode == RequestLocationId)
                RequestPermissionsIfNeeded(requestCode);
        }
        
        private bool IsPermitted(string permission)
        {
            // Returns true when the permission is not granted, so the Where below keeps only the
            // missing permissions.
            return ContextCompat.CheckSelfPermission(this, permission) != Android.Content.PM.Permission.Granted;
        }
        
        private void RequestPermissionsIfNeeded(int? requestCode = null)
        {
            System.Collections.Generic.List<string> missingPermissions = new[] { 
                Android.Manifest.Permission.AccessNetworkState,
                Android.Manifest.Permission.Bluetooth,
                Android.Manifest.Permission.BluetoothAdmin,
                Android.Manifest.Permission.BluetoothPrivileged,
                Android.Manifest.Permission.Camera,
                Android.Manifest.Permission.WriteExternalStorage,
                Android.Manifest.Permission.AccessFineLocation,
                Android.Manifest.Permission.AccessCoarseLocation,
                Android.Manifest.Permission.ManageExternalStorage,
                Android.Manifest.Permission.Internet,
                Android.Manifest.Permission.AccessNetworkState,
                Android.Manifest.Permission.ChangeNetworkState
            }.Where(IsPermitted).ToList();

            // Example: on first launch with Camera and AccessFineLocation denied, requestCode is
            // null and the count is 2, so the prompt is shown and loading waits. The callback then
            // passes 10, and the else branch loads App.
            if (!requestCode.HasValue && missingPermissions.Count > 0)
            {
                ActivityCompat.RequestPermissions(this, missingPermissions.ToArray(), RequestLocationId);
            }
            else
            {
                LoadApplication(new App());
            }
        }
    }
}

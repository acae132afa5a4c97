// Stands in for the Android runtime's start of an app: creates the application and the main activity and runs their
// lifecycle on the main thread as Android does (constructor, OnCreate, OnStart, OnResume).
using System;
using System.IO;
using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public static class AndroidRuntime
    {
        /// <summary>Starts the app in the data folder given and returns the screen of its main activity.</summary>
        public static HostScreen Start(string dataDirectory, Func<Application> createApplication, Func<FormsAppCompatActivity> createActivity)
        {
            Application.DataDirectory = dataDirectory;
            // As on a phone, the app's temp folder (TMPDIR, Path.GetTempPath) is the cache folder of its data.
            Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateDirectory(Path.Combine(dataDirectory, "cache")).FullName);
            var looper = Looper.MainLooper;
            var application = looper.Invoke(createApplication);
            looper.Invoke(application.OnCreate);
            var activity = looper.Invoke(createActivity);
            var screen = new HostScreen(activity);
            var instrumentation = new Instrumentation();
            instrumentation.CallActivityOnCreate(activity, null);
            instrumentation.CallActivityOnStart(activity);
            instrumentation.CallActivityOnResume(activity);
            return screen;
        }
    }
}

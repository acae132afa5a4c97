// Stand-in for Mono.Android's Android.App: application, activity and its lifecycle driver, notifications, and the
// host's system UI (what a phone shows outside the app: pickers, share sheets, sounds).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using NLog;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    /// <summary>Host-facing: what the phone's system UI does, done by the program that hosts the app.</summary>
    public interface ISystemUi
    {
        /// <summary>Shows what the phone would show outside the app (an opened link, a share sheet, a sound...).</summary>
        void Show(string text);

        /// <summary>Asks the user for a file; null when the user cancels.</summary>
        Task<string> PickFileAsync(string title);
    }

    public static class SystemUi
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>Set by the host; without one nothing is shown to anyone and every pick is cancelled.</summary>
        public static ISystemUi Host { get; set; }

        public static void Show(string text)
        {
            Logger.Info("System UI: {Text}", text);
            Host?.Show(text);
        }

        public static Task<string> PickFileAsync(string title) => Host?.PickFileAsync(title) ?? Task.FromResult<string>(null);
    }

    public class Application : Context
    {
        private static Application _current;

        public Application()
        {
            _current ??= this;
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            Handle = javaReference;
            _current = this;
        }

        /// <summary>The process's application context.</summary>
        public static Android.Content.Context Context => _current ??= new Application();

        /// <summary>Host-facing: the app's private data folder (/data/data/&lt;package&gt; on a phone).</summary>
        public static string DataDirectory { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");

        public virtual void OnCreate()
        {
        }
    }

    /// <summary>Drives an activity's lifecycle as the Android runtime does (android.app.Instrumentation).</summary>
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.RunOnUiThreadAndWait(() => activity.OnCreateInternal(icicle));

        public void CallActivityOnStart(Activity activity) => activity.RunOnUiThreadAndWait(activity.OnStartInternal);

        public void CallActivityOnResume(Activity activity) => activity.RunOnUiThreadAndWait(activity.OnResumeInternal);

        public void CallActivityOnPause(Activity activity) => activity.RunOnUiThreadAndWait(activity.OnPauseInternal);
    }

    public class Activity : Context
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public Activity()
        {
            Window = new Window(this);
        }

        public Window Window { get; }

        public Application Application => (Application)Application.Context;

        public bool IsFinishing { get; private set; }

        /// <summary>Raised when the activity finishes (the host then ends the app).</summary>
        public event EventHandler Finished;

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }

        internal void RunOnUiThreadAndWait(Action action) => Looper.MainLooper.Invoke(action);

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Logger.Info("{Activity} finishing", GetType().Name);
            Finished?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Starts a picker: a content chooser asks the system UI for a file and answers with its uri.</summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            var target = intent.Action == Intent.ActionChooser ? (Intent)intent.Extras[Intent.ExtraIntent] : intent;
            if (target.Action != Intent.ActionGetContent)
                throw new ActivityNotFoundException("No activity found to handle " + target.Action);
            var title = intent.Extras.TryGetValue(Intent.ExtraTitle, out var t) ? (string)t : target.Type;
            SystemUi.PickFileAsync(title).ContinueWith(pick =>
            {
                var path = pick.IsCompletedSuccessfully ? pick.Result : null;
                RunOnUiThread(() => OnActivityResult(requestCode, path == null ? Result.Canceled : Result.Ok,
                    path == null ? null : new Intent { Data = Android.Net.Uri.FromFile(new FileInfo(path).FullName) }));
            });
        }

        internal void OnCreateInternal(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void OnStartInternal() => OnStart();

        internal void OnResumeInternal() => OnResume();

        internal void OnPauseInternal() => OnPause();

        protected virtual void OnCreate(Bundle savedInstanceState) => Window.Attach();

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        /// <summary>The back key: finishes the activity.</summary>
        public virtual void OnBackPressed() => Finish();

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>The system's permission dialog, answered as the package manager grants; the result comes back on the main thread.</summary>
        internal void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = PackageManager.Grant(permissions);
            Looper.MainLooper.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        public IReadOnlyCollection<NotificationChannel> NotificationChannels => _channels.Values;

        public static NotificationManager FromContext(Context context) => (NotificationManager)context.GetSystemService(Context.NotificationService);

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels)
                _channels[channel.Id] = channel;
        }
    }
}

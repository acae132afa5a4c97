// Stand-in for Mono.Android's Android.Manifest, Android.Util and Android.Media on this machine.
using System.IO;
using System.Threading.Tasks;
using Android.Content.Res;
using NLog;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string BluetoothPrivileged = "android.permission.BLUETOOTH_PRIVILEGED";
            public const string Camera = "android.permission.CAMERA";
            public const string ChangeNetworkState = "android.permission.CHANGE_NETWORK_STATE";
            public const string Internet = "android.permission.INTERNET";
            public const string ManageExternalStorage = "android.permission.MANAGE_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    /// <summary>The screen of the stand-in phone: 1080 x 1920 pixels at density 2.625 (411 x 731 dp).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }
}

namespace Android.Media
{
    /// <summary>Plays through the host's system UI (this machine has no speaker for the app): the sound is shown as text.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private string _source;
        private bool _prepared;

        public void Reset()
        {
            _source = null;
            _prepared = false;
        }

        public Task SetDataSourceAsync(AssetFileDescriptor afd)
        {
            if (_source != null)
                throw new Java.Lang.IllegalStateException("Data source already set");
            _source = afd.FilePath;
            return Task.CompletedTask;
        }

        public void Prepare()
        {
            if (_source == null || !File.Exists(_source))
                throw new Java.Lang.IllegalStateException("No data source to prepare");
            _prepared = true;
        }

        public void Start()
        {
            if (!_prepared)
                throw new Java.Lang.IllegalStateException("MediaPlayer not prepared");
            Logger.Info("Playing {Sound}", _source);
            Android.App.SystemUi.Show("sound: " + Path.GetFileName(_source));
        }
    }
}

// Stand-in for Mono.Android's Android.Content (+ .PM, .Res): contexts, intents, the app's manifest and resources,
// read from the files the app ships beside its assembly (AndroidManifest.xml, Resources/<type>/<name>.*).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string PowerService = "power";
        public const string WifiService = "wifi";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";

        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();
        private Resources _resources;

        /// <summary>The app's resources: the designer class of the assembly that holds this context's type.</summary>
        public virtual Resources Resources => _resources ??= Resources.For(GetType().Assembly);

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual string PackageName => PackageManager.Instance.Manifest.PackageName;

        /// <summary>The system services of this machine, one per process as on a phone; null for a service it has not.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        PowerService => new Android.OS.PowerManager(),
                        WifiService => new Android.Net.Wifi.WifiManager(),
                        ConnectivityService => new Android.Net.ConnectivityManager(),
                        NotificationService => new Android.App.NotificationManager(),
                        _ => null
                    };
                    Services[name] = service;
                }
                return service;
            }
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action) => Action = action;

        public string Action { get; set; }

        public string Type { get; private set; }

        public Android.Net.Uri Data { get; set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            chooser.Extras[ExtraTitle] = title;
            return chooser;
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>Opens a file:// or a plain path uri; other providers are not on this machine.</summary>
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (uri?.Path == null)
                throw new FileNotFoundException("No content at " + uri);
            return File.OpenRead(uri.Path);
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public long LongVersionCode { get; internal set; }
        public IReadOnlyList<string> RequestedPermissions { get; internal set; }
    }

    /// <summary>Knows the one installed app: the manifest beside the app's assembly, or the entry assembly's name and version.</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        private readonly HashSet<string> _granted = new HashSet<string>();
        private PackageInfo _manifest;

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        internal PackageInfo Manifest => _manifest ??= ReadManifest();

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != Manifest.PackageName)
                throw new NameNotFoundException(packageName);
            return Manifest;
        }

        public Permission CheckPermission(string permission, string packageName)
        {
            lock (_granted)
                return _granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }

        /// <summary>The user's answer to a permission request: what the manifest declares is granted, as on an install with grants.</summary>
        internal Permission[] Grant(string[] permissions)
        {
            lock (_granted)
                return permissions.Select(p =>
                {
                    if (!Manifest.RequestedPermissions.Contains(p))
                        return Permission.Denied;
                    _granted.Add(p);
                    return Permission.Granted;
                }).ToArray();
        }

        private static PackageInfo ReadManifest()
        {
            var file = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (!File.Exists(file))
            {
                var entry = (Assembly.GetEntryAssembly() ?? typeof(PackageManager).Assembly).GetName();
                return new PackageInfo { PackageName = entry.Name, VersionName = entry.Version?.ToString(), LongVersionCode = entry.Version?.Revision ?? 0, RequestedPermissions = new string[0] };
            }
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var root = XDocument.Load(file).Root;
            return new PackageInfo
            {
                PackageName = (string)root.Attribute("package"),
                VersionName = (string)root.Attribute(android + "versionName"),
                LongVersionCode = long.TryParse((string)root.Attribute(android + "versionCode"), out var code) ? code : 0,
                RequestedPermissions = root.Elements("uses-permission").Select(e => (string)e.Attribute(android + "name")).ToList()
            };
        }
    }
}

namespace Android.Content.Res
{
    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(string path)
        {
            FilePath = path;
            Length = new FileInfo(path).Length;
        }

        /// <summary>The file the descriptor reads on this machine.</summary>
        public string FilePath { get; }

        public long Length { get; }
    }

    /// <summary>
    /// The app's resources: ids from its designer class (the nested classes of its type named Resource), files from
    /// Resources/&lt;type&gt;/&lt;name&gt;.* beside its assembly.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        private static readonly Dictionary<Assembly, Resources> Cache = new Dictionary<Assembly, Resources>();
        private readonly Dictionary<int, (string Type, string Name)> _byId = new Dictionary<int, (string, string)>();
        private readonly string _folder;

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }

        private Resources(Assembly assembly)
        {
            _folder = Path.Combine(Path.GetDirectoryName(assembly.Location) ?? AppContext.BaseDirectory, "Resources");
            var designer = assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedTypes().Length > 0);
            foreach (var type in designer?.GetNestedTypes() ?? new Type[0])
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    _byId[(int)field.GetValue(null)] = (type.Name.ToLowerInvariant(), field.Name);
        }

        internal static Resources For(Assembly assembly)
        {
            lock (Cache)
                return Cache.TryGetValue(assembly, out var r) ? r : Cache[assembly] = new Resources(assembly);
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public string GetResourceEntryName(int resid) =>
            _byId.TryGetValue(resid, out var entry) ? entry.Name : throw new NotFoundException($"Resource ID #0x{resid:x}");

        public string GetResourceTypeName(int resid) =>
            _byId.TryGetValue(resid, out var entry) ? entry.Type : throw new NotFoundException($"Resource ID #0x{resid:x}");

        public int GetIdentifier(string name, string defType, string defPackage) =>
            _byId.FirstOrDefault(e => e.Value.Type == defType && e.Value.Name == name).Key;

        public AssetFileDescriptor OpenRawResourceFd(int id) => new AssetFileDescriptor(GetFile(id));

        /// <summary>The file of a resource id, e.g. Resources/layout/toolbar.xml.</summary>
        internal string GetFile(int id)
        {
            var type = GetResourceTypeName(id);
            var name = GetResourceEntryName(id);
            var dir = Path.Combine(_folder, type);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            return file ?? throw new NotFoundException($"File res/{type}/{name} of resource ID #0x{id:x} is not in {_folder}");
        }
    }
}

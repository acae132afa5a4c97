// Stands in for Xamarin.Essentials' AppInfo and DeviceInfo: the app's package info, and this machine as the device.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        private static Android.Content.PM.PackageInfo Package =>
            Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0);

        public static string VersionString => Package.VersionName;

        public static string BuildString => Package.LongVersionCode.ToString();
    }

    public enum DeviceType
    {
        Unknown = 0,
        Physical = 1,
        Virtual = 2
    }

    public readonly struct DevicePlatform
    {
        private readonly string _name;

        private DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => _name ?? string.Empty;
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string _name;

        private DeviceIdiom(string name) => _name = name;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public bool Equals(DeviceIdiom other) => _name == other._name;

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);

        public override string ToString() => _name ?? string.Empty;
    }

    /// <summary>This machine, running the Android head as a phone; model and maker from its firmware table where it has one.</summary>
    public static class DeviceInfo
    {
        public static string Model => Dmi("product_name") ?? RuntimeInformation.OSDescription;

        public static string Manufacturer => Dmi("sys_vendor") ?? "unknown";

        public static string Name => Environment.MachineName;

        public static string VersionString => Environment.OSVersion.Version.ToString();

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Physical;

        private static string Dmi(string name)
        {
            var file = Path.Combine("/sys/class/dmi/id", name);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }
    }
}

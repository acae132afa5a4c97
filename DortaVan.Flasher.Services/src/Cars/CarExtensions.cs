using System;
using System.Linq;
using DortaVan.Flasher.Services.Models;
using Xamarin.Essentials;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>Engine family and stock software of a car, from its engine code and stock map.</summary>
    public static class CarExtensions
    {
        public static bool IsB4X(this Car car) => EngineCodeStartsWith(car, "B4");
        public static bool IsB46(this Car car) => EngineCodeStartsWith(car, "B46");
        public static bool IsB48(this Car car) => EngineCodeStartsWith(car, "B48");
        public static bool IsB48H(this Car car) => EngineCodeStartsWith(car, "B48H");
        public static bool IsB5X(this Car car) => EngineCodeStartsWith(car, "B5");
        public static bool IsB58(this Car car) => EngineCodeStartsWith(car, "B58");
        public static bool IsB58H(this Car car) => EngineCodeStartsWith(car, "B58H");
        public static bool IsS58(this Car car) => EngineCodeStartsWith(car, "S58");
        public static bool IsS63(this Car car) => EngineCodeStartsWith(car, "S63");

        /// <summary>The PST (SWFL) of the stock map: id as in the file name ("3076"), versions as three digits ("050").</summary>
        public static string GetPstIdFromStockFile(this Car car) => car.StockMap?.Swfl?.Id;
        public static string GetPstMajorFromStockFile(this Car car) => car.StockMap?.Swfl?.Major.ToString("D3");
        public static string GetPstMinorFromStockFile(this Car car) => car.StockMap?.Swfl?.Minor.ToString("D3");
        public static string GetPstPatchFromStockFile(this Car car) => car.StockMap?.Swfl?.Patch?.ToString("D3");

        /// <summary>A MINI: its VIN has MINI's manufacturer code (WMI) "WMW".</summary>
        public static bool IsMini(this Car car) => car?.VIN?.StartsWith("WMW", StringComparison.OrdinalIgnoreCase) == true;

        /// <summary>The backend asks for a newer app than this one (its MinAppVersionSupport, e.g. "1.4.0").</summary>
        public static bool IsAppUpgradeRequired(this Car car) =>
            Version.TryParse(car?.MinAppVersionSupport, out var required) && Version.TryParse(AppInfo.VersionString, out var app)
            && Full(required) > Full(app);

        /// <summary>The backend's last sync reported that this fingerprint belongs to another VIN.</summary>
        public static bool IsVinFingerprintMismatchDetected(this Car car) =>
            car?.SyncMessages?.Any(x => x?.IndexOf(VinFingerprintMismatchMessage, StringComparison.OrdinalIgnoreCase) >= 0) == true;

        /// <summary>The backend's sync message (in CarInfoResponse.Messages) for a fingerprint read with another VIN.</summary>
        public const string VinFingerprintMismatchMessage = "VinFingerprintMismatch";

        /// <summary>The SGBD index last read from the car; a module in boot mode cannot report it.</summary>
        public static int? GetFallbackSgbdIndex(this Car car) => car.SgbdIndex;

        /// <summary>Missing parts count as 0, so "1.4" equals "1.4.0".</summary>
        private static Version Full(Version v) => new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));

        private static bool EngineCodeStartsWith(Car car, string prefix) =>
            car?.EngineCode != null && car.EngineCode.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
    }
}

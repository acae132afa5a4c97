using DortaVan.Flasher.Services.Models;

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

        /// <summary>The SGBD index last read from the car; a module in boot mode cannot report it.</summary>
        public static int? GetFallbackSgbdIndex(this Car car) => car.SgbdIndex;

        private static bool EngineCodeStartsWith(Car car, string prefix) =>
            car?.EngineCode != null && car.EngineCode.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase);
    }
}

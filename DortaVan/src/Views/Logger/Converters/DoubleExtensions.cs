/*
 * Formats a double as compact text with k or M suffixes above fixed thresholds.
 */
using System.Globalization;

namespace DortaVan.Views.Logger.Converters
{
    public static class DoubleExtensions
    {
        public static string ToKiloFormat(this double num)
        {
            // For example, 12345 gives 12.3k and 2500000 gives 2.5M; values below 10000, negatives
            // included, use invariant formatting.
            return num switch 
            {
                >= 100000000 => (num / 1000000D).ToString("0.#M"),
                >= 1000000 => (num / 1000000D).ToString("0.##M"),
                >= 10000 => (num / 1000D).ToString("0.#k"),
                _ => num.ToString(CultureInfo.InvariantCulture)
            };            
        }
    }
}

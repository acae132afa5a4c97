using System.Linq;

namespace DortaVan.Ecu.Common.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True when the value equals any of the given values.
        /// </summary>
        public static bool In<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }
    }
}

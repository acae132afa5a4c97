// Stands in for Plugin.Multilingual's CrossMultilingual: the device culture is this machine's culture.
using System.Globalization;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo DeviceCultureInfo { get; }
        CultureInfo CurrentCultureInfo { get; }
    }

    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();

        private sealed class Multilingual : IMultilingual
        {
            /// <summary>The culture the machine's settings (LANG and the like) give.</summary>
            public CultureInfo DeviceCultureInfo => CultureInfo.InstalledUICulture;

            /// <summary>The culture the app's current thread uses.</summary>
            public CultureInfo CurrentCultureInfo => CultureInfo.CurrentUICulture;
        }
    }
}

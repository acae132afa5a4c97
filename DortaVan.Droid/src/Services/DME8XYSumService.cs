/*
 * Passes a byte buffer, its size and a read-only flag to a function in a native library. The
 * DME8XYSum result comes back to the caller unchanged.
 */
using System.Runtime.InteropServices;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.Cars;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.Services.DME8XYSumService))]

namespace DortaVan.Droid.Services
{
    public class DME8XYSumService : IDME8XYSumService
    {
        private const string NATIVE_LIB_DME8XYSUM = "DME8XYSum";

        /// <summary>
        /// The library is found by name and loaded the first time this entry point is called.
        /// </summary>
        [DllImport(NATIVE_LIB_DME8XYSUM, EntryPoint = "dme8xy_main")]
        private static extern DME8XYSum dme8xy_main([In] byte[] file, int size,
            bool openedAsReadOnly);

        public DME8XYSum Execute([In] byte[] input, int size, bool readOnly)
        {
            return dme8xy_main(input, size, readOnly);
        }
    }
}

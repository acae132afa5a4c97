/*
 * Exposes a stored car's name, VIN and fingerprint for display in a list.
 */
using DortaVan.Flasher.Services.Models;

namespace DortaVan.ViewModels
{
    public class CarOverviewViewModel : PageViewModel
    {
        private readonly Car _car;

        /// <summary>
        /// Without a user name this is just the VIN; otherwise it shows the name and the VIN on two
        /// lines.
        /// </summary>
        public string ListName => string.IsNullOrEmpty(_car.UserCarName) ? _car.VIN : _car.UserCarName + "\r\n" + _car.VIN;

        public string Fingerprint => _car.Fingerprint;
        public string VIN => _car.VIN;

        public CarOverviewViewModel(Car car) => _car = car;
    }
}

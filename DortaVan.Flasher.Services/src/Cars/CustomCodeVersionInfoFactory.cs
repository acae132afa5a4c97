using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>The changesets (OTS maps) of the car that can be flashed with the given custom code version.</summary>
    public class CustomCodeVersionInfoFactory : ICustomCodeVersionInfoFactory
    {
        private readonly ICarCompatabilityService _carCompatabilityService;

        public CustomCodeVersionInfoFactory(ICarCompatabilityService carCompatabilityService)
        {
            _carCompatabilityService = carCompatabilityService;
        }

        /// <summary>A changeset whose version number is not a number is left out.</summary>
        public List<Changeset> Create(IReadOnlyList<Changeset> changesets, string customCodeVersion, Car ConnectedCar)
        {
            return changesets
                .Where(c => double.TryParse(c.VersionNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out var version)
                            && _carCompatabilityService.IsOtsMapCompatibleWithCustomCodeVersion(ConnectedCar, version, customCodeVersion))
                .ToList();
        }
    }
}

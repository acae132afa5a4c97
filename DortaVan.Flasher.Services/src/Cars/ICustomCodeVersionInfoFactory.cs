/*
 * Returns a list of changesets built from the given ones for a custom code version and the
 * connected car.
 */
using System.Collections.Generic;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Cars
{
    public interface ICustomCodeVersionInfoFactory
    {
        List<Changeset> Create(IReadOnlyList<Changeset> changesets, string customCodeVersion, Car ConnectedCar);
    }
}

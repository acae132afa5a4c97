/*
 * Returns the value definitions that apply to a given VIN.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.Gauges
{
    public interface IValueDefinitionRepository
    {
        IReadOnlyList<ValueDefinition> GetValueDefinitions(string vin);
    }
}

/*
 * Holds the four record lists read from a logger template file. Locators and display definitions
 * refer back to definitions by their definition code.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using System.Collections.Generic;

namespace DortaVan.Ecu.Logger.Configuration.Templates.Files.Storage
{
    public class RecordsCollection
    {
        public List<LoggerDefinitionRecord> Definitions { get; set; }
        public List<LoggerDefinitionDisplayRecord> DisplayDefinitions { get; set; }
        public List<LoggerDefinitionLocatorRecord> Locators { get; set; }
        public List<LoggerDefinitionUnitConversionRecord> UnitConversions { get; set; }
    }
}

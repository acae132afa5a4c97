/*
 * Holds one engine record's four text fields as read from CSV, plus a collection type wrapping the
 * list of records.
 */
using System.Collections.Generic;

namespace DortaVan.Ecu.Engine.Configuration
{
    public class EngineMetadata
    {
        public string EngineCode { get; set; }
        public string EngineConfiguration { get; set; }
        public string EngineProductionYears { get; set; }
        public string EngineDisplacment { get; set; }
    }

    public class EngineMetadataCollection
    {
        public List<EngineMetadata> Items { get; set; }
    }
}

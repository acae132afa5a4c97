using System.Collections.Generic;

namespace DortaVan.Ecu.Common.Models
{
    /// <summary>
    /// The entries of one SVK record, named after the record.
    /// </summary>
    public class EcuSoftwareVersions
    {
        public string Name { get; }
        public List<SweVersion> SweVersions { get; }

        public EcuSoftwareVersions(string name, List<SweVersion> sweVersions)
        {
            Name = name;
            SweVersions = sweVersions;
        }
    }
}

using DortaVan.Ecu.Common.Models;
using DortaVan.Ecu.Client.Connection;
using System.Collections.Generic;

namespace DortaVan.Ecu.Client.Commands
{
    /// <summary>
    /// Query for DIF(Fertigungs / Entwicklungs_Index) variante of all SWE modules
    /// </summary>
    public class GetDifVarianteQuery : EcuCommand<GetDifVarianteResult>
    {
        /// <summary>
        /// SWE versions to query for DIF variante
        /// </summary>
        public IReadOnlyList<SweVersion> SweVersions { get; }

        /// <summary>
        /// The list is filtered by the handler; null or empty entries and other process classes are
        /// skipped there.
        /// </summary>
        public GetDifVarianteQuery(IEcuConnection ecuConnection, IReadOnlyList<SweVersion> sweVersions) : base(ecuConnection)
        {
            SweVersions = sweVersions;
        }
    }
}

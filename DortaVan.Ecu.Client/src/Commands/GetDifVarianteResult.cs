/*
 * Carries what the development-info query parsed: custom code version, A2L string and region as
 * text, plus each module's cleaned bytes and string keyed by process class.
 */
using DortaVan.Ecu.Common.Models;
using System.Collections.Generic;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetDifVarianteResult : EcuCommandResultBase
    {
        /// <summary>
        /// v10-8-2838K
        /// </summary>
        public string CustomCodeVersionInstalled { get; }

        /// <summary>
        /// AG19T0100B
        /// </summary>
        public string A2lString { get; }

        /// <summary>
        /// CHN
        /// </summary>
        public string Region { get; }

        /// <summary>
        /// Dictionary containing DIF(Fertigungs / Entwicklungs_Index) variante of all SWE modules
        /// </summary>
        public Dictionary<ProcessClass, (byte[] DifVariante, string DifVarianteString)> DifVarianteList { get; }

        /// <summary>
        /// Values are stored as given: the region may be null, the version "NotFound" and the A2L
        /// string empty when nothing was parsed.
        /// </summary>
        public GetDifVarianteResult(bool success, string customCodeVersionInstalled, string a2lString, string region, Dictionary<ProcessClass, (byte[] DifVariante, string DifVarianteString)> difVarianteList) : base(success)
        {
            CustomCodeVersionInstalled = customCodeVersionInstalled;
            A2lString = a2lString;
            Region = region;
            DifVarianteList = difVarianteList;
        }
    }
}

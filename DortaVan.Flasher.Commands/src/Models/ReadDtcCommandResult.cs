/*
 * Command result that adds the DTC codes that were read, as a read-only list of DtcCode.
 */
using System.Collections.Generic;

namespace DortaVan.Flasher.Commands.Models
{
    public class ReadDtcCommandResult : CommandResult
    {
        /// <summary>
        /// Lista kodów DTC
        /// </summary>        
        public IReadOnlyList<DtcCode> Codes { get; set; }
    }
}

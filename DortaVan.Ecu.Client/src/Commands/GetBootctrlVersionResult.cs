/*
 * Result of the boot control query; BootctrlVersion holds the version text or is empty.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetBootctrlVersionResult : EcuCommandResultBase
    {
        public string BootctrlVersion { get; set; }

        public GetBootctrlVersionResult(EcuResponse response) : base(response)
        {
        }
    }
}

/*
 * Carries the VIN text converted from the reply bytes, together with the module response passed to
 * the base.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetVinResult : EcuCommandResultBase
    {
        public string VIN { get; set; }

        public GetVinResult(EcuResponse response)
            : base(response)
        {
        }
    }
}

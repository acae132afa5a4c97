/*
 * Outcome of ECU discovery: a success flag, diagnostic address, MAC and VIN text, and the
 * responder's TCP endpoint.
 */
using System.Net;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetDetectedEcuQueryResult : EcuCommandResultBase
    {
        public GetDetectedEcuQueryResult(bool success) : base(success)
        {
        }

        public string DiagAddr { get; set; }

        public string MAC { get; set; }

        public string VIN { get; set; }

        public IPEndPoint IpEndpoint { get; set; }
    }
}

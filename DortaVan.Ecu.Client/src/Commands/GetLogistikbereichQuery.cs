/*
 * Request for a Logistikbereich result that carries only the ECU connection it is sent over.
 */
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetLogistikbereichQuery : EcuCommand<GetLogistikbereichResult>
    {
        public GetLogistikbereichQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }
    }
}

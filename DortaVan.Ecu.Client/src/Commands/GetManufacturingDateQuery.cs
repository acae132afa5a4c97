/*
 * Request for the module's manufacturing date; it carries only the connection the handler sends
 * over.
 */
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetManufacturingDateQuery : EcuCommand<GetManufacturingDateResult>
    {
        public GetManufacturingDateQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }
    }
}

/*
 * Request for the module's SGBD index, carrying only the connection the handler reads over.
 */
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetSgbdIndexQuery : EcuCommand<GetSgbdIndexResult>
    {
        public GetSgbdIndexQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }
    }
}

/*
 * Query with no parameters beyond the connection, asking for the module's active diagnostic
 * session.
 */
using MediatR;
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class FetchModuleActiveDiagnosticSessionQuery : EcuCommand<FetchModuleActiveDiagnosticSessionResult>
    {
        public FetchModuleActiveDiagnosticSessionQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }
    }
}

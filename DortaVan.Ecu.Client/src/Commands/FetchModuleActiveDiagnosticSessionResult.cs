/*
 * Result of the session query; the handler sets ActiveDiagSession after construction, and it
 * otherwise stays at its default.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class FetchModuleActiveDiagnosticSessionResult : EcuCommandResultBase
    {
        public UDS_DiagMode ActiveDiagSession { get; set; }

        public FetchModuleActiveDiagnosticSessionResult(EcuResponse response) : base(response)
        {
        }
    }
}

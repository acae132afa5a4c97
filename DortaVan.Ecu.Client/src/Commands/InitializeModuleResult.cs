/*
 * Result of module initialization, built either from the tester-present response or from a plain
 * success flag when no reply is involved.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class InitializeModuleResult : EcuCommandResultBase
    {
        public InitializeModuleResult(EcuResponse response)
            : base(response)
        {
        }

        public InitializeModuleResult(bool success)
            : base(success)
        {
        }
    }
}

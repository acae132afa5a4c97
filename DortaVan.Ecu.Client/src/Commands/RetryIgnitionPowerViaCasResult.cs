/*
 * Wraps the module's reply to the ignition-power routine request by passing it to the base result.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class RetryIgnitionPowerViaCasResult : EcuCommandResultBase
    {
        public RetryIgnitionPowerViaCasResult(EcuResponse response)
            : base(response)
        {
        }
    }
}

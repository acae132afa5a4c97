/*
 * Request to switch ignition power through the CAS module, with StateOn choosing on or off. It
 * declares 20 retry attempts and a retry delay of 0xC8, that is 200.
 */
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class RetryIgnitionPowerViaCasCommand : EcuCommand<RetryIgnitionPowerViaCasResult>,
        IRetryableRequest<RetryIgnitionPowerViaCasCommand, RetryIgnitionPowerViaCasResult>
    {
        public bool StateOn { get; set; }

        public RetryIgnitionPowerViaCasCommand(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }

        int IRetryableRequest<RetryIgnitionPowerViaCasCommand, RetryIgnitionPowerViaCasResult>.RetryAttempts => 20;
        int IRetryableRequest<RetryIgnitionPowerViaCasCommand, RetryIgnitionPowerViaCasResult>.RetryDelay => 0xC8;
    }
}

/*
 * Starts the ignition-power routine on the CAS module to turn ignition on or off. Handle refuses
 * to run unless CAS is the connection's active module. It picks one of two fixed three-byte
 * payloads according to StateOn, sends a start-routine request, and wraps the reply in the result
 * whether or not it succeeded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;

namespace DortaVan.Ecu.Client.Commands
{
    public class RetryIgnitionPowerViaCasCommandHandler : IRequestHandler<RetryIgnitionPowerViaCasCommand, RetryIgnitionPowerViaCasResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public RetryIgnitionPowerViaCasCommandHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<RetryIgnitionPowerViaCasResult> Handle(
            RetryIgnitionPowerViaCasCommand request,
            CancellationToken cancellationToken)
        {
            // Checked before any request is sent, so CAS must already be the active module, for
            // example through InitializeModuleCommand with ModuleId.CAS.
            if (request.EcuConnection.Context.ActiveModule != ModuleId.CAS)
            {
                throw new InvalidOperationException($"ECU active module must be {ModuleId.CAS}");
            }

            // One fixed payload per state, sent unchanged.
            var data = request.StateOn ? new byte[] {0x0A, 0x0A, 0x43} : new byte[] {0x06, 0x06, 0xA8};

            var ecuRequest = _ecuRequestBuilder.Create(request.EcuConnection.Context)
                .RoutineControl(UDS_RoutineAction.startRoutine, UDS_RoutineIdentifier.IgnitionPower, data)
                .Build();

            var result = await request.EcuConnection.Send(ecuRequest);

            // Only a success is logged; a failed reply is still returned as a result rather than
            // thrown.
            if (result.Success)
            {
                Logger.Info("Ignition changed to stateOn: {StateOn}", request.StateOn);
            }

            return new RetryIgnitionPowerViaCasResult(result);
        }
    }
}

/*
 * Switches the connection's active module and, unless told not to, checks that the module answers.
 * Handle first tries a tester-present request, and if that gets no successful reply it runs the
 * full path. The full path asks the mediator for the module's active diagnostic session; outside
 * the default session it sends a switch back to default and reports failure. A null from either
 * attempt means the module did not answer, and the final fallback turns it into a failed result,
 * so Handle never returns null.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;

namespace DortaVan.Ecu.Client.Commands
{
    public class InitializeModuleCommandHandler : IRequestHandler<InitializeModuleCommand, InitializeModuleResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;
        private readonly IMediator _mediator;

        public InitializeModuleCommandHandler(IEcuRequestBuilder ecuRequestBuilder, IMediator mediator)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
            _mediator = mediator;
        }

        public async Task<InitializeModuleResult> Handle(
            InitializeModuleCommand request,
            CancellationToken cancellationToken)
        {
            // Runs first, so the active module changes even when the check below is skipped or
            // fails.
            request.EcuConnection.Context.UpdateActiveModule(request.ModuleId);

            if (!request.InitializeWithTesterPresent)
            {
                return new InitializeModuleResult(true);
            }

            // Tries the simple attempt first, then the full attempt only if the simple one
            // returned null, then a failed result if both did.
            var result = await TryInitializeWithSimpleMode(request);
            result ??= await TryInitializeWithFullMode(request);
            return result ?? new InitializeModuleResult(false);
        }

        private async Task<InitializeModuleResult> TryInitializeWithFullMode(InitializeModuleCommand request)
        {
            Logger.Info("Full Initialization of {moduleId}", request.ModuleId);

            var query = new FetchModuleActiveDiagnosticSessionQuery(request.EcuConnection);
            var activeDiagSessionResult = await _mediator.Send(query);

            // DME861_BOOTCNTRL skips the session reset. Any other module in a non-default session
            // is switched back to default, and the call reports failure even if that switch
            // succeeded, so success needs another initialize call.
            if (request.ModuleId != ModuleId.DME861_BOOTCNTRL &&
                activeDiagSessionResult.ActiveDiagSession != UDS_DiagMode.DEFAULT)
            {
                await SetDefaultDiagnosticSessionControlAsync(request.EcuConnection);
                return new InitializeModuleResult(false);
            }

            // In the default session, or for DME861_BOOTCNTRL, the tester-present check is simply
            // repeated once.
            return await TryInitializeWithSimpleMode(request);
        }

        /// <summary>
        /// Returns whether the module accepted the request to switch to the default diagnostic
        /// session.
        /// </summary>
        private async Task<bool> SetDefaultDiagnosticSessionControlAsync(IEcuConnection ecuConnection)
        {
            var ecuRequest = _ecuRequestBuilder.Create(ecuConnection.Context)
                .DiagnosticsSessionControl(UDS_DiagMode.DEFAULT)
                .Build();

            var ecuResponse = await ecuConnection.Send(ecuRequest);
            return ecuResponse.Success;
        }

        private async Task<InitializeModuleResult> TryInitializeWithSimpleMode(InitializeModuleCommand request)
        {
            Logger.Info("Simple Initialization of {ModuleId}", request.ModuleId);
            var ecuRequest = _ecuRequestBuilder.Create(request.EcuConnection.Context)
                .TesterPresent()
                .Build();

            var ecuResponse = await request.EcuConnection.Send(ecuRequest);

            if (ecuResponse.Success)
            {
                Logger.Info("Communication with module {ModuleName} initiated successfully.", request.ModuleId);
                return new InitializeModuleResult(ecuResponse);
            }

            // Returns null rather than a failed result so that the ?? chain in Handle can try the
            // next step.
            return null;
        }
    }
}

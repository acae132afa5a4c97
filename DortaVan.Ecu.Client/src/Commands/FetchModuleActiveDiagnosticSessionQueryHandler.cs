/*
 * Reads the module's active diagnostic session and returns it as a UDS_DiagMode. If the first
 * payload is a single byte, it makes a second read instead. A two-byte payload is decoded
 * directly, and a one-byte payload triggers a read of ActiveSessionState whose response replaces
 * the whole result. Any other payload length leaves ActiveDiagSession at its default value, while
 * Success still reports the first read.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Common.Extensions;
using NLog;

namespace DortaVan.Ecu.Client.Commands
{
    public class FetchModuleActiveDiagnosticSessionQueryHandler : IRequestHandler<FetchModuleActiveDiagnosticSessionQuery, FetchModuleActiveDiagnosticSessionResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public FetchModuleActiveDiagnosticSessionQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<FetchModuleActiveDiagnosticSessionResult> Handle(FetchModuleActiveDiagnosticSessionQuery request, CancellationToken cancellationToken)
        {
            // Mjs 513 uses ActiveDiagnosticSession for both app and boot
            // 1 byte read on mjs 616 boot returns 0x01 (Default) even if it's in Programming mode..
            var ecuRequest = _ecuRequestBuilder.Create(request.EcuConnection.Context)
                .ReadDataByIdentifier(UDS_RecordIdentifier.ActiveDiagnosticSession, 11)
                .Build();

            var response = await request.EcuConnection.Send(ecuRequest);
            var result = new FetchModuleActiveDiagnosticSessionResult(response);
            if (!response.Success)
            {
                Logger.Error("Could not read ActiveDiagnosticSession, exiting");
                return result;
            }

            // Two bytes are read big-endian, so 0x00 0x02 becomes 2 before the cast to
            // UDS_DiagMode.
            if (response.Data.Length == 2)
            {
                result.ActiveDiagSession = (UDS_DiagMode)response.Data.ByteArrayParseUshortBigEndian();
            }
            else if (response.Data.Length == 1)
            {
                ecuRequest = _ecuRequestBuilder.Create(request.EcuConnection.Context)
                    .ReadDataByIdentifier(UDS_RecordIdentifier.ActiveSessionState)
                    .Build();

                response = await request.EcuConnection.Send(ecuRequest);
                // The result is rebuilt from the second response, so Success now reflects only the
                // ActiveSessionState read and the first read's outcome is dropped.
                result = new FetchModuleActiveDiagnosticSessionResult(response);
                if (!response.Success)
                {
                    // There is no early return here, so the info log below still runs and prints
                    // the default ActiveDiagSession.
                    Logger.Error("Could not read ActiveSessionState, exiting");
                }
                else
                {
                    result.ActiveDiagSession = (UDS_DiagMode)response.Data.ByteArrayParseUshortBigEndian();
                }
            }

            Logger.Info("ActiveDiagnosticSession: {ActiveDiagSession}", result.ActiveDiagSession);
            return result;
        }
    }
}

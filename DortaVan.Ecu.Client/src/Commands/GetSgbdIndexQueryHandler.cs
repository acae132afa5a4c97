/*
 * Reads the SGBDIndex record from the module and packs its first three bytes into one integer.
 * Handle builds the read request for the connection's context, sends it, and throws if the module
 * does not answer successfully. Callers therefore never receive a result for a failed read.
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
    public class GetSgbdIndexQueryHandler : IRequestHandler<GetSgbdIndexQuery, GetSgbdIndexResult>
    {
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetSgbdIndexQueryHandler()
        {
        }

        public GetSgbdIndexQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetSgbdIndexResult> Handle(
            GetSgbdIndexQuery request,
            CancellationToken cancellationToken)
        {
            var ecuReadSgbdIndexRequest = _ecuRequestBuilder
                .Create(request.EcuConnection.Context)
                .ReadDataByIdentifier(UDS_RecordIdentifier.SGBDIndex)
                .Build();

            var ecuReadSgbdIndexResponse = await request.EcuConnection.Send(ecuReadSgbdIndexRequest);

            // Unlike the Logistikbereich and manufacturing date handlers, a failed read here
            // throws instead of returning a result.
            if (!ecuReadSgbdIndexResponse.Success)
            {
                throw new Exception("Could not read SGBDIndex from module, exiting");
            }

            // Big-endian packing. Shifts bind tighter than |, so bytes 0x01, 0x02, 0x03 give
            // 0x010203, which is 66051. Fewer than three data bytes throws
            // IndexOutOfRangeException.
            var value = ecuReadSgbdIndexResponse.Data[0] << 16 | ecuReadSgbdIndexResponse.Data[1] << 8 |
                        ecuReadSgbdIndexResponse.Data[2];

            return new GetSgbdIndexResult(ecuReadSgbdIndexResponse)
            {
                SgbdIndex = value
            };
        }
    }
}

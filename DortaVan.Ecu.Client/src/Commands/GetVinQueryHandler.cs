/*
 * Reads the VIN record from the module and returns it as text. Handle builds the read request for
 * the connection's context, passing an extra argument of 0x0D, and sends it. It throws when the
 * read fails, and otherwise converts every reply data byte into an ASCII string that is logged and
 * returned.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Common.Extensions;
using NLog;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetVinQueryHandler : IRequestHandler<GetVinQuery, GetVinResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetVinQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetVinResult> Handle(
            GetVinQuery request,
            CancellationToken cancellationToken)
        {
            var ecuReadVINRequest = _ecuRequestBuilder
                .Create(request.EcuConnection.Context)
                .ReadDataByIdentifier(UDS_RecordIdentifier.VIN, 0x0D)
                .Build();

            var ecuReadVINResponse = await request.EcuConnection.Send(ecuReadVINRequest);

            // A failed read throws instead of returning a result with an empty VIN.
            if (!ecuReadVINResponse.Success)
            {
                throw new Exception("Could not read VIN from module, exiting");
            }

            // The whole reply is converted from offset 0 over its full length, so no bytes are
            // trimmed before the query's retry check tests the string.
            var vin = ecuReadVINResponse.Data.ConvertToAsciiString(0, ecuReadVINResponse.Data.Length);

            Logger.Info("BMW VIN: {VIN}", vin);

            return new GetVinResult(ecuReadVINResponse)
            {
                VIN = vin
            };
        }
    }
}

/*
 * Defines a serial-number query over an ECU connection and its handler, which sends one
 * ReadDataByIdentifier request for ECUSerialNumber and decodes the reply as ASCII or BCD.
 */
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Common.Extensions;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetEcuSerialNumberQuery : EcuCommand<GetEcuSerialNumberResult>
    {
        public GetEcuSerialNumberQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }
    }

    public class GetEcuSerialNumberQueryHandler : IRequestHandler<GetEcuSerialNumberQuery, GetEcuSerialNumberResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetEcuSerialNumberQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetEcuSerialNumberResult> Handle(GetEcuSerialNumberQuery request, CancellationToken cancellationToken)
        {
            var ecuRequest = _ecuRequestBuilder.Create(request.EcuConnection.Context)
                .ReadDataByIdentifier(UDS_RecordIdentifier.ECUSerialNumber, 0)
                .Build();
            var response = await request.EcuConnection.Send(ecuRequest);

            if (!response.Success)
            {
                // A failed response throws instead of returning an unsuccessful result.
                throw new Exception("Could not read ECUSerialNumber from module, exiting");
            }

            string serialNumber;
            // some TOOL32 versions or bootloader don't return BCD-coded ECUSerialNumber
            if ((response.Data[0] & 0xF0) == 0x30) //check for the ASCII digit bits in the first byte
            {
                serialNumber = response.Data.ConvertToAsciiString(0, response.Data.Length); //ASCII encoding
            }
            else
            {
                serialNumber = response.Data.ConvertFromBcdToString();
            }

            Logger.Info("  BMW ECUSerialNumber: " + serialNumber);

            // The result is built from the response, with the decoded text added.
            return new GetEcuSerialNumberResult(response){SerialNumber = serialNumber};
        }
    }
}

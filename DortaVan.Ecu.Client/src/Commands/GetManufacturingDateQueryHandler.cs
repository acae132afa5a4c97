/*
 * Reads the manufacturing data record from the module and formats its first three bytes as a date.
 * Handle builds a read-by-identifier request for the connection's context and sends it. On success
 * it turns the year, month and day bytes into an invariant-culture string of month name, two-digit
 * day and four-digit year. A failed read returns a result whose ManufacturingDate is empty.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetManufacturingDateQueryHandler : IRequestHandler<GetManufacturingDateQuery, GetManufacturingDateResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetManufacturingDateQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetManufacturingDateResult> Handle(
            GetManufacturingDateQuery request,
            CancellationToken cancellationToken)
        {
            var ecuReadSvkRecord = _ecuRequestBuilder
                .Create(request.EcuConnection.Context)
                .ReadDataByIdentifier(UDS_RecordIdentifier.EcuManufacturingData)
                .Build();

            var ecuReadSvkResponse = await request.EcuConnection.Send(ecuReadSvkRecord);

            // Constructed before the success check so that the failure path still returns a
            // result, with an empty date string.
            var result = new GetManufacturingDateResult(ecuReadSvkResponse)
            {
                ManufacturingDate = ""
            };

            if (!ecuReadSvkResponse.Success)
            {
                Logger.Info("Could not read {svk_recordId} from module, exiting", UDS_RecordIdentifier.EcuManufacturingData);
                return result;
            }

            // Each byte is printed as two hex digits, and those digits are parsed as a decimal
            // number. So 0x07, 0x04, 0x15 give year 2007, month 4, day 15. A byte containing a hex
            // letter, such as 0x1A, makes Int32.Parse throw FormatException.
            var year = 2000 + Int32.Parse(ecuReadSvkResponse.Data[0].ToString("X02"), NumberStyles.Integer);
            var month = Int32.Parse(ecuReadSvkResponse.Data[1].ToString("X02"), NumberStyles.Integer);
            var day = Int32.Parse(ecuReadSvkResponse.Data[2].ToString("X02"), NumberStyles.Integer);

            // DateTime throws ArgumentOutOfRangeException if the parsed month or day is out of
            // range, such as month 0 or byte 0x32 read as day 32. The reply needs at least three
            // data bytes.
            var timeOfManufacture = new DateTime(year, month, day, 0, 0, 0);
            result.ManufacturingDate = timeOfManufacture.ToString("MMMM dd yyyy", CultureInfo.InvariantCulture);
            Logger.Info("Ecu Manufacturing Date: [{manufacturingDateString}]", result.ManufacturingDate);

            return result;
        }
    }
}

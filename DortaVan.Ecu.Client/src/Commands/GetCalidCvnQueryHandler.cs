/*
 * Reads the CALIdCVN record and splits its payload into a CALID ASCII string and a hex CVN string.
 * A failed read returns early with both strings left null, which the query's retry check treats as
 * a reason to retry.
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
    public class GetCalidCvnQueryHandler : IRequestHandler<GetCalidCvnQuery, GetCalidCvnResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetCalidCvnQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetCalidCvnResult> Handle(GetCalidCvnQuery request, CancellationToken cancellationToken)
        {
            var ecuRequest = _ecuRequestBuilder.Create(request.EcuConnection.Context)
                .ReadDataByIdentifier(UDS_RecordIdentifier.CALIdCVN)
                .Build();

            var response = await request.EcuConnection.Send(ecuRequest);
            var result = new GetCalidCvnResult(response);
            if (!response.Success)
            {
                Logger.Info("Could not read CALID_CVN from module, returning early");
                return result;
            }

            // CALID comes from the first eight bytes; bytes 8 to 15 are not read.
            var calid = response.Data.ConvertToAsciiString(0, 8);
            // CVN is the four bytes from offset 16, rendered as uppercase hex with the dashes
            // removed, so 12 34 AB CD gives "1234ABCD"; the payload must hold at least 20 bytes.
            var cvn = BitConverter.ToString(response.Data, 16, 4).Replace("-", string.Empty);

            Logger.Info("CALID: {Calid}, CVN: {Cvn}", calid, cvn);
            result.Calid = calid;
            result.Cvn = cvn;

            return result;
        }
    }
}

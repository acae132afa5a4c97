/*
 * Reads the Logistikbereich record from the connected module and pulls a code out of its reply.
 * Handle builds a read-by-identifier request for the connection's context through the injected
 * builder and sends it over the request's connection. It then decodes the reply bytes as ASCII
 * text and searches that text with a regular expression. A failed read returns early with an empty
 * Logistikbereich.
 */
using MediatR;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;
using System.Text;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetLogistikbereichQueryHandler : IRequestHandler<GetLogistikbereichQuery, GetLogistikbereichResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetLogistikbereichQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetLogistikbereichResult> Handle(
            GetLogistikbereichQuery request,
            CancellationToken cancellationToken)
        {
            var ecuReadCodingCountRequest = _ecuRequestBuilder
                .Create(request.EcuConnection.Context)
                .ReadDataByIdentifier(UDS_RecordIdentifier.Logistikbereich)
                .Build();

            var ecuReadCodingCountResponse = await request.EcuConnection.Send(ecuReadCodingCountRequest);

            // The result is built before the success check so that a failed read still returns a
            // non-null result, with an empty string.
            var result = new GetLogistikbereichResult(ecuReadCodingCountResponse)
            {
                Logistikbereich = ""
            };

            if (!ecuReadCodingCountResponse.Success)
            {
                Logger.Info("Could not read {Logistikbereich} from module, exiting", UDS_RecordIdentifier.Logistikbereich);
                return result;
            }

            // Encoding.ASCII turns every byte above 0x7F into '?', so such bytes can never be part
            // of a match.
            var ascii = Encoding.ASCII.GetString(ecuReadCodingCountResponse.Data);
            // Eight letters or digits followed by an uppercase E, and only the first match is
            // kept. For example, "--ABCD1234E--" yields "ABCD1234E", while no match leaves an
            // empty string.
            var pattern = @"([a-zA-Z0-9]){8}[E]";
            Regex regex = new Regex(pattern, RegexOptions.Compiled);
            MatchCollection regexMatchResult = regex.Matches(ascii);
            result.Logistikbereich = (regexMatchResult.Count > 0) ? regexMatchResult[0].Value : string.Empty;
            Logger.Info("  Logistikbereich: [{logistikbereich}]", result.Logistikbereich);

            return result;
        }

    }
}

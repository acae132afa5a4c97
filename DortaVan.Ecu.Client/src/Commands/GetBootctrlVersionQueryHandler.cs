/*
 * Reads the StartupBlockId record, decodes it as ASCII and extracts the boot control version with
 * a regular expression. When the read fails or the text has no match, the result carries an empty
 * version rather than null.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetBootctrlVersionQueryHandler : IRequestHandler<GetBootctrlVersionQuery, GetBootctrlVersionResult>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEcuRequestBuilder _ecuRequestBuilder;

        public GetBootctrlVersionQueryHandler(IEcuRequestBuilder ecuRequestBuilder)
        {
            _ecuRequestBuilder = ecuRequestBuilder;
        }

        public async Task<GetBootctrlVersionResult> Handle(GetBootctrlVersionQuery request, CancellationToken cancellationToken)
        {
            var ecuRequest = _ecuRequestBuilder.Create(request.EcuConnection.Context)
                .ReadDataByIdentifier(UDS_RecordIdentifier.StartupBlockId)
                .Build();

            var response = await request.EcuConnection.Send(ecuRequest);
            // Initialised to empty so that an early return never hands back a null version.
            var result = new GetBootctrlVersionResult(response) { BootctrlVersion = "" };

            if (!response.Success)
            {
                Logger.Info("Could not read {svk_recordId} from module, exiting", (UDS_RecordIdentifier)0x4098);
                return result;
            }

            var data = Encoding.ASCII.GetString(response.Data);
            // The pattern needs BOOTCTRL_V followed by three two-digit groups, each separated by
            // any single character, because the dots are unescaped.
            var regex = new Regex(@"BOOTCTRL_V([0-9]){2}.([0-9]){2}.([0-9]){2}", RegexOptions.Compiled);
            var matches = regex.Matches(data);
            // Only the first match is used: text containing "BOOTCTRL_V01.02.03" matches it, and
            // stripping the prefix leaves "01.02.03".
            result.BootctrlVersion = matches.Count > 0 ? matches[0].Value.Replace("BOOTCTRL_V", "") : string.Empty;

            Logger.Info("  Boot Control Version: [{bootctrlVersion}]", result.BootctrlVersion);
            return result;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files;
using NLog;

namespace DortaVan.CustomCode.Options.DTC
{
    /// <summary>
    /// Writes 0 to the fault class byte of each code listed for the A2L; codes the list does not
    /// know are logged and skipped.
    /// </summary>
    public class DtcCodeRemover : IDtcCodeRemover
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly ITemplateFileRepository _templateFileRepository;

        public DtcCodeRemover(ITemplateFileRepository templateFileRepository)
        {
            _templateFileRepository = templateFileRepository;
        }

        public async Task<int> RemoveAsync(byte[] data, string a2l, IEnumerable<string> codes)
        {
            var locators = (await _templateFileRepository.GetLocatorsAsync())
                .Where(x => string.Equals(x.A2L, a2l, StringComparison.OrdinalIgnoreCase))
                .ToList();
            var removed = 0;

            foreach (var code in codes ?? Enumerable.Empty<string>())
            {
                var matches = locators.Where(x => string.Equals(x.Code, code, StringComparison.OrdinalIgnoreCase)).ToList();

                if (matches.Count == 0)
                {
                    Logger.Warn("DTC [{Code}] is not in the DTC list of [{A2L}], not removed", code, a2l);
                    continue;
                }

                foreach (var match in matches)
                {
                    Logger.Info("Removing DTC [{Code}] at [0x{Address:X6}]", code, match.Address);
                    data[match.Address] = 0x00;
                    removed++;
                }
            }

            return removed;
        }
    }
}

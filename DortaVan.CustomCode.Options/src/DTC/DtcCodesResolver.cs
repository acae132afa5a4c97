using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files;
using DortaVan.CustomCode.Options.DTC.Models;

namespace DortaVan.CustomCode.Options.DTC
{
    /// <summary>
    /// The DTC list's codes for one A2L (compared ignoring case), without repeats.
    /// </summary>
    public class DtcCodesResolver : IDtcCodesResolver
    {
        private readonly ITemplateFileRepository _templateFileRepository;

        public DtcCodesResolver(ITemplateFileRepository templateFileRepository)
        {
            _templateFileRepository = templateFileRepository;
        }

        public Task<List<DtcCode>> GetAllDtcCodesAsync(string a2l) => GetAsync(a2l, x => true);

        public Task<List<DtcCode>> GetGeneralDtcCodesAsync(string a2l) => GetAsync(a2l, x => x.General);

        public Task<List<DtcCode>> GetUserDtcCodesAsync(string a2l) => GetAsync(a2l, x => !x.General);

        private async Task<List<DtcCode>> GetAsync(string a2l, Func<DtcCodeLocator, bool> filter)
        {
            return (await _templateFileRepository.GetLocatorsAsync())
                .Where(x => string.Equals(x.A2L, a2l, StringComparison.OrdinalIgnoreCase) && filter(x))
                .GroupBy(x => x.Code, StringComparer.OrdinalIgnoreCase)
                .Select(x => new DtcCode { Code = x.First().Code, Description = x.First().Description })
                .ToList();
        }
    }
}

/*
 * Selects locator records from the template file repository, either for a custom code version and
 * A2L name or for a list of definition codes. Both queries store results in one dictionary keyed
 * by a string pair, and the dictionary is cleared when the file repository raises Initialized.
 */
using DortaVan.CustomCode;
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger.Configuration.Templates;

public class LoggerDefinitionLocatorTemplateRepository : ILoggerDefinitionLocatorTemplateRepository
{
    private readonly ITemplateFileRepository _templateFileRepository;
    private readonly Dictionary<(string CustomCodeVersion, string A2l), List<LoggerDefinitionLocatorRecord>> _cache;

    public LoggerDefinitionLocatorTemplateRepository(ITemplateFileRepository templateFileRepository)
    {
        _templateFileRepository = templateFileRepository;
        _cache = new();

        _templateFileRepository.Initialized += (o, e) => { _cache.Clear(); };
    }

    public async Task<IReadOnlyList<LoggerDefinitionLocatorRecord>> GetAsync(
        string customCodeVersion, string a2l)
    {
        var key = (customCodeVersion, a2l);
        if (_cache.TryGetValue(key, out var v))
            return v;

        // Records with no custom code version pass the first filter. The second filter keeps
        // records with a positive address on the requested A2L, or any record with a positive
        // parameter id, because && binds tighter than ||. Null counts as 0, so addresses 0x200,
        // null and 0x100 sort as 0x200, 0x100, null.
        v = (await _templateFileRepository.GetLocatorsAsync())
            .Where(x => string.IsNullOrEmpty(x.CustomCodeVersion)
                        || IsMatchByCustomCode(x, customCodeVersion))
            .Where(x => (x.EcuParamAddress ?? 0) > 0 && x.A2L == a2l
                        || (x.EcuParamId ?? 0) > 0)
            .OrderByDescending(x => x.EcuParamAddress ?? 0)
            .ToList();
        _cache[key] = v;
        return v;
    }

    public async Task<IReadOnlyList<LoggerDefinitionLocatorRecord>> GetByCodesAsync(IEnumerable<string> codes)
    {
        // The empty second part keeps these keys in the same dictionary as GetAsync. codes is
        // enumerated here and again for each record in the filter.
        var key = (string.Join(",", codes), string.Empty);
        if (_cache.TryGetValue(key, out var v))
            return v;

        v = (await _templateFileRepository.GetLocatorsAsync())
            .Where(x => codes.Contains(x.DefinitionCode))
            .ToList();
        _cache[key] = v;
        return v;
    }

    /// <summary>
    /// Both strings go through the same parser, so texts that parse to equal versions count as a
    /// match.
    /// </summary>
    private bool IsMatchByCustomCode(LoggerDefinitionLocatorRecord locator, string currentCcVersion)
    {
        var ccv = CustomCodeVersions.GetCustomCodeVersionFromString(currentCcVersion);
        var locatorCcVersion = CustomCodeVersions.GetCustomCodeVersionFromString(locator.CustomCodeVersion);

        return ccv == locatorCcVersion;
    }
}

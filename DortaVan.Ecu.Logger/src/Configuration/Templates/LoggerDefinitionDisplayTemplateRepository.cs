/*
 * Serves display records from the template file repository and caches each answer in a dictionary.
 * The unfiltered list is stored under a fixed key, and filtered lists under the requested codes
 * joined together. On a miss, both methods load the full list again before filtering. The cache
 * empties whenever the file repository raises Initialized.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger.Configuration.Templates;

public class LoggerDefinitionDisplayTemplateRepository : ILoggerDefinitionDisplayTemplateRepository
{
    private readonly ITemplateFileRepository _templateFileRepository;
    private readonly Dictionary<string, IReadOnlyList<LoggerDefinitionDisplayRecord>> _cache;

    public LoggerDefinitionDisplayTemplateRepository(ITemplateFileRepository templateFileRepository)
    {
        _templateFileRepository = templateFileRepository;
        _cache = new();

        // Clearing here makes the next call of either method reload from the file repository.
        _templateFileRepository.Initialized += (o, e) => { _cache.Clear(); };
    }

    public async Task<IReadOnlyList<LoggerDefinitionDisplayRecord>> GetAsync()
    {
        if (_cache.TryGetValue("all", out var v))
            return v;

        var items = await _templateFileRepository.GetDisplayDefinitionsAsync();
        v = items.ToList();
        _cache["all"] = items;
        return v;
    }

    public async Task<IReadOnlyList<LoggerDefinitionDisplayRecord>> GetAsync(IEnumerable<string> definitionCodes)
    {
        var codes = definitionCodes.ToList();
        // The codes are joined in the order given, so ["a","b"] and ["b","a"] become separate
        // cache entries.
        var key = string.Join("", codes);
        if (_cache.TryGetValue(key, out var v))
            return v;

        var items = await _templateFileRepository.GetDisplayDefinitionsAsync();
        // The result keeps the repository's order, not the order of the requested codes.
        v = items.Where(x => codes.Contains(x.DefinitionCode)).ToList();
        _cache[key] = v;
        return v;
    }
}

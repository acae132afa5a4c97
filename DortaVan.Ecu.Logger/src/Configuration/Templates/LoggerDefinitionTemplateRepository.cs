/*
 * Returns the logger definitions that apply to an engine and an ECU architecture. Results are
 * cached per engine, architecture and developer mode flag, and the cache clears when the file
 * repository raises Initialized. On a miss, the method loads every definition and applies three
 * filters in turn. It then logs the counts before and after filtering and caches the filtered
 * list.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Expressions;

namespace DortaVan.Ecu.Logger.Configuration.Templates;

public class LoggerDefinitionTemplateRepository : ILoggerDefinitionTemplateRepository
{
    private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IExpressionEvaluator _expressionEvaluator;
    private readonly ITemplateFileRepository _templateFileRepository;
    private readonly IFeatureFlagAccessor _featureFlagAccessor;
    private readonly Dictionary<(string Engine, string Arch, bool IncludeDeveloper), List<LoggerDefinitionRecord>>
        _cache;

    public LoggerDefinitionTemplateRepository(IExpressionEvaluator expressionEvaluator,
        ITemplateFileRepository templateFileRepository,
        IFeatureFlagAccessor featureFlagAccessor)
    {
        _expressionEvaluator = expressionEvaluator;
        _templateFileRepository = templateFileRepository;
        _featureFlagAccessor = featureFlagAccessor;
        _cache = new();

        _templateFileRepository.Initialized += (o, e) => { _cache.Clear(); };
    }


    public async Task<IReadOnlyList<LoggerDefinitionRecord>> GetAsync(string engine, string ecuArchitecture)
    {
        // The flag is read on every call, so turning developer mode on or off gives a separate
        // cache entry instead of a stale list.
        var key = (engine, ecuArchitecture, _featureFlagAccessor.IncludeLoggerDefinitionsWithDeveloperMode);
        if (_cache.TryGetValue(key, out var v))
            return v;

        // This check runs after the cache lookup and throws for null or empty input. Such a key is
        // never stored, so a bad call always reaches this throw.
        if (string.IsNullOrEmpty(engine) || string.IsNullOrEmpty(ecuArchitecture))
            throw new InvalidOperationException("Invalid engine or ecu arch value. -> " + engine + " " +
                                                ecuArchitecture);

        var items = await _templateFileRepository.GetDefinitionsAsync();
        // An empty filter matches anything. Otherwise the filter expression is evaluated with the
        // architecture or engine as input and must return true. Developer-mode definitions are
        // kept only while the feature flag is set.
        v = items
            .Where(x => string.IsNullOrEmpty(x.EcuFilter)
                        || _expressionEvaluator.Evaluate<string, bool>(x.EcuFilter, ecuArchitecture, false))
            .Where(x => string.IsNullOrEmpty(x.EngineFilter)
                        || _expressionEvaluator.Evaluate<string, bool>(x.EngineFilter, engine, false))
            .Where(x => !x.DeveloperMode || _featureFlagAccessor.IncludeLoggerDefinitionsWithDeveloperMode).ToList();

        // The message logs the unfiltered count, the filter inputs, and the codes that survived
        // filtering.
        Logger.Info("Repo returned {ItemsCount}. Filtering by {Engine} {Arch} {IncludeLoggerDefinitionsWithDeveloperMode}.... Filtering returned {AfterCount} with Items [{Items}].",
            items.Count,
            engine, ecuArchitecture, _featureFlagAccessor.IncludeLoggerDefinitionsWithDeveloperMode,
            v.Count, string.Join(", ", v.Select(x => x.Code)));

        _cache[key] = v;
        return v;
    }
}

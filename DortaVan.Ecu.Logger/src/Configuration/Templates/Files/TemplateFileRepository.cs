using System.Globalization;
using DortaVan.Cache;
using DortaVan.Ecu.Logger.Configuration.Templates.Files.Storage;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Expressions;
using NLog;
using OfficeOpenXml;

namespace DortaVan.Ecu.Logger.Configuration.Templates.Files;

/// <summary>
/// Reads the template workbooks of all readable providers (one sheet per table, named like the
/// RecordsCollection lists, header row of record property names) and merges them. The parsed
/// records are kept in the hashed repository, so unchanged files are not parsed again; with no
/// readable file the last stored records are served.
/// </summary>
public class TemplateFileRepository : ITemplateFileRepository
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly IExpressionEvaluator _expressionEvaluator;
    private readonly IEnumerable<ITemplateFileProvider> _templateFileProviders;
    private readonly IHashedRepository<RecordsCollection> _hashedRepository;
    private RecordsCollection _records;

    public event EventHandler Initialized;

    public TemplateFileRepository(IExpressionEvaluator expressionEvaluator,
        IEnumerable<ITemplateFileProvider> templateFileProviders,
        IHashedRepository<RecordsCollection> hashedRepository)
    {
        _expressionEvaluator = expressionEvaluator;
        _templateFileProviders = templateFileProviders;
        _hashedRepository = hashedRepository;
    }

    public async Task InitializeAsync()
    {
        var files = new List<(byte[] Content, TemplateFileOptions Options)>();
        foreach (var provider in _templateFileProviders.Where(x => x.CanRead()))
        {
            var file = await provider.GetAsync();
            if (file?.Stream == null)
            {
                continue;
            }

            using var stream = file.Stream;
            using var content = new MemoryStream();
            await stream.CopyToAsync(content);
            files.Add((content.ToArray(), file.Options ?? TemplateFileOptions.Default));
        }

        var hash = string.Join("|", files.Select(x =>
            $"{HashCalculator.Calculate(new MemoryStream(x.Content))}:{x.Options.DefinitionCodePrefix}:{x.Options.MaximumDisplayInitiallyVisibleRecords}"));

        var records = files.Count == 0 || hash == await _hashedRepository.GetStoredItemsHash()
            ? await _hashedRepository.TryGetCachedRecords()
            : null;
        if (records == null && files.Count > 0)
        {
            var parsed = files.Select(x => Parse(x.Content, x.Options)).ToList();
            records = new RecordsCollection
            {
                Definitions = parsed.SelectMany(x => x.Definitions).ToList(),
                DisplayDefinitions = parsed.SelectMany(x => x.DisplayDefinitions).ToList(),
                Locators = parsed.SelectMany(x => x.Locators).ToList(),
                UnitConversions = parsed.SelectMany(x => x.UnitConversions).ToList()
            };
            await _hashedRepository.SetRecordsAsync(hash, records);
        }

        records ??= new RecordsCollection();
        records.Definitions ??= new();
        records.DisplayDefinitions ??= new();
        records.Locators ??= new();
        records.UnitConversions ??= new();
        _records = records;

        Logger.Info("Logger templates from {FilesCount} files: {Definitions} definitions, {Locators} locators",
            files.Count, records.Definitions.Count, records.Locators.Count);
        Initialized?.Invoke(this, EventArgs.Empty);
    }

    public async Task<IReadOnlyList<LoggerDefinitionRecord>> GetDefinitionsAsync() => (await GetRecordsAsync()).Definitions;

    public async Task<IReadOnlyList<LoggerDefinitionDisplayRecord>> GetDisplayDefinitionsAsync() => (await GetRecordsAsync()).DisplayDefinitions;

    public async Task<IReadOnlyList<LoggerDefinitionLocatorRecord>> GetLocatorsAsync() => (await GetRecordsAsync()).Locators;

    public async Task<IReadOnlyList<LoggerDefinitionUnitConversionRecord>> GetUnitConversionsAsync() => (await GetRecordsAsync()).UnitConversions;

    private async Task<RecordsCollection> GetRecordsAsync()
    {
        if (_records == null)
        {
            await InitializeAsync();
        }

        return _records;
    }

    private RecordsCollection Parse(byte[] content, TemplateFileOptions options)
    {
        using var package = new ExcelPackage(new MemoryStream(content));
        var records = new RecordsCollection
        {
            Definitions = ReadSheet<LoggerDefinitionRecord>(package, nameof(RecordsCollection.Definitions)),
            DisplayDefinitions = ReadSheet<LoggerDefinitionDisplayRecord>(package, nameof(RecordsCollection.DisplayDefinitions)),
            Locators = ReadSheet<LoggerDefinitionLocatorRecord>(package, nameof(RecordsCollection.Locators)),
            UnitConversions = ReadSheet<LoggerDefinitionUnitConversionRecord>(package, nameof(RecordsCollection.UnitConversions))
        };

        // The prefix keeps codes of one file apart from those of another (e.g. "_user.").
        records.Definitions.ForEach(x => x.Code = options.DefinitionCodePrefix + x.Code);
        records.DisplayDefinitions.ForEach(x => x.DefinitionCode = options.DefinitionCodePrefix + x.DefinitionCode);
        records.Locators.ForEach(x => x.DefinitionCode = options.DefinitionCodePrefix + x.DefinitionCode);

        // Only the first visible records by Order stay visible at first.
        foreach (var display in records.DisplayDefinitions.Where(x => x.InitiallyVisible).OrderBy(x => x.Order)
                     .Skip(options.MaximumDisplayInitiallyVisibleRecords))
        {
            display.InitiallyVisible = false;
        }

        return records;
    }

    /// <summary>
    /// Columns are matched to properties by header text (case ignored); unknown columns and empty
    /// rows are skipped, a missing sheet gives no records.
    /// </summary>
    private List<T> ReadSheet<T>(ExcelPackage package, string name) where T : new()
    {
        var result = new List<T>();
        var sheet = package.Workbook.Worksheets.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        if (sheet?.Dimension == null)
        {
            return result;
        }

        var properties = typeof(T).GetProperties();
        var columns = Enumerable.Range(1, sheet.Dimension.End.Column)
            .Select(c => (Column: c, Property: properties.FirstOrDefault(p =>
                string.Equals(p.Name, sheet.Cells[1, c].Text.Trim(), StringComparison.OrdinalIgnoreCase))))
            .Where(x => x.Property != null)
            .ToList();

        for (var row = 2; row <= sheet.Dimension.End.Row; row++)
        {
            if (columns.All(x => string.IsNullOrWhiteSpace(sheet.Cells[row, x.Column].Text)))
            {
                continue;
            }

            var record = new T();
            foreach (var (column, property) in columns)
            {
                try
                {
                    property.SetValue(record, ConvertCell(sheet.Cells[row, column].Value, property.PropertyType));
                }
                catch (Exception e)
                {
                    throw new LoggerException(LoggerException.ErrorCodes.CannotParseTemplateFileRow,
                        $"{name} row {row} {property.Name}: {e.Message}");
                }
            }

            result.Add(record);
        }

        return result;
    }

    /// <summary>
    /// Numbers given as text are evaluated, so "0x4807" or "1/256" are accepted.
    /// </summary>
    private object ConvertCell(object value, Type type)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (value is string text && string.IsNullOrWhiteSpace(text))
        {
            value = null;
        }

        if (value == null)
        {
            return target.IsValueType && target == type ? Activator.CreateInstance(target) : null;
        }

        if (target == typeof(string))
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
        }

        if (value is string s)
        {
            value = target == typeof(bool)
                ? bool.Parse(s.Trim())
                : _expressionEvaluator.Evaluate<object, object>(s.Trim(), null, null);
        }

        return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
    }
}

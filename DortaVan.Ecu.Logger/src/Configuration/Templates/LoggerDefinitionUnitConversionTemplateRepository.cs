/*
 * Loads unit conversion records from the template file repository once and returns that list on
 * later calls. The cached list is dropped when the repository raises Initialized, so the next call
 * loads it again.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Ecu.Logger.Configuration.Templates;

public class LoggerDefinitionUnitConversionTemplateRepository : ILoggerDefinitionUnitConversionTemplateRepository
{
    private readonly ITemplateFileRepository _templateFileRepository;
    private IReadOnlyList<LoggerDefinitionUnitConversionRecord>? _cached;

    public LoggerDefinitionUnitConversionTemplateRepository(ITemplateFileRepository templateFileRepository)
    {
        _templateFileRepository = templateFileRepository;
        _templateFileRepository.Initialized += (o, e) => { _cached = null; };
    }

    public async Task<IReadOnlyList<LoggerDefinitionUnitConversionRecord>> GetAsync()
    {
        // A null field means the list was never loaded or was reset by Initialized.
        if (_cached == null)
        {
            var items = await _templateFileRepository.GetUnitConversionsAsync();
            _cached = items;
        }

        return _cached;
    }
}

/*
 * Builds the fixed set of six dev measurement records for a module. The logger context record
 * takes its name from the current environment context.
 */
using System.Collections.Generic;
using System.Linq;


namespace DortaVan.Ecu.Logger.Configuration.Dev;

public class DevLoggerDefinitionRepository : IDevLoggerDefinitionRepository
{
    private readonly ILoggerEnvironmentContextAccessor _loggerEnvironmentContextAccessor;

    public DevLoggerDefinitionRepository(ILoggerEnvironmentContextAccessor loggerEnvironmentContextAccessor)
    {
        _loggerEnvironmentContextAccessor = loggerEnvironmentContextAccessor;
    }

    public IReadOnlyList<DevLoggerDefinitionRecord> Create(LoggerCarModuleInfo moduleInfo)
    {
        // Each call creates new instances, so stateful records such as the stopwatches and the
        // sample counter start fresh. The list follows yield order, not the Order property.
        return CreateInternal(moduleInfo).ToList();
    }

    private IEnumerable<DevLoggerDefinitionRecord> CreateInternal(LoggerCarModuleInfo moduleInfo)
    {
        yield return new TimestampDevLoggerDefinitionRecord();
        yield return new DeltaDevLoggerDefinitionRecord();
        yield return new EpochTimestampDevLoggerDefinitionRecord();
        yield return new SampleNumberDevLoggerDefinitionRecord();
        yield return new DeltaMeanDevLoggerDefinitionRecord();
        yield return new LoggerContextDevLoggerDefinitionRecord(_loggerEnvironmentContextAccessor.Context, moduleInfo);
    }
}

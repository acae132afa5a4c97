/*
 * Fluent builder: each With call returns a builder, adding master or slave ECU modules, car info
 * and measurement handlers before BuildAsync produces a scope.
 */
using System.Threading.Tasks;

namespace DortaVan.Ecu.Logger;

public interface ILoggerScopeBuilder
{
    ILoggerScopeBuilder Create();

    ILoggerScopeBuilder WithMasterEcuLogging(LoggerCarModuleInfo moduleInfo);
    ILoggerScopeBuilder WithSlaveEcuLogging(LoggerCarModuleInfo moduleInfo);
    ILoggerScopeBuilder WithCarInfo(LoggerCarInfo carInfo);
    ILoggerScopeBuilder WithMeasurementsHandler(ILoggerMeasurementHandler provider);
    Task<ILoggerScope> BuildAsync();
}

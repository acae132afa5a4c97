/*
 * Converts logged measurements into the units a vehicle's user has chosen for each measurement
 * group, using conversion templates whose expressions are evaluated on the measured value. The
 * result is a new sorted set built from the input, in which converted measurements replace their
 * originals. Measurements with no preference, already in the preferred unit, or with no matching
 * template are kept as they are.
 */
using DortaVan.Cache;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.Ecu.Logger.Configuration.Logger
{
    public class LoggerMeasurementsTransformer : ILoggerMeasurementsTransformer
    {
        private readonly IRepository<LoggerUnitUserConfiguration> _loggerUnitUserConfigRepository;
        private readonly ILoggerDefinitionUnitConversionTemplateRepository _loggerDefinitionUnitConversionTemplateRepository;
        private readonly IExpressionEvaluator _expressionEvaluator;

        public LoggerMeasurementsTransformer(IRepository<LoggerUnitUserConfiguration> loggerUnitUserConfigRepository, ILoggerDefinitionUnitConversionTemplateRepository loggerDefinitionUnitConversionTemplateRepository, IExpressionEvaluator expressionEvaluator)
        {
            _loggerUnitUserConfigRepository = loggerUnitUserConfigRepository;
            _loggerDefinitionUnitConversionTemplateRepository = loggerDefinitionUnitConversionTemplateRepository;
            _expressionEvaluator = expressionEvaluator;
        }

        public async Task<LogMeasurements> TransformAsync(string vin, LogMeasurements logMeasurement)
        {
            var available = await _loggerDefinitionUnitConversionTemplateRepository.GetAsync();
            var userPreferences = await _loggerUnitUserConfigRepository.GetAllAsync(vin);

            // Copying into a new SortedSet lets the loop below enumerate the input collection
            // while editing only the copy, so the input's set is not changed here.
            var transformedMeasurements = new SortedSet<LogMeasurement>(logMeasurement.Measurements, LogMeasurement.LogMeasurementComparer.Instance);
            var transformedMeasurement = new LogMeasurements(transformedMeasurements);
            foreach (var measurement in logMeasurement.Measurements)
            {
                // If several preferences exist for a group, only the first one is used.
                var userPreference = userPreferences.FirstOrDefault(x => x.SourceGroup == measurement.Group);
                if (userPreference != null && measurement.Unit != userPreference.DestinationUnit)
                {
                    // A conversion must match group, source unit and destination unit exactly.
                    // With no match, the measurement stays in its original unit.
                    var unitConversion = available.FirstOrDefault(x => x.SourceGroup == measurement.Group && x.SourceUnit == measurement.Unit && x.DestinationUnit == userPreference.DestinationUnit);
                    if (unitConversion != null)
                    {
                        var converted = Convert(measurement, unitConversion, userPreference);
                        // Remove and Add both go through LogMeasurementComparer, so that comparer
                        // decides which element is removed and where the converted one is placed.
                        transformedMeasurement.Measurements.Remove(measurement);
                        transformedMeasurement.Measurements.Add(converted);
                    }
                }
            }

            return transformedMeasurement;
        }

        private LogMeasurement Convert(LogMeasurement measurement, LoggerDefinitionUnitConversionRecord unitConversion, LoggerUnitUserConfiguration userPreference)
        {
            var convertedValue = _expressionEvaluator.Evaluate<double, double>(unitConversion.ConversionExpression, measurement.Value, measurement.Value);
            // Code, names, group and order are carried over. The unit comes from the user
            // preference and the precision from the conversion template.
            return new LogMeasurement(measurement.Code, measurement.Name, measurement.A2lMeasurementName, measurement.Group, userPreference.DestinationUnit, convertedValue, unitConversion.DestinationPrecision, measurement.Order);
        }
    }
}

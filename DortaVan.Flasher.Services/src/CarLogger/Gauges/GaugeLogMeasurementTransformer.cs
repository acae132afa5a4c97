/*
 * Converts a gauge's minimum and maximum into another unit using conversion records from the
 * repository, matched on source group, source unit and destination unit. The measurement-based
 * overload takes the group and destination unit from the measurement and delegates to the
 * string-based one. That overload evaluates the record's conversion expression for each bound and
 * returns the record's destination precision.
 */
using System.Linq;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Expressions;
using NLog;

namespace DortaVan.Flasher.Services.CarLogger.Gauges
{
	public class GaugeLogMeasurementTransformer : IGaugeLogMeasurementTransformer
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		private readonly ILoggerDefinitionUnitConversionTemplateRepository _repository;

		private readonly IExpressionEvaluator _expressionEvaluator;

		public GaugeLogMeasurementTransformer(ILoggerDefinitionUnitConversionTemplateRepository repository, IExpressionEvaluator expressionEvaluator)
		{
			_repository = repository;
			_expressionEvaluator = expressionEvaluator;
		}

		public (double transformedMin, double transformedMax, int displayPrecision) TransformByUnit(string sourceGroup, string sourceUnit, double sourceMin, double sourceMax, string destinationUnit)
		{
			// Blocks on the repository task through Result and takes the first record whose three
			// keys all match; any later matching records are ignored.
			LoggerDefinitionUnitConversionRecord loggerDefinitionUnitConversionRecord = _repository.GetAsync().Result.FirstOrDefault((LoggerDefinitionUnitConversionRecord x) => x.SourceGroup == sourceGroup && x.SourceUnit == sourceUnit && x.DestinationUnit == destinationUnit);
			if (loggerDefinitionUnitConversionRecord == null)
			{
				Logger.Info("Could not be able to convert {SourceGroup} from {SourceUnit} to {DestinationUnit}", sourceGroup, sourceUnit, destinationUnit);
				// Without a matching record the bounds pass through unconverted with a fixed
				// precision of 2, while GaugeLogMeasurement.Update still switches to the new unit
				// label.
				return (transformedMin: sourceMin, transformedMax: sourceMax, displayPrecision: 2);
			}
			// The expression is evaluated separately for each bound, with that bound supplied as
			// both arguments.
			double transformedMin = _expressionEvaluator.Evaluate<double, double>(loggerDefinitionUnitConversionRecord.ConversionExpression, sourceMin, sourceMin);
			double transformedMax = _expressionEvaluator.Evaluate<double, double>(loggerDefinitionUnitConversionRecord.ConversionExpression, sourceMax, sourceMax);
			int destinationPrecision = loggerDefinitionUnitConversionRecord.DestinationPrecision;
			Logger.Info("Converted gauge from unit {SourceUnit} to {DestinationUnit}", sourceUnit, destinationUnit);
			return (transformedMin: transformedMin, transformedMax: transformedMax, displayPrecision: destinationPrecision);
		}

		public (double transformedMin, double transformedMax, int displayPrecision) TransformByUnit(LogMeasurement measurement, string sourceUnit, double sourceMin, double sourceMax)
		{
			return TransformByUnit(measurement.Group, sourceUnit, sourceMin, sourceMax, measurement.Unit);
		}
	}
}

/*
 * Tracks one gauge's display state: the current value, a range that only widens as readings
 * arrive, and the extremes seen this session. Update folds each measurement in, and when the
 * measurement's unit differs it asks the transformer to rebuild the range from the
 * construction-time unit and bounds. UpdateWithFakedValue runs rising random values through the
 * same bookkeeping, and Clone copies every field.
 */
using System;
using DortaVan.Ecu.Client.Connection.Contract;
using DortaVan.Ecu.Logger;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;

namespace DortaVan.Flasher.Services.CarLogger.Gauges
{
	public class GaugeLogMeasurement
	{
		private static readonly Random FakeValueRandomObj = new Random();

		/// <summary>
		/// _initialMin, _initialMax and _initialUnit are set only at construction or by Clone, so
		/// each unit conversion starts from the configured range and does not compound earlier
		/// conversions.
		/// </summary>
		private double _initialMin;

		private double _initialMax;

		private string _initialUnit;

		public string DefinitionCode { get; private set; }

		public ModuleId ModuleId { get; private set; }

		public string Unit { get; private set; }

		public double Min { get; private set; }

		public double Max { get; private set; }

		public double? SessionMin { get; private set; }

		public double? SessionMax { get; private set; }

		public double Value { get; private set; }

		public int DisplayPrecision { get; private set; }

		public GaugeLogMeasurement(ModuleId moduleId, LoggerDefinitionRecord record, LoggerDefinitionDisplayRecord displayRecord)
		{
			DisplayPrecision = displayRecord.Precision;
			DefinitionCode = displayRecord.DefinitionCode;
			ModuleId = moduleId;
			Unit = record.Unit;
			// A missing bound becomes 0, and DisplayPrecision must already be set because both
			// bounds are rounded with it.
			Min = Math.Round(displayRecord.Min ?? 0.0, DisplayPrecision);
			Max = Math.Round(displayRecord.Max ?? 0.0, DisplayPrecision);
			_initialMin = Min;
			_initialMax = Max;
			_initialUnit = Unit;
			SessionMax = null;
			SessionMin = null;
			Value = 0.0;
		}

		private GaugeLogMeasurement()
		{
		}

		public void Update(LogMeasurement measurement, IGaugeLogMeasurementTransformer transformer)
		{
			// On a unit change the range is rebuilt from the initial values and widened to include
			// the new reading. The session extremes are cleared so that the code below restarts
			// them from this reading.
			if (Unit != measurement.Unit)
			{
				(double transformedMin, double transformedMax, int displayPrecision) = transformer.TransformByUnit(measurement, _initialUnit, _initialMin, _initialMax);
				DisplayPrecision = displayPrecision;
				Unit = measurement.Unit;
				Min = Math.Round(Math.Min(transformedMin, measurement.Value), DisplayPrecision);
				Max = Math.Round(Math.Max(transformedMax, measurement.Value), DisplayPrecision);
				double? cleared = (SessionMin = null);
				SessionMax = cleared;
			}
			else
			{
				// With the same unit the range only grows. For example, Min 0, Max 100, precision
				// 0 and a reading of 120.4 give Max 120.
				Min = Math.Round(Math.Min(Min, measurement.Value), DisplayPrecision);
				Max = Math.Round(Math.Max(Max, measurement.Value), DisplayPrecision);
			}
			double? sessionMin = SessionMin;
			// A null session extreme simply takes the current reading.
			SessionMin = Math.Round(Math.Min(sessionMin ?? measurement.Value, measurement.Value), DisplayPrecision);
			double? sessionMax = SessionMax;
			SessionMax = Math.Round(Math.Max(sessionMax ?? measurement.Value, measurement.Value), DisplayPrecision);
			Value = Math.Round(measurement.Value, DisplayPrecision);
		}

		public void UpdateWithFakedValue()
		{
			// The upper bound of Next is exclusive, so each step adds between 9 and 29.
			int step = FakeValueRandomObj.Next(9, 30);
			double fakeValue = Value + step;
			// The value wraps to zero once it passes the larger of Max and 1000. For example,
			// Value 995 plus a step of 10 gives 1005, which is above 1000, so the value becomes 0.
			if (fakeValue > Math.Max(Max, 1000.0))
			{
				fakeValue = 0.0;
			}
			Min = Math.Round(Math.Min(Min, fakeValue), DisplayPrecision);
			Max = Math.Round(Math.Max(Max, fakeValue), DisplayPrecision);
			double? sessionMin = SessionMin;
			SessionMin = Math.Round(sessionMin.HasValue ? Math.Min(sessionMin.GetValueOrDefault(), fakeValue) : fakeValue, DisplayPrecision);
			double? sessionMax = SessionMax;
			SessionMax = Math.Round(sessionMax.HasValue ? Math.Max(sessionMax.GetValueOrDefault(), fakeValue) : fakeValue, DisplayPrecision);
			Value = Math.Round(fakeValue, DisplayPrecision);
		}

		public GaugeLogMeasurement Clone()
		{
			return new GaugeLogMeasurement
			{
				Min = Min,
				Max = Max,
				DefinitionCode = DefinitionCode,
				ModuleId = ModuleId,
				Unit = Unit,
				Value = Value,
				DisplayPrecision = DisplayPrecision,
				SessionMin = SessionMin,
				SessionMax = SessionMax,
				_initialUnit = _initialUnit,
				_initialMax = _initialMax,
				_initialMin = _initialMin
			};
		}
	}
}

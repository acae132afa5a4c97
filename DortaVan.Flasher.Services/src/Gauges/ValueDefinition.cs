/*
 * Describes one measurable value: its gauge type, an optional Id, an address and a length, a
 * display label and unit, a function that turns raw bytes into a double, a measurement type, two
 * precision settings and a dev mode flag. Type, Id, address, length, converter, measurement type
 * and dev mode are fixed at construction, while Label, Unit and both precisions can change later.
 * GaugesService reads Type, Label, Unit and MeasurementType from these definitions.
 */
using System;

namespace DortaVan.Flasher.Services.Gauges
{
    public class ValueDefinition
    {
        public GaugeTypes Type { get; }

        /// <summary>
        /// Null when the constructor without an id is used.
        /// </summary>
        public ushort? Id { get; }

        public uint Address1 { get; }

        public uint Length { get; }

        public string Label
        {
            set;
            get;
        }

        public string Unit
        {
            get;
            set;
        }

        /// <summary>
        /// Receives raw bytes and returns the numeric reading.
        /// </summary>
        public Func<byte[], double> Convert { get; }

        public string MeasurementType { get; }

        public int DisplayPrecision { get; set; }

        public int Precision { get; set; }

        public bool DevMode { get; }

        public ValueDefinition(GaugeTypes type, ushort? id, uint address1, uint length,
            string unit, string label, Func<byte[], double> convert, string measurementType, int displayPrecision = 2, int precision = 2, bool devMode = false)
        {
            Type = type;
            Id = id;
            Address1 = address1;
            Length = length;

            Label = label;
            Unit = unit;
            Convert = convert;
            MeasurementType = measurementType;
            DisplayPrecision = displayPrecision;
            Precision = precision;
            DevMode = devMode;
        }

        /// <summary>
        /// Same as the first constructor but takes no id, so Id stays null; both precisions still
        /// default to 2 and dev mode to false.
        /// </summary>
        public ValueDefinition(GaugeTypes type, uint address1, uint length,
            string unit, string label, Func<byte[], double> convert, string measurementType, int displayPrecision = 2, int precision = 2, bool devMode = false)
        {
            Type = type;
            Address1 = address1;
            Length = length;

            Label = label;
            Unit = unit;
            Convert = convert;
            MeasurementType = measurementType;
            DisplayPrecision = displayPrecision;
            Precision = precision;
            DevMode = devMode;
        }
    }
}

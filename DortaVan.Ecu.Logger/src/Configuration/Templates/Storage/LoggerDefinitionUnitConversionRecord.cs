/*
 * Stores one unit conversion for a logger definition: a source group and unit, the target unit,
 * its precision, and a conversion expression.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates.Storage;

public record LoggerDefinitionUnitConversionRecord
{
    public string SourceGroup { get; set; } = default!;

    public string SourceUnit { get; set; } = default!;

    public string DestinationUnit { get; set; } = default!;

    public int DestinationPrecision { get; set; } = default!;

    public string ConversionExpression { get; set; } = default!;
}

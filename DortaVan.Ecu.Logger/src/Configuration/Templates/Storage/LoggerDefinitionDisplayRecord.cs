/*
 * Display settings for one definition code: precision, optional min and max, initial visibility,
 * and order.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates.Storage;

public class LoggerDefinitionDisplayRecord
{
    public string DefinitionCode { get; set; }
    public int Precision { get; set; }
    public double? Min { get; set; }
    public double? Max { get; set; }
    public bool InitiallyVisible { get; set; }
    public int Order { get; set; }
}

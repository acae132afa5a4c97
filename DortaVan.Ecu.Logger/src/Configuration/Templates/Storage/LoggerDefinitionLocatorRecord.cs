/*
 * Locates one definition's value by parameter id or address, filtered by A2L and optional custom
 * code version, with precision, factor, offset, data length and type.
 */
namespace DortaVan.Ecu.Logger.Configuration.Templates.Storage;

public class LoggerDefinitionLocatorRecord
{
    public string DefinitionCode { get; set; }
    public string A2L { get; set; }
    public string? CustomCodeVersion { get; set; }
    public uint? EcuParamId { get; set; }
    public uint? EcuParamAddress { get; set; }
    public int Precision { get; set; }
    public double Factor { get; set; }
    public double Offset { get; set; }
    public byte DataLength { get; set; }
    public string DataType { get; set; }
}

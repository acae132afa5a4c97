/*
 * Holds the user's chosen display unit for one measurement group.
 */
namespace DortaVan.Ecu.Logger.Configuration.User.Storage;

public class LoggerUnitUserConfiguration
{
    public string SourceGroup { get; set; } = null!;
    public string DestinationUnit { get; set; } = null!;
}

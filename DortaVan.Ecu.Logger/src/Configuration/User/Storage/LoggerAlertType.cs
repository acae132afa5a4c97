/*
 * Lists the five LoggerAlertType values, two of which name ranges.
 */
namespace DortaVan.Ecu.Logger.Configuration.User.Storage
{
    public enum LoggerAlertType
    {
        Above,
        Below,
        Equals,
        OutsideRange,
        InsideRange,
    }
}

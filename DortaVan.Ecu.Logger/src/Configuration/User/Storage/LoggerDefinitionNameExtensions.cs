/*
 * Builds the label shown for a logger definition, using the A2L name when asked and tagging which
 * module it comes from.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Logger.Configuration.User.Storage;

public static class LoggerDefinitionNameExtensions
{
    /// <summary>
    /// E.g. Name "Boost" on Slave gives "Boost [S]"; on Master, " [M]" is added only when
    /// dualEcusAvailable is true.
    /// </summary>
    public static string ToDisplayName(this ILoggerDefinitionName input, bool presentA2lName, bool dualEcusAvailable = false)
    {
        var displayName = input.Name;
        if (presentA2lName && !string.IsNullOrEmpty(input.A2lMeasurementName))
        {
            displayName = input.A2lMeasurementName;
        }
        if (input.ModuleId == ModuleId.Slave)
        {
            displayName += " [S]";
        }
        if (dualEcusAvailable && input.ModuleId == ModuleId.Master)
        {
            displayName += " [M]";
        }

        return displayName;
    }
}

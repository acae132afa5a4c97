/*
 * Sub-function values for RoutineControl; the enum keeps the default int underlying type.
 */
namespace DortaVan.Ecu.Client.Connection.Contract;

public enum UDS_RoutineAction
{
    startRoutine = 0x01,
    stopRoutine = 0x02,
    requestRoutineResults = 0x03
}

namespace DortaVan.Ecu.Client.Connection.Contract;

public static class UdsDiagModeExtensions
{
    /// <summary>
    /// The module runs its boot loader while it is in the programming session.
    /// </summary>
    public static bool IsInBootMode(this UDS_DiagMode diagMode)
    {
        return diagMode == UDS_DiagMode.ECUPM;
    }
}

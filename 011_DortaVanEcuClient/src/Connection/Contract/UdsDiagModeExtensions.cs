namespace DortaVan.Ecu.Client.Connection.Contract;

public static class UdsDiagModeExtensions
{
    /// <summary>
    /// The mode is cut down to its low byte before the compare.
    /// </summary>
    public static bool IsInBootMode(this UDS_DiagMode diagMode)
    {
        ushort value = (byte)diagMode;
        return value is 0x0100 or 0x0300;
    }
}

namespace DortaVan.Ecu.Client.Connection.Contract;

/// <summary>
/// Session values sent with DiagnosticSessionControl.
/// </summary>
public enum UDS_DiagMode : byte
{
    /// <summary>
    /// 0x00 is not a usable session.
    /// </summary>
    UNGUELTIG = 0x00,

    DEFAULT = 0x01,
    ECUPM = 0x02, //programming mode
    ECUEXTDIAG = 0x03, //extended diagnosis
    ECUSSDS = 0x04, //E60: Sensors, SIM extended diagnosis

    /// <summary>
    /// Values from 0x40 up lie outside the standard session range of 0x01 to 0x04.
    /// </summary>
    ECUEOL = 0x40, //end of line mode (coding)
    ECUCODE = 0x41, //extended coding mode
    ECUSWT = 0x42, //"software test" mode (isn't the standard 'special' modes, this is only 'alias' to the 'special' mode)
    ECUHDD = 0x43, //internal HDD
    ECUDEVELOP = 0x4F, //mode available in develop cycle
    ECUGDM = 0x5F
}

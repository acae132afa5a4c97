namespace DortaVan.Ecu.Client.Connection.Contract;

/// <summary>
/// Tester addresses are all at or above 0xF1, so read as a signed byte they come out negative, as
/// each summary notes.
/// </summary>
public enum TesterInterfaceId : byte
{
    /// <summary>
    /// Specified in spec as 0xF1; -15 due to sbyte handling.
    /// </summary>
    D_CAN = 0xF1,

    /// <summary>
    /// Specified in spec as 0xF2; -14 due to sbyte handling.
    /// </summary>
    TELETESTER = 0xF2,

    /// <summary>
    /// Specified in spec as 0xF4; -12 due to sbyte handling.
    /// </summary>
    ETHERNET = 0xF4,

    /// <summary>
    /// Specified in spec as 0xF5; -11 due to sbyte handling.
    /// </summary>
    OBD = 0xF5,

    /// <summary>
    /// Specified in spec as 0xF9; -7 due to sbyte handling.
    /// </summary>
    FLEXRAY = 0xF9,

    /// <summary>
    /// Specified in spec as 0xFA; -6 due to sbyte handling.
    /// </summary>
    MOST = 0xFA,

    /// <summary>
    /// Specified in spec as 0xFB; -5 due to sbyte handling.
    /// </summary>
    FA_CAN = 0xFB,

    /// <summary>
    /// Specified in spec as 0xFC; -4 due to sbyte handling.
    /// </summary>
    K_CAN = 0xFC,

    /// <summary>
    /// Specified in spec as 0xFD; -3 due to sbyte handling.
    /// </summary>
    BODY_CAN = 0xFD
}

namespace DortaVan.Ecu.Client.Connection.Contract;

/// <summary>
/// Several names share one value, so converting a value back to a name may give either one.
/// </summary>
public enum ModuleId : byte
{
    ZGW = 0x10,
    DME_MASTER = 0x12,
    /// <summary>
    /// Same address as DME_MASTER.
    /// </summary>
    DME = 0x12,
    DME_SLAVE = 0x13,
    CAS = 0x40,
    DME861_BOOTCNTRL = 0xA0,
    /// <summary>
    /// oeeprom.prg, Analyzediagbus.
    /// </summary>
    All = 0xDF,
    /// <summary>
    /// Declared after All but valued 0x18; the order here does not follow the values.
    /// </summary>
    EGS = 0x18
}

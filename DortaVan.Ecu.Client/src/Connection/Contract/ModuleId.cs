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
    /// <summary>
    /// Names the logger uses for the master (DME_MASTER) and slave (DME_SLAVE) engine units.
    /// </summary>
    Master = DME_MASTER, Ecm = DME_MASTER, Motronic = DME_MASTER, EngineInjection1 = DME_MASTER, StartupCode = DME_MASTER, SluEolda = DME_MASTER,
    Slave = DME_SLAVE, Slave1 = DME_SLAVE, EcmSlave = DME_SLAVE, Sequential = DME_SLAVE, EngineInjection2 = DME_SLAVE, MotorolaSecurity = DME_SLAVE,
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

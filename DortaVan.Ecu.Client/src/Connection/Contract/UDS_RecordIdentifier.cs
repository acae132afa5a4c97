/*
 * 16-bit data identifiers used as the recordIdentifier of IEcuRequestBuilder's read, define and
 * clear requests. The enum is ushort-backed, so every value fits in two bytes.
 */
namespace DortaVan.Ecu.Client.Connection.Contract;

public enum UDS_RecordIdentifier : ushort
{
    TestStamp = 0x1000,
    EnergySavingMode = 0x100A,
    Betriebsmode = 0x100E, //Status of ECU region program
    NumberofSubbusMembers = 0x1600,
    StdCoreVersion = 0x1720,
    StdCoreModules = 0x1726, //List of the other nuber versions
    IpConfig = 0x172A, //Set IP related parameters
    IndivDataIDTable = 0x1734, //ID-> Data
    StatusLifeCycle = 0x1735,

    SekundaererFehlerspeicher = 0x2000,
    MemorySegmentationTable = 0x2501,
    ProgrammingCounter = 0x2502,
    ProgrammingCounterMax = 0x2503,
    FlashTimingParameter = 0x2504,
    MemoryAddress = 0x2506,
    EcuSupportsDeleteSwe = 0x2507, //Returns bits for supported functions
    GWRoutingStatus = 0x2508, //Get status of routing of the ZGW

    CALIdCVN = 0x2541, //Get Cal-ID / cvn in bootmanager

    /// <summary>
    /// CodierDatenIdxFirst and CodierDatenIdxMax bound a span of 0x37FD − 0x3000 + 1 = 2046
    /// identifiers, with Codierpruefstempel just past it at 0x37FE.
    /// </summary>
    CodierDatenIdxFirst = 0x3000,
    CodierDatenIdxMax = 0x37FD,
    Codierpruefstempel = 0x37FE,

    Fahrzeugauftrag = 0x3F06, //List of SGBD written to ecu
    VcmGetEcuListAll = 0x3F07,
    SVTVersion = 0x3F1A,
    Logistikbereich = 0x401F,
    RBSachNummer = 0x4020,
    ZFSachNummer = 0x4021,
    StartupBlockId = 0x4098,
    VGSG_F_SysInfo = 0x40F0,

    Codierung = 0x4500,
    StatCodierBytes = 0x4501,
    StatCodierBytesMod = 0x4502,
    StatusAZGErkennung = 0x4630,

    MG1_HSM_Status = 0x4896,

    Motordrehzahl = 0x4807,
    Bordnetzspannung_von_ECU = 0x586A,
    SoundTuning = 0x5FFD,
    StatusSpannungKlemmen = 0xDAB3,
    StatusArgDme1 = 0xDABC,
    StatusKlemmen = 0xDC56,

    //Diagnosis-specific Dataformats
    ActiveSessionState = 0xF100,

    /// <summary>
    /// SVK_AKTUELL to SVK_BACKUP_10 are thirteen consecutive values, so SVK_BACKUP_n equals 0xF103
    /// + n; for example, SVK_BACKUP_10 is 0xF10D.
    /// </summary>
    SVK_AKTUELL = 0xF101,
    SVK_SUPPLIER = 0xF102,
    SVK_WERK = 0xF103,
    SVK_BACKUP_01 = 0xF104,
    SVK_BACKUP_02 = 0xF105,
    SVK_BACKUP_03 = 0xF106,
    SVK_BACKUP_04 = 0xF107,
    SVK_BACKUP_05 = 0xF108,
    SVK_BACKUP_06 = 0xF109,
    SVK_BACKUP_07 = 0xF10A,
    SVK_BACKUP_08 = 0xF10B,
    SVK_BACKUP_09 = 0xF10C,
    SVK_BACKUP_10 = 0xF10D,
    SGBDIndex = 0xF150,
    FingerPrint = 0xF15A,
    /// <summary>
    /// bootSoftwareIdentification through VIN use the identifier numbers the UDS standard assigns
    /// to these records.
    /// </summary>
    bootSoftwareIdentification = 0xF180,
    applicationSoftwareIdentification = 0xF181,
    applicationDataIdentificatioin = 0xF182,
    bootSoftwareFingerprint = 0xF183,
    applicationSoftwareFingerprint = 0xF184,
    applicationDataFingerprint = 0xF185,
    ActiveDiagnosticSession = 0xF186,
    SystemSupplierIdentifier = 0xF18A,
    EcuManufacturingData = 0xF18B,
    ECUSerialNumber = 0xF18C,
    VIN = 0xF190,

    MG1_EEPROM_xx = 0xF198,
    MG1_EEPROM_xy = 0xF199,
    MG1_CB_id = 0xF1F0,
    MG1_SB_id = 0xF1F1,
    MG1_SWE_OCB = 0xF1F2,
    MG1_CHECK_STRUCT = 0xF1F3,

    /// <summary>
    /// MG1_DDDI_0 to MG1_DDDI_3 lie in 0xF300–0xF3FF, the range UDS reserves for dynamically
    /// defined identifiers. That fits them as targets of DefineByIdentifier, DefineByMemoryAddress
    /// and ClearDynamicallyDefinedDataIdentifier.
    /// </summary>
    MG1_DDDI_0 = 0xF300,
    MG1_DDDI_1 = 0xF301,
    MG1_DDDI_2 = 0xF302,
    MG1_DDDI_3 = 0xF303
}

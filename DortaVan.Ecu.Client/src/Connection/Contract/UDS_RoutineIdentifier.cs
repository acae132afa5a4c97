/*
 * 16-bit routine identifiers passed with a UDS_RoutineAction and argument bytes to
 * IEcuRequestBuilder.RoutineControl. They are listed in ascending numeric order with no
 * duplicates.
 */
namespace DortaVan.Ecu.Client.Connection.Contract;

public enum UDS_RoutineIdentifier : ushort
{
    RequestListEntry = 0x0200,
    CheckMemory = 0x0202,
    checkProgrammingPreCondition = 0x0203,
    ReadSweProgrammingStatus = 0x0204,
    ReadDevelopmentInfo = 0x0205,


    EchoTest = 0x0303,
    OtherTestInfo = 0x0304,
    CheckCodingSignature = 0x0F01,
    EraseInfoSpeicher = 0x0F06,
    ControlROE = 0x0F0B,
    SetEnergyMode = 0x0F0C,
    IgnitionPower = 0x1001,
    RequestListEntryByIndex = 0x1002,
    SetExtendedMode = 0x1003,
    ActivateParallelFlashMode = 0x100E,
    ActivateApplicationMode = 0x100F,
    SetDefaultBusState = 0x1010,
    GetActualConfig = 0x1011,
    EraseIDRData = 0x101A,
    RequestPreferredProtocol = 0x1021,
    ControlUpdateMode = 0x4007,
    UpDownloadPrePostProcessing = 0x7000,
    MG1_ADAP_SELEKTIV_LOESCHEN = 0xF030,
    MG1_ADAP2_SELEKTIV_LOESCHEN = 0xF031,
    ResetHUAktivierungsLeitung = 0xF760,

    /// <summary>
    /// EraseMemory and CheckProgDeps use the 0xFF00 and 0xFF01 numbers the UDS standard gives these
    /// routines.
    /// </summary>
    EraseMemory = 0xFF00,
    CheckProgDeps = 0xFF01
}

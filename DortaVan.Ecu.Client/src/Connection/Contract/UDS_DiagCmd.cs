namespace DortaVan.Ecu.Client.Connection.Contract;

/// <summary>
/// Service identifiers as sent in the first request byte.
/// </summary>
public enum UDS_DiagCmd : byte
{
    DiagnosticSessionControl = 0x10, // DS
    ECUReset = 0x11, // ER
    SecurityAccess = 0x27, // SA
    CommunicationControl = 0x28, // CC
    TesterPresent = 0x3E, // TP
    SecuredDataTransmission = 0x84, // SD
    ControlDTCSetting = 0x85, // CD
    ResponseOnEvent = 0x86, // RE
    LinkControl = 0x87, // LC


    ReadDataByIdentifier = 0x22, // RD
    ReadMemoryByAddress = 0x23, // RM
    ReadScalingDataByIdentifier = 0x24,
    ReadDataByPeriodicIdentifier = 0x2A,

    DynamicallyDefineDataIdentifier = 0x2C,
    WriteDataByIdentifier = 0x2E, // WD
    WriteMemoryByAddress = 0x3D, // WM


    ReadDTCInformation = 0x19,
    ClearDiagnosticInformation = 0x14,

    InputOutputControlByidentifier = 0x1F,
    RoutineControl = 0x31, // RC
    RequestDownload = 0x34, // DR
    RequestUpload = 0x35, // UL
    TransferData = 0x36, // TD
    RequestTransferExit = 0x37, // TE

    ZGWDebugService = 0xBF, // DEBUG
    /// <summary>
    /// 0x80 is the high bit; it is also the suppress-positive-response flag value.
    /// </summary>
    escCode = 0x80
}

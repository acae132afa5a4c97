namespace DortaVan.Ecu.Client.Connection.Contract;

/// <summary>
/// One range holds two kinds of error: values below 0x100 are negative response codes from the
/// unit, values from 0x100 up are transport errors raised before a valid reply exists.
/// </summary>
public enum UDS_ErrorCodes : uint
{
    /// <summary>
    /// No negative response code.
    /// </summary>
    UDS_NRC_NONE = 0x000,
    UDS_NRC_0010 = 0x10,// /**< generalReject */
    UDS_NRC_0011 = 0x11,// /**< serviceNotSupported */
    UDS_NRC_0012 = 0x12,// /**< subFunctionNotSupported */
    UDS_NRC_0013 = 0x13,// /**< incorrectMessageLengthOrInvalidFormat */
    UDS_NRC_0014 = 0x14,// /**< responseTooLong */
    UDS_NRC_0021 = 0x21,// /**< busyRepeatRequest */
    UDS_NRC_0022 = 0x22,// /**< conditionsNotCorrect */
    UDS_NRC_0024 = 0x24,// /**< requestSequenceError */
    UDS_NRC_0031 = 0x31,// /**< requestOutOfRange */
    UDS_NRC_0033 = 0x33,// /**< securityAccessDenied */
    UDS_NRC_0035 = 0x35,// /**< invalidKey */
    UDS_NRC_0036 = 0x36,// /**< exceedNumberOfAttempts */
    UDS_NRC_0037 = 0x37,// /**< requiredTimeDelayNotExpired */
    UDS_NRC_0070 = 0x70,// /**< uploadDownloadNotAccepted */
    UDS_NRC_0071 = 0x71,// /**< transferDataSuspended */
    UDS_NRC_0072 = 0x72,// /**< generalProgrammingFailure */
    UDS_NRC_0073 = 0x73,// /**< wrongBlockSequenceCounter */
    /// <summary>
    /// Means the unit is still working; a final answer should follow rather than a failure.
    /// </summary>
    UDS_NRC_0078 = 0x78,// /**< requestCorrectlyReceived – responsePending */
    UDS_NRC_007E = 0x7E,// /**< subFunctionNotSupportedInActiveSession */
    UDS_NRC_007F = 0x7F,// /**< serviceNotSupportedInActiveSession */
    UDS_NRC_0081 = 0x81,// /**< rpmTooHigh */
    UDS_NRC_0082 = 0x82,// /**< rpmTooLow */
    UDS_NRC_0083 = 0x83,// /**< engineIsRunning */
    UDS_NRC_0084 = 0x84,// /**< engineIsNotRunning */
    UDS_NRC_0085 = 0x85,// /**< engineRunTimeTooLow */
    UDS_NRC_0086 = 0x86,// /**< temperatureTooHigh */
    UDS_NRC_0087 = 0x87,// /**< temperatureTooLow */
    UDS_NRC_0088 = 0x88,// /**< vehicleSpeedTooHigh */
    UDS_NRC_0089 = 0x89,// /**< vehicleSpeedTooLow */
    UDS_NRC_008A = 0x8A,// /**< throttle/PedalTooHigh */
    UDS_NRC_008B = 0x8B,// /**< throttle/PedalTooLow */
    UDS_NRC_008C = 0x8C,// /**< transmissionRangeNotInNeutral */
    UDS_NRC_008D = 0x8D,// /**< transmissionRangeNotInGear */
    UDS_NRC_008F = 0x8F,// /**< brakeSwitchesNotClosed (FR5.0 Table 33 page 131) */
    UDS_NRC_0090 = 0x90,// /**< shifterLeverNotInPark */
    UDS_NRC_0091 = 0x91,// /**< torqueConverterClutchLocked */
    UDS_NRC_0092 = 0x92,// /**< voltageTooHigh */
    UDS_NRC_0093 = 0x93,// /**< voltageTooLow */

    /// <summary>
    /// Start of the transport range; adding 0x100 keeps these clear of every one-byte response
    /// code.
    /// </summary>
    UDS_TRANSPORT_ERR_NONE = 0x100, // No Error
    UDS_TRANSPORT_ERR_SND_IF = 0x101, // Error sending data on network, SPI Submaster or Local Device
    /// <summary>
    /// Nothing came back in time; this is the case where resending makes sense.
    /// </summary>
    UDS_TRANSPORT_ERR_ECHO_NA = 0x102, // Response to send data is not received, or not received within reasonable time period
    UDS_TRANSPORT_ERR_ECHO_IV = 0x103, // Response to send data is not matching the request
    UDS_TRANSPORT_ERR_RSP_NOHEAD = 0x104, // Response to query is not valid (very short response)
    UDS_TRANSPORT_ERR_RSP_HEAD_IV = 0x105, // Response to query does not have valid header type (network or local mode)
    UDS_TRANSPORT_ERR_RSP_NOTAIL = 0x106, // Response to query is not having valid tail (expected data length is not matching)
    /// <summary>
    /// One value covers both a bad checksum and a bad handling id.
    /// </summary>
    UDS_TRANSPORT_ERR_RSP_CHKS = 0x107, // Response to query is not having valid checksum, Response to query is not having valid Handling id
}

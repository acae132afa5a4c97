/*
 * Wraps the outcome of one ECU exchange. DataReceived keeps the frame and its parsed content, the
 * invalid and confirmation cases keep only the frame, and the no-data, no-confirmation and
 * unknown-error cases keep neither. Success reads only the full frame, so every case without a
 * frame reports failure.
 */
using System.Linq;
using DortaVan.Ecu.Common.Extensions;

namespace DortaVan.Ecu.Client.Connection.Contract;

public class EcuResponse
{
    public byte[] FullResponse { get; }
    public byte[] Data { get; }
    public bool IsDataResponse { get; }

    //Successful when a reply follows the 8 header bytes and it is no negative response (7F SID NRC) with an error code.
    public bool Success => FullResponse is { Length: > 8 } && ((UDS_ErrorCodes)(FullResponse[8] == 0x7F ? FullResponse.ElementAtOrDefault(10) : 0)).In(UDS_ErrorCodes.UDS_NRC_NONE,
        UDS_ErrorCodes.UDS_TRANSPORT_ERR_NONE);

    /// <summary>
    /// IsDataResponse is true for the three data cases and false for the send-confirmation cases
    /// and UnknownError.
    /// </summary>
    private EcuResponse(byte[] fullResponse, byte[] data, bool isDataResponse)
    {
        FullResponse = fullResponse;
        Data = data;
        IsDataResponse = isDataResponse;
    }

    public static EcuResponse NoDataReceived()
    {
        return new EcuResponse(null, null, true);
    }

    public static EcuResponse InvalidDataReceived(byte[] fullResponse)
    {
        return new EcuResponse(fullResponse, null, true);
    }

    public static EcuResponse DataReceived(byte[] fullResponse, byte[] data)
    {
        return new EcuResponse(fullResponse, data, true);
    }

    public static EcuResponse NoSendConfirmationReceived()
    {
        return new EcuResponse(null, null, false);
    }

    public static EcuResponse InvalidSendConfirmationReceived(byte[] fullResponse)
    {
        return new EcuResponse(fullResponse, null, false);
    }

    public static EcuResponse SendConfirmationReceived(byte[] fullResponse)
    {
        return new EcuResponse(fullResponse, null, false);
    }

    public static EcuResponse UnknownError()
    {
        return new EcuResponse(null, null, false);
    }
}

/*
 * Holds one frame received from the ECU and reads it. Byte 5 is the marker that classifies the
 * frame as data, ack or nack, bytes 0 to 3 give a big-endian length, and the reply starts after
 * the 8-byte header. IsValidFrame checks that length against the bytes received, IsValidAck
 * compares the echoed bytes with the sent frame, and HasContent and GetContent use a per-service
 * preamble to find where the payload starts.
 */
using System;
using System.Linq;

namespace DortaVan.Ecu.Client.Connection.Contract;

public class RawEcuResponse
{
    private const byte MARKER_DATA = 0x01;
    private const byte MARKER_ACK = 0x02;
    private const byte MARKER_NACK = 0xFF;

    public byte[] Data { get; }
    public bool IsAck => HasMarker(MARKER_ACK);
    public bool IsNack => HasMarker(MARKER_NACK);
    public bool IsData => HasMarker(MARKER_DATA);
    public long Timestamp { get; }
    /// <summary>
    /// The code of a negative response (7F SID NRC after the 8 header bytes); none otherwise.
    /// </summary>
    public UDS_ErrorCodes ErrorCode => (UDS_ErrorCodes)(Data.ElementAtOrDefault(8) == 0x7F ? Data.ElementAtOrDefault(10) : 0);

    public RawEcuResponse(long timestamp, byte[] data)
    {
        Timestamp = timestamp;
        Data = data;
    }

    public bool IsValidFrame()
    {
        if (!IsData)
            return false;
        
        //8 bytes before actual response. If response length is less than 1, exceeds the received data or is above 65535, response is considered invalid.
        var length = ((Data[0] << 24) | (Data[1] << 16) | (Data[2] << 8) | Data[3]) -2;
        // Example: header bytes 00 00 00 05 give a length of 3, so the frame needs at least 11
        // bytes.
        if (length < 1 || length + 8 > Data.Length || length > 65535)
            return false;

        return true;
    }
    
    public bool IsValidAck(byte[] sent)
    {
        if (!IsAck)
            return false;
        
        // From index 6 on, bytes must be the same as the sent ones.
        if (Data.Length < 6 || Data.Length > sent.Length)
            return false;

        // Index 6 onward holds the tester and module bytes and the command; the marker at index 5
        // differs between a sent frame and an ack.
        for (var i = 6; i < Data.Length; i++)
        {
            if (Data[i] != sent[i])
                return false;
        }

        return true;
    }

    public bool HasContent(UDS_DiagCmd diagCmd)
    {
        // A null Data counts as 0 bytes, so there is content only when bytes follow the header and
        // the preamble; e.g. ReadDataByIdentifier needs more than 11 bytes.
        return GetPreambuleSize(diagCmd) < (Data?.Length ?? 0);
    }

    public byte[] GetContent(UDS_DiagCmd diagCmd)
    {
        if (Data == null)
            return null;

        var preambleSize = GetPreambuleSize(diagCmd);

        if (preambleSize > Data.Length)
            throw new InvalidOperationException("Response leading size cannot be higher than received data");
        
        var resultLength = Data.Length - preambleSize;
        var result = new byte[resultLength];
        Buffer.BlockCopy(Data, preambleSize, result, 0, resultLength);
        
        return result;
    }

    private bool HasMarker(byte marker)
    {
        // ElementAtOrDefault gives 0 for a frame of 5 bytes or fewer, which matches no marker; a
        // null Data throws.
        return Data.ElementAtOrDefault(5) == marker;
    }

    private int GetPreambuleSize(UDS_DiagCmd diagCmd)
    {
        // Sets the bytes skipped after the header for each service, and any other service skips 1;
        // e.g. GetContent on ReadDataByIdentifier drops 8 + 3 = 11 bytes.
        var preambleSize = diagCmd switch
        {
            UDS_DiagCmd.DiagnosticSessionControl => 02,
            UDS_DiagCmd.ReadDTCInformation => 02,
            UDS_DiagCmd.ReadDataByIdentifier => 03,
            UDS_DiagCmd.SecurityAccess => 02,
            UDS_DiagCmd.RoutineControl => 04,
            UDS_DiagCmd.ZGWDebugService => 03,
            _ => 0x01,
        };

        //Start length + commands length
        return 8 + preambleSize;
    }
};

/*
 * Builds the byte frame sent to an ECU. The constructor stores the command and its addressing and
 * frames them once, and GetSendData returns that same array on each call. The frame is an 8-byte
 * header followed by the command bytes.
 */
using System;

namespace DortaVan.Ecu.Client.Connection.Contract;

public class EcuRequest
{
    private readonly byte[] _sendData;
    public byte[] Command { get; }
    public TesterInterfaceId TesterId { get; }
    public ModuleId ModuleId { get; }
    public bool DataRequested { get; }
    public int DataMinimumSize { get; }
    /// <summary>
    /// Reads the first command byte as the service, so an empty command throws here.
    /// </summary>
    public UDS_DiagCmd DiagCmd => (UDS_DiagCmd)Command[0];

    public EcuRequest(byte[] command, TesterInterfaceId testerId, ModuleId moduleId, bool dataRequested, int dataMinimumSize = 0)
    {
        Command = command;
        TesterId = testerId;
        ModuleId = moduleId;
        DataRequested = dataRequested;
        DataMinimumSize = dataMinimumSize;
        _sendData = PrepareSendData();
    }

    private byte[] PrepareSendData()
    {
        var result = new byte[Command.Length + 8];
        // The big-endian length is the command length plus 2; e.g. a 3-byte command gives the
        // prefix 00 00 00 05 and an 11-byte frame.
        var userDataLength = Command.Length + 2;
        result[0] = (byte)((userDataLength >> 24) & 0xFF);
        result[1] = (byte)((userDataLength >> 16) & 0xFF);
        result[2] = (byte)((userDataLength >> 8) & 0xFF);
        result[3] = (byte)(userDataLength & 0xFF);

        result[4] = 0x00; //reserved1
        result[5] = 0x01; //data marker
        result[6] = (byte)TesterId;
        result[7] = (byte)this.ModuleId;

        Array.Copy(Command, 0, result, 8, Command.Length);

        return result;
    }

    public byte[] GetSendData()
    {
        return _sendData;
    }
}

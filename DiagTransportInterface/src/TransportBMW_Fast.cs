/*
 * Frames diagnostic requests in the BMW-FAST format over a serial cable and reads back the
 * matching response. SendReceive wraps the payload with FormatFrameBmwFast, passes the frame to
 * TransBMW_Fast, and strips the header and checksum from the reply with UnFormatFrameBmwFast.
 * TransBMW_Fast appends the checksum and sends the frame. If the cable echoes, it checks the echo,
 * then reads the header, any extended length and the tail in separate steps so TelLengthBmwFast
 * can size the rest. Negative responses 0x21/0x23 can trigger a delayed resend, and 0x78 keeps the
 * reader waiting through Nr78Dict, which is cleared at every send.
 */
using System;
using System.Diagnostics;
using System.Threading;
using CableInterface;

namespace DiagTransportInterface;

// Transport ElmInterface BMW-FAST
public class TransportBMW_Fast : DiagTransportInterfaceBase
{
	public override uint TransportVersion => 209;
	public override string TransportName => "BMW-FAST";
	/// <summary>
	/// Subtracts framing overhead from the cable frame size: a 3- or 4-byte header plus checksum
	/// costs 5 bytes, and the 6-byte header plus checksum costs 7. For example, 260 gives 255, 300
	/// gives 293, and anything above 4095 is capped at 4088.
	/// </summary>
	public override int TransportMaxPayloadSize
	{
		get
		{
			int maxLen = 0;
			int ifaceMaxFrameLength = CableInterface.InterfaceMaxFrameSize;
			if (ifaceMaxFrameLength > 260) {
				maxLen = ifaceMaxFrameLength > 4095 ? (4096 - 8) : ifaceMaxFrameLength - 7;
			} else {
				maxLen = ifaceMaxFrameLength - 5;
			}
			return maxLen;
		}
	}

	public TransportBMW_Fast()
	{
		// Every timing and retry value is zeroed first. Leaving the NR21/23 request times and
		// retry counts at zero keeps the resend in TransBMW_Fast off, because that resend needs
		// both values above zero.
		ParTimeoutStd = 0;
		ParTimeoutTelEnd = 0;
		ParInterbyteTime = 0;
		ParRequestTimeNr21 = 0;
		ParRequestTimeNr23 = 0;
		ParRetryNr21 = 0;
		ParRetryNr23 = 0;
		ParTimeoutNr78 = 0;
		ParRetryNr78 = 0;
		Nr78Dict.Clear();

		ParTimeoutTelEnd = 100; // ECU Sim requirement
		ParTimeoutStd = 1093; // ECU Sim requirement
		ParTimeoutNr78 = maxExecutionTimeDefault;
		ParRetryNr78 = 0xFFFF;
	}

	public override bool Initialize(string mode, int baudRate)
	{
		// Uses 8 data bits and no parity. The cable reports through HasAdapterEcho whether sent
		// bytes come back, and TransBMW_Fast reads and compares them when it does.
		int wordLength = 8;
		CableInterfaceBase.SerialParity parity = CableInterfaceBase.SerialParity.None;
		return CableInterface.Initialize(mode, baudRate, wordLength, parity, out HasAdapterEcho);
	}

	//Sends data block on bus through cable
	//return true if send was OK, false if send did not complete properly
	private bool SendData(byte[] sendData, int length, bool setDtr, int interbyteTime, int timeout)
	{
		// A zero or negative length sends nothing and counts as success.
		if (length <= 0) {
			return true;
		}

		// Exceptions from the cable are logged and turned into false, so callers only ever see a
		// bool.
		try {
			if (!SendData(sendData, length, setDtr, timeout)) {
				return false;
			}
		}
		catch (Exception ex) {
			Logger.Error(ex);
			return false;
		}

		return true;
	}

	private bool SendData(byte[] sendData, int length, bool setDtr, int timeout)
	{
		if (length <= 0) {
			return true;
		}

		return CableInterface.InterfaceSendData(sendData, length, setDtr, 0.0, timeout);
	}

	private bool ReceiveData(byte[] receiveData, int offset, int length, ref uint responseTesterId, ref uint responseModuleId, int timeout, int timeoutTelEnd)
	{
		return ReceiveData(receiveData, offset, length, ref responseTesterId, ref responseModuleId, timeout, timeoutTelEnd, false);
	}

	private bool ReceiveData(byte[] receiveData, int offset, int length, ref uint responseTesterId, ref uint responseModuleId, int timeout, int timeoutTelEnd, bool logResponse)
	{
		// The ids are reset before the length check, so an empty read leaves them at zero.
		responseTesterId = 0;
		responseModuleId = 0;
		if (length <= 0) {
			return true;
		}

		return CableInterface.InterfaceReceiveData(receiveData, offset, length, ref responseTesterId, ref responseModuleId, timeout, timeoutTelEnd);
	}

    // Determine the length of the telegram
    // The first three or six bytes of dataBuffer contain the header
    // containing the telegram length.
    // Will probably not compute length correctly if dataBuffer contains more data than whole telegram.
	protected int TelLengthBmwFast(byte[] dataBuffer)
	{
		// For short frames, the low six bits of the first byte hold the data length. The result
		// counts header plus data but not the checksum. Example: 0x8A gives 10 + 3 = 13.
		int length = dataBuffer[0] & 0x3F;
		if (length == 0) {
			// When the length bits are zero, byte 3 holds the length after a 4-byte header. If
			// byte 3 is also zero, bytes 4-5 hold a 16-bit length after a 6-byte header; for
			// example, 01 2C gives 300 + 6 = 306.
			if (dataBuffer[3] == 0) {
				length = (dataBuffer[4] << 8) + dataBuffer[5] + 6;
			} else {
				length = dataBuffer[3] + 4;
			}
		} else {
			length += 3;
		}

		return length;
	}
    
    // Calculate checksum on length bytes of data
	protected byte CalcChecksumBmwFast(byte[] data, int length)
	{
		// Plain byte sum that wraps modulo 256. For example, 0x80 + 0x90 + 0xF1 = 0x201 is stored
		// as 0x01.
		byte result = 0;
		for (int i = 0; i < length; i++) {
			result += data[i];
		}

		return result;
	}

    // Format an ISO 14230 Bmw-fast frame for short or long frames based on data length
    // Will add address header
	protected byte[] FormatFrameBmwFast(byte deviceId, byte moduleId, byte[] data)
	{
		int dataLength = data.Length;
		int headerLength;
		// Up to 60 bytes fit the 6-bit length in the first byte (3-byte header). 61 to 255 bytes
		// use a separate length byte (4-byte header), and longer payloads use the 16-bit length of
		// the 6-byte header.
		if (dataLength > 255) {
			headerLength = 6;
		} else {
			headerLength = dataLength > 60 ? 4 : 3;
		}

		byte headByte;
		// Module ids 0xDF and 0xEF get first byte 0xC0 and all others 0x80. The short form adds
		// the length into the low bits, so 10 bytes give 0x8A.
		switch (moduleId)
		{
			case 0xDF:
			case 0xEF:
				headByte = 192;
				break;
			default:
				headByte = 128;
				break;
		}

		// The trailing extra byte is left for the checksum, which TransBMW_Fast writes at index
		// TelLengthBmwFast.
		var newBuffer = new byte[headerLength + dataLength + 1];
		if (headerLength == 6) {
			newBuffer[0] = headByte;
			newBuffer[3] = 0;
			newBuffer[4] = (byte)(dataLength >> 8);
			newBuffer[5] = (byte)dataLength;
		} else if (headerLength == 4) {
			newBuffer[0] = headByte;
			newBuffer[3] = (byte)dataLength;
		} else {
			newBuffer[0] = (byte)(headByte + (dataLength & 0x3F));
		}

		newBuffer[1] = moduleId;
		newBuffer[2] = deviceId;
		Buffer.BlockCopy(data, 0, newBuffer, headerLength, dataLength);
		return newBuffer;
	}

	// Unformat an Bmw fast frame to a byte array
	protected byte[] UnFormatFrameBmwFast(byte[] data, int dataLength)
	{
		byte[] response;
		// dataLength includes the checksum, so each branch removes header size plus one. First
		// byte exactly 0x80 with byte 3 zero is a 6-byte header (7 removed). Other 0x80 frames
		// have a 4-byte header (5 removed), and any other first byte a 3-byte header (4 removed).
		if ((data[0] == 128) && (data[3] == 0)) {
			response = new byte[dataLength - 7];
			Buffer.BlockCopy(data, 6, response, 0, response.Length);
		} else if (data[0] == 128) {
			response = new byte[dataLength - 5];
			Buffer.BlockCopy(data, 4, response, 0, response.Length);
		} else {
			response = new byte[dataLength - 4];
			Buffer.BlockCopy(data, 3, response, 0, response.Length);
		}

		return response;
	}

	public override TransportErrorCodes SendReceive(byte deviceId, byte moduleId, byte[] snddata, ref uint responseTesterId, ref uint responseModuleId, out byte[] rcvdata, bool responseExpected = true, int maxExecutionTime = maxExecutionTimeDefault, int maxWaitingTimeMS = maxWaitingTimeMSDefault, bool enableLogging = true)
	{
		byte[] sendData = FormatFrameBmwFast(deviceId, moduleId, snddata);
		// One buffer holds the echo and then the response. TransBMW_Fast replaces it with an empty
		// array when no response is expected.
		var receiveData = new byte[4102];
		TransportErrorCodes resultCode = TransBMW_Fast(sendData, sendData.Length, ref receiveData, out int receiveLength, ref responseTesterId, ref responseModuleId, responseExpected, maxExecutionTime, maxWaitingTimeMS, enableLogging);
		// receiveLength stays zero on errors and when no response is expected, so those cases
		// return an empty payload with the result code.
		if (receiveLength > 0) {
			rcvdata = UnFormatFrameBmwFast(receiveData, receiveLength);
			return resultCode;
		}

		rcvdata = new byte[0];
		return resultCode;
	}

	protected TransportErrorCodes TransBMW_Fast(byte[] sendData, int sendDataLength, ref byte[] receiveData, out int receiveLength, ref uint responseTesterId, ref uint responseModuleId, bool responseExpected, int maxExecutionTime, int maxWaitingTimeMS, bool enableLogging)
	{
		// Start of the maxExecutionTime budget for NR21/23 resends, kept across every pass of the
		// outer loop.
		long totalTimestampMarker = Stopwatch.GetTimestamp();
		responseTesterId = 0;
		responseModuleId = 0;
		int requestNoCounter = 0; //0x21,0x23
		while (true)
		{
			bool retryRequest = false;
			receiveLength = 0;
			if (sendDataLength > 0) {
				// Pending-response state from an earlier exchange must not lengthen the wait for
				// this request.
				Nr78Dict.Clear();

				int length = TelLengthBmwFast(sendData);
				// The checksum fills the byte FormatFrameBmwFast reserved, and length is then
				// raised so it is sent too.
				sendData[length] = CalcChecksumBmwFast(sendData, length);
				length++;
				if (enableLogging) { LogData(sendData, 0, length, "Send"); }
				if (!SendData(sendData, length, false, ParInterbyteTime, maxWaitingTimeMS))
				{
					if (enableLogging) { LogString("*** Sending failed"); }
					return TransportErrorCodes.TRANSPORT_ERR_SND_IF;
				}

				if (HasAdapterEcho)
				{
					// The echo has the frame's length and must match it byte for byte before any
					// response is read.
					if (!ReceiveData(receiveData, 0, length, ref responseTesterId, ref responseModuleId, CableInterface.CableEchoTimeoutExtend(150, length), ParTimeoutTelEnd))
					{
						if (enableLogging) { LogString("*** No echo received"); }
						return TransportErrorCodes.TRANSPORT_ERR_ECHO_NA;
					}
					if (enableLogging) { LogData(receiveData, 0, length, "Echo"); }

					for (int i = 0; i < length; i++)
					{
						if (receiveData[i] != sendData[i])
						{
							if (enableLogging) { LogString("*** Echo incorrect"); }
							return TransportErrorCodes.TRANSPORT_ERR_ECHO_IV;
						}
					}
				}
			}

			if (responseExpected)
			{
				do
				{
					// The wait is capped by maxWaitingTimeMS. Once an NR78 is pending,
					// ParTimeoutNr78 replaces ParTimeoutStd as the candidate.
					int timeout = Math.Min(Nr78Dict.Count > 0 ? ParTimeoutNr78 : ParTimeoutStd, maxWaitingTimeMS); // take the highest possible timeout allowed
					// if minimum one NR78 is received, use NR78 timeout

					int headLength = 4; // Receive header1
					// Reads four bytes because that covers the 4-byte header; in a short frame the
					// fourth byte is already the first data byte.
					if (!ReceiveData(receiveData, 0, headLength, ref responseTesterId, ref responseModuleId, timeout, ParTimeoutTelEnd))
					{
						if (enableLogging) { LogString("*** No header received"); }
						return TransportErrorCodes.TRANSPORT_ERR_RSP_NOHEAD;
					}

					// The top two bits must be binary 10, so the first byte must lie in 0x80 to
					// 0xBF.
					if ((receiveData[0] & 0xC0) != 128)
					{
						if (enableLogging) { LogData(receiveData, 0, 4, "Head"); }
						if (enableLogging) { LogString("*** Invalid header"); }
						return TransportErrorCodes.TRANSPORT_ERR_RSP_HEAD_IV;
					}

					// Length bits zero and byte 3 zero mark the 6-byte header, whose two length
					// bytes are read next.
					if ((receiveData[0] & 0x3F) == 0 && receiveData[3] == 0)
					{
						if (!ReceiveData(receiveData, headLength, 2, ref responseTesterId, ref responseModuleId, timeout, ParTimeoutTelEnd))
						{
							if (enableLogging) { LogString("*** No length received"); }
							return TransportErrorCodes.TRANSPORT_ERR_RSP_HEAD_IV;
						}

						headLength += 2;
					}

					int length = TelLengthBmwFast(receiveData);
					// The rest plus the checksum is read with the telegram-end timeout. Example:
					// first byte 0x83 gives length 6, so after 4 bytes another 6 - 4 + 1 = 3 are
					// read.
					if (!ReceiveData(receiveData, headLength, length - headLength + 1, ref responseTesterId, ref responseModuleId, ParTimeoutTelEnd, ParTimeoutTelEnd))
					{
						if (enableLogging) { LogString("*** No tail received"); }
						return TransportErrorCodes.TRANSPORT_ERR_RSP_NOTAIL;
					}

					if (enableLogging) { LogData(receiveData, 0, length + 1, "Resp"); }
					if (CalcChecksumBmwFast(receiveData, length) != receiveData[length])
					{
						if (enableLogging) { LogString("*** Checksum incorrect"); }
						return TransportErrorCodes.TRANSPORT_ERR_RSP_CHKS;
					}

					// offset moves to the service id, so a 7F sid code negative response is
					// checked the same way after a 3- or 4-byte header.
					int dataLength = receiveData[0] & 0x3F;
					int offset = 3;
					if (dataLength == 0)
					{
						dataLength = receiveData[3];
						offset++;
					}

					if ((dataLength == 3) && receiveData[offset] == 0x7F)
					{
						int parRequestTime = 0;
						int parRetryMax = 0;
						if (receiveData[offset + 2] == 0x21) {
							parRequestTime = ParRequestTimeNr21;
							parRetryMax = ParRetryNr21;
						}
						if (receiveData[offset + 2] == 0x23) {
							parRequestTime = ParRequestTimeNr23;
							parRetryMax = ParRetryNr23;
						}
						if (parRequestTime > 0 && parRetryMax > 0) {
							if (requestNoCounter < parRetryMax)
							{
								// maxExecutionTime is scaled by TickResolMs so it can be compared
								// with Stopwatch timestamps.
								if (Stopwatch.GetTimestamp() - totalTimestampMarker < maxExecutionTime * TickResolMs)
								{
									if (enableLogging) { LogString("NR21/23 request"); }
									// After the delay, the outer loop resends the same frame and
									// recomputes its checksum.
									Thread.Sleep(parRequestTime);
									requestNoCounter++;
									retryRequest = true;
									break; // try again
								}
								// When time or retries run out, the loop ends and the negative
								// response itself is returned with success.
								if (enableLogging) { LogFormat("*** NR21/23 maxExecutionTime exceeded"); }
								break;
							}
							if (enableLogging) { LogString("*** NR21/23 nrRetries exceeded"); }
							break;
						}
					}

					// A 0x78 response is tracked under the source address in byte 2, and reading
					// continues. Any other response removes that address and ends the wait.
					if ((dataLength == 3) && receiveData[offset] == 0x7F && receiveData[offset + 2] == 0x78)
					{
						Nr78DictAdd(receiveData[2], enableLogging, totalTimestampMarker, maxExecutionTime);
					} else {
						Nr78DictRemove(receiveData[2], enableLogging);
						break;
					}
				} while (Nr78Dict.Count != 0);

				if (retryRequest) { continue; }

				// Adds one for the checksum, since UnFormatFrameBmwFast expects header, data and
				// checksum.
				receiveLength = TelLengthBmwFast(receiveData) + 1;
			} else {
				receiveLength = 0;
				// The caller's buffer is replaced, so SendReceive sees zero length and returns an
				// empty payload.
				receiveData = new byte[0];
			}
			break;
		}
		
		return TransportErrorCodes.TRANSPORT_ERR_NONE;
	}
}

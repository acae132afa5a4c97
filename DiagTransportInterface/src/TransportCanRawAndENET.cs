/*
 * Sends raw diagnostic payloads through the cable with no header or checksum added, because the
 * cable returns whole messages. TransportCanRaw and TransportENET run the same exchange loop:
 * clear Nr78Dict, send, then read messages until one is not a 0x78 negative response. On 0x21 or
 * 0x23 they can resend after a delay. They differ in ids and setup: TransportCanRaw remaps a few
 * module ids to fixed send and filter ids and passes its filter mode to the cable. TransportENET
 * sends the ids unchanged and resets the response ids before each read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using CableInterface;
using NLog;

namespace DiagTransportInterface;

public class IsoTp
{
}

public class TransportCanRaw : DiagTransportInterfaceBase
{
	/// <summary>
	/// Set at construction. Initialize accepts only DIAG_FILTER or NONE and passes this value, not
	/// the mode, to the cable.
	/// </summary>
	protected string _filtermode;

	public TransportCanRaw(string filtermode)
	{
		_filtermode = filtermode;
		Nr78Dict.Clear();
		// Zero request times and retry counts keep NR21/23 resends off, because TransCANRAW needs
		// both above zero.
		ParRequestTimeNr21 = 0;
		ParRequestTimeNr23 = 0;
		ParRetryNr21 = 0;
		ParRetryNr23 = 0;
		ParTimeoutTelEnd = 100;
		ParTimeoutStd = 541;
		ParTimeoutNr78 = maxExecutionTimeDefault;
		ParRetryNr78 = 0xFFFF;
	}

	public override uint TransportVersion => 11;
	public override string TransportName => "CANRAW";
	/// <summary>
	/// Payload size equals the cable frame size because this transport adds no framing bytes.
	/// </summary>
	public override int TransportMaxPayloadSize => CableInterface.InterfaceMaxFrameSize;

	public override bool Initialize(string mode, int canBitRate)
	{
		// Any mode other than CAN, or any other filter mode, returns false without touching the
		// cable.
		if (mode == "CAN") {
			if (_filtermode == "DIAG_FILTER") {
				return CableInterface.Initialize(_filtermode, canBitRate);
			} else if (_filtermode == "NONE") {
				return CableInterface.Initialize(_filtermode, canBitRate);
			}
		}
		return false;
	}

	protected bool SendData(byte testerId, byte moduleId, byte[] sendData, int length, int timeout)
	{
		// A zero or negative length sends nothing and reports success.
		if (length <= 0) {
			return true;
		}

		// By default, the tester id becomes the send id and the module id the receive filter. The
		// module ids below replace both; for example, 0xA0 gives filter 0x7A0 and send id 0x7A1.
		uint sendId = testerId;
		uint filter = moduleId;
		if (moduleId == 0xA0) { // KAM Engine
			filter = moduleId + 0x700u; // 1792
			sendId = filter + 1;
		} else if (moduleId == 0x84) { // Reset app
			// 0x84 gives filter 0xF84 with send id 0xFAD, and 0x85 gives filter 0xFBB with send id
			// 0xFBC.
			filter = moduleId + 0xF00u;
			sendId = 0xFAD;
		} else if (moduleId == 0x85) {
			filter = 0xFBB;
			sendId = 0xFBC;
		}

		return CableInterface.InterfaceSendData(sendData, length, sendId, filter, timeout);
	}

	protected bool ReceiveData(ref uint responseTesterId, ref uint responseModuleId, out byte[] receiveData,
		int timeout, int timeoutTelEnd)
	{
		// The cable returns one complete message as a new array and fills in the ids it arrived
		// with.
		return CableInterface.InterfaceReceiveData(out receiveData, ref responseTesterId, ref responseModuleId, timeout, timeoutTelEnd);
	}

	public override TransportErrorCodes SendReceive(byte testerId, byte moduleId, byte[] snddata, ref uint responseTesterId, ref uint responseModuleId, out byte[] rcvdata, bool responseExpected = true, int maxExecutionTime = maxExecutionTimeDefault, int maxWaitingTimeMS = maxWaitingTimeMSDefault, bool enableLogging = true)
	{
		// The whole payload is sent as is; no frame is built around it.
		return TransCANRAW(testerId, moduleId, snddata, snddata.Length, ref responseTesterId, ref responseModuleId, out rcvdata, responseExpected, maxExecutionTime, maxWaitingTimeMS, enableLogging);
	}

    //Workflow:
    //- If the first response is a NRC, this routine can request a follow-up..
    //- If the NRC is a 0x78, this routine will keep on waiting for a subsequent response (assuming it comes from the same module which send the 0x78 nrc)
    //  In any case, return the response
	protected TransportErrorCodes TransCANRAW(byte testerId, byte moduleId, byte[] sendData, int sendDataLength,
		ref uint responseTesterId, ref uint responseModuleId, out byte[] receiveData, bool responseExpected, int maxExecutionTime, int maxWaitingTimeMS, bool enableLogging)
	{
		// Outputs start empty, so an early return leaves no stale payload or ids.
		receiveData = Array.Empty<byte>();
		responseTesterId = 0;
		responseModuleId = 0;

		// Start of the maxExecutionTime budget for NR21/23 resends, kept across every resend.
		long totalTimestampMarker = Stopwatch.GetTimestamp();
		int requestNoCounter = 0; //0x21,0x23
		while (true)
		{
			bool retryRequest = false;
			if (sendDataLength > 0) {
				// Cleared at every send so NR78 state from an earlier request does not change this
				// wait.
				Nr78Dict.Clear();

				int length = sendDataLength;
				if (enableLogging) { LogData(sendData, 0, length, "Send"); }
				if (!SendData(testerId, moduleId, sendData, length, maxWaitingTimeMS))
				{
					if (enableLogging) { LogString("*** Sending failed"); }
					return TransportErrorCodes.TRANSPORT_ERR_SND_IF;
				}
			}

			if (responseExpected)
			{
				do
				{
					// Capped by maxWaitingTimeMS. ParTimeoutNr78 becomes the candidate once an
					// NR78 is pending.
					int timeout = Math.Min(Nr78Dict.Count > 0 ? ParTimeoutNr78 : ParTimeoutStd, maxWaitingTimeMS); // take the highest possible timeout allowed
					// if minimum one NR78 is received, use NR78 timeout
					
					if (!ReceiveData(ref responseTesterId, ref responseModuleId, out receiveData, timeout, ParTimeoutTelEnd) || receiveData.Length == 0)
					{
						
						// A failed read and an empty message are both reported as a missing
						// header.
						if (enableLogging) { LogString("*** No header received"); }
						return TransportErrorCodes.TRANSPORT_ERR_RSP_NOHEAD;
					}
					if (enableLogging) { LogData(receiveData, 0, receiveData.Length, "Resp"); }

					int lastReceiveLength = receiveData.Length;
					int offset = 0;
					// Only a 3-byte message starting with 0x7F counts as a negative response, with
					// the code at index 2.
					if (receiveData.Length == 3 && receiveData[offset] == 0x7F)
					{ // ECU NRC, detect if request 21 or 23 needed to be performed?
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
						// Both the delay and the retry limit must be above zero, so the
						// constructor defaults never resend.
						if (parRequestTime > 0 && parRetryMax > 0) {
							if (requestNoCounter < parRetryMax)
							{
								// maxExecutionTime is scaled by TickResolMs for comparison with
								// Stopwatch timestamps.
								if (Stopwatch.GetTimestamp() - totalTimestampMarker < maxExecutionTime * TickResolMs)
								{
									if (enableLogging) { LogString("NR21/23 request"); }
									// After the delay, the outer loop sends the request again.
									Thread.Sleep(parRequestTime);
									requestNoCounter++;
									retryRequest = true;
									break; // try again
								}
								// Out of time or retries, the do loop ends and the negative
								// response is returned with success.
								if (enableLogging) { LogFormat("*** NR21/23 maxExecutionTime exceeded"); }
								break;
							}
							if (enableLogging) { LogString("*** NR21/23 nrRetries exceeded"); }
							break;

						}

					}

					// The pending entry is keyed on the requested moduleId, not the responding
					// address. Reading repeats while Nr78Dict holds entries, and any other message
					// ends the wait and is returned.
					if (lastReceiveLength == 3 && receiveData[offset] == 0x7F && receiveData[offset + 2] == 0x78)
					{ // Expect subsequent diagnostic response
						Nr78DictAdd(moduleId, enableLogging, totalTimestampMarker, maxExecutionTime);
					} else {
						Nr78DictRemove(moduleId, enableLogging);
						break;
					}
				} while (Nr78Dict.Count != 0);

				if (retryRequest) { continue; }
			}
			break;
		}

		return TransportErrorCodes.TRANSPORT_ERR_NONE;
	}
}

public class TransportENET : DiagTransportInterfaceBase
{

	/// <summary>
	/// Same timing defaults as TransportCanRaw, so NR21/23 resends are off here too.
	/// </summary>
	public TransportENET()
	{
		Nr78Dict.Clear();
		ParRequestTimeNr21 = 0;
		ParRequestTimeNr23 = 0;
		ParRetryNr21 = 0;
		ParRetryNr23 = 0;
		ParTimeoutTelEnd = 100;
		ParTimeoutStd = 541;
		ParTimeoutNr78 = maxExecutionTimeDefault;
		ParRetryNr78 = 0xFFFF;
	}

	public override uint TransportVersion => 1;
	public override string TransportName => "ENET_RAW";
	/// <summary>
	/// No framing bytes are added, so the full cable frame size is available.
	/// </summary>
	public override int TransportMaxPayloadSize => CableInterface.InterfaceMaxFrameSize;

	public override bool Initialize(string mode, int canBitRate)
	{
		// Only CAN mode is accepted, and the mode string itself goes to the cable.
		if (mode == "CAN") {
			return CableInterface.Initialize(mode, canBitRate);
		}
		return false;
	}

	protected bool SendData(byte testerId, byte moduleId, byte[] sendData, int length, int timeout)
	{
		if (length <= 0) {
			return true;
		}

		// Tester and module ids go to the cable unchanged, with no remapping.
		uint sendId = testerId;
		uint filter = moduleId;
		return CableInterface.InterfaceSendData(sendData, length, sendId, filter, timeout);
	}

	protected bool ReceiveData(ref uint responseTesterId, ref uint responseModuleId, out byte[] receiveData,
		int timeout, int timeoutTelEnd)
	{
		return CableInterface.InterfaceReceiveData(out receiveData, ref responseTesterId, ref responseModuleId, timeout, timeoutTelEnd);
	}

	public override TransportErrorCodes SendReceive(byte testerId, byte moduleId, byte[] snddata, ref uint responseTesterId, ref uint responseModuleId, out byte[] rcvdata, bool responseExpected = true, int maxExecutionTime = maxExecutionTimeDefault, int maxWaitingTimeMS = maxWaitingTimeMSDefault, bool enableLogging = true)
	{
		return TransENET(testerId, moduleId, snddata, snddata.Length, ref responseTesterId, ref responseModuleId, out rcvdata, responseExpected, maxExecutionTime, maxWaitingTimeMS, enableLogging);
	}

    //Workflow:
    //- If the first response is a NRC, this routine can request a follow-up..
    //- If the NRC is a 0x78, this routine will keep on waiting for a subsequent response (assuming it comes from the same module which send the 0x78 nrc)
    //  In any case, return the response
	protected TransportErrorCodes TransENET(byte testerId, byte moduleId, byte[] sendData, int sendDataLength,
		ref uint responseTesterId, ref uint responseModuleId, out byte[] receiveData, bool responseExpected, int maxExecutionTime, int maxWaitingTimeMS, bool enableLogging)
	{
		receiveData = new byte[0];
		var responseModuleAddrList = new List<uint>();
		var responseTesterAddrList = new List<uint>();

		long totalTimestampMarker = Stopwatch.GetTimestamp();
		int requestNoCounter = 0; //0x21,0x23
		while (true)
		{
			bool retryRequest = false;
			if (sendDataLength > 0) {
				Nr78Dict.Clear();

				int length = sendDataLength;
				if (enableLogging) { LogData(sendData, 0, length, "Send"); }
				if (!SendData(testerId, moduleId, sendData, length, maxWaitingTimeMS))
				{
					if (enableLogging) { LogString("*** Sending failed"); }
					return TransportErrorCodes.TRANSPORT_ERR_SND_IF;
				}
			}

			if (responseExpected)
			{
				do
				{
					int timeout = Math.Min(Nr78Dict.Count > 0 ? ParTimeoutNr78 : ParTimeoutStd, maxWaitingTimeMS); // take the highest possible timeout allowed
					// if minimum one NR78 is received, use NR78 timeout
					responseModuleId = 0;
					responseTesterId = 0;
					if (!ReceiveData(ref responseTesterId, ref responseModuleId, out receiveData, timeout, ParTimeoutTelEnd) || receiveData.Length == 0)
					{
						
						if (enableLogging) { LogString("*** No header received"); }
						return TransportErrorCodes.TRANSPORT_ERR_RSP_NOHEAD;
					}
					if (enableLogging) { LogData(receiveData, 0, receiveData.Length, "Resp"); }
					responseModuleAddrList.Add(responseModuleId);
					responseTesterAddrList.Add(responseTesterId);

					int lastReceiveLength = receiveData.Length;
					int offset = 0;
					// Negative responses are detected as in TransCANRAW: exactly three bytes, 0x7F
					// first, code at index 2.
					if (receiveData.Length == 3 && receiveData[offset] == 0x7F)
					{ // ECU NRC, detect if request 21 or 23 needed to be performed?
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
								if (Stopwatch.GetTimestamp() - totalTimestampMarker < maxExecutionTime * TickResolMs)
								{
									if (enableLogging) { LogString("NR21/23 request"); }
									Thread.Sleep(parRequestTime);
									requestNoCounter++;
									retryRequest = true;
									break; // try again
								}
								if (enableLogging) { LogFormat("*** NR21/23 maxExecutionTime exceeded"); }
								break;
							}
							if (enableLogging) { LogString("*** NR21/23 nrRetries exceeded"); }
							break;

						}

					}

					// NR78 tracking is keyed on the requested moduleId. A final answer removes it
					// and ends the wait.
					if (lastReceiveLength == 3 && receiveData[offset] == 0x7F && receiveData[offset + 2] == 0x78)
					{ // Expect subsequent diagnostic response
						Nr78DictAdd(moduleId, enableLogging, totalTimestampMarker, maxExecutionTime);
					} else {
						Nr78DictRemove(moduleId, enableLogging);
						break;
					}
				} while (Nr78Dict.Count != 0);

				if (retryRequest) { continue; }
			}
			break;
		}

		// Running out of NR21/23 time or retries also ends here with success, leaving the negative
		// response in receiveData.
		return TransportErrorCodes.TRANSPORT_ERR_NONE;
	}
	
}

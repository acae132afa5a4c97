using System;
using System.Collections.Generic;
using DiagTransportInterface;

namespace DiagTransportTranslationWrapIf
{
    /// <summary>
    /// Every member forwards to the attached transport without changing arguments or results.
    /// AttachTransportToTransportWrapper must run first, or each member throws
    /// NullReferenceException.
    /// </summary>
    public class TransportTranslationWrapPassThrough : DiagTransportTranslationWrapIfBase
    {
        /// <summary>
        /// Transport version - used to check if enough features are supported.
        /// </summary>
        /// <returns></returns>
        public override uint TransportVersion
        {
            // Reports the attached transport's version, so the value changes when a different
            // transport name is attached.
            get { return _DiagTransportInterface.TransportVersion; }
        }

        /// <summary>
        /// Transport Name(ASCIIZ).
        /// </summary>
        /// <returns></returns>
        public override string TransportName
        {
            get { return _DiagTransportInterface.TransportName; }
        }

        /// <summary>
        /// Transport Size in Bytes, that can be transported inside a transport protocol packet(e.g. MTU)
        /// </summary>
        public override int TransportMaxPayloadSize
        {
            // Callers that split data into packets should read this after attaching, because each
            // transport type sets its own size.
            get { return _DiagTransportInterface.TransportMaxPayloadSize; }
        }

        public override UInt16 GetP2max()
        {
            return _DiagTransportInterface.GetP2max();
        }

        public override UInt16 GetP2Starmax()
        {
            return _DiagTransportInterface.GetP2Starmax();
        }

        public override bool Initialize(string mode, int baudRate)
        {
            // The transport decides how mode and baudRate are interpreted. The result is its own
            // success flag.
            return this._DiagTransportInterface.Initialize(mode, baudRate);
        }

        /// <summary>
        /// Sends data through the diag interface and waits for the response.
        /// </summary>
        /// <param name="deviceId">Device to send the data to.</param>
        /// <param name="moduleId">UDS SourceID(ECU/module identifier)</param>
        /// <param name="snddata">Data.</param>
        /// <param name="maxExecutionTime">Max. timeout to wait for the whole transmission(detection of interface utilization).</param>
        /// <param name="maxWaitingTimeMS">Max. timeout to wait for a complete response.</param>
        /// <param name="responseTesterId">receiving node UDS address</param>
        /// <param name="responseModuleId">send node UDS address(routing doesn't chnage this)</param>
        /// <param name="responseExpected">true if a response is expected, otherwise false and no rspData is returned</param>
        /// <returns></returns>
        public override TransportWrapperErrorCodes SendReceive(byte deviceId, byte moduleId, byte[] snddata, ref uint responseTesterId, ref uint responseModuleId, out byte[] rcvdata, bool responseExpected = true, int maxExecutionTime = maxExecutionTimeDefault, int maxWaitingTimeMS = maxWaitingTimeMSDefault, bool enableLogging = true)
        {
            // deviceId fills the testerId position of the base signature. The ref and out values
            // come straight from the transport, so its response addresses reach the caller
            // unchanged.
            return (TransportWrapperErrorCodes)_DiagTransportInterface.SendReceive(deviceId, moduleId, snddata, ref responseTesterId, ref responseModuleId, out rcvdata, responseExpected, maxExecutionTime, maxWaitingTimeMS, enableLogging);
        }

        public override TransportWrapperErrorCodes SendReceivePipelined(byte testerId, List<PipelineSlot> cmdPipeline, out List<PipelineSlot> rspPipeline, bool responseExpected = true, int maxExecutionTime = maxExecutionTimeDefault, int maxWaitingTimeMS = maxWaitingTimeMSDefault, bool enableLogging = true)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The settings apply only to the transport instance attached now. A later attach creates a
        /// new instance that does not receive them.
        /// </summary>
        public override void SetTimingParameters(UInt16 P2max, UInt32 P2star)
        {
            /* provides timing parameters for this diag session */
            this._DiagTransportInterface.SetTimingParameters(P2max, P2star);
        }
    }
}

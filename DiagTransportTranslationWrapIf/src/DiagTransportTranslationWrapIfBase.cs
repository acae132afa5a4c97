using System;
using System.Collections.Generic;
using CableInterface;

namespace DiagTransportTranslationWrapIf
{
    /// <summary>
    /// Provides basic operations for all transports.
    /// </summary>
    public abstract class DiagTransportTranslationWrapIfBase
    {
        /// <summary>
        /// The Logger
        /// </summary>
        protected static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Stays null until AttachTransportToTransportWrapper matches a name, and every forwarding
        /// member dereferences it.
        /// </summary>
        public DiagTransportInterface.DiagTransportInterfaceBase _DiagTransportInterface;

        /// <summary>
        /// Defaults for the optional timeout parameters of SendReceive and SendReceivePipelined.
        /// The waiting default is 20000 ms.
        /// </summary>
        public const int maxExecutionTimeDefault = 10000;
        public const int maxWaitingTimeMSDefault = 20000;

        /// <summary>
        /// Transport version - used to check if enough features are supported.
        /// </summary>
        /// <returns></returns>
        public abstract uint TransportVersion { get; }

        /// <summary>
        /// Transport Name(ASCIIZ).
        /// </summary>
        /// <returns></returns>
        public abstract string TransportName { get; }

        /// <summary>
        /// Transport Size in Bytes, that can be transported inside a transport protocol packet(e.g. MTU)
        /// </summary>
        public abstract int TransportMaxPayloadSize { get; }

        public abstract bool Initialize(string mode, int baudRate);

        /// <summary>
        /// Set P2max and P2star for this transport Instance
        /// </summary>
        /// <returns></returns>
        public abstract void SetTimingParameters(UInt16 P2max, UInt32 P2star);

        public abstract UInt16 GetP2max();
        public abstract UInt16 GetP2Starmax();

        /// <summary>
        /// Error Codes of the Transport Wrapper Interface
        /// </summary>
        public enum TransportWrapperErrorCodes : uint
        {
            TRANSPORT_ERR_NONE = 0x00000000, // noError
            TRANSPORT_ERR_SND_IF = 0x00000001, // could not send data from transport to interface
            TRANSPORT_ERR_ECHO_NA = 0x00000002, // no Echo response from Interface
            TRANSPORT_ERR_ECHO_IV = 0x00000003, // echo content did not match with send pattern
            TRANSPORT_ERR_RSP_NOHEAD = 0x00000004, // no response header received
            TRANSPORT_ERR_RSP_HEAD_IV = 0x00000005, // invalid response header received(e.g. wrong module Id)
            TRANSPORT_ERR_RSP_NOTAIL = 0x00000006, // response tail missing (no packet trigger)
            TRANSPORT_ERR_RSP_CHKS = 0x00000007, // Checksum of received data did not match
        }

        /// <summary>
        /// Value type, so copying a slot copies the data reference and not the bytes. length is
        /// kept apart from data and is not checked against data.Length here.
        /// </summary>
        public struct PipelineSlot
        {
            public byte moduleId;
            public byte SQT;
            public uint length;
            public byte[] data;
            public uint responseTesterId;
            public uint responseModuleId;
            public PipelineSlot(byte _moduleId, byte _SQT, uint _length, byte[] _data, uint _responseTesterId = 0, uint _responseModuleId = 0)
            {
                this.moduleId = _moduleId;
                this.SQT = _SQT;
                this.length = _length;
                this.data = _data;
                this.responseTesterId = _responseTesterId;
                this.responseModuleId = _responseModuleId;
            }
        };

        /// <summary>
        /// Sends data through the diag interface and waits for the response.
        /// </summary>
        /// <param name="moduleId">UDS SourceID(ECU/module identifier)</param>
        /// <param name="testerId">UDS sending party(commonly 0x00)</param>
        /// <param name="snddata">Data.</param>
        /// <param name="maxExecutionTime">Max. timeout to wait for the whole transmission(detection of interface utilization).</param>
        /// <param name="maxWaitingTimeMS">Max. timeout to wait for a complete response.</param>
        /// <param name="responseTesterId">receiving node UDS address(commonly 0x00)</param>
        /// <param name="responseModuleId">send node UDS address(routing doesn't chnage this)</param>
        /// <param name="responseExpected">true if a response is expected, otherwise false and no rspData is returned</param>
        /// <returns></returns>
        public abstract TransportWrapperErrorCodes SendReceive(byte testerId, byte moduleId, byte[] snddata, ref uint responseTesterId, ref uint responseModuleId, out byte[] rcvdata, bool responseExpected = true, int maxExecutionTime = maxExecutionTimeDefault, int maxWaitingTimeMS = maxWaitingTimeMSDefault, bool enableLogging = true);

        public abstract TransportWrapperErrorCodes SendReceivePipelined(byte testerId, List<PipelineSlot> cmdPipeline, out List<PipelineSlot> rspPipeline, bool responseExpected = true, int maxExecutionTime = maxExecutionTimeDefault, int maxWaitingTimeMS = maxWaitingTimeMSDefault, bool enableLogging = true);

        /// <summary>
        /// Help-function to return a string that explains the error a bit.
        /// </summary>
        /// <returns></returns>
        public string GetErrorDescription(TransportWrapperErrorCodes errorCode)
        {
            switch (errorCode)
            {
                case TransportWrapperErrorCodes.TRANSPORT_ERR_NONE: return "postiveResponse";
                case TransportWrapperErrorCodes.TRANSPORT_ERR_SND_IF: return "could not send data to interface";
                case TransportWrapperErrorCodes.TRANSPORT_ERR_ECHO_NA: return "no echo recieved from interface";
                case TransportWrapperErrorCodes.TRANSPORT_ERR_ECHO_IV: return "invalid echo recieved from interface";
                case TransportWrapperErrorCodes.TRANSPORT_ERR_RSP_NOHEAD: return "no header recieved from module";
                case TransportWrapperErrorCodes.TRANSPORT_ERR_RSP_HEAD_IV: return "invalid header recieved from module";
                case TransportWrapperErrorCodes.TRANSPORT_ERR_RSP_NOTAIL: return "no tail recieved from module";
                case TransportWrapperErrorCodes.TRANSPORT_ERR_RSP_CHKS: return "invalid checksum on data received from interface";
                // Formatting an enum with X prints the hex of its underlying value. A cast value
                // of 8 gives "unknown Error Code 0x00000008".
                default: return string.Format("unknown Error Code 0x{0:X}", errorCode);
            }
        }

        /// <summary>
        /// Transport-layer and CableInterface-layer can be connected to the
        /// generic Transport Wrapper Interface by using the Attach()-methods.
        /// </summary>
        /// <returns></returns>
        public bool AttachTransportToTransportWrapper(string transportName)
        {
            // Names must match exactly and are case-sensitive. A name that matches no case leaves
            // any earlier transport in place.
            switch (transportName)
            {
                // Each match creates a new instance, so a cable or timing set on an earlier
                // instance does not carry over.
                case "ENET_RAW":
                    this._DiagTransportInterface = new DiagTransportInterface.TransportENET();
                    break;
                case "BMW-FAST":
                    this._DiagTransportInterface = new DiagTransportInterface.TransportBMW_Fast();
                    break;
                // Both CAN cases share one transport type and differ only in the filter name
                // passed to it.
                case "CANRAW_DIAG":
                    this._DiagTransportInterface = new DiagTransportInterface.TransportCanRaw("DIAG_FILTER");
                    break;
                case "CANRAW":
                    this._DiagTransportInterface = new DiagTransportInterface.TransportCanRaw("NONE");
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// AttachTransportToTransportWrapper must have matched a name first. Otherwise the field is
        /// null and this throws NullReferenceException.
        /// </summary>
        public bool AttachCableToTransport(CableInterfaceBase CableInterface)
        {
            this._DiagTransportInterface.CableInterface = CableInterface;
            return true;
        }

        /// <summary>
        /// Cable Interface used by the Low Level Driver (to connect stored base instance)
        /// </summary>
        /// <returns></returns>
        public CableInterfaceBase CableInterface
        {
            // Throws NullReferenceException before a transport is attached.
            get { return _DiagTransportInterface.CableInterface; }
        }

        #region IDisposable Support

        /// <summary>
        /// Only disposing == true releases anything, because this type holds no unmanaged resource
        /// of its own. The null-conditional covers a wrapper whose transport was never attached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._DiagTransportInterface?.Dispose();
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // No finalizer is declared here. This keeps one in a derived type from running after
            // an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support
    }
}

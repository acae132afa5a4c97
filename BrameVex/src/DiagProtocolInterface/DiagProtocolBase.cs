/*
 * Holds the shared settings and cable helpers that a diagnostic protocol class builds on. Module
 * name, transport name, interface type, baud rate and the tester and module ids are static, so
 * every instance sees the same values. The retry count, baud-change flag, transport wrapper and
 * send delegates belong to each instance. Most members reach the cable through
 * DiagTransportInterface.CableInterface, so that wrapper must be set before they are used.
 * SetBaudrate and ResetBaudrate are paired through a flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using NLog;

using CableInterface;
using DiagTransportTranslationWrapIf;


namespace DiagProtocolInterface
{
    public class DiagProtocolBase : IDisposable
    {
        static protected readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This is the number of retries allowed when a command is resent. It starts at the default
        /// of 3, and SetRepeatCount accepts any value without a range check.
        /// </summary>
        protected int cmdResendMaxRetries = defaultCmdResendMaxRetries;
        protected const int defaultCmdResendMaxRetries = 3;

        /// <summary>
        /// This is true only while a K-Line baud change made by SetBaudrate is in force.
        /// ResetBaudrate reads it to decide whether the standard rate must be restored.
        /// </summary>
        protected bool baudRateHasBeenChangedToNonStandard = false;

        static protected string _modulename;
        static protected string _transportName;
        static protected string _interfaceType;
        /// <summary>
        /// This is the standard rate that ResetBaudrate puts back.
        /// </summary>
        static protected BaudRates _baudRate;

        protected DiagTransportTranslationWrapIfBase DiagTransportInterface;

        static protected byte _testerId = (byte)TesterInterfaceIds.D_CAN;

        static protected byte _moduleId = (byte)ModuleIds.DME;

        public enum BaudRates : uint
        {
            CAN_500K = 500000,
            CAN_100K = 100000,
            KLINE_115200 = 115200,
            KLINE_57600 = 57600,
            KLINE_38400 = 38400,
            KLINE_19200 = 19200,
            KLINE_9600 = 9600,
        }

        /// <summary>
        /// Some names share a value: DME_MASTER and DME are both 0x12, so they compare equal.
        /// </summary>
        public enum ModuleIds : byte
        {
            None              = 0x00,
            ZGW               = 0x10,
            DME_MASTER        = 0x12,
            DME               = 0x12,
            DME_SLAVE         = 0x13,
            CAS               = 0x40,
            DME861_BOOTCNTRL  = 0xA0,
            All               = 0xDF,
            EGS               = 0x18,
        }

        /// <summary>
        /// KWP2000_MOST_ALL and ALL_MOST are both 0xEC.
        /// </summary>
        public enum FunktionalAddressingIds : byte
        {
            KWP2000_ALL     = 0xEF,
            KWP2000_MOST_ALL
                            = 0xEC,
            UDS_ALL         = 0xDF,
            ALL_K_CAN       = 0xE9,
            ALL_PT_CAN      = 0xEA,
            ALL_MOST        = 0xEC,
        }

        public enum TesterInterfaceIds : byte
        {
            D_CAN             = 0xF1,
            TELETESTER        = 0xF2,
            ETHERNET          = 0xF4,
            OBD               = 0xF5,
            FLEXRAY           = 0xF9,
            MOST              = 0xFA,
            FA_CAN            = 0xFB, 
            K_CAN             = 0xFC,
            BODY_CAN          = 0xFD,
        }

        /// <summary>
        /// This is the signature for one request and response exchange. The responding tester and
        /// module ids come back by ref, and the reply bytes come back through rcvdata.
        /// </summary>
        protected delegate DiagTransportTranslationWrapIfBase.TransportWrapperErrorCodes SendReceiveDelegate(byte deviceId, byte moduleId, byte[] snddata, ref uint responseTesterId, ref uint responseModuleId, out byte[] rcvdata, bool responseExpected = true, int maxExecutionTime = DiagTransportTranslationWrapIfBase.maxExecutionTimeDefault, int maxWaitingTimeMS = DiagTransportTranslationWrapIfBase.maxWaitingTimeMSDefault, bool enableLogging = true);

        /// <summary>
        /// It starts null, so invoking it before it is assigned throws NullReferenceException.
        /// </summary>
        protected SendReceiveDelegate SendReceiveFunc = null;



        protected delegate DiagTransportTranslationWrapIfBase.TransportWrapperErrorCodes SendReceivePipelined(byte testerId, List<DiagTransportTranslationWrapIfBase.PipelineSlot> cmdPipeline, out List<DiagTransportTranslationWrapIfBase.PipelineSlot> rspPipeline, bool responseExpected = true, int maxExecutionTime = DiagTransportTranslationWrapIfBase.maxExecutionTimeDefault, int maxWaitingTimeMS = DiagTransportTranslationWrapIfBase.maxWaitingTimeMSDefault, bool enableLogging = true);

        protected SendReceivePipelined SendReceivePipelinedFunc = null;





        /// <summary>
        /// This is the number of Stopwatch ticks per millisecond.
        /// </summary>
        protected static readonly long TickResolMs = Stopwatch.Frequency / 1000;

        /// <summary>
        /// It is static, so every instance shares it. It starts at DateTime.MinValue.Ticks, which
        /// is 0.
        /// </summary>
        protected static long LastTPCmdTick = DateTime.MinValue.Ticks;

        protected static readonly int cycleTimeTPmsg = 2000;    // 2 seconds

        public ModuleIds ModuleId
        {
            get { return (ModuleIds)_moduleId; }
        }

        public string ModuleName
        {
            get { return _modulename; }
        }

        /// <summary>
        /// This and the next three properties throw if DiagTransportInterface is null.
        /// </summary>
        public string InterfaceMode
        {
            get { return DiagTransportInterface.CableInterface.InterfaceMode; }
        }

        public string InterfaceName
        {
            get { return DiagTransportInterface.CableInterface.InterfaceName; }
        }

        public string TransportName
        {
            get { return DiagTransportInterface.TransportName; }
        }

        public int ProtocolMaxPayload
        {
            get { return DiagTransportInterface.TransportMaxPayloadSize; }            
        }

        public int GetRepeatCount()
        {
            return cmdResendMaxRetries;
        }

        public void SetRepeatCount(int repeatCount)
        {
            cmdResendMaxRetries = repeatCount;
            Logger.Trace("setRepeatCount - repeatCount changed to {0}", repeatCount);
        }

        public static int GetDefaultRepeatCount()
        {
            return defaultCmdResendMaxRetries;
        }

        public void ResetRepeatCount()
        {
            cmdResendMaxRetries = defaultCmdResendMaxRetries;
            Logger.Trace("resetRepeatCount - repeatCount reverted to default {0}", defaultCmdResendMaxRetries);
        }

        public static BaudRates GetBaudrate()
        {
            return _baudRate;
        }

        public static string GetTransportName()
        {
            return _transportName;
        }

        /// <summary>
        /// The flag is cleared first, so a rejected or failed change leaves it false and
        /// ResetBaudrate will not act. The new rate is sent only when the mode text contains
        /// "K-Line"; any other mode logs an error and returns false.
        /// </summary>
        public bool SetBaudrate(BaudRates baudRate)
        {
            baudRateHasBeenChangedToNonStandard = false;

            if (InterfaceMode.Contains("K-Line"))
            { // set Baudrate
                baudRateHasBeenChangedToNonStandard = DiagTransportInterface.CableInterface.SetBaudrate((int)baudRate);
            }
            else
            {
                Logger.Error("Change baudrate not allowed for {0} cable using phy {1}", InterfaceName, InterfaceMode);
            }

            return baudRateHasBeenChangedToNonStandard;
        }

        public bool ResetBaudrate()
        {
            // This returns true without touching the cable when the mode is not K-Line or no
            // change is in force. Otherwise the flag clears only if the cable accepts _baudRate,
            // and the result reports that.
            if (InterfaceMode.Contains("K-Line") && baudRateHasBeenChangedToNonStandard)
            {
                Logger.Trace("Baudrate reset for {0} cable using phy {1} to {2}", InterfaceName, InterfaceMode, _baudRate);
                baudRateHasBeenChangedToNonStandard = !DiagTransportInterface.CableInterface.SetBaudrate((int)_baudRate);
                return !baudRateHasBeenChangedToNonStandard;
            }
            return true;
        }

        /// <summary>
        /// This returns null if building the cable throws or Connect fails, so callers must check
        /// for null. The new cable is not stored in DiagTransportInterface.
        /// </summary>
        public BmwEnet AttachCable(string host, int port, bool ignoreLogs=false)
        {
            BmwEnet cableInterface;
            try
            {
                cableInterface = new BmwEnet(host, port, ignoreLogs);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, ignoreLogs);
                return null;
            }

            if (!cableInterface.Connect())
            {
                Logger.Error("Unable to connect to " + cableInterface.InterfaceName + " Central-Gateway, exiting", ignoreLogs);
                return null;
            }
            return cableInterface;
        }

        public int GetInterfaceResetTimeout()
        {
            return DiagTransportInterface.CableInterface.InterfaceResetTimeout;
        }

        public bool CablePollUntilAvailable()
        {
            // It makes up to 15 attempts with no delay between them, and each attempt flushes the
            // buffers before checking whether the cable is alive.
            for (int countRetry = 0; countRetry < 15; countRetry++)
            {
                DiagTransportInterface.CableInterface.FlushBuffers();
                if (DiagTransportInterface.CableInterface.CableConnectedAndAlive())
                    return true;
            }
            return false;
        }

        public bool CableResetExecute(bool disableTimeoutPrompt)
        {
            // Unless disabled, this blocks the thread for InterfaceReadTimeout milliseconds. A
            // value of 0 or less skips the wait.
            if ((disableTimeoutPrompt == false) && (DiagTransportInterface.CableInterface.InterfaceReadTimeout > 0))
            {
                Logger.Error("{0} Sleep until InterfaceReadTimeout (cable internal) is expired {1}ms", InterfaceName, DiagTransportInterface.CableInterface.InterfaceReadTimeout);
                System.Threading.Thread.Sleep(DiagTransportInterface.CableInterface.InterfaceReadTimeout);
            }

            // Because && short-circuits, the buffers are flushed only after a successful reset,
            // and either failure returns false.
            if (DiagTransportInterface.CableInterface.CableReset() &&
                DiagTransportInterface.CableInterface.FlushBuffers())
            {
                Logger.Error("{0} CableReset and flushBuffers successfull", InterfaceName);
                return true;
            }
            Logger.Error("{0} CableReset or flushBuffers failed", InterfaceName);
            return false;
        }

        /// <summary>
        /// This is a positive-response check: the first reply byte must equal the request's first
        /// byte plus 0x40, so a request starting 0x22 expects 0x62. The sum is an int and does not
        /// wrap. An empty reply returns false, and snddata needs at least one byte.
        /// </summary>
        protected static bool CommandStatusOk(byte[] snddata, byte[] rcvdata)
        {
            return rcvdata.Length >= 1 && rcvdata[0] == snddata[0] + 0x40 && rcvdata[0] != 0x7F;
        }

        /// <summary>
        /// This matches a negative response of exactly three bytes led by 0x7F, such as {0x7F,
        /// 0x22, 0x31}.
        /// </summary>
        protected static bool CommandStatusNRC(byte[] rcvdata)
        {
            return rcvdata.Length == 3 && rcvdata[0] == 0x7F;
        }

        /// <summary>
        /// Only the third byte is compared, so rcvdata needs at least three bytes.
        /// </summary>
        protected static bool CommandStatusCustomCodeWDBIResponse(byte[] rcvdata)
        {
            return rcvdata[2] == 0x69;
        }

        /// <summary>
        /// This copies what follows the first leadingToStrip bytes: 5 bytes with 2 stripped give
        /// the 3 bytes from index 2. Stripping the whole length or more yields an empty array.
        /// </summary>
        protected static byte[] ResponseStripLeading(byte[] data, byte leadingToStrip)
        {
            if (leadingToStrip > data.Length)
                return Array.Empty<byte>();

            var remainingLength = data.Length - leadingToStrip; 
            byte[] dest = new byte[remainingLength];
            Buffer.BlockCopy(data, leadingToStrip, dest, 0, remainingLength);
            return dest;
        }



        /// <summary>
        /// The transport wrapper is released only when called from Dispose, and the null check
        /// covers an instance that never got one.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DiagTransportInterface?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared in this class, so this call matters only for a derived
            // class that adds one.
            GC.SuppressFinalize(this);
        }
    }
}

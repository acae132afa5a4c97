using System;

namespace CableInterface
{
    /// <summary>
    /// The physical link under a transport: CAN/ENET cables move whole telegrams with sender and
    /// filter ids, serial (K-Line) cables move bytes.
    /// </summary>
    public abstract class CableInterfaceBase : IDisposable
    {
        public enum SerialParity
        {
            None,
            Odd,
            Even,
        }

        public abstract string InterfaceMode { get; }
        public abstract string InterfaceName { get; }
        public abstract int InterfaceMaxFrameSize { get; }
        public abstract int InterfaceResetTimeout { get; }
        public abstract int InterfaceReadTimeout { get; }

        public abstract bool Initialize(string mode, int baudRate);
        public abstract bool Initialize(string mode, int baudRate, int wordLength, SerialParity parity, out bool hasAdapterEcho);
        public abstract bool SetBaudrate(int baudRate);
        public abstract bool FlushBuffers();
        public abstract bool CableConnectedAndAlive();
        public abstract bool CableReset();

        /// <summary>Sends one telegram from sendId to the module filter.</summary>
        public abstract bool InterfaceSendData(byte[] data, int length, uint sendId, uint filter, int timeout);
        /// <summary>Sends raw bytes on a serial line.</summary>
        public abstract bool InterfaceSendData(byte[] data, int length, bool setDtr, double dtrTime, int timeout);
        /// <summary>Receives one telegram and the ids it came with.</summary>
        public abstract bool InterfaceReceiveData(out byte[] data, ref uint testerId, ref uint moduleId, int timeout, int timeoutTelEnd);
        /// <summary>Receives length raw bytes from a serial line into data at offset.</summary>
        public abstract bool InterfaceReceiveData(byte[] data, int offset, int length, ref uint testerId, ref uint moduleId, int timeout, int timeoutTelEnd);
        /// <summary>The echo timeout for length bytes sent, starting from baseTimeout ms.</summary>
        public abstract int CableEchoTimeoutExtend(int baseTimeout, int length);

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

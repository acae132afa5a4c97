using System;
using System.Diagnostics;
using CableInterface;
using NLog;

namespace DiagTransportInterface
{
  /// <summary>
  /// Base for a transport that sends requests to modules over CableInterface and tracks NR78
  /// retries per module address.
  /// </summary>
  public abstract class DiagTransportInterfaceBase : IDisposable
  {
    public abstract uint TransportVersion { get; }
    public abstract string TransportName { get; }
    public abstract int TransportMaxPayloadSize { get; }

    public enum TransportErrorCodes : uint
    {
      TRANSPORT_ERR_NONE = 0,
      TRANSPORT_ERR_SND_IF,
      TRANSPORT_ERR_ECHO_NA,
      TRANSPORT_ERR_ECHO_IV,
      TRANSPORT_ERR_RSP_NOHEAD,
      TRANSPORT_ERR_RSP_HEAD_IV,
      TRANSPORT_ERR_RSP_NOTAIL,
      TRANSPORT_ERR_RSP_CHKS
    }

    public const int maxExecutionTimeDefault = 10000; // 10 s
    public const int   maxWaitingTimeMSDefault = 20000; // ms,
    protected const int EchoTimeout = 150;  //timeout in ms to wait for the echo of the send data
    protected long LastResponseTick;  // system time stamp on latest response

    protected int ParTimeoutStd;      //Normal timeout in ms
    protected int ParRequestTimeNr21; //Minimum answer time required after NR21
    protected int ParRequestTimeNr23; //Minimum answer time required after NR23
    protected int ParRetryNr21;       //if request time is remote exceeded, retry in ms
    protected int ParRetryNr23;       //(only one retry with the same length is possible) or final overrun 
    protected int ParRetryNr78;       //if request time is remote exceeded, retry in ms,
    protected int ParTimeoutNr78;     //(several retries with same length are supported) or final overrun
    protected int ParTimeoutTelEnd;   //Telegram end timeout in ms
    protected int ParInterbyteTime;   //InterbyteTime in microseconds (uS)
    protected int ParRegenTime;       //Recovery time in ms after transmit pause
    protected bool HasAdapterEcho = true; // a value of false indicates that the adapter does not echo back the sent data

    public CableInterfaceBase CableInterface;
    protected static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Fixed culture for hex formatting of logged bytes.
    /// </summary>
    private static readonly System.Globalization.CultureInfo Culture = System.Globalization.CultureInfo.CreateSpecificCulture("en");
    /// <summary>
    /// Stopwatch ticks per millisecond, so millisecond limits can be compared with timestamp
    /// differences. A frequency of 10,000,000 gives 10,000 ticks per ms.
    /// </summary>
    protected static readonly long TickResolMs = Stopwatch.Frequency / 1000L;

    protected System.Collections.Generic.Dictionary<byte, int> Nr78Dict = new System.Collections.Generic.Dictionary<byte, int>();


    public abstract bool Initialize(string mode, int baudRate);


    // the parameters maxExecutionTime and maxWaitingTimeMS can be used to specify how
    // long the interface should try to send the message out -  both in milliseconds
    public abstract TransportErrorCodes SendReceive(byte testerId, byte moduleId,
      byte[] snddata, ref uint responseTesterId, ref uint responseModuleId, out byte[] rcvdata,
      bool responseExpected = true, int maxExecutionTime = maxExecutionTimeDefault,
      int maxWaitingTimeMS = maxWaitingTimeMSDefault, bool enableLogging = true);


    public void SetTimingParameters(ushort P2max, uint P2star)
    {
      // P2max is for normal answer, P2star is for NR78
      // both values are inms
      ParTimeoutStd = P2max;
      ParTimeoutNr78 = (int)P2star;
    }


    // returns the P2max value
    public ushort GetP2max()
    {
      return (ushort)ParTimeoutStd;
    }


    // returns the P2star max value
    public ushort GetP2Starmax()
    {
      return (ushort)ParTimeoutNr78;
    }


    // get description of an error code
    public string GetErrorDescription(TransportErrorCodes errorCode)
    {
      switch (errorCode)
      {
        case TransportErrorCodes.TRANSPORT_ERR_NONE: return "postiveResponse";
        case TransportErrorCodes.TRANSPORT_ERR_SND_IF: return "could not send data to interface";
        case TransportErrorCodes.TRANSPORT_ERR_ECHO_NA: return "no echo recieved from interface";
        case TransportErrorCodes.TRANSPORT_ERR_ECHO_IV: return "invalid echo recieved from interface";
        case TransportErrorCodes.TRANSPORT_ERR_RSP_NOHEAD: return "no header recieved from module";
        case TransportErrorCodes.TRANSPORT_ERR_RSP_HEAD_IV: return "invalid header recieved from module";
        case TransportErrorCodes.TRANSPORT_ERR_RSP_NOTAIL: return "no tail recieved from module";
        case TransportErrorCodes.TRANSPORT_ERR_RSP_CHKS: return "invalid checksum on data received from interface";
      }

      return $"unknown Error Code 0x{(uint)errorCode:X04}";
    }


    /// <summary>
    /// The first NR78 from a module stores count 0. Each further one raises the count and keeps it
    /// only while within ParRetryNr78 and maxExecutionTime. Otherwise the entry is dropped, so the
    /// next NR78 starts again at 0. With ParRetryNr78 = 2 the stored counts run 0, 1, 2, and the
    /// fourth call removes the entry.
    /// </summary>
    protected void Nr78DictAdd(byte deviceAddr, bool enableLogging, long executionStartTick, int maxExecutionTime)
    {
      if (Nr78Dict.TryGetValue(deviceAddr, out int count))
      {
        //nr78 for this device
        Nr78Dict.Remove(deviceAddr);
        // check if we should retry
        if (++count <= ParRetryNr78 && (Stopwatch.GetTimestamp() - executionStartTick) < maxExecutionTime * TickResolMs)
        {
          if (enableLogging) LogFormat("NR78 ({0:X02}) count = {1}", deviceAddr, count);
          Nr78Dict.Add(deviceAddr, count);
        }
        else if (count <= ParRetryNr78)
        {
          if (enableLogging) LogFormat("*** NR78 ({0:X02}) maxExecutionTime exceeded", deviceAddr);
        }
        else
        {
          if (enableLogging) LogFormat("*** NR78 ({0:X02}) maxRetryNr78 exceeded", deviceAddr);
        }
      }
      else
      {
        if (enableLogging) LogFormat("NR78 ({0:X02}) added", deviceAddr);
        Nr78Dict.Add(deviceAddr, 0);
      }
    }


    /// <summary>
    /// Called when a module stops answering NR78. A missing address is ignored.
    /// </summary>
    protected void Nr78DictRemove(byte deviceAddr, bool enableLogging)
    {
      if (Nr78Dict.ContainsKey(deviceAddr))
      {
        if (enableLogging) LogFormat("NR78 ({0:X02}) removed", deviceAddr);
        Nr78Dict.Remove(deviceAddr);
      }
    }


    public void LogFormat(string format, params object[] args)
    {
      // Elements of args are replaced in place, so an array the caller passes directly is changed.
      // Strings get quotes, byte arrays become hex such as "[01 AB ]", and nulls stay as they are.
      for (int i = 0; i < args.Length; i++)
      {
        if (args[i] != null)
        {
          if (args[i] is string) args[i] = "'" + (string)args[i] + "'";
          var byteArray = args[i] as byte[];
          if (byteArray != null)
          {
            var s = new System.Text.StringBuilder(byteArray.Length);
            foreach (byte b in byteArray)
            {
              s.Append(string.Format(Culture, "{0:X02} ", b));
            }

            args[i] = "[" + s + "]";
          }
        }
      }

      LogString(string.Format(format, args));
    }


    // log data array with info, offset and length given
    public void LogData(byte[] data, int offset, int length, string info)
    {
      var s = new System.Text.StringBuilder(length);
      for (int i = 0; i < length; i++)
      {
        s.Append(string.Format(Culture, "{0:X02} ", data[offset + i]));
      }

      LogString(" (" + info + $"): ({length}) {s}");
    }


    // log a string
    public void LogString(string info)
    {
      Logger.Trace(info);
    }


    /// <summary>
    /// Derived classes that override this call the base so the cable interface is disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        CableInterface.Dispose();
      }
    }


    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}

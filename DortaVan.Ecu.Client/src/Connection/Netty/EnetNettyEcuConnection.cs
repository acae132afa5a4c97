using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using DotNetty.Buffers;
using DotNetty.Transport.Channels;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;

namespace DortaVan.Ecu.Client.Connection.Netty;

/*
 * A class to manage ecu connection via "BMW_ENET".
 *
 * It's responsible for communicating with the ecu.
 */
public class EnetNettyEcuConnection : IEcuConnection, IAsyncDisposable
{
    /// <summary>
    /// Incoming frames go into this bag only while a Send is in progress, and _syncObject guards
    /// both the bag and that flag.
    /// </summary>
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private readonly IRetryPolicyExecutor _retryPolicyExecutor;
    private readonly IUdsBmwClientHandler _udsBmwClientHandler;
    private readonly IChannel _clientChannel;
    private readonly ConcurrentBag<RawEcuResponse> _ecuResponses;
    private readonly object _syncObject;
    private bool _acceptMessages;
    public EcuConnectionContext Context { get; }

    public EnetNettyEcuConnection( IRetryPolicyExecutor retryPolicyExecutor,EcuConnectionContext context, IUdsBmwClientHandler udsBmwClientHandler, IChannel clientChannel)
    {
        _retryPolicyExecutor = retryPolicyExecutor;
        Context = context;
        _udsBmwClientHandler = udsBmwClientHandler;
        _clientChannel = clientChannel;
        _udsBmwClientHandler.DataArrived += OnDataArrived;
        _ecuResponses = new ConcurrentBag<RawEcuResponse>();
        _syncObject = new object();
    }

    /// <summary>
    /// Clears the bag before and after each request, so frames from an earlier request are never
    /// matched to this one. A closed channel is rethrown as a connection exception, and any other
    /// error becomes UnknownError.
    /// </summary>
    public async Task<EcuResponse> Send(EcuRequest request)
    {
        try
        {
            SetAcceptMessages(true);
            return await SendInternalAsync(request);
        }
        catch (ClosedChannelException closedChannelException)
        {
            Logger.Info(closedChannelException, "Ecu channel closed. Send messages not allowed");
            throw new EcuConnectionException("ConnectionLost");
        }
        catch (Exception e)
        {
            Logger.Error(e, "Error while sending request to ecu");
            return EcuResponse.UnknownError();
        }
        finally
        {
            SetAcceptMessages(false);
        }
    }

    private async Task<EcuResponse> SendInternalAsync(EcuRequest request)
    {
        var sendData = request.GetSendData();
        var (response, sendTimestamp) = await SendAndWaitForAckAsync(sendData);
        // The data stage is skipped when the ack stage failed or the request expects no data
        // reply.
        if (!response.Success || !request.DataRequested)
            return response;

        // At most 10 data waits of about 300 ms each. A nack triggers recovery and then another
        // wait, so repeated nacks use up the attempts.
        for (var i = 0; i < 10; i++)
        {
            var rawResponse = _retryPolicyExecutor.WaitForDataOrNackMessage(request.DiagCmd, _ecuResponses);
            // Null means nothing arrived within one wait, so it stops at once and does not retry.
            if (rawResponse is null)
                break;

            if (rawResponse.IsNack)
            {
                await RecoverCommunicationAsync(request.DiagCmd, sendData);
            }
            else
            {
                if (!rawResponse.IsValidFrame())
                    return EcuResponse.InvalidDataReceived(rawResponse.Data);

                var responseContent = rawResponse.GetContent(request.DiagCmd);
                return EcuResponse.DataReceived(rawResponse.Data, responseContent);
            }
        }

        return EcuResponse.NoDataReceived();
    }

    //ZGW and DME likes to randomly sends NACK if sent command quickly.
    //Clear response bag, resend the command, wait for a response, then clear the bag again and resend once more.
    private async Task RecoverCommunicationAsync(UDS_DiagCmd diagCmd, byte[] input)
    {
        // The clear runs under the lock so OnDataArrived cannot add a frame halfway through it.
        lock (_syncObject)
        {
            _ecuResponses.Clear();
        }

        await SendAsync(input);
        // The result of this wait is thrown away. It only gives the unit time to answer before the
        // bag is cleared and the command is sent again.
        _retryPolicyExecutor.WaitForDataOrNackMessage(diagCmd, _ecuResponses);
        lock (_syncObject)
        {
            _ecuResponses.Clear();
        }

        await SendAsync(input);
    }

    private async Task<long> SendAsync(byte[] input)
    {
        var buffer = Unpooled.WrappedBuffer(input);
        // The timestamp is taken before the write, so any reply stamped after it counts as newer
        // than this send.
        var timestamp = GetTimestamp();
        EcuFrameLogger.LogRequest(input);
        await _clientChannel.WriteAndFlushAsync(buffer);
        return timestamp;
    }

    //System#1 protocol works in echo mode for all commands. All sent bytes are first received in ack response, even though actual bytes had been received by the ECU.
    //Since using DotNetty, failure while sending data to ECU cannot be tried-catched. Any error is caught by DotNetty and written in a logs instead of returning error response.
    //To still be able to detect a send error and retry in case of problems, per system#1, in case of no ack response, re-send the data on higher layer up to 10 times.
    //At the end of all tries, a no send confirmation response is returned.
    private async Task<(EcuResponse, long)> SendAndWaitForAckAsync(byte[] input)
    {
        // Each attempt overwrites this value, so the returned timestamp belongs to the last send.
        var timestamp = GetTimestamp();
        var rawResponse = await _retryPolicyExecutor.ExecuteAndRepeatOnNackOrErrorMessageAsync(async () =>
        {
            timestamp = await SendAsync(input);
            return _retryPolicyExecutor.WaitForAckOrNackMessage(timestamp, _ecuResponses);
        });

        if (rawResponse is null)
            return (EcuResponse.NoSendConfirmationReceived(), timestamp);

        // The echo must repeat the sent bytes from index 6 on, otherwise the send counts as
        // unconfirmed.
        if (!rawResponse.IsValidAck(input))
            return (EcuResponse.InvalidSendConfirmationReceived(rawResponse.Data), timestamp);

        return (EcuResponse.SendConfirmationReceived(rawResponse.Data), timestamp);
    }

    public async ValueTask DisposeAsync()
    {
        _udsBmwClientHandler.DataArrived -= OnDataArrived;
        _udsBmwClientHandler.Dispose();
        await _clientChannel.CloseAsync();
    }

    private void OnDataArrived(object sender, RawEcuResponse e)
    {
        lock (_syncObject)
        {
            // Frames that arrive while no Send is running are dropped.
            if (_acceptMessages)
            {
                _ecuResponses.Add(e);
            }
        }
    }

    private long GetTimestamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    private void SetAcceptMessages(bool value)
    {
        lock (_syncObject)
        {
            _ecuResponses.Clear();
            _acceptMessages = value;
        }
    }
}

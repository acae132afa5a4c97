/*
 * Wraps the connection's resends and waits in Polly policies. The send action is run again up to
 * 10 more times while it yields null or a nack. Both waits poll the shared response bag up to 20
 * more times, 15 ms apart, and return the first matching frame, or null once the tries are used
 * up.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;
using NLog;
using Polly;

namespace DortaVan.Ecu.Client.Connection.Netty;

public class RetryPolicyExecutor : IRetryPolicyExecutor
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public async Task<RawEcuResponse> ExecuteAndRepeatOnNackOrErrorMessageAsync(Func<Task<RawEcuResponse>> action)
    {
        return await Policy<RawEcuResponse>
            .HandleResult(x => x == null || x.IsNack)
            .RetryAsync(10, (_, i) => { Logger.Info("Repeating[{attempt}] message send due to nack or null message", i); })
            .ExecuteAsync(action);
    }

    public RawEcuResponse WaitForDataOrNackMessage(UDS_DiagCmd diagCmd, ConcurrentBag<RawEcuResponse> responses)
    {
        return Policy<RawEcuResponse>
            .HandleResult(x => x == null)
            .WaitAndRetry(20, x => TimeSpan.FromMilliseconds(15))
            .Execute(() => responses.FirstOrDefault(rs => rs != null && (rs.IsNack || (rs.IsData && rs.HasContent(diagCmd)))));
    }

    /// <summary>
    /// Only frames stamped strictly after the send time count, so an ack stamped before it, or in
    /// the same millisecond, is ignored.
    /// </summary>
    public RawEcuResponse WaitForAckOrNackMessage(long sentTimestamp, ConcurrentBag<RawEcuResponse> responses)
    {
        return Policy<RawEcuResponse>
            .HandleResult(x => x == null)
            .WaitAndRetry(20, x => TimeSpan.FromMilliseconds(15))
            .Execute(() => responses.FirstOrDefault(rs => (rs.IsAck || rs.IsNack) && rs.Timestamp > sentTimestamp));
    }
}

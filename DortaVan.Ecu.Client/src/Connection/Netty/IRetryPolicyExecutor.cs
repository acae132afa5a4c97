/*
 * Picks responses from a shared ConcurrentBag: an ack or nack after a send time, or data or nack
 * for a service. It also reruns an async send on a nack or error.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Connection.Netty;

public interface IRetryPolicyExecutor
{
    RawEcuResponse WaitForAckOrNackMessage(long sentTimestamp, ConcurrentBag<RawEcuResponse> responses);
    RawEcuResponse WaitForDataOrNackMessage(UDS_DiagCmd diagCmd, ConcurrentBag<RawEcuResponse> ecuResponses);
    Task<RawEcuResponse> ExecuteAndRepeatOnNackOrErrorMessageAsync(Func<Task<RawEcuResponse>> action);
}

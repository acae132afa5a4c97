/*
 * Passes requests to the next MediatR handler unless they implement IRetryableRequest. For those,
 * the call runs under a Polly wait-and-retry policy that repeats it while ShouldRetry accepts the
 * result. It allows up to RetryAttempts retries (3 means up to 4 calls), waiting RetryDelay ms and
 * logging before each retry. The policy is built on first use and cached in a static field. Each
 * closed TRequest/TResponse pair therefore reuses the settings and ShouldRetry of the first
 * retryable request it saw.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Polly;
using Polly.Retry;

namespace DortaVan.Ecu.Client.Commands.Decorators;

public class RetryBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : IRequest<TResponse>
    where TResponse : EcuCommandResultBase
{
    /// <summary>
    /// The logger name drops Command, Query and Get, so GetVinQuery gives RetryBehaviorVin.
    /// </summary>
    private static readonly NLog.ILogger Logger = NLog.LogManager.GetLogger($"RetryBehavior{typeof(TRequest).Name.Replace("Command", "").Replace("Query", "").Replace("Get", "")}");
    private static AsyncRetryPolicy<TResponse>? _policy;

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
    {
        if (request is not IRetryableRequest<TRequest, TResponse> retryableRequest)
        {
            return await next();
        }

        var policy = GetPolicy(retryableRequest);

        return await policy.ExecuteAsync(() => next());
    }

    private AsyncRetryPolicy<TResponse> GetPolicy(IRetryableRequest<TRequest, TResponse> retryableRequest)
    {
        if (_policy != null)
        {
            return _policy;
        }

        _policy = Policy<TResponse>.HandleResult(x => retryableRequest.ShouldRetry(x)).
            WaitAndRetryAsync(
                retryableRequest.RetryAttempts,
                retryAttempt => {
                    var delay = TimeSpan.FromMilliseconds(retryableRequest.RetryDelay);
                    Logger.Info("[ECU] [{TimeStamp}] RS: TIMEOUT - Waiting {RetryDelay}ms for next attempt", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), retryableRequest.RetryDelay);
                    return delay;
                });

        return _policy;
    }
}

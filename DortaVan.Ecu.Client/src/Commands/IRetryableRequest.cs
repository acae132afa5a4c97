/*
 * Marks a request as retryable, with defaults of 2 attempts, a delay of 250, and a retry whenever
 * the response is not successful.
 */
using MediatR;

namespace DortaVan.Ecu.Client.Commands;

public interface IRetryableRequest<TRequest, TResponse> : IRequest<TResponse> where TResponse : EcuCommandResultBase
{
    int RetryAttempts => 2;
    int RetryDelay => 250;
    bool ShouldRetry(TResponse response) => !response.Success;
}

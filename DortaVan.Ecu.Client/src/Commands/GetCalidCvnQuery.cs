/*
 * Query for the CALID and CVN, marked retryable for up to three attempts when either value comes
 * back null or empty.
 */
using MediatR;
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetCalidCvnQuery : EcuCommand<GetCalidCvnResult>, IRetryableRequest<GetCalidCvnQuery, GetCalidCvnResult>
    {
        public GetCalidCvnQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }

        int IRetryableRequest<GetCalidCvnQuery, GetCalidCvnResult>.RetryAttempts => 3;
        bool IRetryableRequest<GetCalidCvnQuery, GetCalidCvnResult>.ShouldRetry(GetCalidCvnResult response)
        {
            // A null or empty value in either string requests a retry, so a failed read, which
            // leaves both unset, is retried.
            if (string.IsNullOrEmpty(response.Calid))
                return true;

            if (string.IsNullOrEmpty(response.Cvn))
                return true;

            return response.Calid.Length < 1 && response.Cvn.Length < 1;
        }
    }
}

/*
 * Request for the vehicle identification number. It declares three retry attempts and asks for a
 * retry when the returned VIN is null, empty, or has no unanchored run of 17 characters from the
 * pattern's character class.
 */
using System.Text.RegularExpressions;
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetVinQuery : EcuCommand<GetVinResult>, IRetryableRequest<GetVinQuery, GetVinResult>
    {
        public GetVinQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }

        int IRetryableRequest<GetVinQuery, GetVinResult>.RetryAttempts => 3;

        bool IRetryableRequest<GetVinQuery, GetVinResult>.ShouldRetry(GetVinResult response)
        {
            if (string.IsNullOrEmpty(response?.VIN))
            {
                return true;
            }

            return !Regex.Match(response.VIN, @"[(A-H|J-N|P|R-Z|0-9)]{17}").Success;
        }
    }
}

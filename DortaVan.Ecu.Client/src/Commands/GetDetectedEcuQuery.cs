using System.Net;
using MediatR;

namespace DortaVan.Ecu.Client.Commands
{
    /// <summary>
    /// Carries no connection and defines no retry settings of its own.
    /// </summary>
    public class GetDetectedEcuQuery : IRequest<GetDetectedEcuQueryResult>, IRetryableRequest<GetDetectedEcuQuery, GetDetectedEcuQueryResult>
    {
        /// <summary>
        /// When set (e.g. the dev-mode ENET address), the request goes to this endpoint only
        /// instead of the broadcast addresses.
        /// </summary>
        public IPEndPoint Target { get; set; }
    }
}

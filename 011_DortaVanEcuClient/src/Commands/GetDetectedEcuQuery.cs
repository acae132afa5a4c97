using MediatR;

namespace DortaVan.Ecu.Client.Commands
{
    /// <summary>
    /// Carries no connection and defines no retry settings of its own.
    /// </summary>
    public class GetDetectedEcuQuery : IRequest<GetDetectedEcuQueryResult>, IRetryableRequest<GetDetectedEcuQuery, GetDetectedEcuQueryResult>
    {

    }
}

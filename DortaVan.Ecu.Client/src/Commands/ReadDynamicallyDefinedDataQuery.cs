/*
 * Request to read a list of record identifiers in one call. It declares five retry attempts with
 * no delay between them. Buffers must not hold duplicates, because the handler keys a dictionary
 * by identifier.
 */
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class ReadDynamicallyDefinedDataQuery : EcuCommand<ReadDynamicallyDefinedDataResult>,
        IRetryableRequest<ReadDynamicallyDefinedDataQuery, ReadDynamicallyDefinedDataResult>
    {
        public UDS_RecordIdentifier[] Buffers { get; }

        public ReadDynamicallyDefinedDataQuery(UDS_RecordIdentifier[] buffers, IEcuConnection ecuConnection) : base(
            ecuConnection)
        {
            Buffers = buffers;
        }

        int IRetryableRequest<ReadDynamicallyDefinedDataQuery, ReadDynamicallyDefinedDataResult>.RetryAttempts => 5;
        int IRetryableRequest<ReadDynamicallyDefinedDataQuery, ReadDynamicallyDefinedDataResult>.RetryDelay => 0;
    }
}

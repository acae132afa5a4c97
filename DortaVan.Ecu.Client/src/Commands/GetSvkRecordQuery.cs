/*
 * Request for the module's SVK records, carrying only the connection used to read them.
 */
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetSvkRecordQuery : EcuCommand<GetSvkRecordResult>
    {
        public GetSvkRecordQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }
    }
}

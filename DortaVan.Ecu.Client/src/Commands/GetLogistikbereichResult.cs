/*
 * Carries the text the Logistikbereich handler extracted, which is empty when the read failed or
 * nothing matched, along with the module response.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetLogistikbereichResult : EcuCommandResultBase
    {
        public string Logistikbereich { get; set; }

        public GetLogistikbereichResult(EcuResponse response)
            : base(response)
        {
        }
    }
}

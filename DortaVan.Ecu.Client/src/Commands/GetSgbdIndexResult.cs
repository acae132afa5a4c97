/*
 * Carries the 24-bit SGBD index packed from three reply bytes, together with the module response.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetSgbdIndexResult : EcuCommandResultBase
    {
        public int SgbdIndex { get; set; }

        public GetSgbdIndexResult(EcuResponse response)
            : base(response)
        {
        }
    }
}

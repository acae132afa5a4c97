/*
 * Holds the formatted manufacturing date string, empty when the read failed, alongside the module
 * response passed to the base result.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetManufacturingDateResult : EcuCommandResultBase
    {
        public string ManufacturingDate { get; set; }

        public GetManufacturingDateResult(EcuResponse response)
            : base(response)
        {
        }
    }
}

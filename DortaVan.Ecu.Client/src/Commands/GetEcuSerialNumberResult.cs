/*
 * Result of the serial-number query, built from the ECU response plus the decoded serial number
 * text.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetEcuSerialNumberResult : EcuCommandResultBase
    {
        public string SerialNumber { get; set; }

        public GetEcuSerialNumberResult(EcuResponse response) : base(response)
        {
        }
    }
}

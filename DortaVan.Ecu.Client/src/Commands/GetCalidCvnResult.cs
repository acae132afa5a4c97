/*
 * Result of the CALID/CVN query; both strings stay null until the handler sets them.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetCalidCvnResult : EcuCommandResultBase
    {
        public string Calid { get; set; }
        public string Cvn { get; set; }
        public GetCalidCvnResult(EcuResponse response) : base(response)
        {
        }
    }
}

/*
 * Base result holding one success flag, given directly or copied from an EcuResponse's Success.
 */
using DortaVan.Ecu.Client.Connection.Contract;

namespace DortaVan.Ecu.Client.Commands
{
    public class EcuCommandResultBase
    {
        public bool Success { get; }

        public EcuCommandResultBase(bool success)
        {
            Success = success;
        }

        public EcuCommandResultBase(EcuResponse response)
        {
            Success = response.Success;
        }
    }
}

/*
 * Parameterless query for the module's boot control version string.
 */
using DortaVan.Ecu.Client.Connection;

namespace DortaVan.Ecu.Client.Commands
{
    public class GetBootctrlVersionQuery : EcuCommand<GetBootctrlVersionResult>
    {
        public GetBootctrlVersionQuery(IEcuConnection ecuConnection) : base(ecuConnection)
        {
        }
    }
}

/*
 * Carries only the success flag of a dynamic data definition run.
 */
namespace DortaVan.Ecu.Client.Commands
{
    public class DynamicallyDefineDataResult : EcuCommandResultBase
    {
        public DynamicallyDefineDataResult(bool success) : base(success)
        {
        }
    }
}

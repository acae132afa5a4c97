/*
 * Ethernet strategy that needs no action; it returns a completed task so callers can await it like
 * the others.
 */
using System.Threading.Tasks;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    public class EnetEthernetPreferenceStrategy : IConnectionPreferenceStrategy
    {
        public Task Execute()
        {
            return Task.CompletedTask;
        }
    }
}

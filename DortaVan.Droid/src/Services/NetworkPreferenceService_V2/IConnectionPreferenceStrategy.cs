using System.Threading.Tasks;

namespace DortaVan.Droid.Services.NetworkPreferenceService_V2
{
    public interface IConnectionPreferenceStrategy
    {
        Task Execute();
    }
}

/*
 * Declares a single parameterless asynchronous Open action that returns no result.
 */
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.User
{
    public interface IUserDealerOpenner
    {
        Task Open();
    }
}

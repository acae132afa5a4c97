/*
 * A contract for applying a user's custom options configuration, together with car context, to a
 * byte array asynchronously.
 */
using System.Threading.Tasks;
using DortaVan.CustomCode.Models;
using DortaVan.CustomCode.Options.Configuration.User;

namespace DortaVan.CustomCode.Options
{
    public interface ICustomCodeOptionsApplier
    {
        Task ApplyAsync(CustomOptionsUserConfiguration config, CustomCodeContext carInfo, byte[] data);
    }
}

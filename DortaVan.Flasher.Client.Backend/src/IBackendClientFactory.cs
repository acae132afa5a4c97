/*
 * Creates an IBackendClient that talks to the given URL.
 */
using Autofac;
using Autofac.Builder;

namespace DortaVan.Flasher.Client.Backend
{
    public interface IBackendClientFactory
    {
        Client.IBackendClient Create(string url);
    }
}

using Autofac;
using DortaVan.Flasher.Client.Common;

namespace DortaVan.Flasher.Client.Backend
{
    public class BackendModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // The container builds this client as a single shared instance, so every resolver of
            // IBackendClient sees the same base URL.
            builder.RegisterType<Client.BackendClient>()
                .As<Client.IBackendClient>()
                .SingleInstance();

            // Both client modules need it; the first registration made is kept.
            builder.RegisterType<HttpClientFactory>()
                .As<IHttpClientFactory>()
                .IfNotRegistered(typeof(IHttpClientFactory))
                .SingleInstance();

            // Registered as a single instance; use it when a client for a different URL is needed.
            builder.RegisterType<BackendClientFactory>()
                .As<IBackendClientFactory>()
                .SingleInstance();
        }
    }
}

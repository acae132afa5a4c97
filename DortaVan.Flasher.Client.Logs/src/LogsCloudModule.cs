/*
 * Autofac module that registers an HTTP client factory, unless one is already registered, and the
 * logs client factory, both as single instances.
 */
using Autofac;
using DortaVan.Flasher.Client.Common;

namespace DortaVan.Flasher.Client.Logs
{
    public class LogsCloudModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Both client modules need it; the first registration made is kept.
            builder.RegisterType<HttpClientFactory>()
                .As<IHttpClientFactory>()
                .IfNotRegistered(typeof(IHttpClientFactory))
                .SingleInstance();

            // Callers resolve this one factory and create a client per URL from it.
            builder.RegisterType<LogsCloudClientFactory>().As<ILogsCloudClientFactory>().SingleInstance();
        }
    }
}

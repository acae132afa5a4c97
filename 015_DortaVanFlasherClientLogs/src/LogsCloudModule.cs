using Autofac;

namespace DortaVan.Flasher.Client.Logs
{
    public class LogsCloudModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One factory per container, so every client it builds shares the same HTTP client
            // factory.
            builder.RegisterType<LogsCloudClientFactory>().As<ILogsCloudClientFactory>().SingleInstance();
        }
    }
}

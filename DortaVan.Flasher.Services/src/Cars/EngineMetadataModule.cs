/*
 * Registers the engine metadata resolver and its template repository, each as one shared instance
 * per container resolved through its interface.
 */
using Autofac;
using DortaVan.Ecu.Engine;
using DortaVan.Ecu.Engine.Configuration;

namespace DortaVan.Flasher.Services.Cars
{
    public class EngineMetadataModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<EngineMetadataResolver>().As<IEngineMetadataResolver>().SingleInstance();
            builder.RegisterType<EngineMetadataTemplateRepository>().As<IEngineMetadataTemplateRepository>().SingleInstance();
        }
    }
}

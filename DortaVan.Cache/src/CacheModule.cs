using Autofac;
using DortaVan.Cache.Core;
using DortaVan.Cache.Repositories;

namespace DortaVan.Cache
{
    /// <summary>
    /// Registers what the cache's consumers take beside ICacheService: the database path for
    /// AkavacheCacheServiceFactory and one repository per record type.
    /// </summary>
    public class CacheModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<TempAkavacheDatabasePathProvider>().As<IAkavacheDatabasePathProvider>().SingleInstance();
            builder.RegisterGeneric(typeof(AkavacheRepository<>)).As(typeof(IRepository<>)).SingleInstance();
            builder.RegisterGeneric(typeof(AkavacheHashedRepository<>)).As(typeof(IHashedRepository<>)).SingleInstance();
        }
    }
}

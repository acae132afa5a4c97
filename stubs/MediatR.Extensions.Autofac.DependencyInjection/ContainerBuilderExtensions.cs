// Stands in for MediatR.Extensions.Autofac.DependencyInjection: RegisterMediatR on an Autofac ContainerBuilder.
using System.Reflection;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;

namespace MediatR.Extensions.Autofac.DependencyInjection
{
    public static class ContainerBuilderExtensions
    {
        /// <summary>
        /// Registers the mediator, MediatR's own behaviours and the handlers of the given assemblies,
        /// through MediatR's service-collection registration.
        /// </summary>
        public static ContainerBuilder RegisterMediatR(this ContainerBuilder builder, params Assembly[] assemblies)
        {
            var services = new ServiceCollection();
            services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(assemblies));
            builder.Populate(services);
            return builder;
        }
    }
}

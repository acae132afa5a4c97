using Autofac;
using DortaVan.Ecu.Client.Commands;
using DortaVan.Ecu.Client.Commands.Decorators;
using DortaVan.Ecu.Client.Connection;
using DortaVan.Ecu.Client.Connection.Netty;
using DortaVan.Ecu.Client.Connection.Standard;
using MediatR;
using MediatR.Extensions.Autofac.DependencyInjection;

namespace DortaVan.Tests.EcuClient
{
    /// <summary>
    /// The ECU part of DortaVan.Flasher.Services' CarLoggerModule registrations.
    /// </summary>
    internal static class EcuMediator
    {
        public static IContainer Build()
        {
            var builder = new ContainerBuilder();
            builder.RegisterType<RetryPolicyExecutor>().As<IRetryPolicyExecutor>().SingleInstance();
            builder.RegisterType<EcuRequestBuilder>().As<IEcuRequestBuilder>().SingleInstance();
            builder.RegisterType<TcpClientConnector>().As<ITcpClientConnector>().SingleInstance();
            builder.RegisterMediatR(typeof(EcuCommand<>).Assembly);
            builder.RegisterGeneric(typeof(RetryBehavior<,>)).As(typeof(IPipelineBehavior<,>));
            builder.RegisterType<EcuConnectionFactory>().As<IEcuConnectionFactory>().SingleInstance();
            return builder.Build();
        }
    }
}

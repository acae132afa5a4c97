/*
 * Turns app car models into the logger's car and module descriptors. Required fields are checked
 * first, and the first one that fails throws an InvalidOperationException with a message. The
 * Autofac helper registers an implementation under one interface in a single call, and
 * CarLoggerModule.AddCore uses it.
 */
using Autofac;
using System;
using DortaVan.Ecu.Common.Extensions;
using DortaVan.Ecu.Logger;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.CarLogger
{
    public static class CarLoggerExtensions
    {
        public static LoggerCarModuleInfo GetLoggerCarModuleInfo(this Cars.Ecu ecu)
        {
            // A null ECU yields null rather than an error, while an ECU with no A2L string throws.
            if (ecu == null)
                return null;

            if (string.IsNullOrEmpty(ecu?.A2Lstring))
            {
                throw new InvalidOperationException("Invalid ecu configuration. A2L required.");
            }
            return new LoggerCarModuleInfo(ecu.A2Lstring, ecu.CustomCodeVersionInstalled);
        }

        public static LoggerCarInfo GetLoggerCarInfo(this Car car)
        {
            if (string.IsNullOrEmpty(car.ConnectionIpAddress))
            {
                throw new InvalidOperationException("Car must have assigned connection address");
            }

            if (Uri.CheckHostName(car.ConnectionIpAddress).In(UriHostNameType.IPv4, UriHostNameType.Dns) == false)
            {
                throw new InvalidOperationException("Car must have valid DNS or IPv4 connection address");
            }

            // Port 0 counts as unassigned. VIN and EcuArchitecture are passed on without any
            // check.
            if (car.ConnectionPort == 0)
            {
                throw new InvalidOperationException("Car must have assigned connection port");
            }

            if (string.IsNullOrEmpty(car.EngineCode))
            {
                throw new InvalidOperationException("Engine Code is required");
            }

            return new LoggerCarInfo(
                car.ConnectionIpAddress,
                car.ConnectionPort,
                car.VIN,
                car.EngineCode,
                car.EcuArchitecture);
        }
    }

    public static class AutofacExtensions
    {
        /// <summary>
        /// Type arguments are interface first and implementation second, the reverse of the order
        /// read in RegisterType&lt;T&gt;().As&lt;I&gt;().
        /// </summary>
        public static Autofac.Builder.IRegistrationBuilder<TImplementation, Autofac.Builder.ConcreteReflectionActivatorData, Autofac.Builder.SingleRegistrationStyle> RegisterType <TInterface, TImplementation>(this Autofac.ContainerBuilder builder) 
        {
            return builder.RegisterType<TImplementation>().As<TInterface>();
        }
    }
}

/*
 * An Autofac module that registers the custom code services, each under its interface and as a
 * single instance. Every resolve within one container therefore shares one object, and that object
 * holds its constructor dependencies for the container's lifetime. Order matters only where two
 * types share an interface.
 */
using Autofac;
using DortaVan.CustomCode;
using DortaVan.CustomCode.Configuration;
using DortaVan.CustomCode.Configuration.Templates.Files;
using DortaVan.CustomCode.Options;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.CustomCode.Services;
using DortaVan.CustomCode.Storage;
using DortaVan.CustomCode.Storage.Changesets;
using DortaVan.CustomCode.Storage.Static;
using TemplateFileRepository = DortaVan.CustomCode.Configuration.Templates.Files.TemplateFileRepository;

namespace DortaVan.Flasher.Services.CustomCode
{
    public class CustomCodeModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<CustomCodeMapBuilder>()
                .As<ICustomCodeMapBuilder>()
                .SingleInstance();

            builder.RegisterType<ReferenceFileVersionExtractor>()
                .As<IReferenceFileVersionExtractor>()
                .SingleInstance();

            builder.RegisterType<DifVarianteApplier>()
                .As<IDifVarianteApplier>()
                .SingleInstance();

            builder.RegisterType<CustomCodeResolver>()
                .As<ICustomCodeResolver>()
                .SingleInstance();

            // Two types are registered as ICustomCodeRepository. Autofac resolves a single
            // ICustomCodeRepository to the last registration, the changesets one, while
            // IEnumerable<ICustomCodeRepository> yields both in this order. Swapping these lines
            // changes which one a single dependency receives.
            builder.RegisterType<StaticCustomCodeRepository>()
                .As<ICustomCodeRepository>()
                .SingleInstance();

            builder.RegisterType<ChangesetsCustomCodeRepository>()
                .As<ICustomCodeRepository>()
                .SingleInstance();

            // As a single instance it keeps no car; each of its calls asks the DCAN service for
            // the connected car afresh.
            builder.RegisterType<CustomCodeChangesetContentRepository>()
                .As<ICustomCodeChangesetContentRepository>()
                .SingleInstance();

            builder.RegisterType<CustomCodeOptionValueResolver>()
                .As<ICustomCodeOptionValueResolver>()
                .SingleInstance();

            builder.RegisterType<CustomCodeOptionAddressResolver>()
                .As<ICustomCodeOptionAddressResolver>()
                .SingleInstance();

            builder.RegisterType<TemplateFileRepository>()
                .As<ITemplateFileRepository>()
                .SingleInstance();

            builder.RegisterType<CustomCodeDevelopmentSwitchesFactory>()
                .As<ICustomCodeDevelopmentSwitchesFactory>()
                .SingleInstance();

            builder.RegisterType<TemplateFileValidator>()
                .As<ITemplateFileValidator>()
                .SingleInstance();

            builder.RegisterType<CustomOptionsUserConfigurationService>()
                .As<ICustomOptionsUserConfigurationService>()
                .SingleInstance();

            builder.RegisterType<CustomCodeOptionsApplier>()
                .As<ICustomCodeOptionsApplier>()
                .SingleInstance();

            builder.RegisterType<DtcCodesResolver>()
                .As<IDtcCodesResolver>()
                .SingleInstance();

            builder.RegisterType<DtcCodeRemover>()
                .As<IDtcCodeRemover>()
                .SingleInstance();

            // The DTC template validator and repository share simple names with the general ones
            // but are separate interfaces, so each pair resolves independently.
            builder.RegisterType<DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files.TemplateFileValidator>()
                .As<DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files.ITemplateFileValidator>()
                .SingleInstance();

            builder.RegisterType<DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files.TemplateFileRepository>()
                .As<DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files.ITemplateFileRepository>()
                .SingleInstance();
        }
    }
}

using Autofac;
using DortaVan.Files.Common;
using DortaVan.Files.Initializers;
using DortaVan.Flasher.Services.AppFiles;
using DortaVan.Flasher.Services.Cars.Files;

namespace DortaVan.Files
{
    /// <summary>The app's folders and stored files: path factories, zipper, descriptor store, app files.</summary>
    public class FilesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<DirectoryPathFactory>()
                .As<IDirectoryPathFactory>()
                .As<ICarDirectoryPathFactory>()
                .SingleInstance();

            builder.RegisterType<FilesZipper>()
                .As<IFilesZipper>()
                .SingleInstance();

            builder.RegisterType<DirectoryTreeInitializer>()
                .As<IDirectoryTreeInitializer>()
                .SingleInstance();

            builder.RegisterType<FileDescriptorRepository>()
                .As<IFileDescriptorRepository>()
                .SingleInstance();

            builder.RegisterType<AppFilesUpdater>()
                .As<IAppFilesUpdater>()
                .SingleInstance();

            builder.RegisterType<LoggerTemplateAppFileProvider>().As<IAppFileProvider>().AsSelf().SingleInstance();
            builder.RegisterType<CustomCodeTemplateAppFileProvider>().As<IAppFileProvider>()
                .As<DortaVan.CustomCode.Configuration.Templates.Files.ITemplateFileProvider>().AsSelf().SingleInstance();
            builder.RegisterType<CustomCodeDtcTemplateAppFileProvider>().As<IAppFileProvider>()
                .As<DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files.ITemplateFileProvider>().AsSelf().SingleInstance();
        }
    }
}

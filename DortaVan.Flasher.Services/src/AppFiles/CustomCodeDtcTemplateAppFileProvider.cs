/*
 * Names the JSON app file and its DtcLocators type for the shared base provider. The repository,
 * decryptor and car path factory pass to the base constructor unchanged. The class adds nothing
 * else and also serves as an ITemplateFileProvider.
 */
using DortaVan.CustomCode.Options.DTC.Configuration.Templates.Files;
using DortaVan.Files;
using DortaVan.Flasher.Services.Cars.Files;

namespace DortaVan.Flasher.Services.AppFiles
{
    public class CustomCodeDtcTemplateAppFileProvider : BaseAppFileProvider, ITemplateFileProvider
    {
        public override string AppFileName => "DTC Code Address List.json";
        public override AppFileType AppFileType => AppFileType.DtcLocators;

        public CustomCodeDtcTemplateAppFileProvider(IFileDescriptorRepository repository, IFileDecryptor fileDecryptor, ICarDirectoryPathFactory carDirectoryPathFactory)
            : base(repository, fileDecryptor, carDirectoryPathFactory)
        {
        }
    }
}

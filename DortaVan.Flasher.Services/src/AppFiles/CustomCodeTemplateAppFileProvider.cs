/*
 * Binds the shared base provider to the flashing option definitions spreadsheet, typed
 * FlashingOptionsDefinitions, and passes its three services straight to the base constructor.
 */
using DortaVan.CustomCode;
using DortaVan.CustomCode.Configuration.Templates.Files;
using DortaVan.Files;
using DortaVan.Flasher.Services.Cars.Files;

namespace DortaVan.Flasher.Services.AppFiles
{
    public class CustomCodeTemplateAppFileProvider : BaseAppFileProvider, ITemplateFileProvider
    {
        /// <summary>
        /// Both values are fixed expressions, so each instance of this provider refers to the same
        /// single app file.
        /// </summary>
        public override string AppFileName => "flashing_option_definitions.xlsx";
        public override AppFileType AppFileType => AppFileType.FlashingOptionsDefinitions;

        public CustomCodeTemplateAppFileProvider(IFileDescriptorRepository repository, IFileDecryptor fileDecryptor, ICarDirectoryPathFactory carDirectoryPathFactory) 
            : base(repository, fileDecryptor, carDirectoryPathFactory)
        {
        }
    }
}

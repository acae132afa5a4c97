/*
 * Binds the base provider to the logger parameter definitions spreadsheet. When used through
 * ITemplateFileProvider, it wraps the fetched stream with options chosen by the device idiom.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Files;
using DortaVan.Flasher.Services.Cars.Files;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DortaVan.Flasher.Services.AppFiles
{
    public class LoggerTemplateAppFileProvider : BaseAppFileProvider, ITemplateFileProvider
    {
        public override string AppFileName => "logger_param_definitions.xlsx";
        public override AppFileType AppFileType => AppFileType.LoggerParamsDefinitions;

        public LoggerTemplateAppFileProvider(IFileDescriptorRepository repository, IFileDecryptor fileDecryptor, ICarDirectoryPathFactory carDirectoryPathFactory)
            : base(repository, fileDecryptor, carDirectoryPathFactory)
        {
        }

        /// <summary>
        /// Only callers holding an ITemplateFileProvider reach this explicit wrapper. The plain
        /// GetAsync it awaits is the inherited method, since this implementation cannot be called
        /// by simple name.
        /// </summary>
        async Task<TemplateFileStream> ITemplateFileProvider.GetAsync() =>
            new TemplateFileStream(await GetAsync(), GetTemplateFileOptions());

        /// <summary>
        /// Passes 12 when Device.Idiom is Tablet and 8 for phones or any other idiom, reading the
        /// idiom again on each call.
        /// </summary>
        private TemplateFileOptions GetTemplateFileOptions() =>
            new TemplateFileOptions(Device.Idiom == TargetIdiom.Tablet ? 12 : 8);
    }
}

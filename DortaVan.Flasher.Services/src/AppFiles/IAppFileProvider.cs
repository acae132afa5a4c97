/*
 * Declares the app-file kinds and the provider contract for reading, checking, storing and
 * test-copying one application file.
 */
using DortaVan.Flasher.Services.Cars.Files;
using System.IO;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.AppFiles {
    public enum AppFileType {
        LoggerParamsDefinitions,
        FlashingOptionsDefinitions,
        DtcLocators,
        /// <summary>
        /// Alias with value 0, so Logger and LoggerParamsDefinitions compare equal.
        /// </summary>
        Logger = LoggerParamsDefinitions,
    }

    public interface IAppFileProvider {
        AppFileType AppFileType { get; }

        Task<Stream> GetAsync();

        bool CanRead();

        Task StoreAsync(FileDescriptor descriptor, byte[] content);

        IAppFileProvider CreateTestProvider();

    }
}

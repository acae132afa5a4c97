/*
 * Manages one user logger template workbook at a fixed name in the app data directory. TrySetAsync
 * copies a chosen file there and has the validator read it back through this provider. GetAsync
 * loads the whole file into memory and gives its definition codes a user prefix.
 */
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Files;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.AppFiles {
    public class LoggerTemplateUserFileProvider : ILoggerTemplateUserFileProvider {
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly ITemplateFileValidator _templateFileValidator;

        public LoggerTemplateUserFileProvider(IDirectoryPathFactory directoryPathFactory, ITemplateFileValidator templateFileValidator) {
            _directoryPathFactory = directoryPathFactory;
            _templateFileValidator = templateFileValidator;
        }

        public async Task<bool> ExistsAsync() {
            return File.Exists(await GetFilePath());
        }

        public async Task TrySetAsync(string filePath) {
            var destinationFilePath = await GetFilePath();

            // Recorded first so that a failed set deletes only a file it created, never one that
            // was already there.
            var existedBefore = File.Exists(destinationFilePath);
            try {
                // File.Copy without overwrite throws if the destination exists, so an existing
                // file must be removed before a new one can be set.
                File.Copy(filePath, destinationFilePath);
                await _templateFileValidator.EnsureValidAsync(this);
            }
            catch (Exception) {
                if (!existedBefore && File.Exists(destinationFilePath)) {
                    File.Delete(destinationFilePath);
                }
                throw;
            }
        }

        public async Task<bool> TryRemoveAsync() {
            var filePath = await GetFilePath();
            if (File.Exists(filePath)) {
                File.Delete(filePath);
                return true;
            }
            return false;
        }

        public bool CanRead() {
            // GetFilePath returns a completed task, so reading Result does not block.
            return File.Exists(GetFilePath().Result);
        }

        public async Task<TemplateFileStream> GetAsync() {
            var filePath = await GetFilePath();
            var ms = new MemoryStream();
            // The file is read fully and disposed before returning, so callers hold no handle on
            // it; a missing file makes the open throw.
            using var fs = new FileStream(filePath, FileMode.Open);
            await fs.CopyToAsync(ms);
            ms.Seek(0x00, SeekOrigin.Begin);
            return new TemplateFileStream(ms, new TemplateFileOptions {
                DefinitionCodePrefix = "_user.",
            });
        }

        public Task<string> GetFilePath() {
            return Task.FromResult(Path.Combine(_directoryPathFactory.GetDataPath(), "user_logger_param_definitions.xlsx"));
        }
    }
}

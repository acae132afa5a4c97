/*
 * Keeps one encrypted application file per subclass in the file-descriptor repository, keyed by
 * FakeFingeprint, type APP_FILE and a filename of AppFileName plus an optional postfix. CanRead
 * and GetAsync look up that descriptor and check that its file exists, and GetAsync then decrypts
 * it into a memory stream. StoreAsync replaces older descriptors with the same name while holding
 * a lock. CreateTestProvider copies the provider onto a test filename.
 */
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Files;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.AppFiles {
    public abstract class BaseAppFileProvider : IAppFileProvider {
        private readonly IFileDescriptorRepository _repository;
        private readonly IFileDecryptor _fileDecryptor;
        private readonly ICarDirectoryPathFactory _carDirectoryPathFactory;
        /// <summary>
        /// Static, so one lock serialises stores across every instance of every subclass; reads
        /// don't take it.
        /// </summary>
        private static readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        public BaseAppFileProvider(IFileDescriptorRepository repository, IFileDecryptor fileDecryptor, ICarDirectoryPathFactory carDirectoryPathFactory) {
            _repository = repository;
            _fileDecryptor = fileDecryptor;
            _carDirectoryPathFactory = carDirectoryPathFactory;
        }

        /// <summary>
        /// Used as the fingerprint, and as the vin on insert, in every repository, existence and
        /// decrypt call in this class.
        /// </summary>
        public const string FakeFingeprint = "34592895145DIOP3AD69A830TYHJUWEQ";

        public abstract AppFileType AppFileType { get; }

        public abstract string AppFileName { get; }

        /// <summary>
        /// Null unless set by CreateTestProvider; concatenating null adds nothing, so the filename
        /// is then AppFileName alone.
        /// </summary>
        private string _postfix;

        /// <summary>
        /// Blocks on the async lookup, run off the caller's context (the UI thread's would deadlock).
        /// </summary>
        public bool CanRead() {
            var descriptor = Task.Run(GetDescriptorAsync).Result;

            if (descriptor == null)
                return false;

            return descriptor.Exists(FakeFingeprint, _carDirectoryPathFactory);
        }

        public async Task<Stream> GetAsync() {
            var descriptor = await GetDescriptorAsync();

            if (descriptor == null || !descriptor.Exists(FakeFingeprint, _carDirectoryPathFactory))
                return null;

            var data = await _fileDecryptor.Decrypt(FakeFingeprint, descriptor);

            var stream = new MemoryStream(data);
            stream.Seek(0x00, SeekOrigin.Begin);

            return stream;
        }

        public async Task StoreAsync(FileDescriptor descriptor, byte[] content) {
            try {
                await _semaphoreSlim.WaitAsync();

                descriptor.Filename = GetFilename();
                var descriptors = await _repository.GetDescriptors(FakeFingeprint);
                // Earlier same-named APP_FILE entries are deleted before the insert, so a later
                // lookup by filename does not hit an old one.
                var oldFiles = descriptors.Where(x => x.Type == FileType.APP_FILE && x.Filename == GetFilename()).ToList();

                foreach (var oldFile in oldFiles) {
                    await _repository.DeleteDescriptorAsync(FakeFingeprint, oldFile.Id, oldFile.Type);
                }

                await _repository.InsertFileDescriptorAsync(FakeFingeprint, FakeFingeprint, content, descriptor);
            }
            finally {
                _semaphoreSlim.Release();
            }
        }

        public IAppFileProvider CreateTestProvider() {
            // Shallow copy that shares the repository, decryptor and path factory; only the
            // filename changes, e.g. "X" becomes "X_test".
            var clone = (BaseAppFileProvider)MemberwiseClone();

            clone._postfix = "_test";

            return clone;
        }

        private async Task<FileDescriptor> GetDescriptorAsync() {
            var descriptors = await _repository.GetDescriptors(FakeFingeprint);
            var descriptor = descriptors.FirstOrDefault(x => x.Type == FileType.APP_FILE && x.Filename == GetFilename());

            return descriptor;
        }

        private string GetFilename() {
            return AppFileName + _postfix;
        }
    }
}

/*
 * Loads the supported-engine list from a CSV resource embedded in this assembly, with one
 * semaphore serializing every load and read. GetAsync parses lazily, while InitializeAsync
 * discards the held list and parses again. Parsing reuses the hashed repository's cached records
 * when its stored hash equals the MD5 of the text; otherwise it builds new records and stores them
 * with that hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using DortaVan.Cache;

namespace DortaVan.Ecu.Engine.Configuration
{
    public class EngineMetadataTemplateRepository : IEngineMetadataTemplateRepository
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IHashedRepository<EngineMetadataCollection> _hashedRepository;
        private readonly SemaphoreSlim _semaphoreSlim;
        private EngineMetadataCollection _collection;

        public EngineMetadataTemplateRepository(IHashedRepository<EngineMetadataCollection> hashedRepository)
        {
            _hashedRepository = hashedRepository;
            _semaphoreSlim = new SemaphoreSlim(1, 1);
        }

        public async Task<List<EngineMetadata>> GetAsync()
        {
            try
            {
                await _semaphoreSlim.WaitAsync();
                
                // Parses when nothing is loaded or the collection has no list; a caller waiting on
                // the semaphore sees the first caller's result.
                if(_collection?.Items == null)
                {
                    await ParseFileAsync();
                }

                // Callers get the held list itself, so all of them share one instance.
                return _collection.Items;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        public async Task InitializeAsync()
        {
            try
            {
                await _semaphoreSlim.WaitAsync();
                // Clearing first means that if parsing throws, _collection stays null and the next
                // GetAsync tries parsing again.
                _collection = null;

                await ParseFileAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "InitializeAsync error");
                throw;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        private async Task ParseFileAsync()
        {
            var asm = typeof(EngineMetadataTemplateRepository).Assembly;
            string resourceName = $"{nameof(DortaVan)}.Ecu.Engine.Configuration.SupportedEngines.csv";
            var stream = asm.GetManifestResourceStream(resourceName);

            EngineMetadataCollection collection;

            using (var reader = new StreamReader(stream))
            {
                var content = reader.ReadToEnd();
                // The hash covers the UTF-8 bytes of the decoded text, not the raw resource bytes.
                var data = Encoding.UTF8.GetBytes(content);
                
                using var md5 = MD5.Create();
                var hash = string.Join("", md5.ComputeHash(data).Select(x => $"{x:X2}"));

                // Cached records are fetched only when the hash matches; a null result falls
                // through to a full parse.
                if(hash == await _hashedRepository.GetStoredItemsHash()
                    && (collection = await _hashedRepository.GetCachedRecords()) is not null)
                {
                    _collection = collection;
                    return;
                }

                collection = new EngineMetadataCollection { Items = new List<EngineMetadata>() };
                
                // Accepts CRLF, CR and LF endings and drops blank lines, so every remaining line
                // becomes one record, including any header line.
                var lines = content.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    // Columns are positional: a line "A,B,C,D" yields code A, configuration B,
                    // production years C and displacement D.
                    var split = line.Split(",");
                    var md = new EngineMetadata()
                    {
                        EngineCode = split[0],
                        EngineConfiguration = split[1],
                        EngineProductionYears = split[2],
                        EngineDisplacment = split[3],
                    };

                    collection.Items.Add(md);
                }

                // Storing the hash with the records lets the next parse of unchanged text skip
                // line parsing.
                await _hashedRepository.SetRecordsAsync(hash, collection);
                _collection = collection;
            }
        }
    }
}

// Stands in for the vendor backend's file catalogue: maps, changesets, custom maps, custom code and app
// files read from the data folder (catalogue.json + files/), served as DortaVan.Flasher.Client.Backend's DTOs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DortaVan.Flasher.Client.Backend;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using Newtonsoft.Json;

namespace BackendServer
{
    public class CatalogueEntry
    {
        public string EngineCode { get; set; }
        public string A2l { get; set; }
        public string MinAppVersionSupport { get; set; }
        public List<string> Messages { get; set; } = new();
        public MgProductGroupDto ProductGroup { get; set; }
        public StockMapDto StockMap { get; set; }
        public List<ChangesetDto> Changesets { get; set; } = new();
        public List<CustomMapDto> CustomMaps { get; set; } = new();
        public List<CustomCodeChangesetDto> CustomCodes { get; set; } = new();
    }

    public class Catalogue
    {
        // Car files are AES-256-CBC encrypted with the car's VIN as password, key and IV from PBKDF2
        // (SHA-1, this salt, 10000 iterations): the form DortaVan.Flasher.Services' AesEncryptor(256, 10000, salt) reads.
        public static readonly byte[] Salt = new byte[10];
        public const int Iterations = 10000;
        /// <summary>App files are encrypted with this fixed key (DortaVan.Flasher.Services BaseAppFileProvider.FakeFingeprint).</summary>
        public const string AppFilesKey = "34592895145DIOP3AD69A830TYHJUWEQ";

        private readonly string _filesFolder;

        public List<CatalogueEntry> Cars { get; set; } = new();
        public List<AppFileDto> AppFiles { get; set; } = new();

        private Catalogue(string folder)
        {
            _filesFolder = Path.Combine(folder, "files");
        }

        public static Catalogue Load(string folder)
        {
            var catalogue = new Catalogue(folder);
            JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(folder, "catalogue.json")), catalogue);
            foreach (var car in catalogue.Cars)
            {
                if (car.StockMap != null) car.StockMap.Md5 = catalogue.Md5(car.StockMap.Filename);
                car.Changesets.ForEach(c =>
                {
                    c.Md5 = catalogue.Md5(c.Filename);
                    c.Patches?.ForEach(p => p.MD5 = catalogue.Md5(p.Filename));
                });
                car.CustomMaps.ForEach(m => m.Md5 = catalogue.Md5(m.Filename));
                car.CustomCodes.ForEach(c => c.Md5 = catalogue.Md5(c.Filename));
            }

            catalogue.AppFiles.ForEach(a => a.Md5 = catalogue.Md5(a.Filename));
            return catalogue;
        }

        /// <summary>
        /// The car's entry by its engine code or, as a car read first has none, by the SWFL ids of its master
        /// DME's software list (SWFL-id-version) against the stock map's; an entry with an A2L needs that A2L.
        /// </summary>
        public CatalogueEntry Find(string engineCode, string a2l, List<string> sweList = null)
        {
            var swfl = sweList?.Where(x => x.StartsWith("SWFL-", StringComparison.OrdinalIgnoreCase)).Select(x => HexId(x.Split('-')[1])).ToList();
            return Cars.FirstOrDefault(c => (string.Equals(c.EngineCode, engineCode, StringComparison.OrdinalIgnoreCase)
                                             || swfl?.Contains(HexId(c.StockMap?.Swfl?.Id)) == true)
                                            && (c.A2l == null || c.A2l == a2l));
        }

        private static uint? HexId(string id) => uint.TryParse(id, System.Globalization.NumberStyles.HexNumber, null, out var value) ? value : null;

        /// <summary>
        /// File name of a download kind's id (the route's segment: maps, custom, changesets, changesetpatches,
        /// customcodechangesets, appfiles) within the car's entry; null when the car has no such file.
        /// </summary>
        public string FindFile(CatalogueEntry car, string kind, int id)
        {
            return kind switch
            {
                "appfiles" => AppFiles.FirstOrDefault(a => a.Id == id)?.Filename,
                _ when car == null => null,
                "maps" => car.StockMap?.Id == id ? car.StockMap.Filename : null,
                "custom" => car.CustomMaps.FirstOrDefault(m => m.Id == id)?.Filename,
                "changesets" => car.Changesets.FirstOrDefault(c => c.Id == id)?.Filename,
                "changesetpatches" => car.Changesets.SelectMany(c => c.Patches ?? new()).FirstOrDefault(p => p.Id == id)?.Filename,
                "customcodechangesets" => car.CustomCodes.FirstOrDefault(c => c.Id == id)?.Filename,
                _ => null
            };
        }

        /// <summary>The file's content; a large map may be kept gzipped beside its name (name.gz).</summary>
        public byte[] Read(string filename)
        {
            var path = Path.Combine(_filesFolder, filename);
            if (File.Exists(path))
                return File.ReadAllBytes(path);
            using var gzip = new System.IO.Compression.GZipStream(File.OpenRead(path + ".gz"), System.IO.Compression.CompressionMode.Decompress);
            using var content = new MemoryStream();
            gzip.CopyTo(content);
            return content.ToArray();
        }

        public string Md5(string filename) => Hex(MD5.HashData(Read(filename)));

        public static string Hex(byte[] data) => Convert.ToHexString(data).ToLowerInvariant();

        public static byte[] Encrypt(byte[] data, string password)
        {
            var keyAndIv = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? string.Empty), Salt, Iterations, HashAlgorithmName.SHA1, 48);
            using var aes = Aes.Create();
            aes.Key = keyAndIv[..32];
            return aes.EncryptCbc(data, keyAndIv[32..], PaddingMode.PKCS7);
        }
    }
}

// Stands in for the vendor backend's and logs cloud's data: cars as the app reports them, coding
// backups, pictures, flash history, purchase locks, feedback and datalog packs, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Client.Logs.Contract;
using DortaVan.Flasher.Client.Shop.Contract;

namespace BackendServer
{
    public class CarRecord
    {
        public CarInfoRequest Info { get; set; }
        public byte[] CodingBackup { get; set; }
        public byte[] CodingBackupSlave { get; set; }
        public byte[] Picture { get; set; }
        public List<FlashHistoryItemDto> History { get; } = new();
        public List<CarPurchaseLockDto> Locks { get; } = new();
    }

    public class BackendState
    {
        private static readonly string[] ChangesetKinds = { "changesets", "changesetpatches", "customcodechangesets" };

        private readonly object _sync = new();
        private readonly Dictionary<string, CarRecord> _cars = new();
        private readonly HashSet<(string Token, string ProductId)> _purchases = new();
        private int _nextId = 1;

        public BackendState(Catalogue catalogue, ShopState shop)
        {
            Catalogue = catalogue;
            Shop = shop;
        }

        public Catalogue Catalogue { get; }
        public ShopState Shop { get; }
        public List<FeedbackRequest> Feedback { get; } = new();
        public List<CreateDatalogPackRequest> DatalogPacks { get; } = new();

        public CarInfoResponse CarInfo(CarInfoRequest request)
        {
            lock (_sync)
            {
                var car = Car(request.Fingerprint);
                request.CarName ??= car.Info?.CarName;
                car.Info = request;
                var entry = Entry(car);
                return new CarInfoResponse
                {
                    Supported = entry != null,
                    CodingBackupMd5 = Md5(car.CodingBackup),
                    CodingBackupSlaveMd5 = Md5(car.CodingBackupSlave),
                    FlashHistoryIds = car.History.Select(h => h.Id).ToList(),
                    MinAppVersionSupport = entry?.MinAppVersionSupport,
                    StockMap = entry?.StockMap,
                    Changesets = entry?.Changesets ?? new(),
                    ProductGroup = entry?.ProductGroup,
                    CustomMaps = entry?.CustomMaps ?? new(),
                    CustomCodes = entry?.CustomCodes ?? new(),
                    Messages = entry?.Messages ?? new(),
                    EngineCode = entry?.EngineCode ?? request.EngineCode,
                    CarName = request.CarName,
                    CarPictureMd5 = Md5(car.Picture),
                    EcuInfoMaster = EcuInfo(request.EcuInfoMaster),
                    EcuInfoSlave = EcuInfo(request.EcuInfoSlave),
                    AppFiles = entry != null ? Catalogue.AppFiles : new()
                };
            }
        }

        public GetCarMapsResponse CarMaps(string fingerprint)
        {
            lock (_sync)
            {
                var entry = Entry(Car(fingerprint)) ?? throw new ReplyException(404, "NotFound", "Car is not supported");
                return new GetCarMapsResponse { StockMap = entry.StockMap, Changesets = entry.Changesets, CustomMaps = entry.CustomMaps };
            }
        }

        /// <summary>
        /// Car files come encrypted with the car's VIN, app files with the key the app reads them with; md5 is
        /// that of the plain file.
        /// </summary>
        public MapDownloadResponse Download(string kind, string fingerprint, int id)
        {
            CarRecord car;
            lock (_sync)
            {
                _cars.TryGetValue(fingerprint ?? string.Empty, out car);
            }

            var filename = (car != null || kind == "appfiles" ? Catalogue.FindFile(Entry(car), kind, id) : null)
                           ?? throw new ReplyException(404, "NotFound", $"No {kind} file {id} for this car");
            var data = Catalogue.Read(filename);
            return new MapDownloadResponse
            {
                MapId = id,
                Data = Catalogue.Encrypt(data, kind == "appfiles" ? Catalogue.AppFilesKey : car.Info.Vin),
                IsEncrypted = true,
                Md5 = Md5(data),
                Filename = filename,
                ResponseCreatedAtUtc = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                IsChangeset = ChangesetKinds.Contains(kind)
            };
        }

        /// <summary>
        /// Items without id get one; an item sent again replaces the stored one. Returns the stored items.
        /// </summary>
        public List<FlashHistoryItemDto> AppendHistory(AppendFlashHistoryRequest request)
        {
            lock (_sync)
            {
                var car = Car(request.Fingerprint);
                foreach (var item in request.History ?? new())
                {
                    item.Id ??= Guid.NewGuid().ToString();
                    car.History.RemoveAll(h => h.Id == item.Id);
                    car.History.Add(item);
                }

                return request.History ?? new();
            }
        }

        public List<FlashHistoryItemDto> History(string fingerprint)
        {
            lock (_sync)
            {
                return Car(fingerprint).History.ToList();
            }
        }

        public List<FlashHistoryItemDto> History(List<string> ids)
        {
            lock (_sync)
            {
                return _cars.Values.SelectMany(c => c.History).Where(h => ids?.Contains(h.Id) == true).ToList();
            }
        }

        public string SaveBackup(SaveCodingBackupRequest request)
        {
            lock (_sync)
            {
                var car = Car(request.Fingerprint);
                car.CodingBackup = request.CodingBackup;
                car.CodingBackupSlave = request.CodingBackupSlave ?? car.CodingBackupSlave;
                return Md5(car.CodingBackup);
            }
        }

        public byte[] Backup(string fingerprint, bool master)
        {
            lock (_sync)
            {
                var car = Car(fingerprint);
                return (master ? car.CodingBackup : car.CodingBackupSlave) ?? throw new ReplyException(404, "NotFound", "No coding backup");
            }
        }

        public string SavePicture(SaveCarPictureRequest request)
        {
            lock (_sync)
            {
                var car = Car(request.Fingerprint);
                car.Picture = request.Data;
                return Md5(car.Picture);
            }
        }

        public byte[] Picture(string fingerprint)
        {
            lock (_sync)
            {
                return Car(fingerprint).Picture ?? throw new ReplyException(404, "NotFound", "No picture");
            }
        }

        public FeedbackResponse SendFeedback(FeedbackRequest request)
        {
            lock (_sync)
            {
                Feedback.Add(request);
                return new FeedbackResponse { Success = !string.IsNullOrWhiteSpace(request.Message) };
            }
        }

        /// <summary>
        /// A purchase made elsewhere than in the shop (its token and product), which one lock may then take.
        /// </summary>
        public void AddPurchase(string purchaseToken, string productId)
        {
            lock (_sync)
            {
                _purchases.Add((purchaseToken, productId));
            }
        }

        /// <summary>
        /// A lock made elsewhere than by redeem; refId names the car's fingerprint. Only a purchase added
        /// before (AddPurchase) is locked, once.
        /// </summary>
        public CarPurchaseLockDto SaveLock(CreatePurchaseLockDto request)
        {
            lock (_sync)
            {
                if (!_purchases.Remove((request.PurchaseToken, request.ProductId)))
                {
                    throw new ReplyException(400, "PurchaseNotFound", "No such purchase");
                }

                return AddLock(Car(request.RefId), request.ProductId, request.PurchaseOrigin, request.PurchaseToken, request.RefId);
            }
        }

        public List<CarPurchaseLockDto> Locks(string fingerprint)
        {
            lock (_sync)
            {
                return Car(fingerprint).Locks.ToList();
            }
        }

        /// <summary>
        /// Redeems a shop order item for the car; the same order item sent again by its owner gives its lock back.
        /// </summary>
        public CarPurchaseLockDto Redeem(RedeemPurchaseDto request)
        {
            lock (_sync)
            {
                var car = Car(request.Fingerprint);
                var credentials = new UserCredentials
                {
                    Email = request.Context?.Credentials?.Email, Password = request.Context?.Credentials?.Password,
                    ExternalAuthId = request.Context?.Credentials?.ExternalAuthId, ExternalAuthType = request.Context?.Credentials?.ExternalAuthType
                };
                var existing = car.Locks.FirstOrDefault(l => l.PurchaseToken == request.OrderItemId && l.PurchaseOrigin == PurchaseOrigin.Shop);
                if (existing != null && Shop.OwnsOrderItem(credentials, request.OrderItemId))
                {
                    return existing;
                }

                var refusal = Shop.RedeemOrderItem(credentials, request.OrderItemId, request.ProductId, car.Info?.Vin);
                if (refusal != null)
                {
                    throw new ReplyException(400, "RedeemRefused", refusal);
                }

                return AddLock(car, request.ProductId, PurchaseOrigin.Shop, request.OrderItemId, request.Fingerprint);
            }
        }

        public CreateDatalogPackResponse CreateDatalogPack(CreateDatalogPackRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.VIN) || request.Files == null || request.Files.Count == 0
                || request.Files.Any(f => string.IsNullOrEmpty(f.Filename) || f.Content == null || f.Content.Length == 0))
            {
                throw new ReplyException(422, "ValidationError", "A pack needs a VIN and at least one non-empty named file");
            }

            lock (_sync)
            {
                DatalogPacks.Add(request);
                return new CreateDatalogPackResponse
                {
                    DatalogId = "DL-" + _nextId++,
                    DatalogFileIds = request.Files.Select(_ => "DF-" + _nextId++).ToArray()
                };
            }
        }

        private CarPurchaseLockDto AddLock(CarRecord car, string productId, PurchaseOrigin origin, string token, string refId)
        {
            var purchaseLock = new CarPurchaseLockDto { Id = _nextId++, ProductId = productId, PurchaseOrigin = origin, PurchaseToken = token, RefId = refId };
            car.Locks.Add(purchaseLock);
            return purchaseLock;
        }

        private CarRecord Car(string fingerprint)
        {
            if (string.IsNullOrEmpty(fingerprint)) throw new ReplyException(400, "ValidationError", "fingerprint is required");
            if (!_cars.TryGetValue(fingerprint, out var car)) _cars[fingerprint] = car = new CarRecord();
            return car;
        }

        private CatalogueEntry Entry(CarRecord car) =>
            car?.Info == null ? null : Catalogue.Find(car.Info.EngineCode, car.Info.EcuInfoMaster?.A2Lstring, car.Info.EcuInfoMaster?.SweList);

        private static EcuInfoResponse EcuInfo(EcuInfoDto ecu) => ecu == null ? null : new EcuInfoResponse
        {
            ManufacturingDate = ecu.ManufacturingDate, CustomCodeApplied = ecu.CustomCodeApplied, ILevel = ecu.ILevel,
            A2Lstring = ecu.A2Lstring, BootctrlVersion = ecu.BootctrlVersion
        };

        private static string Md5(byte[] data) => data == null ? null : Catalogue.Hex(MD5.HashData(data));
    }
}

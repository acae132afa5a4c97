/*
 * Car is the model of one vehicle: identity, engine data, maps and changesets, products,
 * connection and sync details, and up to two ECUs. Its computed flags all go through Ecus, which
 * lists whichever of EcuMaster and EcuSlave are set. ToString gives a compact JSON summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Products;
using Newtonsoft.Json;

namespace DortaVan.Flasher.Services.Models
{
    using Ecu = Cars.Ecu;

    public class Car
    {
        public string Fingerprint { get; set; }
        public string Name { get; set; }
        public string VIN { get; set; }
        public string EcuArchitecture { get; set; }
        public int? SgbdIndex { get; set; }
        public StockMap StockMap { get; set; }
        public ChangesetCollection Changesets { get; set; }
        public CustomMapCollection CustomMaps { get; set; }

        public bool? Supported { get; set; }
        public string MinAppVersionSupport { get; set; }
        public bool FlagCustomMapFlash { get; set; }

        public string EngineCode { get; set; }
        public string EngineConfiguration { get; set; }
        public string EngineProductionYears { get; set; }
        public string EngineDisplacment { get; set; }


        public string UserCarName { get; set; }

        public Ecu EcuMaster { get; set; }
        public Ecu EcuSlave { get; set; }
        public bool DualEcus { get; set; }
        public ProductGroup Products { get; set; }
        public CustomCodeChangesetCollection CustomCodeChangesets { get; set; }
        public string ConnectionIpAddress { get; set; }
        public int ConnectionPort { get; set; }
        public string LastSucceddedFlashHistoryItemId { get; set; }
        public DateTime LastServerSyncTimestamp { get; set; }
        public DateTime LastLocalUpdateTimestamp { get; set; }
        public List<string> SyncMessages { get; set; }

        /// <summary>
        /// Only Changesets and Products get defaults: an empty collection and a group named "-"
        /// with no items. CustomMaps, SyncMessages, both ECUs and the other reference properties
        /// start null.
        /// </summary>
        public Car()
        {
            Changesets = new ChangesetCollection(Enumerable.Empty<Changeset>().ToList());
            Products = new ProductGroup
            {
                Name = "-",
                Items = Enumerable.Empty<Product>().ToList()
            };
        }

        /// <summary>
        /// Builds a new list on every access and drops null slots, so a car with no ECUs yields an
        /// empty sequence.
        /// </summary>
        public IEnumerable<Ecu> Ecus => new List<Ecu> { EcuMaster, EcuSlave }.Where(x => x != null);


        /// <summary>
        /// With no ECUs, the Any-based flags are false, while Activated and AllEcuFemtoUnlocked,
        /// which use All, are true.
        /// </summary>
        public bool AnyEcuActivated => Ecus.Any(x => x.IsActive);
        public bool Activated => Ecus.All(x => x.IsActive);
        public bool AnyEcuInBootMode => Ecus.Any(x => x.IsBootMode);
        public bool AnyEcuHasBtldPatchUnknown => Ecus.Any(x => x.IsBtldPatchUnknown);
        public bool AnyEcuHasThirdPartyUnlock => Ecus.Any(x => x.ThirdPartyUnlock);
        public bool AnyEcuHasNewBtldSecurity => Ecus.Any(x => x.HasNewBtldSecurity);
        public bool AllEcuFemtoUnlocked => Ecus.All(x => x.FemtoUnlock);
        public bool AnyEcuReqiresFemtoUnlock => Ecus.Any(x => RenvaTorHelper.SupportedBootctrlVersions(x.BootctrlVersion, true));
        /// <summary>
        /// Every ECU's region must be supported for this VIN, and with no ECUs the result is true.
        /// </summary>
        public bool IsSupported(IAppContext appContext)
        {
            return Ecus.All(x => appContext.SupportCar(VIN, x.Region));
        }

        public override string ToString()
        {
            // Only EcuMaster's fields are included and the slave is left out. Null values are
            // omitted from the JSON, which includes every master field when EcuMaster is null.
            var s = new
            {
                VIN,
                Fingerprint,
                EngineCode,
                SgbdIndex,
                Supported,
                MinAppVersionSupport,
                StockMap,
                Changesets,
                CustomMaps,
                EcuArchitecture,
                EcuMasterSwlList = EcuMaster?.SweList,
                EcuMasterIsActive = EcuMaster?.IsActive,
                EcuMasterHasNewBtldSecurity = EcuMaster?.HasNewBtldSecurity,
                EcuFemtoUnlock = EcuMaster?.FemtoUnlock,
                EcuThirdPartyUnlock = EcuMaster?.ThirdPartyUnlock,
                CustomCodeApplied = EcuMaster?.CustomCodeApplied,
                CustomCodeVersionInstalled = EcuMaster?.CustomCodeVersionInstalled,
                EcuArea = EcuMaster?.Region,
                EcuCALID = EcuMaster?.CALID,
                EcuCVN = EcuMaster?.CVN,
                EcuA2Lstring = EcuMaster?.A2Lstring,
                EcuILevel = EcuMaster?.ILevel,
                EcuBootctrlVErsion = EcuMaster?.BootctrlVersion
            };
            return JsonConvert.SerializeObject(s, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }
    }
}

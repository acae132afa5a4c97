using DortaVan.Flasher.Services.Models;
using UNI_Flash.Utils;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>Builds the car record from what was read from its ECUs over the current link.</summary>
    public class CarFactory : ICarFactory
    {
        public Car Create(UniFlashModuleInfo moduleInfoMaster, byte[] codingDataMaster, UniFlashModuleInfo moduleInfoSlave, byte[] codingDataSlave)
        {
            var master = moduleInfoMaster.ModuleInfo;
            var address = UniFlashHelper.ConnectedAddress;
            return new Car
            {
                Fingerprint = moduleInfoMaster.Fingerprint,
                Name = master.name,
                VIN = master.VIN,
                SgbdIndex = master.SGBDIndex,
                EcuArchitecture = moduleInfoMaster.EcuArchitecture,
                EngineCode = master.engineCode,
                EngineConfiguration = master.engineConfiguration,
                EngineProductionYears = master.engineProductionYears,
                EngineDisplacment = master.engineDisplacment,
                DualEcus = master.dualEcus,
                EcuMaster = CreateEcu(moduleInfoMaster),
                EcuSlave = moduleInfoSlave == null ? null : CreateEcu(moduleInfoSlave),
                ConnectionIpAddress = address?.Host,
                ConnectionPort = address?.TcpPort ?? 0,
            };
        }

        private static Ecu CreateEcu(UniFlashModuleInfo moduleInfo)
        {
            var info = moduleInfo.ModuleInfo;
            return new Ecu
            {
                IsActive = moduleInfo.PatchedBtldPresent,
                IsBootMode = moduleInfo.IsBootMode,
                IsBtldPatchUnknown = moduleInfo.UnknownBtldPatch,
                ThirdPartyUnlock = moduleInfo.ThirdPartyUnlock,
                ThirdPartyUnlockName = info.unlocked,
                HasNewBtldSecurity = moduleInfo.NewBtldSecurity,
                FemtoUnlock = moduleInfo.FemtoUnlock,
                SweList = info.svkActualXweList,
                SweBackupList = info.sweBackupList,
                DifVarianteList = info.difVarianteList,
                ManufacturingDate = moduleInfo.ManufacturingDate,
                CustomCodeApplied = info.customCodeVersionInstalled,
                CustomCodeVersionInstalled = info.customCodeVersionInstalled,
                ILevel = info.ILevel,
                A2Lstring = info.A2Lstring,
                BootctrlVersion = moduleInfo.BootctrlVersion,
                Region = info.Region.ToRegion(),
                CALID = info.calid,
                CVN = info.cvn,
                ProcessorType = info.processorType,
                SerialNo = info.serialNo,
                Logistikbereich = info.logistikbereich,
            };
        }
    }
}

/*
 * Builds a ReadModuleCommandResult marked Completed around a freshly made Car, either from the
 * module info of a read (master plus an optional slave) or from an existing Car. Each overload
 * creates new Car and Ecu objects and copies values into them field by field. A slave Ecu is made
 * only when slave data is present. Car-level values such as VIN and engine data come from the
 * master side alone.
 */
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.Cars;

namespace DortaVan.Flasher.Commands
{
	public static class CommandResultExtensions
	{
		/// <summary>
		/// moduleInfoMaster and its ModuleInfo are read without null checks, so both must be set;
		/// the slave only supplies Ecu-level values, never Car-level ones.
		/// </summary>
		public static ReadModuleCommandResult ToReadModuleResult(this UniFlashModuleInfo moduleInfoMaster, bool isShadow, UniFlashModuleInfo moduleInfoSlave = null)
		{
			var c = new Services.Models.Car();
			var ecumaster = new Services.Cars.Ecu();
			// A shadow read (of a vehicle that is not supported) gives an unsupported car.
			c.Supported = !isShadow;
			c.Name = moduleInfoMaster.ModuleInfo.name;
			c.SgbdIndex = moduleInfoMaster.ModuleInfo.SGBDIndex;
			c.VIN = moduleInfoMaster.ModuleInfo.VIN;
			c.Fingerprint = moduleInfoMaster.Fingerprint;
			c.EngineCode = moduleInfoMaster.ModuleInfo.engineCode;
			c.EngineConfiguration = moduleInfoMaster.ModuleInfo.engineConfiguration;
			c.EngineProductionYears = moduleInfoMaster.ModuleInfo.engineProductionYears;
			c.EngineDisplacment = moduleInfoMaster.ModuleInfo.engineDisplacment;
			// DualEcus comes from the master's data whether or not a slave is passed, so a
			// dual-ECU car read without slave info still gets DualEcus true but no EcuSlave.
			c.DualEcus = moduleInfoMaster.ModuleInfo.dualEcus;
			ecumaster.SweList = moduleInfoMaster.ModuleInfo.svkActualXweList;
			ecumaster.SweBackupList = moduleInfoMaster.ModuleInfo.sweBackupList;
			ecumaster.DifVarianteList = moduleInfoMaster.ModuleInfo.difVarianteList;
			// Region is the one Ecu value converted on the way in, through ToRegion; the rest are
			// assigned as they are.
			ecumaster.Region = moduleInfoMaster.ModuleInfo.Region.ToRegion();
			ecumaster.CustomCodeVersionInstalled = moduleInfoMaster.ModuleInfo.customCodeVersionInstalled;
			ecumaster.CALID = moduleInfoMaster.ModuleInfo.calid;
			ecumaster.CVN = moduleInfoMaster.ModuleInfo.cvn;
			ecumaster.SerialNo = moduleInfoMaster.ModuleInfo.serialNo;
			// ManufacturingDate, BootctrlVersion and the two unlock flags come from the wrapper
			// object, not from ModuleInfo, and IsActive takes PatchedBtldPresent.
			ecumaster.ManufacturingDate = moduleInfoMaster.ManufacturingDate;
			ecumaster.IsActive = moduleInfoMaster.PatchedBtldPresent;
			ecumaster.ILevel = moduleInfoMaster.ModuleInfo.ILevel;
			ecumaster.A2Lstring = moduleInfoMaster.ModuleInfo.A2Lstring;
			ecumaster.BootctrlVersion = moduleInfoMaster.BootctrlVersion;
			ecumaster.FemtoUnlock = moduleInfoMaster.FemtoUnlock;
			ecumaster.ThirdPartyUnlock = moduleInfoMaster.ThirdPartyUnlock;
			// The unlock name is read from ModuleInfo.unlocked.
			ecumaster.ThirdPartyUnlockName = moduleInfoMaster.ModuleInfo.unlocked;
			c.EcuMaster = ecumaster;

			if (moduleInfoSlave != null)
			{
				var ecuslave = new Services.Cars.Ecu();
				ecuslave.SweList = moduleInfoSlave.ModuleInfo.svkActualXweList;
				ecuslave.SweBackupList = moduleInfoSlave.ModuleInfo.sweBackupList;
				ecuslave.DifVarianteList = moduleInfoSlave.ModuleInfo.difVarianteList;
				ecuslave.Region = moduleInfoSlave.ModuleInfo.Region.ToRegion();
				ecuslave.CustomCodeVersionInstalled = moduleInfoSlave.ModuleInfo.customCodeVersionInstalled;
				ecuslave.CALID = moduleInfoSlave.ModuleInfo.calid;
				ecuslave.CVN = moduleInfoSlave.ModuleInfo.cvn;
				ecuslave.SerialNo = moduleInfoSlave.ModuleInfo.serialNo;
				ecuslave.ManufacturingDate = moduleInfoSlave.ManufacturingDate;
				ecuslave.IsActive = moduleInfoSlave.PatchedBtldPresent;
				ecuslave.ILevel = moduleInfoSlave.ModuleInfo.ILevel;
				ecuslave.A2Lstring = moduleInfoSlave.ModuleInfo.A2Lstring;
				ecuslave.BootctrlVersion = moduleInfoSlave.BootctrlVersion;
				ecuslave.FemtoUnlock = moduleInfoSlave.FemtoUnlock;
				ecuslave.ThirdPartyUnlock = moduleInfoSlave.ThirdPartyUnlock;
				ecuslave.ThirdPartyUnlockName = moduleInfoSlave.ModuleInfo.unlocked;
				c.EcuSlave = ecuslave;
			}

			// No failure path exists here; any result that returns is Completed.
			return new ReadModuleCommandResult { Result = CommandResultType.Completed, ConnectedCar = c };
		}

		/// <summary>
		/// Rebuilds a Car from one already held, for example one cached from an earlier read,
		/// without talking to the vehicle.
		/// </summary>
		public static ReadModuleCommandResult ToReadModuleResult(this Services.Models.Car _car, bool notSupported)
		{
			var c = new Services.Models.Car();
			var ecumaster = new Services.Cars.Ecu();
			// Supported takes the flag exactly as passed, with no negation as in the other
			// overload.
			c.Supported = notSupported;
			c.Name = _car.Name;
			c.SgbdIndex = _car.SgbdIndex;
			c.VIN = _car.VIN;
			c.Fingerprint = _car.Fingerprint;
			c.EngineCode = _car.EngineCode;
			c.EngineConfiguration = _car.EngineConfiguration;
			c.EngineProductionYears = _car.EngineProductionYears;
			c.EngineDisplacment = _car.EngineDisplacment;
			c.DualEcus = _car.DualEcus;
			// A null StockMap is not copied, so the new Car keeps whatever StockMap it starts
			// with.
			if (_car.StockMap != null)
            {
				c.StockMap = _car.StockMap;
            }
			// Changesets is read with .Count, so it must be non-null on the source; an empty list
			// is not copied and the new Car keeps its own initial list.
			if (_car.Changesets.Count > 0)
			{
				c.Changesets = _car.Changesets;
			}
			// EcuMaster must be set on the source; its Region is already in converted form and is
			// copied without ToRegion.
			ecumaster.SweList = _car.EcuMaster.SweList;
			ecumaster.SweBackupList = _car.EcuMaster.SweBackupList;
			ecumaster.DifVarianteList = _car.EcuMaster.DifVarianteList;
			ecumaster.Region = _car.EcuMaster.Region;
			ecumaster.CustomCodeVersionInstalled = _car.EcuMaster.CustomCodeVersionInstalled;
			ecumaster.CALID = _car.EcuMaster.CALID;
			ecumaster.CVN = _car.EcuMaster.CVN;
			ecumaster.SerialNo = _car.EcuMaster.SerialNo;
			ecumaster.ManufacturingDate = _car.EcuMaster.ManufacturingDate;
			ecumaster.IsActive = _car.EcuMaster.IsActive;
			ecumaster.ILevel = _car.EcuMaster.ILevel;
			ecumaster.A2Lstring = _car.EcuMaster.A2Lstring;
			ecumaster.BootctrlVersion = _car.EcuMaster.BootctrlVersion;
			ecumaster.FemtoUnlock = _car.EcuMaster.FemtoUnlock;
			ecumaster.ThirdPartyUnlock = _car.EcuMaster.ThirdPartyUnlock;
			ecumaster.ThirdPartyUnlockName = _car.EcuMaster.ThirdPartyUnlockName;
			c.EcuMaster = ecumaster;

			// The slave is copied only when the source has one; otherwise EcuSlave stays unset on
			// the new Car.
			if (_car.EcuSlave != null)
            {
                var ecuslave = new Services.Cars.Ecu();
                ecuslave.SweList = _car.EcuSlave.SweList;
                ecuslave.SweBackupList = _car.EcuSlave.SweBackupList;
                ecuslave.DifVarianteList = _car.EcuSlave.DifVarianteList;
                ecuslave.Region = _car.EcuSlave.Region;
                ecuslave.CustomCodeVersionInstalled = _car.EcuSlave.CustomCodeVersionInstalled;
                ecuslave.CALID = _car.EcuSlave.CALID;
                ecuslave.CVN = _car.EcuSlave.CVN;
                ecuslave.SerialNo = _car.EcuSlave.SerialNo;
                ecuslave.ManufacturingDate = _car.EcuSlave.ManufacturingDate;
                ecuslave.IsActive = _car.EcuSlave.IsActive;
                ecuslave.ILevel = _car.EcuSlave.ILevel;
                ecuslave.A2Lstring = _car.EcuSlave.A2Lstring;
                ecuslave.BootctrlVersion = _car.EcuSlave.BootctrlVersion;
                ecuslave.FemtoUnlock = _car.EcuSlave.FemtoUnlock;
                ecuslave.ThirdPartyUnlock = _car.EcuSlave.ThirdPartyUnlock;
                ecuslave.ThirdPartyUnlockName = _car.EcuSlave.ThirdPartyUnlockName;
                c.EcuSlave = ecuslave;
            }

			return new ReadModuleCommandResult { Result = CommandResultType.Completed, ConnectedCar = c };
		}
	}
}

/*
 * Reads a car's DME module info over a car connection, keeps each module's patched-bootloader
 * state, checks the car's region and saves the car. It records the car's fingerprint as the
 * connected car. Connect reads the master module first, and reads the slave too when the master
 * reports dual ECUs. If any step fails, the stored fingerprint is cleared and the exception is
 * rethrown. GetConnectedCar looks up the car by the stored fingerprint.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using static DiagProtocolInterface.DiagProtocolBase;
using DortaVan.Flasher.Client.Logs;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.FlasherState;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using NLog;
using UNI_Flash;
using UNI_Flash.Utils;

namespace DortaVan.Flasher.Services.Cars;

public class RenvaTorDCANService : IDCANService
{
    /// <summary>
    /// Set by a successful Connect and cleared to null when Connect fails; null means no car is
    /// connected.
    /// </summary>
    public string ConnectedCarFingerprint { get; private set; }
    private readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private readonly IDataService _dataService;
    private readonly ICarsService _carsService;
    private readonly IDevModeAccessor _devModeAccessor;
    private readonly IAppContext _appContext;
    private readonly ICarConnectionService _carConnectionService;
    private readonly IUserDialogs _userDialogs;

    public RenvaTorDCANService(IDataService dataService, ICarsService carsService, IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IUserDialogs userDialogs)
    {
        _dataService = dataService;
        _carsService = carsService;
        _devModeAccessor = devModeAccessor;
        _appContext = appContext;
        _carConnectionService = carConnectionService;
        _userDialogs = userDialogs;
    }

    public void ChangeConnectedCar(string fingerprint)
    {
        ConnectedCarFingerprint = fingerprint;
    }

    public async Task<string> Connect(int? sgbdIndex = default, ICarConnection carConnection = null)
    {
        // An index of 0 is handled the same as passing no index.
        if (sgbdIndex == 0)
        {
            sgbdIndex = null;
        }

        // Only a connection opened here is disposed; a connection passed in by the caller stays
        // open for the caller to manage.
        var shouldDisposeCarConnection = carConnection == null;

        try
        {
            if (carConnection == null)
            {
                carConnection = await _carConnectionService.Connect(nameof(RenvaTorDCANService), false);
            }

            var moduleInfoMaster = await RenvaTorHelper.ReadVehicleInternal(_userDialogs,ModuleIds.DME_MASTER, sgbdIndex);
            UniFlashModuleInfo moduleInfoSlave = null;

            // Bootloader state is stored before the region check, so it is saved even when the
            // region check then throws.
            SaveOrUpdateModuleStateIfRequired(moduleInfoMaster);
            // A failed coding read yields null and does not stop the connect.
            var codingDataMaster = TryReadCodingData(moduleInfoMaster.ModuleInfo);
            byte[] codingDataSlave = null;

            EnsureCorrectRegion(moduleInfoMaster);

            if (moduleInfoMaster.ModuleInfo.dualEcus)
            {
                // The slave read uses the same SGBD index as the master.
                moduleInfoSlave = await RenvaTorHelper.ReadVehicleInternal(_userDialogs, ModuleIds.DME_SLAVE, sgbdIndex, shutdownKl15: false);
                SaveOrUpdateModuleStateIfRequired(moduleInfoSlave);
                codingDataSlave = TryReadCodingData(moduleInfoSlave.ModuleInfo);
                EnsureCorrectRegion(moduleInfoSlave);
            }

            // The fingerprint is set before the car is saved; if the save throws, the catch block
            // resets it to null.
            ChangeConnectedCar(moduleInfoMaster.Fingerprint);
            await _carsService.SaveAndMergeWithExistingCar(moduleInfoMaster, codingDataMaster, moduleInfoSlave, codingDataSlave);

            return moduleInfoMaster.Fingerprint;
        }
        catch (Exception e)
        {
            Logger.Error(e, "Connecting car error. Setting ConnectedCarFingerprint from [{ConnectedCarFingerprint}] to null", ConnectedCarFingerprint);
            ChangeConnectedCar(null);
            throw e;
        }
        finally
        {
            // Runs after both success and failure, so a connection opened here is always released.
            if (shouldDisposeCarConnection)
                carConnection?.Dispose();
        }
    }

    /// <summary>
    /// With no fingerprint stored, this returns null without querying the car store.
    /// </summary>
    public async Task<Car> GetConnectedCar() =>
        ConnectedCarFingerprint == null ? null : await _carsService.GetCarById(ConnectedCarFingerprint);

    /// <summary>
    /// Returns null after logging when reading the coding fails, so callers must allow for missing
    /// coding data.
    /// </summary>
    private byte[] TryReadCodingData(ModuleInfo moduleInfo)
    {
        try
        {
            return UniFlashHelper.ReadCoding(moduleInfo);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Coing data could not be retrieved");
        }

        return null;
    }

    private void SaveOrUpdateModuleStateIfRequired(UniFlashModuleInfo moduleInfo)
    {
        // Stored state is keyed by VIN and serial number. In boot mode the module's
        // patched-bootloader flag is taken from saved state; otherwise the module's own value
        // overwrites the saved one and is written back.
        var car = _dataService.Load(moduleInfo.ModuleInfo.VIN, moduleInfo.ModuleInfo.serialNo);
        if (moduleInfo.IsBootMode)
        {
            Logger.Info(
                "module is in boot-mode. cannot determine if patched bootloader is installed...\r\ntrying to obtain"
                + " information from previously saved state...\r\nsetting patched bootloader present to"
                + " {PatchedBootloaderPresent}...", car.PatchedBootloaderPresent);
            moduleInfo.PatchedBtldPresent = car.PatchedBootloaderPresent;
        }
        else
        {
            Logger.Info(
                "module is not in boot-mode and returned patched bootloader present is {PatchedBtldPresent}.\r\nsaving"
                + " state...", moduleInfo.PatchedBtldPresent);

            car.PatchedBootloaderPresent = moduleInfo.PatchedBtldPresent;

            _dataService.Save(moduleInfo.ModuleInfo.VIN, moduleInfo.ModuleInfo.serialNo, car);
        }
    }

    /// <summary>
    /// Invariant car access skips the check entirely. Otherwise a VIN and region the app context
    /// does not support raise VehicleNotSupportedException with UnsupportedRegion.
    /// </summary>
    private void EnsureCorrectRegion(UniFlashModuleInfo moduleInfo)
    {
        if (_appContext.HasInvariantCarAccess())
            return;

        if (!_appContext.SupportCar(moduleInfo.ModuleInfo.VIN, moduleInfo.ModuleInfo.Region.ToRegion()))
            throw new Models.VehicleNotSupportedException(VehicleNotSupportedException.ReasonType.UnsupportedRegion, moduleInfo);
    }
}

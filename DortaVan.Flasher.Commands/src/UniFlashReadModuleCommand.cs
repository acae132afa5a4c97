/*
 * Reads module information from the vehicle's main module, and from the second instance when that
 * reading reports dual ECUs, and turns it into a ReadModuleCommandResult. A caller awaits
 * ExecuteAsync and then reads GetResult. ExecuteAsync clears the stored result and runs on the
 * thread pool under a car connection that is disposed when the task ends. The stored result is
 * then one of three: the converted reading, a result built from the module info of a
 * VehicleNotSupportedException with its flag set to true, or an Error result carrying the
 * exception message.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using static DiagProtocolInterface.DiagProtocolBase;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Extensions;
using DortaVan.Flasher.Services.Models;
using NLog;
using UNI_Flash;

namespace DortaVan.Flasher.Commands;

public class UniFlashReadModuleCommand : IReadModuleCommand
{
    private readonly ICarConnectionService _carConnectionService;
    private readonly IDCANService _dCANService;
    private readonly IAppContext _appContext;
    private readonly IUserDialogs _userDialogs;
    private readonly IDevModeAccessor _devModeAccessor;

    public UniFlashReadModuleCommand(IDCANService dCANService, IDevModeAccessor devModeAccessor, IAppContext appContext, IUserDialogs userDialogs, ICarConnectionService carConnectionService)
    {
        _dCANService = dCANService;
        _devModeAccessor = devModeAccessor;
        _appContext = appContext;
        _userDialogs = userDialogs;
        _carConnectionService = carConnectionService;
    }

    /// <summary>
    /// Volatile because the thread-pool task writes it and GetResult may read it from another
    /// thread. Null before the first run and for the whole of each run.
    /// </summary>
    private volatile ReadModuleCommandResult? result;
    
    private readonly Logger logger = LogManager.GetCurrentClassLogger();

    public async Task ExecuteAsync() 
    {
        // Clearing first means GetResult returns null during a run rather than the previous run's
        // result.
        result = null;

        await Task.Run(async () => 
        {
            try
            {
                // This command asks for the master module, unlike the reset commands. The using
                // declaration disposes the connection whether the lambda returns or throws.
                using var carConnection = await _carConnectionService.Connect(nameof(UniFlashReadModuleCommand), needsMasterModule: true);

                // connectedCar may be null here. The null-conditional calls then pass null as the
                // fallback index.
                var connectedCar = await _dCANService.GetConnectedCar();

                //Main Module
                var moduleInfoMaster = await _userDialogs.ReadVehicleInternal(ModuleIds.UDS_INSTANCE, connectedCar?.GetFallbackSgbdIndex(), true, true, false);

                //Dual Ecu
                if(moduleInfoMaster.ModuleInfo.dualEcus)
                {
                    // Reads UDS_INSTANCE2 with the same flags as the main read. Both readings are
                    // merged into one result, and the method returns before the single-module path
                    // runs.
                    var moduleInfoSlave = await _userDialogs.ReadVehicleInternal(ModuleIds.UDS_INSTANCE2, connectedCar?.GetFallbackSgbdIndex(), true, true, false);
                    result = moduleInfoMaster.ToReadModuleResult(false, moduleInfoSlave);
                    return;
                }

                result = moduleInfoMaster.ToReadModuleResult(false, null);
                return;
            }
            catch (VehicleNotSupportedException vex)
            {
                // An unsupported vehicle still yields the module info carried by the exception.
                // The result is built from it with the first argument true rather than reported as
                // an error.
                result = vex.ModuleInfo.ToReadModuleResult(true, null);
            }
            catch (Exception ex)
            {
                // Every other failure, including a connection failure, is logged and becomes an
                // Error result with the exception message.
                logger.Error(ex);

                this.result = new() 
                {
                    Result = CommandResultType.Error,
                    Message = ex.Message,
                };
            }
        });
    }

    public ReadModuleCommandResult? GetResult()
    {
        return result;
    }

    /// <summary>
    /// Explicit interface implementation, so callers holding IFlasherCommand get the same stored
    /// object as the typed GetResult.
    /// </summary>
    CommandResult? IFlasherCommand.GetResult()
    {
        return GetResult();
    }
}

/*
 * Clears stored trouble codes from the master engine module, and also from the slave module on
 * cars with two, in a background task whose outcome is read later. ExecuteAsync connects, resolves
 * the car and switches the ignition on if needed. Then, for each target module in order, it
 * initializes the module and sends a clear request for every DTC group. The first module that
 * fails to initialize or clear throws, so later modules are not touched, and the catch turns the
 * failure into an Error result. GetResult returns the last stored result, or null before any run
 * has finished.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;
using DiagProtocolInterface;
using static DiagProtocolInterface.UDS_BMW;
using static DiagProtocolInterface.DiagProtocolBase;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic
{
    public class UniFlashClearDtcCommand : IClearDtcCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;

        /// <summary>
        /// Volatile so that a caller polling GetResult from another thread sees the latest result
        /// the background task wrote.
        /// </summary>
        private volatile CommandResult _lastResult;

        public UniFlashClearDtcCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
        {
            _devModeAccessor = devModeAccessor;
            _appContext = appContext;
            _carConnectionService = carConnectionService;
            _dCANService = dCANService;
        }

        public Task ExecuteAsync()
        {
            return Task.Run(async () =>
            {
                try
                {
                    // The connection is kept as conn because its Handler sends the per-module
                    // requests below. It is disposed when the block ends.
                    using (ICarConnection conn = await _carConnectionService.Connect("UniFlashClearDtcCommand", false))
                    {
                        var car = await _dCANService.GetConnectedCar();
                        // A false value means the ignition was off. The same value later decides
                        // whether the ignition is switched back off.
                        var ignitionState = RenvaTorHelper.GetIgnitionState();

                        if (ignitionState == false)
                        {
                            RenvaTorHelper.RetryIgnitionOnViaCas();
                        }

                        // The master always comes first. With DualEcus true the list becomes
                        // DME_MASTER then DME_SLAVE, so the loop runs twice.
                        var targetModules = new List<ModuleIds> { ModuleIds.DME_MASTER };

                        if (car.DualEcus)
                        {
                            Logger.Info("Clearing Slave DTC as well!");

                            targetModules.Add(ModuleIds.DME_SLAVE);
                        }

                        foreach (var module in targetModules)
                        {
                            Logger.Info("Clearing DTCs from module [{module}]...", module);

                            // Each module is initialized before its clear request. A false return
                            // throws and stops the whole command.
                            var res = conn.Handler.SimpleModuleInitialization(module, false, true);
                            if (!res)
                            {
                                Logger.Error("Error! " + AppResources.Flash_Msg_CouldNotInitModule);

                                throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);
                            }

                            // Any code other than UDS_NRC_NONE means the module did not accept the
                            // clear request, and the run stops with that message.
                            UDS_ErrorCodes err = conn.Handler.ClearDiagnosticInformation(0xdf, UDS_DtcGroup.DTC_GROUP_ALL);
                            if (err != UDS_ErrorCodes.UDS_NRC_NONE)
                            {
                                Logger.Error("Could not ClearDiagnosticInformation funktional ALL modules AllDTC");

                                throw new Exception(AppResources.Flash_Msg_CouldNotClearDtcs);
                            }

                            Logger.Info("Module [{moduleId}] DTC cleared!", module);
                        }

                        if (ignitionState == false)
                        {
                            RenvaTorHelper.RetryIgnitionOffViaCas();
                        }

                        // Reached only if every module in the list cleared without error.
                        _lastResult = new CommandResult
                        {
                            Message = AppResources.Flasg_Msg_AllDtcsCleared,
                            Result = CommandResultType.Completed,
                        };
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error!");

                    _lastResult = new CommandResult
                    {
                        Message = ex.Message,
                        Result = CommandResultType.Error,
                    };
                }
            });
        }

        public CommandResult GetResult()
        {
            return _lastResult;
        }
    }
}

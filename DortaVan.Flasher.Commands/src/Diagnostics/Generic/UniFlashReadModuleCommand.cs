/*
 * Reads identification data of the engine ECU, and of the slave ECU when the master reports dual
 * ECUs, and turns it into a ReadModuleCommandResult that GetResult returns. ExecuteAsync clears
 * the previous result, holds a car connection for the whole read, switches ignition on if it was
 * off and back off afterwards, and calls RenvaTorHelper.ReadVehicleInternal once per module. A
 * VehicleNotSupportedException still yields a module result from the info it carries, and any
 * other exception yields an Error result; nothing is thrown to the caller.
 */
using Acr.UserDialogs;
using static DiagProtocolInterface.DiagProtocolBase;
using DortaVan.Ecu.Engine;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using Newtonsoft.Json;
using NLog;
using System;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic
{
    /// <summary>
    /// Class UniFlashReadModuleCommand.
    /// Implements the <see cref="DortaVan.Flasher.Commands.IFlasherCommand" />
    /// </summary>
    /// <seealso cref="DortaVan.Flasher.Commands.IFlasherCommand" />
    public class UniFlashReadModuleCommand : IReadModuleCommand
    {
        private readonly IDCANService _dCANService;
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set on the Task.Run task and read by GetResult from the caller's thread; volatile keeps
        /// the latest write visible there.
        /// </summary>
        private volatile ReadModuleCommandResult result;
        private readonly IAppContext _appContext;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IEngineMetadataResolver _engineMetadataResolver;
        private readonly IUserDialogs _userDialogs;

        /// <summary>
        /// Initializes a new instance of the <see cref="UniFlashReadModuleCommand"/> class.
        /// </summary>
        /// <param name="dCANService">The d can service.</param>
        /// <param name="devModeAccessor">The dev mode accessor.</param>
        /// <param name="appContext">The application context.</param>
        /// <param name="userDialogs">The user dialogs.</param>
        /// <param name="carConnectionService">The car connection service.</param>
        /// <param name="engineMetadataResolver">The engine metadata resolver.</param>
        public UniFlashReadModuleCommand(IDCANService dCANService, IDevModeAccessor devModeAccessor, IAppContext appContext, IUserDialogs userDialogs,
            ICarConnectionService carConnectionService, IEngineMetadataResolver engineMetadataResolver)
        {
            _dCANService = dCANService;
            _devModeAccessor = devModeAccessor;
            _appContext = appContext;
            _userDialogs = userDialogs;
            _carConnectionService = carConnectionService;
            _engineMetadataResolver = engineMetadataResolver;
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public async Task ExecuteAsync()
        {
            // Cleared before the task starts, so GetResult returns null while this run is in
            // progress rather than an earlier outcome.
            result = null;
            await Task.Run(async () =>
            {
                try
                {
                    // The connection is disposed when the block ends, including when a read
                    // throws.
                    using (await _carConnectionService.Connect(nameof(UniFlashReadModuleCommand)))
                    {

                        var car = await _dCANService.GetConnectedCar();

                        // Captured once, so ignition is switched off again only when this command
                        // switched it on.
                        var ignitionIsOn = RenvaTorHelper.GetIgnitionState();
                        if (!ignitionIsOn)
                        {
                            RenvaTorHelper.RetryIgnitionOnViaCas();
                        }

                        // Both reads pass enforceRead and disableConnectedVehicleMatch as true,
                        // and the programming check runs only in developer context; if no car is
                        // returned, car?. passes a null fallback index.
                        var moduleInfoMaster = await RenvaTorHelper.ReadVehicleInternal(_engineMetadataResolver, _userDialogs, ModuleIds.DME_MASTER,
                            car?.GetFallbackSgbdIndex(), enforceRead: true, disableConnectedVehicleMatch: true, isShadow: false,
                            enableProgrammingCheck: _appContext.IsDeveloper());
                        UniFlashModuleInfo moduleInfoSlave = null;
                        // The dual-ECU decision here comes from the master's module info, not from
                        // the connected car's DualEcus flag.
                        if (moduleInfoMaster.ModuleInfo.dualEcus)
                        {
                            moduleInfoSlave = await RenvaTorHelper.ReadVehicleInternal(_engineMetadataResolver, _userDialogs, ModuleIds.DME_SLAVE,
                                car?.GetFallbackSgbdIndex(),
                                enforceRead: true, disableConnectedVehicleMatch: true, isShadow: false,
                                enableProgrammingCheck: _appContext.IsDeveloper());

                            // Both branches build the result from the master info; the slave info,
                            // or null, is passed along with it.
                            result = moduleInfoMaster.ToReadModuleResult(isShadow: false, moduleInfoSlave: moduleInfoSlave);
                        }
                        else
                            result = moduleInfoMaster.ToReadModuleResult(isShadow: false, moduleInfoSlave: null);



                        if (!ignitionIsOn)
                        {
                            RenvaTorHelper.RetryIgnitionOffViaCas();
                        }
                    }
                }
                catch (VehicleNotSupportedException vnsEx)
                {
                    // An unsupported vehicle is not reported as an error: the module info carried
                    // by the exception becomes the result, built with isShadow set to true.
                    result = vnsEx.ModuleInfo.ToReadModuleResult(isShadow: true, moduleInfoSlave: null);
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    result = new ReadModuleCommandResult()
                    {
                        Result = CommandResultType.Error,
                        Message = ex.Message
                    };
                }
            });
        }

        /// <summary>
        /// Gets the result of this command execution.
        /// </summary>
        /// <returns>ReadModuleCommandResult.</returns>
        public ReadModuleCommandResult GetResult()
        {
            return result;
        }

        /// <summary>
        /// Explicit IFlasherCommand implementation returning the same typed result as the base
        /// CommandResult type.
        /// </summary>
        CommandResult IFlasherCommand.GetResult()
        {
            return GetResult();
        }
    }
}

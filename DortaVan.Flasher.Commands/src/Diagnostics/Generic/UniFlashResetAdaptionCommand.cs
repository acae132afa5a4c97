/*
 * Resets engine-module adaptation values over a diagnostic connection for the options a caller
 * selected. A caller passes option labels to Init, awaits ExecuteAsync, then reads GetResult.
 * ExecuteAsync opens a car connection and switches the ignition on if it was off. It initializes
 * DME_MASTER, and also DME_SLAVE on cars with DualEcus, then starts two UDS routines per selected
 * option on each module. Any failure becomes an Error result rather than an exception, so the
 * returned task completes normally either way.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Localization.Resources;
using NLog;
using UNI_Flash;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic;

public class UniFlashResetAdaptionCommand : IResetAdaptationCommand
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly IDevModeAccessor _devModeAccessor;
    private readonly IAppContext _appContext;
    private readonly ICarConnectionService _carConnectionService;
    private readonly IDCANService _dCANService;

    /// <summary>
    /// ExecuteAsync writes this on a thread-pool thread and GetResult reads it on the caller's
    /// thread, hence volatile. It is null until a first run finishes. During a new run it still
    /// holds the previous run's result, because it is only assigned at the end.
    /// </summary>
    private volatile CommandResult _lastResult;
    /// <summary>
    /// Starts empty, so a run without Init only connects and initializes the modules, then reports
    /// success without resetting anything.
    /// </summary>
    private IEnumerable<string> _customOptions = new List<string>();

    public UniFlashResetAdaptionCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
    {
        _devModeAccessor = devModeAccessor;
        _appContext = appContext;
        _carConnectionService = carConnectionService;
        _dCANService = dCANService;
    }

    /// <summary>
    /// The work runs inside Task.Run. The catch turns every failure into _lastResult instead of
    /// faulting the returned task, so callers must check GetResult rather than catch exceptions.
    /// </summary>
    public Task ExecuteAsync()
    {
        Logger.Info("execute reset adaptions...");
        return Task.Run(async () =>
        {
            try
            {
                // Disposed when the lambda leaves this scope, whether the run succeeds or throws,
                // so the connection is closed on every path.
                using var conn = await _carConnectionService.Connect(nameof(UniFlashResetAdaptionCommand), false);
                var car = await _dCANService.GetConnectedCar();
                // Remembered so that only an ignition switched on here is switched off again
                // afterwards; an ignition that was already on is left on.
                var wasIgnitionOn = RenvaTorHelper.GetIgnitionState();
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOnViaCas();
                }
                // Modules are handled in list order, so on a DualEcus car DME_MASTER is always
                // processed before DME_SLAVE.
                var modules = new List<ModuleIds>{ModuleIds.DME_MASTER};
                if (car.DualEcus)
                {
                    Logger.Info("Reset adaptions on Slave as well!");
                    modules.Add(ModuleIds.DME_SLAVE);
                }
                foreach (var module in modules)
                {
                    Logger.Info("Resetting adaptions on module [{module}]...", module);
                    // A module must be initialized before its routines are sent. A failed
                    // initialization aborts the whole run, including modules not yet reached.
                    if (!conn.Handler.SimpleModuleInitialization(module, false, true))
                    {
                        Logger.Error("Error! " + AppResources.Flash_Msg_CouldNotInitModule);
                        throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);
                    }

                    // The option sequence is enumerated once per module, so on a DualEcus car each
                    // option is applied twice, once per module. A label listed twice repeats both
                    // routine calls. A null sequence throws here and ends as an Error result.
                    foreach (var customOption in _customOptions)
                    {
                        Logger.Info("resetting {customOption}...", customOption);
                        byte[] reset = null;
                        byte[] identifier = null;
                        // Labels are compared for exact equality with the current AppResources
                        // strings, so callers should pass the strings returned by
                        // GetCustomOptions.
                        if (customOption == AppResources.Adaptions_Options_MixtureAdaptions)
                        {
                            identifier = new byte[]
                            {
                                0x01, 0x48, 0x00
                            };
                            reset = new byte[]
                            {
                                0x2E, 0x84, 0x00
                            };
                        }
                        else if (customOption == AppResources.Adaptions_Options_Vanos)
                        {
                            identifier = new byte[]
                            {
                                0x00, 0x00, 0x00
                            };
                            reset = new byte[]
                            {
                                0x00, 0x00, 0x80
                            };
                        }
                        else if (customOption == AppResources.Adaptions_Options_FuelSystem)
                        {
                            identifier = new byte[]
                            {
                                0x11, 0x78, 0x00
                            };
                            reset = new byte[]
                            {
                                0x02, 0x10, 0x00
                            };
                        }
                        else if (customOption == AppResources.Adaptions_Options_ValvetronicLift)
                        {
                            identifier = new byte[]
                            {
                                0x04, 0x00, 0x00
                            };
                            reset = new byte[]
                            {
                                0x00, 0x01, 0x00
                            };
                        }
                        else if (customOption == AppResources.Adaptions_Options_IncrementWheel)
                        {
                            identifier = new byte[]
                            {
                                0x00, 0x00, 0x02
                            };
                            reset = new byte[]
                            {
                                0x00, 0x00, 0x00
                            };
                        }

                        // An unrecognized label leaves both arrays null and is skipped silently:
                        // no routine is sent and no error is raised.
                        if (reset != null && identifier != null)
                        {
                            // The reset routine starts first with the option's reset bytes, then
                            // the readiness routine with its identifier bytes. Both go through the
                            // static DortaVanCore._UDSDiagIf, not conn.Handler. Any response other
                            // than UDS_NRC_NONE stops the run at this option, so the remaining
                            // options and modules are skipped.
                            if (DortaVanCore._UDSDiagIf.RoutineControl(UDS_RoutineAction.start_Routine, UDS_RoutineIdentifier.resetMotronicAdaption, reset) != UDS_ErrorCodes.UDS_NRC_NONE)
                            {
                                Logger.Error("Error! " + AppResources.Adaptions_Reset_Error);
                                throw new Exception(AppResources.Adaptions_Reset_Error);
                            }
                            if (DortaVanCore._UDSDiagIf.RoutineControl(UDS_RoutineAction.start_Routine, UDS_RoutineIdentifier.motronicAdaptionReadiness, identifier) != UDS_ErrorCodes.UDS_NRC_NONE)
                            {
                                Logger.Error("Error! " + AppResources.Adaptions_Reset_Error);
                                throw new Exception(AppResources.Adaptions_Reset_Error);  
                            }
                        }
                    }
                    Logger.Info("Module [{moduleId}] adaptions reset!", module);
                }
                // Reached only after every module and option succeeded.
                if (!wasIgnitionOn)
                {
                    RenvaTorHelper.RetryIgnitionOffViaCas();
                }
                _lastResult = new CommandResult
                {
                    Message = AppResources.Adaptions_Reset_Success,
                    Result = CommandResultType.Completed
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error!");
                _lastResult = new CommandResult
                {
                    Message = ex.Message,
                    Result = CommandResultType.Error
                };
            }
        });
    }

    /// <summary>
    /// Returns a new array on each call, in the same order ExecuteAsync tests the labels. These are
    /// the exact strings Init must receive for an option to take effect.
    /// </summary>
    public IReadOnlyList<string> GetCustomOptions()
    {
        return new string[]
        {
            AppResources.Adaptions_Options_MixtureAdaptions,
            AppResources.Adaptions_Options_Vanos,
            AppResources.Adaptions_Options_FuelSystem,
            AppResources.Adaptions_Options_ValvetronicLift,
            AppResources.Adaptions_Options_IncrementWheel
        };
    }

    public CommandResult GetResult()
    {
        return _lastResult;
    }

    /// <summary>
    /// Replaces any earlier selection. The sequence is stored by reference and only read when
    /// ExecuteAsync runs, so changes made to a passed list before then still take effect.
    /// </summary>
    public void Init(IEnumerable<string> customOptions)
    {
        _customOptions = customOptions;
    }
}

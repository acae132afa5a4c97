/*
 * Resets the adaptation values the caller chose, on the main module and, when the connected car
 * reports dual ECUs, on the second instance as well. The caller takes the option labels from
 * GetCustomOptions, passes the chosen ones to Init, awaits ExecuteAsync and then reads GetResult.
 * For each module the handler is initialized. Then, for each recognized option, two routines are
 * started in order: AdjustWheelMode and then AdjustAdjustOffsets, each with a three-byte payload
 * picked by the option. The first failure ends the whole run as an Error result with its message.
 * Otherwise the run stores a Completed result.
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

namespace DortaVan.Flasher.Commands;

public class UniFlashResetAdaptionCommand : IResetAdaptationCommand
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IDevModeAccessor _devModeAccessor;
    private readonly IAppContext _appContext;
    private readonly ICarConnectionService _carConnectionService;
    private readonly IDCANService _dCANService;

    public UniFlashResetAdaptionCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
    {
        _devModeAccessor = devModeAccessor;
        _appContext = appContext;
        _carConnectionService = carConnectionService;
        _dCANService = dCANService;
    }

    /// <summary>
    /// Volatile because the task writes it while GetResult reads it. It is not cleared when a run
    /// starts, so during a second run GetResult still returns the previous outcome.
    /// </summary>
    private volatile CommandResult? _lastResult;
    /// <summary>
    /// Empty by default. Without an Init call, each module is only initialized, no routine runs,
    /// and the run still ends Completed.
    /// </summary>
    private IEnumerable<string> _customOptions = new List<string>();

    public Task ExecuteAsync()
    {
        Logger.Info("execute reset adaptions...");

        return Task.Run(async () =>
        {
            try
            {
                // No master module is required. The connection is disposed when the lambda exits,
                // including when it throws.
                using var conn = await _carConnectionService.Connect(nameof(UniFlashResetAdaptionCommand), needsMasterModule: false);

                var connectedCar = await _dCANService.GetConnectedCar();


                //Main Module
                List<ModuleIds> moduleIds = new List<ModuleIds>() { ModuleIds.UDS_INSTANCE };
                // connectedCar is used without a null check. If GetConnectedCar returns null, the
                // NullReferenceException ends the run as an Error result.
                if (connectedCar.DualEcus)
                {
                    Logger.Info("Reset adaptions on Slave as well!");

                    moduleIds.Add(ModuleIds.UDS_INSTANCE2);
                }

                // Modules are handled in list order, main first. A failure on the main module
                // means the second one is never initialized.
                foreach (var moduleId in moduleIds)
                {
                    Logger.Info("Resetting adaptions on module [{module}]...", moduleId);
                    
                    // A false return from Initialize aborts the run before any routine is sent to
                    // this module.
                    if (!conn.Handler.Initialize(moduleId, false, true))
                    {
                        throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);
                    }
                    
                    // _customOptions is enumerated again for each module. An option equal to none
                    // of the labels below leaves both payloads null and is skipped without any
                    // error.
                    foreach (var customOption in _customOptions)
                    {
                        Logger.Info("resetting {customOption}...", customOption);

                        byte[]? wheelModeData = null;
                        byte[]? adjustmentData = null;

                        // C# string equality is ordinal and case-sensitive. Only strings equal to
                        // the current AppResources labels, as returned by GetCustomOptions, match.
                        if (customOption == AppResources.Adaptions_Options_MixtureAdaptions)
                        {
                            adjustmentData = new byte[] { 0x01, 0x48, 0x00 };
                            wheelModeData = new byte[] { 0x2E, 0x84, 0x00 };
                        }
                        else if (customOption == AppResources.Adaptions_Options_Vanos)
                        {
                            adjustmentData = new byte[] { 0x00, 0x00, 0x00 };
                            wheelModeData = new byte[] { 0x00, 0x00, 0x80 };
                        }
                        else if (customOption == AppResources.Adaptions_Options_FuelSystem)
                        {
                            adjustmentData = new byte[] { 0x11, 0x78, 0x00 };
                            wheelModeData = new byte[] { 0x02, 0x10, 0x00 };
                        }
                        else if (customOption == AppResources.Adaptions_Options_ValvetronicLift)
                        {
                            adjustmentData = new byte[] { 0x04, 0x00, 0x00 };
                            wheelModeData = new byte[] { 0x00, 0x01, 0x00 };
                        }
                        else if (customOption == AppResources.Adaptions_Options_IncrementWheel)
                        {
                            adjustmentData = new byte[] { 0x00, 0x00, 0x02 };
                            wheelModeData = new byte[] { 0x00, 0x00, 0x00 };
                        }

                        // Every recognized branch sets both arrays together, so this test is true
                        // exactly for recognized options.
                        if (wheelModeData != null && adjustmentData != null)
                        {
                            // These calls go through the static DortaVanCore._UDSDiagIf rather
                            // than conn.Handler, and no module id is passed to them.
                            var resultWheel = DortaVanCore._UDSDiagIf.RoutineControl(
                                UDS_RoutineAction.UDS_RT_START, 
                                UDS_RoutineIdentifier.UDS_RT_AdjustWheelMode, 
                                wheelModeData);

                            // The offsets routine is sent only after the wheel-mode routine
                            // returns ERR_OK.
                            if (resultWheel != UDS_ErrorCodes.ERR_OK)
                            {
                                throw new Exception(AppResources.Adaptions_Reset_Error);
                            }

                            var resultAdjust = DortaVanCore._UDSDiagIf.RoutineControl(
                                UDS_RoutineAction.UDS_RT_START,
                                UDS_RoutineIdentifier.UDS_RT_AdjustAdjustOffsets,
                                adjustmentData);

                            // A non-OK result here throws after the wheel-mode routine has already
                            // succeeded for this option.
                            if (resultAdjust != UDS_ErrorCodes.ERR_OK)
                            {
                                throw new Exception(AppResources.Adaptions_Reset_Error);
                            }
                        }

                    }

                    Logger.Info("Module [{moduleId}] adaptions reset!", moduleId);
                }

                // Reached only after every module and every recognized option succeeded.
                _lastResult = new CommandResult() 
                { 
                    Message = AppResources.Adaptions_Reset_Success,
                    Result = CommandResultType.Completed,
                };
            }
            catch (Exception ex)
            {
                // Failures are not logged here. Only the message reaches the caller, through
                // GetResult.
                _lastResult = new CommandResult
                {
                    Message = ex.Message,
                    Result = CommandResultType.Error
                };
            }

        });
    }

    /// <summary>
    /// Returns a new array on each call, in a fixed order. These are the exact strings that
    /// ExecuteAsync compares against.
    /// </summary>
    public IReadOnlyList<string>? GetCustomOptions()
    {
        return new string[] {
            AppResources.Adaptions_Options_MixtureAdaptions,
            AppResources.Adaptions_Options_Vanos,
            AppResources.Adaptions_Options_FuelSystem,
            AppResources.Adaptions_Options_ValvetronicLift,
            AppResources.Adaptions_Options_IncrementWheel
        };
    }

    public CommandResult? GetResult()
    {
        return _lastResult;
    }
    
    /// <summary>
    /// Stores the caller's sequence itself, not a copy, and it is enumerated lazily during
    /// ExecuteAsync. Passing null makes the foreach throw, which ends the run as an Error result.
    /// </summary>
    public void Init(IEnumerable<string> customOptions)
    {
        _customOptions = customOptions;
    }
}

/*
 * Reads diagnostic trouble codes from the engine ECU, and from a second one when the car reports
 * dual ECUs, while holding one car connection, then stores the outcome for GetResult. ExecuteAsync
 * runs everything on a Task.Run task: it loads the description list for the car's calibration,
 * switches ignition on if needed, reads core and shadow codes per module, formats each code as six
 * hex digits with a description from GetTextAsync, and switches ignition back off. Any exception
 * inside the task becomes an Error result instead of propagating to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DiagProtocolInterface;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.CustomCode.Options.DTC.Models;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Localization.Resources;
using NLog;
using DtcCode = DortaVan.Flasher.Commands.Models.DtcCode;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic
{
    public class UniFlashReadDtcCommand : IReadDtcCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        private readonly IDtcCodesResolver _dtcCodesResolver;

        /// <summary>
        /// Written by the background task and read by GetResult from another thread; volatile makes
        /// the latest assigned result visible there. It stays null until the first run finishes.
        /// </summary>
        private volatile ReadDtcCommandResult _lastResult;

        public UniFlashReadDtcCommand(ICarConnectionService carConnectionService, IDCANService dCANService, IDtcCodesResolver dtcCodesResolver)
        {
            _carConnectionService = carConnectionService;
            _dCANService = dCANService;
            _dtcCodesResolver = dtcCodesResolver;
        }

        public Task ExecuteAsync()
        {
            return Task.Run(async () =>
            {
                try
                {
                    // Disposing the connection at the end of the using block releases it,
                    // including when a read throws.
                    using (var connection = await _carConnectionService.Connect(nameof(UniFlashReadDtcCommand)))
                    {
                        var allDtcCodes = new List<DtcCode>();

                        var car = await _dCANService.GetConnectedCar();

                        // Lookup list for the master ECU's A2L string; GetTextAsync searches it
                        // for every core and shadow code of both modules.
                        var dtcCodesList = await _dtcCodesResolver.GetAllDtcCodesAsync(car.EcuMaster.A2Lstring);

                        // The state is captured once, so the same flag decides below whether
                        // ignition is switched off again after reading.
                        var ignitionIsOn = RenvaTorHelper.GetIgnitionState();
                        if (!ignitionIsOn)
                        {
                            RenvaTorHelper.RetryIgnitionOnViaCas();
                        }

                        var modulesToRead = new List<ModuleIds>
                        {
                            ModuleIds.DME_MASTER
                        };

                        // The slave DME is added from the connected car's DualEcus flag; the
                        // master is always read first.
                        if (car.DualEcus)
                        {
                            Logger.Info("Reading Slave DTC as well!");
                            modulesToRead.Add(ModuleIds.DME_SLAVE);
                        }

                        foreach (var moduleId in modulesToRead)
                        {
                            Logger.Info("Reading DTC from module [{module}]...", moduleId);

                            // The handler is pointed at the module before ReadDtc, because ReadDtc
                            // itself takes no module argument.
                            connection.Handler.UpdateActiveModuleId(moduleId);
                            if (connection.Handler.ReadDtc(out var moduleDtcs_core, out var moduleDtcs_shadow) != UDS_ErrorCodes.UDS_NRC_NONE)
                            {
                                Logger.Info("Error - Could not read DTC from module [{moduleId}]", moduleId);

                                // A failed read is fatal only if nothing has been collected yet. A
                                // master failure always throws, and a slave failure throws if the
                                // master returned zero codes; if the master returned codes, the
                                // slave failure is only logged.
                                if (allDtcCodes.Count() < 1)
                                {
                                    Logger.Error($"Error! {AppResources.Flash_Msg_CouldNotReadDTC}");
                                    throw new Exception(AppResources.Flash_Msg_CouldNotReadDTC);
                                }
                            }
                            else
                            {
                                // Slave codes get a localized prefix in Code so they stay
                                // distinguishable in the combined list; master codes get none.
                                var moduleDtcPrefix = moduleId.Equals(ModuleIds.DME_SLAVE) ? AppResources.ReadDtc_SlaveDme : string.Empty;

                                foreach (var core in moduleDtcs_core)
                                {
                                    // Example: a core value of 0x1A2B3 is formatted as "01A2B3",
                                    // and GetTextAsync looks it up as "0x0001A2B3".
                                    allDtcCodes.Add(new DtcCode
                                    {
                                        Code = $"{moduleDtcPrefix}{core:X6}",
                                        Description = await GetTextAsync(dtcCodesList, $"{core:X6}")
                                    });
                                }

                                foreach (var shadow in moduleDtcs_shadow)
                                {
                                    var _dtc = new DtcCode
                                    {
                                        Code = $"{moduleDtcPrefix}{shadow:X6}",
                                    };

                                    // Shadow codes use the same Code format, but their description
                                    // is prefixed with the localized shadow marker.
                                    var _dtcDescriptionPrefix = AppResources.ReadDtc_ShadowCode;
                                    var _dtcDescription = await GetTextAsync(dtcCodesList, $"{shadow:X6}");
                                    _dtc.Description = $"{_dtcDescriptionPrefix}{_dtcDescription}";
                                    allDtcCodes.Add(_dtc);
                                }
                            }

                            Logger.Info("Finished reading [{moduleDtcs_core.Length}] Core DTC codes and [{moduleDtcs_shadow.Length}] Shadow DTC codes from module [{moduleId}]!", moduleDtcs_core.Length, moduleDtcs_shadow.Length, moduleId);
                        }

                        if (!ignitionIsOn)
                        {
                            RenvaTorHelper.RetryIgnitionOffViaCas();
                        }

                        // The count covers master and slave codes, core and shadow together.
                        var finalMessage = $"{AppResources.Flash_Msg_Found} {allDtcCodes.Count()} {AppResources.Flash_Msg_DTCs}!";
                        _lastResult = new ReadDtcCommandResult
                        {
                            Result = CommandResultType.Completed,
                            Codes = allDtcCodes,
                            Message = finalMessage
                        };

                        Logger.Info("Finished reading all ECU DTCs. [{message}]", finalMessage);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error!");
                    _lastResult = new ReadDtcCommandResult
                    {
                        Message = ex.Message,
                        Result = CommandResultType.Error
                    };
                }
            });
        }

        /// <summary>
        /// Turns a six-digit hex code into its description: it left-pads to eight digits and adds
        /// "0x", so "01A2B3" becomes "0x0001A2B3", then takes the first entry whose Code matches
        /// ignoring case. Returns "-" for an empty input, for no match, or for a match with an
        /// empty description.
        /// </summary>
        private async Task<string> GetTextAsync(List<DortaVan.CustomCode.Options.DTC.Models.DtcCode> codes, string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                Logger.Info("DTC not available in lookup table.");
                return "-";
            }

            code = $"0x{code.PadLeft(8, '0')}";
            var result = codes.FirstOrDefault(x => x.Code.Equals(code, StringComparison.InvariantCultureIgnoreCase));
            if (string.IsNullOrEmpty(result?.Description))
            {
                Logger.Info("DTC not available in lookup table.");
                return "-";
            }
            return result.Description;
        }

        public ReadDtcCommandResult GetResult()
        {
            return _lastResult;
        }

        /// <summary>
        /// Explicit IFlasherCommand implementation that returns the same typed result through the
        /// base CommandResult type.
        /// </summary>
        CommandResult IFlasherCommand.GetResult()
        {
            return GetResult();
        }

    }
}

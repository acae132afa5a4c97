/*
 * Reads and writes custom-code feature values on a connected car's ECU, using one injected read
 * command and one set command per feature. GetAllLocatorsAsync must run first. It fetches the
 * locator records for the installed custom-code version and A2L string, keeps two shared
 * confirmation locators in fields, and builds the list of feature locators that this version asks
 * for and that carry an address. Each public Read or Set method looks up its feature's locator in
 * that list and gives it to its command, together with the value and the two shared locators for
 * writes. It runs the command under an optional loading dialog and returns the command's result.
 * The bulk methods call every reader, or every setter, in turn with dialogs and alerts turned off,
 * then merge the messages of the calls that completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DortaVan.CustomCode;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Models;
using DortaVan.Localization.Resources;
using NLog;

namespace DortaVan.Flasher.Commands
{
    public class CustomCodeDiagnosticServices : ICustomCodeDiagnosticServices
    {
        /// <summary>
        /// One NLog logger shared by all instances of the class. It records missing locators and
        /// the merged results of the bulk read and write.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #region Constructor

        /// <summary>
        /// Source of locator records, queried by installed custom-code version and A2L string in
        /// GetAllLocatorsAsync.
        /// </summary>
        private readonly ILoggerDefinitionLocatorTemplateRepository _locatorRepository;

        /// <summary>
        /// Feature locators that passed validation in the last GetAllLocatorsAsync call. It stays
        /// null until that call runs, and GetTargetLocatorAsync queries it with LINQ, so every Read
        /// or Set method needs GetAllLocatorsAsync to have run first on this instance.
        /// </summary>
        private List<LoggerDefinitionLocatorRecord> _supportedCustomCodeFeatureLocators;
        /// <summary>
        /// Shared locator named CustomCode_Active_Config_DID, handed to every set command together
        /// with its feature locator. It is null when no record with that code and a non-zero
        /// address was found.
        /// </summary>
        private LoggerDefinitionLocatorRecord _targetLocator_Active_Config_DID;
        /// <summary>
        /// Shared locator named CustomCode_Confirm_Positive, handed to every set command beside the
        /// Active_Config_DID locator. It is null when no usable record was found.
        /// </summary>
        private LoggerDefinitionLocatorRecord _targetLocator_Confirm_Positive;

        /// <summary>
        /// Used both for missing-address alerts and for the loading overlays that wrap command
        /// execution.
        /// </summary>
        private readonly IUserDialogs _userDialogs;

        /// <summary>
        /// Runs on its own and takes no locator, unlike the feature commands below.
        /// </summary>
        private readonly ISaveEepromCommand _saveEepromCommand;

        /// <summary>
        /// Read and set commands are held as fields and reused for every call. Each call sets the
        /// command's target, and for writes its value, just before ExecuteAsync, then reads
        /// GetResult from the same instance.
        /// </summary>
        private readonly IReadBurbleSlotCommand _readBurbleSlotCommand;
        private readonly ISetBurbleSlotCommand _setBurbleSlotCommand;

        private readonly IReadAntilagStandingRpmSetpointCommand _readAntilagStandingRpmSetpointCommand;
        private readonly ISetAntilagStandingRpmSetpointCommand _setAntilagStandingRpmSetpointCommand;

        private readonly IReadEthanolOverrideStatusCommand _readEthanolOverrideStatusCommand;
        private readonly ISetEthanolOverrideStatusCommand _setEthanolOverrideStatusCommand;

        private readonly IReadEthanolOverrideValueCommand _readEthanolOverrideValueCommand;
        private readonly ISetEthanolOverrideValueCommand _setEthanolOverrideValueCommand;

        private readonly IReadExhaustFlapOtfStatusCommand _readExhaustFlapOtfStatusCommand;
        private readonly ISetExhaustFlapOtfStatusCommand _setExhaustFlapOtfStatusCommand;

        private readonly IReadMaxCoolingStatusCommand _readMaxCoolingStatusCommand;
        private readonly ISetMaxCoolingStatusCommand _setMaxCoolingStatusCommand;

        private readonly IReadSwitchableMapSlotCommand _readSwitchableMapSlotCommand;
        private readonly ISetSwitchableMapSlotCommand _setSwitchableMapSlotCommand;

        private readonly IReadValetModeStatusCommand _readValetModeStatusCommand;
        private readonly ISetValetModeStatusCommand _setValetModeStatusCommand;

        /// <summary>
        /// Stores the repository, dialog service and all command instances without checks. Locator
        /// state is filled later by GetAllLocatorsAsync, not here.
        /// </summary>
        public CustomCodeDiagnosticServices(
            ILoggerDefinitionLocatorTemplateRepository locatorRepository,

            IUserDialogs userDialogs,

            ISaveEepromCommand saveEepromCommand,

            IReadBurbleSlotCommand readBurbleSlotCommand,
            ISetBurbleSlotCommand setBurbleSlotCommand,

            IReadAntilagStandingRpmSetpointCommand readAntilagStandingRpmSetpointCommand,
            ISetAntilagStandingRpmSetpointCommand setAntilagStandingRpmSetpointCommand,

            IReadEthanolOverrideStatusCommand readEthanolOverrideStatusCommand,
            ISetEthanolOverrideStatusCommand setEthanolOverrideStatusCommand,

            IReadEthanolOverrideValueCommand readEthanolOverrideValueCommand,
            ISetEthanolOverrideValueCommand setEthanolOverrideValueCommand,

            IReadExhaustFlapOtfStatusCommand readExhaustFlapOtfStatusCommand,
            ISetExhaustFlapOtfStatusCommand setExhaustFlapOtfStatusCommand,

            IReadMaxCoolingStatusCommand readMaxCoolingStatusCommand,
            ISetMaxCoolingStatusCommand setMaxCoolingStatusCommand,

            IReadSwitchableMapSlotCommand readSwitchableMapSlotCommand,
            ISetSwitchableMapSlotCommand setSwitchableMapSlotCommand,

            IReadValetModeStatusCommand readValetModeStatusCommand,
            ISetValetModeStatusCommand setValetModeStatusCommand)
        {
            _locatorRepository = locatorRepository;
            _userDialogs = userDialogs;

            _saveEepromCommand = saveEepromCommand;

            _readBurbleSlotCommand = readBurbleSlotCommand;
            _setBurbleSlotCommand = setBurbleSlotCommand;

            _readAntilagStandingRpmSetpointCommand = readAntilagStandingRpmSetpointCommand;
            _setAntilagStandingRpmSetpointCommand = setAntilagStandingRpmSetpointCommand;

            _readEthanolOverrideStatusCommand = readEthanolOverrideStatusCommand;
            _setEthanolOverrideStatusCommand = setEthanolOverrideStatusCommand;

            _readEthanolOverrideValueCommand = readEthanolOverrideValueCommand;
            _setEthanolOverrideValueCommand = setEthanolOverrideValueCommand;

            _readExhaustFlapOtfStatusCommand = readExhaustFlapOtfStatusCommand;
            _setExhaustFlapOtfStatusCommand = setExhaustFlapOtfStatusCommand;

            _readMaxCoolingStatusCommand = readMaxCoolingStatusCommand;
            _setMaxCoolingStatusCommand = setMaxCoolingStatusCommand;

            _readSwitchableMapSlotCommand = readSwitchableMapSlotCommand;
            _setSwitchableMapSlotCommand = setSwitchableMapSlotCommand;

            _readValetModeStatusCommand = readValetModeStatusCommand;
            _setValetModeStatusCommand = setValetModeStatusCommand;
        }

        #endregion

        #region LOCATOR RETRIEVING/VALIDATION

        /// <summary>
        /// Loads and validates every locator this service needs for the connected car. It throws
        /// InvalidOperationException when the ECU has no A2L string, because the repository lookup
        /// is keyed on it. The shared confirmation locators are resolved before the feature list.
        /// With showWarnings false, missing addresses are only logged and no alerts are shown.
        /// </summary>
        public async Task GetAllLocatorsAsync(Car connectedCar, bool showWarnings = true)
        {
            var a2lVersion = connectedCar.EcuMaster.A2Lstring;

            if (a2lVersion == null)
            {
                throw new InvalidOperationException("CannotResolveDefinitionLocatorsWithoutA2l");
            }

            // The lookup is keyed on both the installed custom-code version and the A2L string, so
            // a different ECU or version gives a different record set.
            var locatorList = await _locatorRepository.GetAsync(connectedCar.EcuMaster.CustomCodeVersionInstalled, a2lVersion);

            // Each call overwrites the shared locators and rebuilds the feature list, so calling
            // again after reconnecting replaces all earlier state.
            await GetCommonLocatorsAsync(locatorList, showWarnings);
            await GetSupportedCustomCodeFeatureLocatorsAsync(connectedCar, locatorList, showWarnings);
        }

        /// <summary>
        /// Picks the first record for each shared definition code whose address is not zero, then
        /// validates both. The validation result is not stored, so a missing shared locator leaves
        /// its field null and the feature locators are still built.
        /// </summary>
        private async Task GetCommonLocatorsAsync(IReadOnlyList<LoggerDefinitionLocatorRecord> locatorList, bool showWarnings)
        {
            // FirstOrDefault yields null when nothing matches. If several records share the code,
            // the first one in repository order wins.
            _targetLocator_Active_Config_DID = locatorList
                .Where(l => l.DefinitionCode == "CustomCode_Active_Config_DID" && l.EcuParamAddress != 0x00)
                .FirstOrDefault();

            _targetLocator_Confirm_Positive = locatorList
                .Where(l => l.DefinitionCode == "CustomCode_Confirm_Positive" && l.EcuParamAddress != 0x00)
                .FirstOrDefault();

            await ValidateCommonTargetLocatorsAsync(showWarnings);
        }

        /// <summary>
        /// Builds the set of feature definition codes to look for from version checks on the
        /// installed custom code, then keeps only the codes whose locator is found and has an
        /// address. The list is recreated first, so stale entries from an earlier car cannot
        /// survive.
        /// </summary>
        private async Task GetSupportedCustomCodeFeatureLocatorsAsync(Car connectedCar, IReadOnlyList<LoggerDefinitionLocatorRecord> locatorList, bool showWarnings)
        {
            _supportedCustomCodeFeatureLocators = new List<LoggerDefinitionLocatorRecord>();

            List<string> checkList = new List<string>();

            // The three version checks are independent ifs, so their names add up. A version that
            // passes all three yields eight names, one that passes only the first yields three,
            // and one that passes none leaves the list empty.
            if (CustomCodeVersions.IsAtLeastCustomCodev69x(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                checkList.Add("CustomCode_custom_burble_status");
                checkList.Add("CustomCode_max_cooling_condition");
                checkList.Add("CustomCode_MapSave_NVM");
            }

            if (CustomCodeVersions.IsAtLeastCustomCodev7x(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                checkList.Add("CustomCode_antilagRPMSetpoint");
            }

            if (CustomCodeVersions.IsAtLeastCustomCodev71(connectedCar.EcuMaster.CustomCodeVersionInstalled))
            {
                checkList.Add("CustomCode_FlexFuelEthanolContentOverrideFlag");
                checkList.Add("CustomCode_FlexFuelEthanolContentOverrideValue");
                checkList.Add("CustomCode_ExhaustFlapValue");
                checkList.Add("CustomCode_ValetEnabled");
            }

            // Each missing code raises its own alert when showWarnings is true, so several missing
            // features mean several dialogs in a row, one after another.
            foreach (var parameter in checkList)
            {
                // The != 0x00 test compares a nullable address. A record with a null address is
                // not equal to zero, so it still passes this filter and is rejected later by the
                // HasValue check in validation.
                var targetLocator = locatorList
                    .Where(l => l.DefinitionCode == parameter && l.EcuParamAddress != 0x00)
                    .FirstOrDefault();

                var result = await ValidateTargetLocatorsAsync(targetLocator, parameter, showWarnings);

                // Only validated locators are added. Later lookups in GetTargetLocatorAsync
                // therefore find only features that this version lists and that have an address.
                if (result)
                {
                    _supportedCustomCodeFeatureLocators.Add(targetLocator);
                }
            }
        }

        /// <summary>
        /// Returns true only when the locator exists and its address has a value. On failure it
        /// logs the name and, if showWarnings is set, waits for the user to dismiss an alert before
        /// returning false.
        /// </summary>
        private async Task<bool> ValidateTargetLocatorsAsync(LoggerDefinitionLocatorRecord targetLocator, string parameter, bool showWarnings = true)
        {
            var result = targetLocator != null && targetLocator.EcuParamAddress.HasValue;

            if (!result)
            {
                Logger.Info($"Failed to find target locator for {parameter}!");

                if (showWarnings)
                {
                    // The prefix is stripped for display. For example, CustomCode_ValetEnabled is
                    // shown to the user as ValetEnabled.
                    string error = String.Format(AppResources.CustomCodeDiagnostics_FailedToFindRequiredAddress, parameter.Replace("CustomCode_", ""));

                    await _userDialogs.AlertAsync(
                        message: error,
                        title: AppResources.CustomCodeDiagnostics_MissingAddress,
                        okText: AppResources.Ok
                        );
                }
            }
            return result;
        }

        /// <summary>
        /// Checks both shared confirmation locators separately, so a failure in one does not hide
        /// the alert for the other. Each alert names the flag with a fixed label rather than its
        /// definition code. The result is true only when both are present with an address.
        /// </summary>
        private async Task<bool> ValidateCommonTargetLocatorsAsync(bool showWarnings = true)
        {
            var result_Active_Config_DID = _targetLocator_Active_Config_DID != null && _targetLocator_Active_Config_DID.EcuParamAddress.HasValue;

            var result_Confirm_Positive = _targetLocator_Confirm_Positive != null && _targetLocator_Confirm_Positive.EcuParamAddress.HasValue;

            // Checked before Confirm_Positive, so when both are missing the Active DID alert
            // appears first.
            if (!result_Active_Config_DID)
            {
                Logger.Info("Failed to find Active_Config_DID locator!");

                if (showWarnings)
                {
                    string error = String.Format(AppResources.CustomCodeDiagnostics_FailedToFindRequiredConfirmationFlag, "Active DID");

                    await _userDialogs.AlertAsync(
                        message: error,
                        title: AppResources.CustomCodeDiagnostics_MissingAddress,
                        okText: AppResources.Ok
                        );
                }
            }

            if (!result_Confirm_Positive)
            {
                Logger.Info("Failed to find Confirm_Positive locator!");

                if (showWarnings)
                {
                    string error = String.Format(AppResources.CustomCodeDiagnostics_FailedToFindRequiredConfirmationFlag, "Positive Response");

                    await _userDialogs.AlertAsync(
                        message: error,
                        title: AppResources.CustomCodeDiagnostics_MissingAddress,
                        okText: AppResources.Ok
                        );
                }
            }

            // Both flags are already computed, so the non-short-circuit & gives the same value as
            // && here.
            return result_Active_Config_DID & result_Confirm_Positive;
        }

        /// <summary>
        /// Finds a feature locator by definition code in the validated list, then validates it
        /// again. A feature that this version did not list, or that failed earlier, returns null.
        /// With showWarnings true, the user also sees a missing-address alert for that name.
        /// </summary>
        private async Task<LoggerDefinitionLocatorRecord> GetTargetLocatorAsync(string name, bool showWarnings = true)
        {
            // This throws if GetAllLocatorsAsync has not run, because the list is still null.
            var targetLocator = _supportedCustomCodeFeatureLocators
                .Where(x => x.DefinitionCode == name)
                .FirstOrDefault();

            var result = await ValidateTargetLocatorsAsync(targetLocator, name, showWarnings);

            if (!result)
            {
                return null;
            }

            return targetLocator;
        }

        /// <summary>
        /// Returns a loading overlay with the reading message, or null when no overlay is wanted.
        /// Callers wrap the result in a using statement, and C# skips disposal of a null resource,
        /// so the same using block works both ways.
        /// </summary>
        private IProgressDialog CreateLoadingProgressDialogIfNecessary(bool useProgressDialog)
        {
            if (useProgressDialog == false)
            {
                return null;
            }

            var loadingWrapper = _userDialogs.Loading(
                AppResources.CustomCodeDiagnostics_ReadingValue_InProgress
            );

            return loadingWrapper;
        }

        /// <summary>
        /// Same as the reading variant, but shows the setting-in-progress message used by the Set
        /// methods.
        /// </summary>
        private IProgressDialog CreateSettingProgressDialogIfNecessary(bool useProgressDialog)
        {
            if (useProgressDialog == false)
            {
                return null;
            }

            var loadingWrapper = _userDialogs.Loading(
                AppResources.CustomCodeDiagnostics_SettingValue_InProgress
            );

            return loadingWrapper;
        }

        #endregion        

        #region GLOBAL READ/WRITE

        /// <summary>
        /// Calls every feature reader under one reading overlay. Each call turns off its own
        /// overlay and alerts, so unsupported features return Error silently and are skipped. Only
        /// messages from calls that completed are kept. The readers run one after another in a
        /// fixed order, so the output order matches the call order.
        /// </summary>
        public async Task<CommandResult> ReadAllEepromAsync()
        {
            List<string> compoundedMessages = new List<string>();

            using (_userDialogs.Loading(
                AppResources.CustomCodeDiagnostics_ReadingValue_InProgress
            ))
            {
                // The result variable is reused for each feature. Only a Completed result adds a
                // message, and any other result type is dropped without a note.
                var result = await ReadAntilagStandingRpmSetpointAsync(useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await ReadBurbleStatusAsync(useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await ReadFlexFuelEthanolContentOverrideFlagAsync(useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await ReadFlexFuelEthanolContentOverrideValueAsync(useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await ReadExhaustFlapOtfStatusAsync(useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await ReadMaxCoolingStatusAsync(useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await ReadSwitchableMapSlotAsync(useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await ReadValetModeStatusAsync(useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }
            }

            // The raw messages are logged as a JSON array before the word Active is stripped for
            // display.
            Logger.Info($"Read all EEPROM: {Newtonsoft.Json.JsonConvert.SerializeObject(compoundedMessages)}");

            // Completed messages are joined by newlines after removing every occurrence of "Active
            // ". For example, two completed reads with messages A and B give the header text, then
            // A, a newline and B. If none completed, the result is Error and carries just the
            // header.
            return new CommandResult(
                AppResources.CustomCodeDiagnostics_ReadAll_EepromData_Result + string.Join("\n", compoundedMessages.Select(x => x.Replace("Active ", ""))),
                compoundedMessages.Any() ? CommandResultType.Completed : CommandResultType.Error
            );
        }

        /// <summary>
        /// Writes a fixed value to every feature in the same order as ReadAllEepromAsync, under one
        /// setting overlay and with alerts turned off. It merges the completed messages the same
        /// way: Completed when at least one write succeeded, Error when none did.
        /// </summary>
        public async Task<CommandResult> SetAllEepromAsync()
        {
            List<string> compoundedMessages = new List<string>();

            using (_userDialogs.Loading(
                AppResources.CustomCodeDiagnostics_SettingValue_InProgress
            ))
            {
                // Each Set call below passes its own literal value. Changing one affects only that
                // feature's write in this bulk run.
                var result = await SetAntilagStandingRpmSetpointAsync(45, useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await SetBurbleStatusAsync(3, useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await SetFlexFuelEthanolContentOverrideFlagAsync(1, useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await SetFlexFuelEthanolContentOverrideValueAsync(69, useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await SetExhaustFlapOtfStatusAsync(2, useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await SetMaxCoolingStatusAsync(1, useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await SetSwitchableMapSlotAsync(3, useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }

                result = await SetValetModeStatusAsync(1, useProgressDialog: false, informUser: false);
                if (result.Result == CommandResultType.Completed)
                {
                    compoundedMessages.Add(result.Message);
                }
            }

            Logger.Info($"Set all EEPROM: {Newtonsoft.Json.JsonConvert.SerializeObject(compoundedMessages)}");

            return new CommandResult(
                AppResources.CustomCodeDiagnostics_SetAll_EepromData_Result + string.Join("\n", compoundedMessages.Select(x => x.Replace("Active ", ""))),
                compoundedMessages.Any() ? CommandResultType.Completed : CommandResultType.Error
            );
        }

        /// <summary>
        /// Runs the save command under a saving overlay and returns its result. Unlike the feature
        /// methods, it does not look up a locator or check GetAllLocatorsAsync state first.
        /// </summary>
        public async Task<CommandResult> SaveEepromAsync()
        {
            using (_userDialogs.Loading(
                AppResources.CustomCodeDiagnostics_Saving_InProgress
            ))
            {
                // The overlay is closed when the using block ends, before the result is read.
                await _saveEepromCommand.ExecuteAsync();
            }

            return _saveEepromCommand.GetResult();
        }

        #endregion

        #region Antilag CONTROL

        /// <summary>
        /// Looks up the antilag RPM setpoint locator and returns a localized Error result when it
        /// is missing. It then points the read command at the locator and runs it under the
        /// optional overlay. informUser decides whether a missing locator raises an alert. Every
        /// other Read method below follows this same pattern with its own definition code and
        /// command.
        /// </summary>
        public async Task<CommandResult> ReadAntilagStandingRpmSetpointAsync(bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_antilagRPMSetpoint", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            // When the execution throws, the using block still closes any overlay it opened.
            using (CreateLoadingProgressDialogIfNecessary(useProgressDialog))
            {
                _readAntilagStandingRpmSetpointCommand.SetTargetLocator(targetLocator);
                await _readAntilagStandingRpmSetpointCommand.ExecuteAsync();
            }

            return _readAntilagStandingRpmSetpointCommand.GetResult();
        }

        /// <summary>
        /// The write path mirrors the read path. It checks the feature locator first, then hands
        /// the command the value, the feature locator and the two shared confirmation locators as
        /// they currently stand, which may be null. The value is set before the locators and
        /// ExecuteAsync comes last, so the command is fully configured when it runs. All other Set
        /// methods repeat this order.
        /// </summary>
        public async Task<CommandResult> SetAntilagStandingRpmSetpointAsync(byte value, bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_antilagRPMSetpoint", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateSettingProgressDialogIfNecessary(useProgressDialog))
            {
                _setAntilagStandingRpmSetpointCommand.SetTargetValue(value);
                _setAntilagStandingRpmSetpointCommand.SetTargetLocator(targetLocator, _targetLocator_Active_Config_DID, _targetLocator_Confirm_Positive);
                await _setAntilagStandingRpmSetpointCommand.ExecuteAsync();
            }

            return _setAntilagStandingRpmSetpointCommand.GetResult();
        }

        #endregion

        #region Burble CONTROL

        /// <summary>
        /// Uses the CustomCode_custom_burble_status locator, which is in the list only when the
        /// first version check passed during GetAllLocatorsAsync.
        /// </summary>
        public async Task<CommandResult> ReadBurbleStatusAsync(bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_custom_burble_status", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateLoadingProgressDialogIfNecessary(useProgressDialog))
            {
                _readBurbleSlotCommand.SetTargetLocator(targetLocator);
                await _readBurbleSlotCommand.ExecuteAsync();
            }

            return _readBurbleSlotCommand.GetResult();
        }

        /// <summary>
        /// Writes the given byte as the burble value. It fails early with Error when the burble
        /// locator was not validated for this car.
        /// </summary>
        public async Task<CommandResult> SetBurbleStatusAsync(byte value, bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_custom_burble_status", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateSettingProgressDialogIfNecessary(useProgressDialog))
            {
                _setBurbleSlotCommand.SetTargetValue(value);
                _setBurbleSlotCommand.SetTargetLocator(targetLocator, _targetLocator_Active_Config_DID, _targetLocator_Confirm_Positive);
                await _setBurbleSlotCommand.ExecuteAsync();
            }

            return _setBurbleSlotCommand.GetResult();
        }

        #endregion

        #region Ethanol CONTROL

        /// <summary>
        /// Reads the ethanol override flag. Its locator comes from the last version check, so older
        /// custom-code versions get the Error result.
        /// </summary>
        public async Task<CommandResult> ReadFlexFuelEthanolContentOverrideFlagAsync(bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_FlexFuelEthanolContentOverrideFlag", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateLoadingProgressDialogIfNecessary(useProgressDialog))
            {
                _readEthanolOverrideStatusCommand.SetTargetLocator(targetLocator);
                await _readEthanolOverrideStatusCommand.ExecuteAsync();
            }

            return _readEthanolOverrideStatusCommand.GetResult();
        }

        /// <summary>
        /// Reads the ethanol override value using a separate locator and command from the flag.
        /// Each can therefore fail on its own.
        /// </summary>
        public async Task<CommandResult> ReadFlexFuelEthanolContentOverrideValueAsync(bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_FlexFuelEthanolContentOverrideValue", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateLoadingProgressDialogIfNecessary(useProgressDialog))
            {
                _readEthanolOverrideValueCommand.SetTargetLocator(targetLocator);
                await _readEthanolOverrideValueCommand.ExecuteAsync();
            }

            return _readEthanolOverrideValueCommand.GetResult();
        }

        /// <summary>
        /// Writes the ethanol override flag byte through the set command. This command is separate
        /// from the one that writes the override value.
        /// </summary>
        public async Task<CommandResult> SetFlexFuelEthanolContentOverrideFlagAsync(byte value, bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_FlexFuelEthanolContentOverrideFlag", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateSettingProgressDialogIfNecessary(useProgressDialog))
            {
                _setEthanolOverrideStatusCommand.SetTargetValue(value);
                _setEthanolOverrideStatusCommand.SetTargetLocator(targetLocator, _targetLocator_Active_Config_DID, _targetLocator_Confirm_Positive);
                await _setEthanolOverrideStatusCommand.ExecuteAsync();
            }

            return _setEthanolOverrideStatusCommand.GetResult();
        }

        /// <summary>
        /// Writes the ethanol override value byte. It uses the same shared confirmation locators as
        /// every other setter.
        /// </summary>
        public async Task<CommandResult> SetFlexFuelEthanolContentOverrideValueAsync(byte value, bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_FlexFuelEthanolContentOverrideValue", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateSettingProgressDialogIfNecessary(useProgressDialog))
            {
                _setEthanolOverrideValueCommand.SetTargetValue(value);
                _setEthanolOverrideValueCommand.SetTargetLocator(targetLocator, _targetLocator_Active_Config_DID, _targetLocator_Confirm_Positive);
                await _setEthanolOverrideValueCommand.ExecuteAsync();
            }

            return _setEthanolOverrideValueCommand.GetResult();
        }

        #endregion

        #region Exhaust Flap CONTROL

        /// <summary>
        /// Reads the exhaust flap state from the CustomCode_ExhaustFlapValue locator, added only
        /// when the last version check passed.
        /// </summary>
        public async Task<CommandResult> ReadExhaustFlapOtfStatusAsync(bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_ExhaustFlapValue", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateLoadingProgressDialogIfNecessary(useProgressDialog))
            {
                _readExhaustFlapOtfStatusCommand.SetTargetLocator(targetLocator);
                await _readExhaustFlapOtfStatusCommand.ExecuteAsync();
            }

            return _readExhaustFlapOtfStatusCommand.GetResult();
        }

        /// <summary>
        /// Writes the exhaust flap byte after the locator check, following the shared Set order.
        /// </summary>
        public async Task<CommandResult> SetExhaustFlapOtfStatusAsync(byte value, bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_ExhaustFlapValue", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateSettingProgressDialogIfNecessary(useProgressDialog))
            {
                _setExhaustFlapOtfStatusCommand.SetTargetValue(value);
                _setExhaustFlapOtfStatusCommand.SetTargetLocator(targetLocator, _targetLocator_Active_Config_DID, _targetLocator_Confirm_Positive);
                await _setExhaustFlapOtfStatusCommand.ExecuteAsync();
            }

            return _setExhaustFlapOtfStatusCommand.GetResult();
        }

        #endregion

        #region Max Cooling CONTROL

        /// <summary>
        /// Reads the max cooling state from the CustomCode_max_cooling_condition locator, which the
        /// first version check adds.
        /// </summary>
        public async Task<CommandResult> ReadMaxCoolingStatusAsync(bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_max_cooling_condition", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateLoadingProgressDialogIfNecessary(useProgressDialog))
            {
                _readMaxCoolingStatusCommand.SetTargetLocator(targetLocator);
                await _readMaxCoolingStatusCommand.ExecuteAsync();
            }

            return _readMaxCoolingStatusCommand.GetResult();
        }

        /// <summary>
        /// Writes the max cooling byte. A missing locator returns Error before any overlay is
        /// shown.
        /// </summary>
        public async Task<CommandResult> SetMaxCoolingStatusAsync(byte value, bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_max_cooling_condition", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateSettingProgressDialogIfNecessary(useProgressDialog))
            {
                _setMaxCoolingStatusCommand.SetTargetValue(value);
                _setMaxCoolingStatusCommand.SetTargetLocator(targetLocator, _targetLocator_Active_Config_DID, _targetLocator_Confirm_Positive);
                await _setMaxCoolingStatusCommand.ExecuteAsync();
            }

            return _setMaxCoolingStatusCommand.GetResult();
        }

        #endregion

        #region Switchable Maps CONTROL

        /// <summary>
        /// Reads the switchable map slot from the CustomCode_MapSave_NVM locator, which the first
        /// version check adds.
        /// </summary>
        public async Task<CommandResult> ReadSwitchableMapSlotAsync(bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_MapSave_NVM", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateLoadingProgressDialogIfNecessary(useProgressDialog))
            {
                _readSwitchableMapSlotCommand.SetTargetLocator(targetLocator);
                await _readSwitchableMapSlotCommand.ExecuteAsync();
            }

            return _readSwitchableMapSlotCommand.GetResult();
        }

        /// <summary>
        /// Writes the map slot byte through the switchable map set command, following the same
        /// steps as the other setters.
        /// </summary>
        public async Task<CommandResult> SetSwitchableMapSlotAsync(byte value, bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_MapSave_NVM", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateSettingProgressDialogIfNecessary(useProgressDialog))
            {
                _setSwitchableMapSlotCommand.SetTargetValue(value);
                _setSwitchableMapSlotCommand.SetTargetLocator(targetLocator, _targetLocator_Active_Config_DID, _targetLocator_Confirm_Positive);
                await _setSwitchableMapSlotCommand.ExecuteAsync();
            }

            return _setSwitchableMapSlotCommand.GetResult();
        }

        #endregion

        #region Valet Mode CONTROL

        /// <summary>
        /// Reads valet mode from the CustomCode_ValetEnabled locator, which is present only when
        /// the last version check passed.
        /// </summary>
        public async Task<CommandResult> ReadValetModeStatusAsync(bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_ValetEnabled", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }
            using (CreateLoadingProgressDialogIfNecessary(useProgressDialog))
            {
                _readValetModeStatusCommand.SetTargetLocator(targetLocator);
                await _readValetModeStatusCommand.ExecuteAsync();
            }

            return _readValetModeStatusCommand.GetResult();
        }

        /// <summary>
        /// Writes the valet mode byte. This is the last setter that SetAllEepromAsync calls.
        /// </summary>
        public async Task<CommandResult> SetValetModeStatusAsync(byte value, bool useProgressDialog = true, bool informUser = true)
        {
            var targetLocator = await GetTargetLocatorAsync("CustomCode_ValetEnabled", informUser);

            if (targetLocator == null)
            {
                return new CommandResult(AppResources.CustomCodeDiagnostics_FailedToExecuteCommand, CommandResultType.Error);
            }

            using (CreateSettingProgressDialogIfNecessary(useProgressDialog))
            {
                _setValetModeStatusCommand.SetTargetValue(value);
                _setValetModeStatusCommand.SetTargetLocator(targetLocator, _targetLocator_Active_Config_DID, _targetLocator_Confirm_Positive);
                await _setValetModeStatusCommand.ExecuteAsync();
            }

            return _setValetModeStatusCommand.GetResult();
        }

        #endregion
    }
}

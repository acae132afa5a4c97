/*
 * Declares the custom-code diagnostic commands and the service that drives them. Each Read command
 * receives a single locator record. Each Set command receives a target locator, two more locators
 * named Active_Config_DID and Confirm_Positive, and one byte value. ICustomCodeDiagnosticServices
 * exposes a read/set pair per feature, plus whole-EEPROM read, set and save operations. Every one
 * of these returns a CommandResult.
 */
using System.Threading.Tasks;
using DortaVan.Ecu.Logger.Configuration.Templates.Storage;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Commands
{

    /// <summary>
    /// SetTargetLocator must be called before the command is run, so the command knows which logger
    /// definition record to read.
    /// </summary>
    public interface IReadValetModeStatusCommand : IFlasherCommand
    {
        public void SetTargetLocator(LoggerDefinitionLocatorRecord locator);
    }

    public interface IReadSwitchableMapSlotCommand : IFlasherCommand
    {
        public void SetTargetLocator(LoggerDefinitionLocatorRecord locator);
    }

    public interface IReadAntilagStandingRpmSetpointCommand : IFlasherCommand
    {
        public void SetTargetLocator(LoggerDefinitionLocatorRecord locator);
    }

    public interface IReadExhaustFlapOtfStatusCommand : IFlasherCommand
    {
        public void SetTargetLocator(LoggerDefinitionLocatorRecord locator);
    }

    public interface IReadMaxCoolingStatusCommand : IFlasherCommand
    {
        public void SetTargetLocator(LoggerDefinitionLocatorRecord locator);
    }

    public interface IReadEthanolOverrideStatusCommand : IFlasherCommand
    {
        public void SetTargetLocator(LoggerDefinitionLocatorRecord locator);
    }

    public interface IReadEthanolOverrideValueCommand : IFlasherCommand
    {
        public void SetTargetLocator(LoggerDefinitionLocatorRecord locator);
    }

    public interface IReadBurbleSlotCommand : IFlasherCommand
    {
        public void SetTargetLocator(LoggerDefinitionLocatorRecord locator);
    }

    /// <summary>
    /// Both setup calls, SetTargetLocator and SetTargetValue, come before execution. The three
    /// locators are passed separately and are distinct parameters, so their order in the call
    /// matters.
    /// </summary>
    public interface ISetValetModeStatusCommand : IFlasherCommand
    {
        void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive);

        /// <summary>
        /// The value is a single byte, so each setting written through these commands is limited to
        /// 0 to 255.
        /// </summary>
        void SetTargetValue(byte value);
    }

    public interface ISetSwitchableMapSlotCommand : IFlasherCommand
    {
        void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive);

        void SetTargetValue(byte value);
    }

    public interface ISetAntilagStandingRpmSetpointCommand : IFlasherCommand
    {
        void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive);

        void SetTargetValue(byte value);
    }

    public interface ISetExhaustFlapOtfStatusCommand : IFlasherCommand
    {
        void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive);

        void SetTargetValue(byte value);
    }

    public interface ISetMaxCoolingStatusCommand : IFlasherCommand
    {
        void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive);

        void SetTargetValue(byte value);
    }

    public interface ISetEthanolOverrideStatusCommand : IFlasherCommand
    {
        void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive);

        void SetTargetValue(byte value);
    }

    public interface ISetEthanolOverrideValueCommand : IFlasherCommand
    {
        void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive);

        void SetTargetValue(byte value);
    }

    public interface ISetBurbleSlotCommand : IFlasherCommand
    {
        void SetTargetLocator(
            LoggerDefinitionLocatorRecord targetLocator, LoggerDefinitionLocatorRecord locator_Active_Config_DID,
            LoggerDefinitionLocatorRecord locator_Confirm_Positive);

        void SetTargetValue(byte value);
    }

    /// <summary>
    /// Service-level entry points that return a CommandResult per operation. Because the defaults
    /// sit on the interface, calls made through this interface use true for useProgressDialog and
    /// informUser unless the caller passes other values.
    /// </summary>
    public interface ICustomCodeDiagnosticServices
    {
        /// <summary>
        /// Takes the connected car as input. showWarnings defaults to true and, unlike the other
        /// members, this method returns a plain Task with no CommandResult.
        /// </summary>
        public Task GetAllLocatorsAsync(Car connectedCar, bool showWarnings = true);
        /// <summary>
        /// Covers the whole EEPROM in one call and takes no options, unlike the per-feature reads
        /// below.
        /// </summary>
        public Task<CommandResult> ReadAllEepromAsync();
        public Task<CommandResult> ReadAntilagStandingRpmSetpointAsync(bool useProgressDialog = true, bool informUser = true);
        public Task<CommandResult> ReadBurbleStatusAsync(bool useProgressDialog = true, bool informUser = true);
        public Task<CommandResult> ReadExhaustFlapOtfStatusAsync(bool useProgressDialog = true, bool informUser = true);
        public Task<CommandResult> ReadFlexFuelEthanolContentOverrideFlagAsync(bool useProgressDialog = true, bool informUser = true);
        public Task<CommandResult> ReadFlexFuelEthanolContentOverrideValueAsync(bool useProgressDialog = true, bool informUser = true);
        public Task<CommandResult> ReadMaxCoolingStatusAsync(bool useProgressDialog = true, bool informUser = true);
        public Task<CommandResult> ReadSwitchableMapSlotAsync(bool useProgressDialog = true, bool informUser = true);
        public Task<CommandResult> ReadValetModeStatusAsync(bool useProgressDialog = true, bool informUser = true);
        /// <summary>
        /// SetAllEepromAsync and SaveEepromAsync are separate operations with no parameters; each
        /// returns its own CommandResult.
        /// </summary>
        public Task<CommandResult> SetAllEepromAsync();
        public Task<CommandResult> SaveEepromAsync();
        /// <summary>
        /// Every per-feature setter takes the new byte value first, followed by the same two
        /// optional flags as the readers.
        /// </summary>
        Task<CommandResult> SetAntilagStandingRpmSetpointAsync(byte value, bool useProgressDialog = true, bool informUser = true);
        Task<CommandResult> SetBurbleStatusAsync(byte value, bool useProgressDialog = true, bool informUser = true);
        Task<CommandResult> SetMaxCoolingStatusAsync(byte value, bool useProgressDialog = true, bool informUser = true);
        Task<CommandResult> SetFlexFuelEthanolContentOverrideFlagAsync(byte value, bool useProgressDialog = true, bool informUser = true);
        Task<CommandResult> SetFlexFuelEthanolContentOverrideValueAsync(byte value, bool useProgressDialog = true, bool informUser = true);
        Task<CommandResult> SetExhaustFlapOtfStatusAsync(byte value, bool useProgressDialog = true, bool informUser = true);

        public Task<CommandResult> SetSwitchableMapSlotAsync(byte value, bool useProgressDialog = true,
            bool informUser = true);

        public Task<CommandResult> SetValetModeStatusAsync(byte value, bool useProgressDialog = true,
            bool informUser = true);
    }
}

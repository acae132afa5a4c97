/*
 * Registers every flasher command with Autofac under its interface, each as a single instance for
 * the container's lifetime. The shown commands keep their last result in a field, so being single
 * instances means GetResult returns the outcome of the latest run by any caller, not one per
 * caller. The flash commands are also registered with property injection, so their settable
 * properties are filled from the container after construction.
 */
using Autofac;
using DortaVan.Flasher.Commands.Diagnostics.Generic;
using DortaVan.Flasher.Commands.Diagnostics.Ignition;
using DortaVan.Flasher.Commands.Diagnostics.Ignition.Interfaces;
using DortaVan.Flasher.Commands.Diagnostics.Wastegate;
using DortaVan.Flasher.Commands.Diagnostics.Wastegate.Interfaces;

namespace DortaVan.Flasher.Commands
{
	/// <summary>
	/// Autofac calls Load once when this module is registered on a ContainerBuilder.
	/// </summary>
	public class CommandsModule : Module
	{
		/// <summary>
		/// As&lt;I&gt;() replaces the default self-registration, so each command can be resolved
		/// only through its interface; if another registration for the same interface comes later,
		/// Autofac resolves the later one.
		/// </summary>
		protected override void Load(ContainerBuilder builder)
		{
			// DTC Commands
			builder.RegisterType<UniFlashReadDtcCommand>().As<IReadDtcCommand>().SingleInstance();
			builder.RegisterType<UniFlashClearDtcCommand>().As<IClearDtcCommand>().SingleInstance();

			// Main resets
			builder.RegisterType<UniFlashResetEcuCommand>().As<IResetEcuCommand>().SingleInstance();
			builder.RegisterType<UniFlashResetFemCommand>().As<IResetFemCommand>().SingleInstance();
			builder.RegisterType<UniFlashResetAdaptionCommand>().As<IResetAdaptationCommand>().SingleInstance();

			// The flash commands get the custom code and option services as properties.
			builder.RegisterType<UniFlashActivateCarFlashCommand>().As<IActivateCarFlashCommand>().PropertiesAutowired().SingleInstance();
			builder.RegisterType<UniFlashCustomMapFlashCommand>().As<ICustomMapFlashCommand>().PropertiesAutowired().SingleInstance();
			builder.RegisterType<UniFlashFullStockRestoreFlashCommand>().As<IRestoreBackupCommand>().PropertiesAutowired().SingleInstance();

            // Restore coding gets only constructor injection, unlike the flash commands above and
            // below it.
            builder.RegisterType<UniFlashRestoreCodingCommand>().As<IRestoreCodingCommand>().SingleInstance();

            builder.RegisterType<UniFlashReadModuleCommand>().As<IReadModuleCommand>().SingleInstance();


			// The two read commands need only constructor arguments, while the stage and stock
			// flash commands after them also get autowired properties.
			builder.RegisterType<UniFlashReadPartialEcuCommand>().As<IReadPartialEcuCommand>().SingleInstance();
			builder.RegisterType<UniFlashReadEcuCalibrationCommand>().As<IReadEcuCalibrationCommand>().SingleInstance();
			builder.RegisterType<UniFlashStageFirstFlashCommand>().As<IStageFirstFlashCommand>().PropertiesAutowired().SingleInstance();
			builder.RegisterType<UniFlashStageSecondFlashCommand>().As<IStageSecondFlashCommand>().PropertiesAutowired().SingleInstance();
			builder.RegisterType<UniFlashStageSecondPointFiveFlashCommand>().As<IStageSecondPointFiveFlashCommand>().PropertiesAutowired().SingleInstance();
			builder.RegisterType<UniFlashStockFlashCommand>().As<IStockFlashCommand>().PropertiesAutowired().SingleInstance();

			// Actuators and ignition
			builder.RegisterType<OpenWasteGateCommand>().As<IOpenWastegateCommand>().SingleInstance();
			builder.RegisterType<CloseWastegateCommand>().As<ICloseWastegateCommand>().SingleInstance();
			builder.RegisterType<AutoWasteGateCommand>().As<IAutoWastegateCommand>().SingleInstance();
			builder.RegisterType<TestWasteGateCommand>().As<ITestWastegateCommand>().SingleInstance();
			builder.RegisterType<OpenExhaustFlapCommand>().As<IOpenExhaustFlapCommand>().SingleInstance();
			builder.RegisterType<CloseExhaustFlapCommand>().As<ICloseExhaustFlapCommand>().SingleInstance();
			builder.RegisterType<AutoExhaustFlapCommand>().As<IAutoExhaustFlapCommand>().SingleInstance();
			builder.RegisterType<IgnitionOnCommand>().As<IIgnitionOnCommand>().SingleInstance();
			builder.RegisterType<IgnitionOffCommand>().As<IIgnitionOffCommand>().SingleInstance();

			// Custom code settings in the ECU
			builder.RegisterType<CustomCodeDiagnosticServices>().As<ICustomCodeDiagnosticServices>().SingleInstance();
			builder.RegisterType<SaveEepromCommand>().As<ISaveEepromCommand>().SingleInstance();
			// Each setting has separate read and set interfaces, so a consumer that both reads and
			// writes a setting must request two dependencies.
			builder.RegisterType<ReadAntilagStandingRpmSetpointCommand>().As<IReadAntilagStandingRpmSetpointCommand>().SingleInstance();
			builder.RegisterType<SetAntilagStandingRpmSetpointCommand>().As<ISetAntilagStandingRpmSetpointCommand>().SingleInstance();
			builder.RegisterType<ReadBurbleSlotCommand>().As<IReadBurbleSlotCommand>().SingleInstance();
			builder.RegisterType<SetBurbleSlotCommand>().As<ISetBurbleSlotCommand>().SingleInstance();
			builder.RegisterType<ReadEthanolOverrideStatusCommand>().As<IReadEthanolOverrideStatusCommand>().SingleInstance();
			builder.RegisterType<SetEthanolOverrideStatusCommand>().As<ISetEthanolOverrideStatusCommand>().SingleInstance();
			builder.RegisterType<ReadEthanolOverrideValueCommand>().As<IReadEthanolOverrideValueCommand>().SingleInstance();
			builder.RegisterType<SetEthanolOverrideValueCommand>().As<ISetEthanolOverrideValueCommand>().SingleInstance();
			builder.RegisterType<ReadExhaustFlapOtfStatusCommand>().As<IReadExhaustFlapOtfStatusCommand>().SingleInstance();
			builder.RegisterType<SetExhaustFlapOtfStatusCommand>().As<ISetExhaustFlapOtfStatusCommand>().SingleInstance();
			builder.RegisterType<ReadMaxCoolingStatusCommand>().As<IReadMaxCoolingStatusCommand>().SingleInstance();
			builder.RegisterType<SetMaxCoolingStatusCommand>().As<ISetMaxCoolingStatusCommand>().SingleInstance();
			builder.RegisterType<ReadSwitchableMapSlotCommand>().As<IReadSwitchableMapSlotCommand>().SingleInstance();
			builder.RegisterType<SetSwitchableMapSlotCommand>().As<ISetSwitchableMapSlotCommand>().SingleInstance();
			builder.RegisterType<ReadValetModeStatusCommand>().As<IReadValetModeStatusCommand>().SingleInstance();
			builder.RegisterType<SetValetModeStatusCommand>().As<ISetValetModeStatusCommand>().SingleInstance();
		}
	}
}

using Autofac;
using DortaVan.Flasher.Commands.Diagnostics;

namespace DortaVan.Flasher.Commands
{
	/// <summary>
	/// Registers each command against its interface as a single shared instance for the container's
	/// lifetime.
	/// </summary>
	public class CommandsModule : Module
	{
		/// <summary>
		/// Every command is a singleton, so the last-result field of each one is shared by all
		/// resolvers. A run overwrites the result another caller may be about to read.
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

			builder.RegisterType<UniFlashActivateCarFlashCommand>().As<IActivateCarFlashCommand>().SingleInstance();
			builder.RegisterType<UniFlashCustomMapFlashCommand>().As<ICustomMapFlashCommand>().SingleInstance();
			// The full stock restore command is the one resolved for IRestoreBackupCommand.
			builder.RegisterType<UniFlashFullStockRestoreFlashCommand>().As<IRestoreBackupCommand>().SingleInstance();

            builder.RegisterType<UniFlashRestoreCodingCommand>().As<IRestoreCodingCommand>().SingleInstance();

            builder.RegisterType<UniFlashReadModuleCommand>().As<IReadModuleCommand>().SingleInstance();


			builder.RegisterType<UniFlashReadPartialEcuCommand>().As<IReadPartialEcuCommand>().SingleInstance();
			builder.RegisterType<UniFlashReadEcuCalibrationCommand>().As<IReadEcuCalibrationCommand>().SingleInstance();
			builder.RegisterType<UniFlashStageFirstFlashCommand>().As<IStageFirstFlashCommand>().SingleInstance();
			builder.RegisterType<UniFlashStageSecondFlashCommand>().As<IStageSecondFlashCommand>().SingleInstance();
			builder.RegisterType<UniFlashStageSecondPointFiveFlashCommand>().As<IStageSecondPointFiveFlashCommand>().SingleInstance();
			builder.RegisterType<UniFlashStockFlashCommand>().As<IStockFlashCommand>().SingleInstance();
		}
	}
}

/*
 * Declares a read-partial-ECU command that adds no behaviour of its own: the constructor hands
 * every dependency to the UniFlashCommandSupport base and also keeps the directory path factory in
 * a field of this class.
 */
using Acr.UserDialogs;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.Ecu.Engine;
using DortaVan.Files;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.FlasherState;

namespace DortaVan.Flasher.Commands.Diagnostics.Generic
{
    /// <summary>
    /// Implements the uni flash read partial ECU command.
    /// </summary>
    public class UniFlashReadPartialEcuCommand : UniFlashCommandSupport, IReadPartialEcuCommand
    {
        /// <summary>
        /// Same factory instance that is passed to the base constructor.
        /// </summary>
        private readonly ICarDirectoryPathFactory _directoryPathFactory;

        public UniFlashReadPartialEcuCommand(
            IDCANService dCANService,
            IDataService dataService,
            ICarDirectoryPathFactory directoryPathFactory,
            IDevModeAccessor devModeAccessor,
            IAppContext appContext,
            ICarConnectionService carConnectionService,
            IUserDialogs userDialogs,
            IEngineMetadataResolver engineMetadataResolver)
            : base(dataService, dCANService, directoryPathFactory, devModeAccessor, appContext, carConnectionService, userDialogs, engineMetadataResolver)
        {
            _directoryPathFactory = directoryPathFactory;
        }

        /// <summary>
        /// Empty override, so the user's custom options configuration has no effect on this
        /// command.
        /// </summary>
        public override void Init(CustomOptionsUserConfiguration customOptions)
        {
        }
    }
}

/*
 * Diagnostic command for reading part of an ECU, built like the calibration reader. The seven
 * services go straight to UniFlashCommandSupport, which supplies the behaviour, and Init keeps no
 * options.
 */
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Commands.UniflashInterceptations;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.FlasherState;

namespace DortaVan.Flasher.Commands.Diagnostics
{
    public class UniFlashReadPartialEcuCommand : UniFlashCommandSupport, IReadPartialEcuCommand
    {
        /// <summary>
        /// dataService goes to the base before dCANService, swapped relative to the parameters
        /// declared here.
        /// </summary>
        public UniFlashReadPartialEcuCommand(
            IDCANService dCANService,
            IDataService dataService,
            IDirectoryPathFactory directoryPathFactory,
            IDevModeAccessor devModeAccessor,
            IAppContext appContext,
            ICarConnectionService carConnectionService,
            IUserDialogs userDialogs
            ) : base(dataService, dCANService, directoryPathFactory, devModeAccessor, appContext, carConnectionService, userDialogs)
        {
        }

        /// <summary>
        /// The body is empty, so any options passed in are discarded.
        /// </summary>
        public override void Init(BaseCustomOptions customOptions)
        {
        }
    }
}

/*
 * Diagnostic command for reading the ECU calibration. Its behaviour comes from
 * UniFlashCommandSupport: it passes its seven services to that base and accepts options without
 * keeping them.
 */
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.FlasherState;

namespace DortaVan.Flasher.Commands.Diagnostics
{
    public class UniFlashReadEcuCalibrationCommand : UniFlashCommandSupport, IReadEcuCalibrationCommand
    {
        /// <summary>
        /// The base receives dataService first and dCANService second, the reverse of this
        /// constructor's parameter order.
        /// </summary>
        public UniFlashReadEcuCalibrationCommand(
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
        /// The body is empty, so any options passed here are ignored.
        /// </summary>
        public override void Init(BaseCustomOptions customOptions)
        {
        }
    }
}

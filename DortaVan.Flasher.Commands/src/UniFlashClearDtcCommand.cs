/*
 * Clears all stored trouble codes from the main ECU and, when the connected car reports dual ECUs,
 * from the slave ECU after it. The work runs on a background task that stores a result for
 * GetResult to return. Any failure stops the run at once and becomes an Error result carrying the
 * exception's message. The connection is disposed on both paths.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.DevMode;
using System;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.Localization.Resources;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars.Connectivity;
using NLog;

namespace DortaVan.Flasher.Commands
{
	public class UniFlashClearDtcCommand : IClearDtcCommand
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		private readonly IDevModeAccessor _devModeAccessor;
		private readonly IAppContext _appContext;
		private readonly ICarConnectionService _carConnectionService;
		private readonly IDCANService _dCANService;

		/// <summary>
		/// Written on a thread-pool task and read by GetResult from the caller's thread; null until
		/// the first run finishes.
		/// </summary>
		private volatile CommandResult _lastResult;

		public UniFlashClearDtcCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
		{
			_devModeAccessor = devModeAccessor;
			_appContext = appContext;
			_carConnectionService = carConnectionService;
			_dCANService = dCANService;
		}

		public Task ExecuteAsync()
        {
			// Callers should await the returned task before GetResult to see this run's result
			// rather than an earlier one.
			return Task.Run(async () => 
			{
				try
                {
					using (var conn = await _carConnectionService.Connect("UniFlashClearDtcCommand", true))
                    {
						// Retribute car details
						var car = await _dCANService.GetConnectedCar();

						// The master is always first, so it is cleared before the slave is
						// touched.
						var ecuIdsSet = new List<ModuleIds> { ModuleIds.MsvModuleType };

						if (car.DualEcus)
                        {
							Logger.Info("Clearing Slave DTC as well!");
							ecuIdsSet.Add(ModuleIds.SmsModuleTypeSlave);
                        }

						foreach (var ecuId in ecuIdsSet)
						{
							Logger.Info("Clearing DTCs from module [{module}]...", ecuId);

							// If the master cannot be initialised the slave is never tried; if the
							// slave fails, the master's codes are already cleared and stay so.
							if (!conn.Handler.Initialize(ecuId, false, silent: true))
							{
								throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);
							}

							if (conn.Handler.ClearDiagnosticInformation(0xDF, UDS_DtcGroup.AllDTC) != UDS_ErrorCodes.Success)
							{
								Logger.Error("Could not ClearDiagnosticInformation funktional ALL modules AllDTC");
								throw new Exception(AppResources.Flash_Msg_CouldNotClearDtcs);
							}

							Logger.Info("Module [{moduleId}] DTC cleared!", ecuId);
						}

						// Completed is stored only after every module in the list was cleared.
						_lastResult = new CommandResult
						{
							Message = AppResources.Flasg_Msg_AllDtcsCleared,
							Result = CommandResultType.Completed
						};
					}
				}
                catch (Exception ex)
                {
					_lastResult = new CommandResult
					{
						Message = ex.Message,
						Result = CommandResultType.Error
					};
				}
			});
		}

		public CommandResult GetResult() => _lastResult;
    }
}

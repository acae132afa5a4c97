/*
 * Reads stored trouble codes from the main ECU and, on dual-ECU cars, from the slave, labels each
 * with its module and a six-digit hex code, and looks up a text for it in an embedded CSV table. A
 * failure on one module aborts the run only when no codes were collected before it; later failures
 * are logged and the codes gathered so far are kept. Any thrown exception, including one from the
 * lookup, ends up as an Error result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.DevMode;
using NLog;
using DortaVan.Localization.Resources;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars.Connectivity;

namespace DortaVan.Flasher.Commands
{
    public class UniFlashReadDtcCommand : IReadDtcCommand
    {
		private readonly IDevModeAccessor _devModeAccessor;
		private readonly IAppContext _appContext;
		private readonly ICarConnectionService _carConnectionService;
		private readonly IDCANService _dCANService;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Shared with GetResult on another thread; null before the first run completes.
		/// </summary>
		private volatile ReadDtcCommandResult _lastResult;

		public UniFlashReadDtcCommand(IDevModeAccessor devModeAccessor, IAppContext appContext, ICarConnectionService carConnectionService, IDCANService dCANService)
		{
			_devModeAccessor = devModeAccessor;
			_appContext = appContext;
			_carConnectionService = carConnectionService;
			_dCANService = dCANService;
		}

		public Task ExecuteAsync()
        {
			return Task.Run(async () => 
			{
				try
                {
					using (var conn = await _carConnectionService.Connect("UniFlashReadDtcCommand", false))
                    {
						var foundDtcCodes = new List<DtcCode>();
						var ecuIdsSet = new List<ModuleIds> { ModuleIds.MsvModuleType };
						var car = await _dCANService.GetConnectedCar();

						if (car.DualEcus)
						{
							Logger.Info("Reading Slave DTC as well!");
							ecuIdsSet.Add(ModuleIds.SmsModuleTypeSlave);
						}

						foreach (var ecuId in ecuIdsSet)
						{
							Logger.Info("Reading DTC from module [{module}]...", ecuId);

							// The nested if throws only while nothing is collected; once codes
							// exist, an init failure falls through to ReadDtc on that module.
							if (!conn.Handler.Initialize(ecuId, false, silent: true))
								if (foundDtcCodes.Count() < 1)
									throw new Exception(AppResources.Flash_Msg_CouldNotInitModule);

							// Example: the master returns two codes and the slave read fails, so
							// the failure is logged and the result is Completed with two codes.
							if (conn.Handler.ReadDtc(out var mDtcCodeList) != UDS_ErrorCodes.Success)
							{
								Logger.Info("Error - Could not read DTC from module [{moduleId}]", ecuId);

								if (foundDtcCodes.Count() < 1)
                                    throw new Exception(AppResources.Flash_Msg_CouldNotReadDTC);
							}
							else
                            {
								foreach (var dtcCode in mDtcCodeList)
								{
									// The code reads like "MsvModuleType:\n0012AB" for 0x12AB; X6
									// pads to six digits, and that same six-digit string is the
									// lookup key.
									foundDtcCodes.Add(new DtcCode { Code = $"{ecuId}:\n{dtcCode:X6}", Description = GetText($"{dtcCode:X6}") });
								}
							}

							Logger.Info("Finished reading [{moduleDtcs.Length}] DTC codes from module [{moduleId}]!", mDtcCodeList.Length, ecuId);
						}

						// The count covers codes from all modules together.
						var message = $"{AppResources.Flash_Msg_Found} {foundDtcCodes.Count()} {AppResources.Flash_Msg_DTCs}!";

						_lastResult = new ReadDtcCommandResult
						{
							Result = CommandResultType.Completed,
							Codes = foundDtcCodes,
							Message = message
						};

						Logger.Info("Finished reading all ECU DTCs. [{message}]", message);
					}
				}
                catch (Exception ex)
                {
					_lastResult = new ReadDtcCommandResult
					{
						Message = ex.Message,
						Result = CommandResultType.Error
					};
				}
			});
		}

		public ReadDtcCommandResult GetResult() => _lastResult;

		/// <summary>
		/// Explicit interface implementation so callers holding IFlasherCommand receive the same
		/// object typed as the base result.
		/// </summary>
		CommandResult IFlasherCommand.GetResult() => GetResult();

		/// <summary>
		/// Reopens the embedded CSV and scans it from the top for every code looked up, returning
		/// the third column of the first line whose second column equals the code, or "-" when none
		/// does.
		/// </summary>
		private string GetText(string code)
        {
			// Splits a CSV line into fields, allowing quoted fields with commas and doubled
			// quotes; every match after the first starts with the separating comma, which the
			// TrimStart calls below strip.
			var re = new Regex(@"(?:^|,)(\""(?:[^\""]+|\""\"")*\""|[^,]*)", RegexOptions.Compiled);

			using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("DortaVan.Flasher.Commands.Assets.dtc_en.csv"))
			using (StreamReader reader = new StreamReader(stream))
			{
				while (reader.Peek() >= 0)
				{
					var line = reader.ReadLine();
					var matches = re.Matches(line);
					// A line with fewer than three fields throws here, and that exception makes
					// the whole read an Error.
					string dtc = matches[0].Value.TrimStart(',');
					string module = matches[1].Value.TrimStart(',');
					// Example: the field ,"Misfire, cyl 1" becomes Misfire, cyl 1; doubled quotes
					// inside a field are left doubled.
					string text = matches[2].Value.TrimStart(new char[] { ',', '"' }).TrimEnd('"');
					if (module == code)
					{
						Logger.Info("DTC code found match. Module: {module}, Code: {dtcCode}, Description: {text}", dtc, module, text);
						return text;
					}
				}
			}
			// Reached when no line matched, so the code keeps "-" as its description.
			Logger.Info("DTC not available in lookup table.");
			return "-";
		}
	}
}

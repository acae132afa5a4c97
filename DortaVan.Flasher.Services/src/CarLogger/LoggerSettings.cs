/*
 * Keeps the logger's gauge and log-parameter selections, each a list of module and gauge-type
 * pairs, and moves them to and from a JSON file. LoadFromFile is the entry point. It reads the
 * current file, or else converts an older file whose entries have no module, then runs the result
 * through CheckHorsepowerLoggingDependencies and UpdateOldGaugeType. Those passes give renamed
 * gauge types their current names and add the ENGINE, TORQUE_INTERNAL and AIR_MASS entries that a
 * POWER_INTERNAL entry needs. A result with no log parameters is dropped in favour of built-in
 * defaults for DME_MASTER, plus an extra DME_SLAVE set when dualEcus is set. SaveToFile writes the
 * same shape back as indented JSON.
 */
using DortaVan.Files;
using DortaVan.Flasher.Services.Gauges;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DortaVan.Flasher.Services.CarLogger
{
	/// <summary>
	/// Both lists are serialized by property name, so renaming either property would make existing
	/// files load that list as empty.
	/// </summary>
	public class LoggerSettings
	{
		public List<EcuDependentGauge> EcuGauges { get; set; }
		/// <summary>
		/// The two lists are migrated and completed independently of each other. Only the count of
		/// EcuLogParameters decides whether loaded settings are kept or replaced by defaults.
		/// </summary>
		public List<EcuDependentGauge> EcuLogParameters { get; set; }

		/// <summary>
		/// Both lists start empty rather than null, so the migration loops can run on a settings
		/// object whose JSON leaves out either list.
		/// </summary>
		public LoggerSettings()
		{
			EcuGauges = new List<EcuDependentGauge>();
			EcuLogParameters = new List<EcuDependentGauge>();
		}
		/// <summary>
		/// Shared by every LoadFromFile call. Load, conversion and rewrite failures are logged here
		/// instead of being thrown to the caller.
		/// </summary>
		readonly static Logger Logger = LogManager.GetLogger(nameof(LoggerSettings));
		/// <summary>
		/// Maps each gauge type value that was renamed to its current value and returns any other
		/// value unchanged, e.g. BOOST becomes BOOST_PRE_TB while ENGINE stays ENGINE. No value on
		/// the right-hand side is also a key, so passing a value through twice gives the same
		/// result as once. That keeps the two renaming passes in LoadFromFile harmless.
		/// </summary>
		public static GaugeTypes GetUpdatedName(GaugeTypes gaugeType)
		{
			// A new rename needs only one more arm here. If a target were ever also a key, one
			// call would follow the chain just one step.
			return gaugeType switch
			{
				GaugeTypes.BOOST_DIFF => GaugeTypes.BOOST_DELTA,
				GaugeTypes.TURBINE_POWER_AFTER_PID => GaugeTypes.BOOST_TURBINE_POWER_AFTER_PID,
				GaugeTypes.TURBINE_POWER_COMPR_MAP => GaugeTypes.BOOST_TURBINE_POWER_COMPR_MAP,
				GaugeTypes.BMWtchsp_p_ReqMax_uw => GaugeTypes.BOOST_REQ_MAX,
				GaugeTypes.INTAKE_MANIFOLD_PRESSURE => GaugeTypes.BOOST_INTAKE_MANIFOLD,
				GaugeTypes.BOOST_PRESSURE_TARGET => GaugeTypes.BOOST_TARGET_PRESSURE,
				GaugeTypes.BOOST => GaugeTypes.BOOST_PRE_TB,
				GaugeTypes.BOOST_LP => GaugeTypes.BOOST_IP,
				GaugeTypes.CHARGE_FACTOR_RATIO => GaugeTypes.BOOST_CHARGE_FACTOR_RATIO,
				GaugeTypes.MAF_CORRECTED_FOR_BOST_CNTR => GaugeTypes.BOOST_MAF_CORRECTED,
				GaugeTypes.RELATIVE_AIR_FILLING => GaugeTypes.LOAD_ACTUAL,
				GaugeTypes.LOAD_MAX => GaugeTypes.LOAD_MAX_TARGET,
				GaugeTypes.RF_LIMIT_INDEX => GaugeTypes.LOAD_LIMIT_INDEX,
				GaugeTypes.RF_LIMIT_FADE_FACTOR => GaugeTypes.LOAD_LIMIT_FADE_FACTOR,
				GaugeTypes.RF_LIMIT_CONDENSATION => GaugeTypes.LOAD_LIMIT_CONDENSATION,
				GaugeTypes.RF_LIMIT_BOOST => GaugeTypes.LOAD_LIMIT_BOOST,
				GaugeTypes.RF_LIMIT_MAX => GaugeTypes.LOAD_LIMIT_MAX,
				GaugeTypes.RF_LIMIT_EKP => GaugeTypes.LOAD_LIMIT_EKP,
				GaugeTypes.RF_LIMIT_IGN_DELAY => GaugeTypes.LOAD_LIMIT_IGN_DELAY,
				GaugeTypes.RF_LIMIT_EGT => GaugeTypes.LOAD_LIMIT_EGT,
				GaugeTypes.RF_LIMIT_OPF => GaugeTypes.LOAD_LIMIT_OPF,
				GaugeTypes.RF_LIMIT_FUEL => GaugeTypes.LOAD_LIMIT_FUEL,
				_ => gaugeType,
			};
		}

		/// <summary>
		/// Serializes both lists with indentation and overwrites filename. Encoding.UTF8.GetBytes
		/// emits no byte order mark, so the file is plain UTF-8 text that LoadFromFile reads back
		/// with File.ReadAllText.
		/// </summary>
		public static void SaveToFile(string filename, LoggerSettings options)
		{
			var serialized = JsonConvert.SerializeObject(options, Formatting.Indented);
			File.WriteAllBytes(filename, Encoding.UTF8.GetBytes(serialized));
		}

		/// <summary>
		/// Builds a new object whose entries keep their module and order but carry the current
		/// gauge type from GetUpdatedName. The input object is not modified.
		/// </summary>
		static LoggerSettings UpdateOldGaugeType(LoggerSettings loggerSettings)
		{
			var newLoggerSettings = new LoggerSettings();

			foreach (var gauge in loggerSettings.EcuGauges)
			{
				newLoggerSettings.EcuGauges.Add(new EcuDependentGauge(gauge.ModuleId, GetUpdatedName(gauge.GaugeType)));
			}

			foreach (var gauge in loggerSettings.EcuLogParameters)
			{
				newLoggerSettings.EcuLogParameters.Add(new EcuDependentGauge(gauge.ModuleId, GetUpdatedName(gauge.GaugeType)));
			}

			return newLoggerSettings;
		}

		/// <summary>
		/// Copies both lists with renamed types. For every POWER_INTERNAL entry it then appends
		/// ENGINE, TORQUE_INTERNAL and AIR_MASS entries on that entry's module, each only when the
		/// list holds no entry of that type. The checks compare the types as read, before renaming,
		/// which works because GetUpdatedName renames none of these four types.
		/// </summary>
		static LoggerSettings CheckHorsepowerLoggingDependencies(LoggerSettings loggerSettings)
		{
			var newLoggerSettings = new LoggerSettings();

			// The presence flags cover the whole list regardless of module: an ENGINE entry on
			// DME_SLAVE stops ENGINE from being added for a POWER_INTERNAL entry on DME_MASTER.
			var mapEcuGauges = false;
			var engineGauge = false;
			var torqueGauge = false;
			var airGauge = false;
			// Holds one module per POWER_INTERNAL entry, in list order, so a module with two such
			// entries appears twice and gets each addition twice.
			var allMapEcus = new List<DiagProtocolInterface.DiagProtocolBase.ModuleIds>();

			foreach (var gauge in loggerSettings.EcuGauges)
			{
				if (gauge.GaugeType == GaugeTypes.POWER_INTERNAL)
				{
					mapEcuGauges = true;
					allMapEcus.Add(gauge.ModuleId);
				}
				else if (gauge.GaugeType == GaugeTypes.ENGINE)
				{
					engineGauge = true;
				}
				else if (gauge.GaugeType == GaugeTypes.TORQUE_INTERNAL)
				{
					torqueGauge = true;
				}
				else if (gauge.GaugeType == GaugeTypes.AIR_MASS)
				{
					airGauge = true;
				}
				// Every original entry is copied whether or not it matched a type above, so the
				// added entries always come after all existing ones.
				newLoggerSettings.EcuGauges.Add(new EcuDependentGauge(gauge.ModuleId, GetUpdatedName(gauge.GaugeType)));
			}

			// Example: [POWER_INTERNAL on DME_MASTER, ENGINE on DME_SLAVE] gives those two entries
			// followed by TORQUE_INTERNAL and AIR_MASS on DME_MASTER, with no ENGINE added.
			if (mapEcuGauges)
			{
				foreach (var module in allMapEcus)
				{
					if (!engineGauge)
					{
						newLoggerSettings.EcuGauges.Add(new EcuDependentGauge(module, GetUpdatedName(GaugeTypes.ENGINE)));
					}
					if (!torqueGauge)
					{
						newLoggerSettings.EcuGauges.Add(new EcuDependentGauge(module, GetUpdatedName(GaugeTypes.TORQUE_INTERNAL)));
					}
					if (!airGauge)
					{
						newLoggerSettings.EcuGauges.Add(new EcuDependentGauge(module, GetUpdatedName(GaugeTypes.AIR_MASS)));
					}
				}
			}

			//log options part

			mapEcuGauges = false;
			// The flags and module list are cleared so the log parameters are judged only on their
			// own entries. An ENGINE among the gauges does not count here.
			engineGauge = false;
			torqueGauge = false;
			airGauge = false;
			allMapEcus = new List<DiagProtocolInterface.DiagProtocolBase.ModuleIds>();

			foreach (var gauge in loggerSettings.EcuLogParameters)
			{
				if (gauge.GaugeType == GaugeTypes.POWER_INTERNAL)
				{
					mapEcuGauges = true;
					allMapEcus.Add(gauge.ModuleId);
				}
				else if (gauge.GaugeType == GaugeTypes.ENGINE)
				{
					engineGauge = true;
				}
				else if (gauge.GaugeType == GaugeTypes.TORQUE_INTERNAL)
				{
					torqueGauge = true;
				}
				else if (gauge.GaugeType == GaugeTypes.AIR_MASS)
				{
					airGauge = true;
				}
				newLoggerSettings.EcuLogParameters.Add(new EcuDependentGauge(gauge.ModuleId, GetUpdatedName(gauge.GaugeType)));
			}

			// Same completion rule as for the gauges, applied to and appended to EcuLogParameters.
			if (mapEcuGauges)
			{
				foreach (var module in allMapEcus)
				{
					if (!engineGauge)
					{
						newLoggerSettings.EcuLogParameters.Add(new EcuDependentGauge(module, GetUpdatedName(GaugeTypes.ENGINE)));
					}
					if (!torqueGauge)
					{
						newLoggerSettings.EcuLogParameters.Add(new EcuDependentGauge(module, GetUpdatedName(GaugeTypes.TORQUE_INTERNAL)));
					}
					if (!airGauge)
					{
						newLoggerSettings.EcuLogParameters.Add(new EcuDependentGauge(module, GetUpdatedName(GaugeTypes.AIR_MASS)));
					}
				}
			}

			return newLoggerSettings;
		}

		/// <summary>
		/// Returns settings from filename, or from the older-format filenameBackupOption when
		/// filename is absent, or else the built-in defaults. forceLoadDefaults skips both files,
		/// and dualEcus only affects the defaults. Loaded settings are kept only when
		/// EcuLogParameters has at least one entry, so an empty list in either file also yields the
		/// defaults. The defaults are returned without being saved.
		/// </summary>
		public static LoggerSettings LoadFromFile(string filename, string filenameBackupOption, bool dualEcus, bool forceLoadDefaults = false)
		{
			if (!forceLoadDefaults)
			{
				// The backup is checked in an else branch, so it is read only when filename does
				// not exist. A filename that exists but cannot be read, or has no log parameters,
				// goes straight to the defaults.
				if (File.Exists(filename))
				{
					try
					{
						// A null list in the JSON, or a file holding only null, makes the
						// migration below throw. The catch turns that into a logged error and a
						// fall-through to the defaults.
						var loadedSettings = JsonConvert.DeserializeObject<LoggerSettings>(File.ReadAllText(filename));
						// Dependencies are completed first, and that pass already renames. The
						// following UpdateOldGaugeType pass then finds nothing left to change.
						loadedSettings = UpdateOldGaugeType(CheckHorsepowerLoggingDependencies(loadedSettings));
						if (loadedSettings.EcuLogParameters.Count >= 1)
						{
							return loadedSettings;
						}
					}
					catch (Exception e)
					{
						Logger.Error(e, "could not load from {filename}", filename);
					}
				}
				
				else if (File.Exists(filenameBackupOption))
				{
					try
					{
						// The older file format holds gauge types without a module, so every entry
						// is assigned to DME_MASTER, the same module the defaults use for the first
						// unit.
						var oldSettings = JsonConvert.DeserializeObject<LoggerSettings_Deprecated>(File.ReadAllText(filenameBackupOption));
						// The converted settings go through the same two passes as a current file,
						// so old names and missing power dependencies are handled the same way.
						var newLoggerSettings = UpdateOldGaugeType(CheckHorsepowerLoggingDependencies(new LoggerSettings
						{
							EcuGauges = oldSettings.Gauges.Select(g => new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, g)).ToList(),
							EcuLogParameters = oldSettings.LogParameters.Select(g => new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, g)).ToList(),
						}));
						// Rewrites the converted settings in the current format and deletes the
						// old file, so later loads take the filename branch. If the write fails,
						// the delete is skipped and the old file stays for the next load. The
						// inner catch keeps either failure from discarding settings that were
						// already converted.
						try
						{
							SaveToFile(filename, newLoggerSettings);
							File.Delete(filenameBackupOption);
						}
						catch (Exception e)
						{
							Logger.Error(e, "could not update {filenameBackupOption}", filenameBackupOption);
						}
						// The converted file is saved even when it has no log parameters. In that
						// case this call returns the defaults, and so do later loads of the saved
						// file.
						if (newLoggerSettings.EcuLogParameters.Count >= 1)
						{
							return newLoggerSettings;
						}
					}
					catch (Exception e)
					{
						Logger.Error(e, "could not load from {filename}", filename);
					}
				}
			}
			// Built-in selection, all on DME_MASTER: 6 gauges and 47 log parameters. The log
			// parameters already include POWER_INTERNAL along with ENGINE, TORQUE_INTERNAL and
			// AIR_MASS, so they meet the dependency rule without
			// CheckHorsepowerLoggingDependencies. Every type listed is already a current name, so
			// each GetUpdatedName call here returns its argument.
			var gauges = new LoggerSettings
			{
				EcuGauges = new List<EcuDependentGauge>
				{
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.ENGINE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.BOOST_INTAKE_MANIFOLD)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.LOAD_ACTUAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.LAMBDA_ACTUAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.TORQUE_INTERNAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL1)),
				},
				EcuLogParameters = new List<EcuDependentGauge>
				{
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.ENGINE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.BOOST_PRE_TB)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.BOOST_CHARGE_FACTOR_RATIO)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.BOOST_INTAKE_MANIFOLD)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.BOOST_TARGET_PRESSURE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.BOOST_MAF_CORRECTED)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.BOOST_TURBINE_POWER_AFTER_PID)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.BOOST_TURBINE_POWER_COMPR_MAP)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.LOAD_ACTUAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.LOAD_TARGET)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.LOAD_MAX_TARGET)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.LAMBDA_ACTUAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.FUEL_MASS)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.TORQUE_INTERNAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.DESIRED_TORQUE_TRANS_INPUT)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.AIR_MASS)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.POWER_INTERNAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.SPOOL_MODE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.THROTTLE_POSITION)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.RAIL_PRESSURE_ACTUAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.RAIL_PRESSURE_TARGET)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.AMBIENT_AIR_TEMPERATURE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.CHARGE_AIR_TEMPERATURE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.AIR_INTAKE_TEMPERATURE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL1)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL2)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL3)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL4)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL5)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL6)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.GEAR)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.EGT_BEFORE_TURBINE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.LIMITER1)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.KNOCK_COUNTER)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.RATIO_REF_KNOCK_CONTROL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_1)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_2)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_3)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_4)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_5)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_6)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.WG_CONTROL_FINAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.PEDAL_POSITION)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.SHORT_FUEL_TRIM)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.VEHICLE_SPEED)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.LOAD_LIMIT_INDEX)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, GetUpdatedName(GaugeTypes.MAP_SWITCH)),
				}
			};

			// The second unit's 21 entries cover cylinders 1 to 4 only and are added to the log
			// parameters, not to the gauges.
			if (dualEcus) // add IDC3 to default gauges options
			{
				//based on IDC3
				var secondEcuGaugesList = new List<EcuDependentGauge>
				{
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.BOOST_PRE_TB)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.BOOST_INTAKE_MANIFOLD)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.BOOST_TARGET_PRESSURE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.LAMBDA_ACTUAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.THROTTLE_POSITION)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.RAIL_PRESSURE_ACTUAL)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.CHARGE_AIR_TEMPERATURE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.AIR_INTAKE_TEMPERATURE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL1)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL2)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL3)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.IGNITION_ANGLE_CYL4)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.EGT_BEFORE_TURBINE)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.LIMITER1)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.KNOCK_COUNTER)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_1)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_2)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_3)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.TIMING_CORRECTION_CYL_4)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.SHORT_FUEL_TRIM)),
					new EcuDependentGauge(DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE, GetUpdatedName(GaugeTypes.LOAD_LIMIT_INDEX)),
				};

				// Concat places the DME_SLAVE entries after all DME_MASTER ones, giving 47 + 21 =
				// 68 log parameters.
				gauges.EcuLogParameters = gauges.EcuLogParameters.Concat(secondEcuGaugesList).ToList();
			}

			return gauges;
		}
	}
}

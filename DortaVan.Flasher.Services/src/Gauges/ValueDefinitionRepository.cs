/*
 * Builds the list of value definitions that decode raw logger bytes into readable gauge readings,
 * combining a fixed built-in set with per-vehicle entries from a file-backed repository. The
 * built-in set is produced once by an iterator of ValueDefinition constructions and cached in a
 * static list shared by every instance. Each request for a VIN appends the file entries for that
 * VIN after the built-ins, then drops entries flagged DevMode unless one of two dev-mode checks on
 * the accessor reports true. Each built-in entry carries a lambda that turns its raw byte array
 * into a double, usually a fixed-point integer times a scale factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Services.DevMode;

namespace DortaVan.Flasher.Services.Gauges
{
	/// <summary>
	/// Holds no per-call state: apart from its two injected collaborators it reads only the static
	/// built-in list, so one instance can serve any number of VINs.
	/// </summary>
	public class ValueDefinitionRepository : IValueDefinitionRepository
	{
		#region Fields

		/// <summary>
		/// Filled exactly once by the static constructor and never modified afterwards; every
		/// instance and every call reuses these same ValueDefinition objects and decoder lambdas.
		/// </summary>
		private static readonly IReadOnlyList<ValueDefinition> _initialValueDefinitions;

		/// <summary>
		/// Used only inside the filter predicate, and only for entries whose DevMode is true, so a
		/// null accessor would go unnoticed until such an entry is filtered.
		/// </summary>
		private readonly IDevModeAccessor _devModeAccessor;
		private readonly IFileValueDefinitionRepository _fileValueDefinitionRepository;

		#endregion

		#region Constructors

		/// <summary>
		/// ToList runs the iterator to completion once, so the definitions are built a single time
		/// per AppDomain rather than each time the iterator is enumerated.
		/// </summary>
		static ValueDefinitionRepository()
		{
			_initialValueDefinitions = GetInitialValueDefintions().ToList();
		}
		/// <summary>
		/// Stores both dependencies without null checks; a null file repository surfaces as an
		/// exception on the first GetValueDefinitions call.
		/// </summary>
		public ValueDefinitionRepository(IDevModeAccessor devModeAccessor,
										 IFileValueDefinitionRepository fileValueDefinitionRepository)
		{
			_devModeAccessor = devModeAccessor;
			_fileValueDefinitionRepository = fileValueDefinitionRepository;
		}

		#endregion
		#region Methods

		/// <summary>
		/// Returns a new list on each call, so callers may modify the result without affecting the
		/// cached built-ins or other callers.
		/// </summary>
		public IReadOnlyList<ValueDefinition> GetValueDefinitions(string vin)
		{
			// Built-ins come first, followed by the file entries in the order the repository
			// returns them; no de-duplication is done, so a file entry for a gauge type that is
			// also built in appears twice. Concat requires the repository to return a non-null
			// sequence. The predicate short-circuits: a non-DevMode entry is kept without touching
			// the accessor, while a DevMode entry triggers IsDevMode and, if that is false,
			// IsDevUploadLoggerVariablesCsv, once per such entry.
			return _initialValueDefinitions.Concat(_fileValueDefinitionRepository.GetValueDefinitions(vin)).Where(x => !x.DevMode || _devModeAccessor.IsDevMode() || _devModeAccessor.IsDevUploadLoggerVariablesCsv()).ToList();
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// A lazy iterator; the order of the yield statements is the order the built-ins appear in
		/// every result of GetValueDefinitions.
		/// </summary>
		private static IEnumerable<ValueDefinition> GetInitialValueDefintions()
		{
			// Arguments run: gauge type, a 0, the byte count the decoder expects, unit text,
			// display name, decoder lambda, a category string and two trailing integers.
			// BitConverter reads in host byte order, so on a little-endian machine bytes {0x40,
			// 0x1F} give 8000, and 8000 * 0.125 = 1000 hPa. The decoder throws if handed fewer
			// than two bytes.
			yield return new ValueDefinition(GaugeTypes.BOOST_AMBIENT, 0, 2, "hPa", "Boost Pressure: Ambient", x => BitConverter.ToUInt16(x, 0) * 0.125, "Air Pressure", 0, 3);
			// ToInt16 rather than ToUInt16 lets the delta go negative: bytes {0x00, 0xFF} give
			// -256, so -256 * 0.125 = -32 hPa.
			yield return new ValueDefinition(GaugeTypes.BOOST_DELTA, 0, 2, "hPa", "Boost Pressure: Delta Actual", x => BitConverter.ToInt16(x, 0) * 0.125, "Air Pressure", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.BOOST_DIFCRTNPP, 0, 2, "hPa", "Boost Pressure: Delta Correction", x => BitConverter.ToInt16(x, 0) * 0.125, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.BOOST_EXAUST_MANIFOLD, 0, 2, "hPa", "Boost Pressure: Exhaust Manifold", x => BitConverter.ToUInt16(x, 0) * 0.125, "Air Pressure", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.BOOST_INTAKE_MANIFOLD, 0, 2, "hPa", "Boost Pressure: Intake Manifold", x => BitConverter.ToUInt16(x, 0) * 0.125, "Air Pressure", 0, 3); 
			// This entry passes an extra integer right after the gauge type, which selects a
			// different ValueDefinition constructor overload from the plain entries; its trailing
			// integers are both 0 instead of 0 and 3.
			yield return new ValueDefinition(GaugeTypes.BOOST_PRE_TB, 16901, 0, 2, "hPa", "Boost Pressure: Pre-Throttle Body", x => BitConverter.ToUInt16(x, 0) * 0.078125, "Air Pressure", 0, 0);
			yield return new ValueDefinition(GaugeTypes.BOOST_BEFCMPR, 0, 2, "hPa", "Boost Pressure: Pre-Turbine", x => BitConverter.ToUInt16(x, 0) * 0.125, "Air Pressure", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.BOOST_TARGET_PRESSURE, 0, 2, "hPa", "Boost Pressure: Target", x => BitConverter.ToUInt16(x, 0) * 0.125, "Air Pressure", 0, 3); 
			// A raw 8192 decodes to 8192 * 0.00012207 ≈ 1.0, so this ratio spans about 0 to 8
			// across the unsigned 16-bit range.
			yield return new ValueDefinition(GaugeTypes.BOOST_CHARGE_FACTOR_RATIO, 0, 2, "", "Boost: Charge Factor Ratio", x => BitConverter.ToUInt16(x, 0) * 0.00012207, "StaticUnits", 0, 2); 
			yield return new ValueDefinition(GaugeTypes.BOOST_DP, 0, 2, "kW", "Boost: Component-D (Dp)", x => BitConverter.ToInt16(x, 0) * 0.001953125, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.BOOST_IP, 0, 2, "", "Boost: Component-I (Ip)", x => BitConverter.ToUInt16(x, 0) * 0.0000305, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.BOOST_PP, 0, 2, "kW", "Boost: Component-P (Pp)", x => BitConverter.ToInt16(x, 0) * 0.001953125, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.BOOST_TURBINE_POWER_AFTER_PID, 0, 2, "kW", "Boost: Compressor After PID ", x => BitConverter.ToUInt16(x, 0) * 0.001953125, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.BOOST_CMPRGRA, 0, 2, "kW", "Boost: Compressor Gradient", x => BitConverter.ToUInt16(x, 0) * 0.000488281, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.BOOST_TURBINE_POWER_COMPR_MAP, 0, 2, "kW", "Boost: Compressor Map", x => BitConverter.ToUInt16(x, 0) * 0.001953125, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.BOOST_DIF_GRADIANT, 0, 2, "hPa", "Boost: Difference Gradient", x => BitConverter.ToInt16(x, 0) * 0.125, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.BOOST_FADEDYN, 0, 2, "", "Boost: Dynamic Fader (PID)", x => BitConverter.ToUInt16(x, 0) * 0.0000152588, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.BOOST_MF_EX, 0, 2, "kg/h", "Boost: Exhaust Mass Flow Target", x => BitConverter.ToUInt16(x, 0) * 0.03125, "Air Flow", 0, 3); 
			// A one-byte decoder returns the byte as-is, so any non-zero value reads as a number
			// above zero rather than being clamped to 1. The trailing false is one more
			// constructor argument that most entries omit.
			yield return new ValueDefinition(GaugeTypes.BOOST_PPLIM, 0, 1, "BOOL", "Boost: Gear Limiter (PID)", x => x[0], "StaticUnits", 0, 3, false);
			yield return new ValueDefinition(GaugeTypes.BOOST_MAF_CORRECTED, 0, 2, "kg/h", "Boost: MAF Corrected", x => BitConverter.ToUInt16(x, 0) * 0.03125, "Air Flow", 0, 2); 
			yield return new ValueDefinition(GaugeTypes.BOOST_REQ_MAX, 0, 2, "hPa", "Boost: Relative Setpoint", x => BitConverter.ToUInt16(x, 0) * 0.125, "StaticUnits", 0, 1); 
			// Status bytes such as this are passed through unscaled as 0 to 255 and given a "BOOL"
			// unit string; how that unit is rendered is decided by the code that consumes
			// ValueDefinition.
			yield return new ValueDefinition(GaugeTypes.BURBLE_STATUS, 0, 1, "BOOL", "Burble Status", x => x[0], "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.ANTILAG_STATUS, 0, 1, "BOOL", "Custom Code: Antilag Status", x => x[0], "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.ANTILAG_IS_STATIONARY, 0, 1, "BOOL", "Custom Code: Antilag Stationary Maps", x => x[0], "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.ANTILAG_SHUTDOWN_REASON, 0, 1, "", "Custom Code: Antilag Shutdown Reason", x => x[0], "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.BURBLE_AGGRES_LEVEL_CUSTOM, 0, 1, "", "Custom Code: Burble Level", x => x[0], "StaticUnits", 0, 0);
			// Reads two bytes with no scale factor, so the slot number is the raw unsigned 16-bit
			// value.
			yield return new ValueDefinition(GaugeTypes.MAP_SWITCH, 0, 2, "", "Custom Code: Map Switch Slot", x => BitConverter.ToUInt16(x, 0), "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.MAX_COOLING_STATUS, 0, 1, "BOOL", "Custom Code: Max Cooling Status", x => x[0], "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.STATUS_USECASE_ANTR, 0, 1, "", "Driving Mode", x => x[0], "StaticUnits", 0, 0);
			// Signed half-steps: bytes {0x40, 0x1F} give 8000, and 8000 * 0.5 = 4000 1/min.
			yield return new ValueDefinition(GaugeTypes.ENGINE, 18439, 0, 2, "1/min", "Engine Speed (RPM)", x => BitConverter.ToInt16(x, 0) * 0.5, "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.EXHAUST_FLAP_DUTY_CYCLE, 25853, 0, 2, "%", "Exhaust Flap: Duty Cycle", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.EXHAUST_FLAP_STATUS, 19045, 0, 1, "INV BOOL", "Exhaust Flap: Status", x => x[0], "StaticUnits", 0, 0);
			// Lambda actual and target share one scale: a raw 4096 gives 4096 * 0.000244141 ≈ 1.0,
			// and 3686 gives about 0.90.
			yield return new ValueDefinition(GaugeTypes.LAMBDA_ACTUAL, 22080, 0, 2, "", "Fuel: Lambda Actual", x => BitConverter.ToUInt16(x, 0) * 0.000244141, "Air Fuel", 2, 2);
			yield return new ValueDefinition(GaugeTypes.LAMBDA_STATUS, 22530, 0, 1, "", "Fuel: Lambda Status", x => x[0], "StaticUnits", 0, 0);
			yield return new ValueDefinition(GaugeTypes.LAMBDA_TARGET, 22081, 0, 2, "", "Fuel: Lambda Target", x => BitConverter.ToUInt16(x, 0) * 0.000244141, "Air Fuel", 2, 2); 
			yield return new ValueDefinition(GaugeTypes.FUEL_MASS, 0, 2, "%", "Fuel: Mass", x => BitConverter.ToUInt16(x, 0) * 0.046875, "StaticUnits", 2, 2);
			// Multiplying by 3.90625 and dividing by 1000 scales one byte into 0 to just under 1:
			// a raw 255 gives 255 * 3.90625 / 1000 = 0.99609375.
			yield return new ValueDefinition(GaugeTypes.F_OCTAN_FACTOR, 0, 1, "", "Fuel: Quality Factor", x => x[0] * 3.90625 / 1000, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.RAIL_PRESSURE_ACTUAL, 22104, 0, 2, "MPa", "Fuel: Rail Pressure Actual", x => BitConverter.ToUInt16(x, 0) * 0.002, "Fuel Pressure", 0, 2);
			yield return new ValueDefinition(GaugeTypes.RAIL_PRESSURE_TARGET, 22209, 0, 2, "MPa", "Fuel: Rail Pressure Target", x => BitConverter.ToUInt16(x, 0) * 0.002, "Fuel Pressure", 0, 2);
			yield return new ValueDefinition(GaugeTypes.FUEL_TANK_LVL, 0, 2, "L", "Fuel: Tank Level", x => BitConverter.ToUInt16(x, 0) * 0.1, "Volume", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LONG_FUEL_TRIM, 0, 2, "", "Fuel: Trim Long", x => BitConverter.ToUInt16(x, 0) * 0.0000305, "StaticUnits", 3, 6);
			yield return new ValueDefinition(GaugeTypes.SHORT_FUEL_TRIM, 0, 2, "", "Fuel: Trim Short", x => BitConverter.ToUInt16(x, 0) * 0.0000305, "StaticUnits", 3, 6); 
			yield return new ValueDefinition(GaugeTypes.IGNITION_ANGLE_CYL1, 19017, 0, 2, "° kW", "Ignition Angle Cyl.1", x => BitConverter.ToInt16(x, 0) * 0.1, "StaticUnits", 0, 1);
			yield return new ValueDefinition(GaugeTypes.IGNITION_ANGLE_CYL2, 19018, 0, 2, "° kW", "Ignition Angle Cyl.2", x => BitConverter.ToInt16(x, 0) * 0.1, "StaticUnits", 0, 1);
			yield return new ValueDefinition(GaugeTypes.IGNITION_ANGLE_CYL3, 19020, 0, 2, "° kW", "Ignition Angle Cyl.3", x => BitConverter.ToInt16(x, 0) * 0.1, "StaticUnits", 0, 1);
			yield return new ValueDefinition(GaugeTypes.IGNITION_ANGLE_CYL4, 19021, 0, 2, "° kW", "Ignition Angle Cyl.4", x => BitConverter.ToInt16(x, 0) * 0.1, "StaticUnits", 0, 1);
			yield return new ValueDefinition(GaugeTypes.IGNITION_ANGLE_CYL5, 19022, 0, 2, "° kW", "Ignition Angle Cyl.5", x => BitConverter.ToInt16(x, 0) * 0.1, "StaticUnits", 0, 1);
			yield return new ValueDefinition(GaugeTypes.IGNITION_ANGLE_CYL6, 19023, 0, 2, "° kW", "Ignition Angle Cyl.6", x => BitConverter.ToInt16(x, 0) * 0.1, "StaticUnits", 0, 1); 
			// Casting to sbyte first makes bytes from 0x80 up negative, so 0xFC reads as -4 and
			// decodes to -4 * 0.75 = -3.
			yield return new ValueDefinition(GaugeTypes.IGN_TIMING_AVG, 23034, 0, 1, "° kW", "Ignition Timing Average", x => ((sbyte)x[0]) * 0.75, "StaticUnits", 0, 1); 
			yield return new ValueDefinition(GaugeTypes.INJECTION_CURRENT_SINGLE_DURATION, 0, 2, "°", "Injection: Current Single Duration", x => BitConverter.ToInt16(x, 0) * 0.0234375, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.INJECTION_HIGH_PRESSURE_MASS_FLOW, 0, 2, "", "Injection: High Pressure Mass Flow", x => BitConverter.ToInt16(x, 0) * 0.00390625, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.INJECTION_HPFP_MASS_FLOW, 0, 2, "kg/h", "Injection: HPFP Mass Flow", x => BitConverter.ToUInt16(x, 0) * 0.00390625, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.INJECTION_DELIVERY_TIME, 0, 2, "° kW", "Injection: HPFP Quantity Valve", x => BitConverter.ToInt16(x, 0) * 0.1, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.INJECTION_STATUS, 0, 1, "", "Injection: HPFP Status", x => x[0], "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.INJECTION_MASS_FLOW, 0, 2, "kg/h", "Injection: Mass Flow", x => BitConverter.ToUInt16(x, 0) * 0.00390625, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.INJECTION_MAX_MASS_FLOW, 0, 2, "kg/h", "Injection: Max Mass Flow", x => BitConverter.ToUInt16(x, 0) * 0.00390625, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.INJECTION_MAX_SINGLE_DURATION, 0, 2, "°", "Injection: Max Single Duration", x => BitConverter.ToInt16(x, 0) * 0.0234375, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.INJECTION_TORQUE_LIMIT_STATUS, 0, 2, "BOOL", "Injection: Torque Limit Status", x => x[0], "StaticUnits", 0, 3, false);
			yield return new ValueDefinition(GaugeTypes.INTERCOOLER_COOLANT_VOLUME_FLOW, 0, 2, "L/h", "Intercooler Coolant Volume Flow", x => BitConverter.ToUInt16(x, 0) * 0.5, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.RATIO_REF_KNOCK_CONTROL, 0, 1, "", "Knock Control: Ratio Ref", x => x[0] * 0.0625, "StaticUnits", 0, 4); 
			yield return new ValueDefinition(GaugeTypes.KNOCK_COUNTER, 18998, 0, 1, "0-n", "Knock Detection", x => x[0], "StaticUnits", 0, 0); 
			// The only built-in read with ToUInt32, so it needs four bytes and returns the full
			// unsigned 32-bit value unscaled.
			yield return new ValueDefinition(GaugeTypes.LIMITER1, 21820, 0, 4, "", "Limiter 1", x => BitConverter.ToUInt32(x, 0), "StaticUnits", 0, 0, false); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_MAX, 0, 2, "%", "Load Limit: Absolute Max", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_BOOST, 0, 2, "%", "Load Limit: Boost", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_CONDENSATION, 0, 2, "%", "Load Limit: Condensation", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_EGT, 0, 2, "%", "Load Limit: EGT", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_EKP, 0, 2, "%", "Load Limit: EKP", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 2); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_FADE_FACTOR, 0, 1, "", "Load Limit: Fade Factor", x => x[0] * 0.00390625, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_FUEL, 0, 2, "%", "Load Limit: Fuel", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_IGN_DELAY, 0, 2, "%", "Load Limit: Ignition Delay", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_INDEX, 0, 1, "", "Load Limit: Index", x => x[0], "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_LIMIT_OPF, 0, 2, "%", "Load Limit: OPF", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_ACTUAL, 0, 2, "%", "Load: Actual", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_DELTA, 0, 2, "%", "Load: Delta", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.LOAD_MAX_TARGET, 0, 2, "%", "Load: Max Target", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_TARGET_FROM_MD, 0, 2, "%", "Load: MD Target", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.LOAD_TARGET, 0, 2, "%", "Load: Target", x => BitConverter.ToInt16(x, 0) * 0.01, "StaticUnits", 0, 3);
			// Tenths of a unit: a raw 2000 decodes to 200 kg/h.
			yield return new ValueDefinition(GaugeTypes.AIR_MASS, 19132, 0, 2, "kg/h", "Mass Air Flow (MAF)", x => BitConverter.ToUInt16(x, 0) * 0.1, "Air Flow", 0, 1); 
			// The factor is about 100 / 8192, so a raw 8192 reads as 100 %.
			yield return new ValueDefinition(GaugeTypes.PEDAL_POSITION, 22548, 0, 2, "%", "Pedal Position", x => BitConverter.ToInt16(x, 0) * 0.012207031, "StaticUnits", 0, 1); 
			// No scale factor: the unsigned 16-bit raw value is shown directly as the reading.
			yield return new ValueDefinition(GaugeTypes.POWER_INTERNAL, 0, 2, "bhp", "Power: Internal", x => BitConverter.ToUInt16(x, 0), "Power", 1, 2); 
			yield return new ValueDefinition(GaugeTypes.SPOOL_MODE, 0, 1, "", "Spool Mode", x => x[0], "StaticUnits", 0, 0); 
			yield return new ValueDefinition(GaugeTypes.AMBIENT_AIR_TEMPERATURE, 0, 2, "°C", "Temperature: Air Ambient", x => BitConverter.ToInt16(x, 0) * 0.1, "Temperature", 0, 3); 
			// The scaled value is offset by 273.15: a raw 16000 gives 16000 * 0.0234375 = 375, and
			// 375 - 273.15 = 101.85 °C.
			yield return new ValueDefinition(GaugeTypes.CHARGE_AIR_TEMPERATURE, 22996, 0, 2, "°C", "Temperature: Air Charged", x => (BitConverter.ToUInt16(x, 0) * 0.0234375) - 273.15, "Temperature", 0, 2);  
			// One unsigned byte with offset: a raw 100 gives 100 * 0.75 - 48 = 27 °C, and the
			// range is -48 to 143.25 °C.
			yield return new ValueDefinition(GaugeTypes.AIR_INTAKE_TEMPERATURE, 22543, 0, 1, "°C", "Temperature: Air Intake (IAT)", x => x[0] * 0.75 - 48, "Temperature", 0, 2); 
			// Signed tenths minus 273.14: a raw 3632 gives 363.2 - 273.14 = 90.06 °C.
			yield return new ValueDefinition(GaugeTypes.ENGINE_TEMPERATURE, 22533, 0, 2, "°C", "Temperature: Engine Coolant Actual", x => BitConverter.ToInt16(x, 0) * 0.1 - 273.14, "Temperature", 0, 1); 
			yield return new ValueDefinition(GaugeTypes.TARGET_ENGINE_TEMPERATURE, 0, 2, "°C", "Temperature: Engine Coolant Target", x => BitConverter.ToInt16(x, 0) * 0.01, "Temperature", 0, 3); 
			// Integer arithmetic before widening to double: a raw 150 gives 90 °C, and 0 gives -60
			// °C.
			yield return new ValueDefinition(GaugeTypes.ENGINE_OIL_TEMPERATURE, 0, 1, "°C", "Temperature: Engine Oil Actual", x => x[0] - 60, "Temperature", 0, 2); 
			yield return new ValueDefinition(GaugeTypes.EGT_BEFORE_KAT_MODEL, 0, 2, "°C", "Temperature: Exhaust Gas Before Cat (EGT)", x => BitConverter.ToInt16(x, 0) * 0.1, "Temperature", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.EGT_BEFORE_TURBINE, 0, 2, "°C", "Temperature: Exhaust Gas Before Turbine (EGT)", x => BitConverter.ToInt16(x, 0) * 0.1, "Temperature", 0, 1); 
			// The factor 0.0078125 is 1/128, so a raw 12800 reads as 100 %.
			yield return new ValueDefinition(GaugeTypes.THROTTLE_POSITION, 17920, 0, 2, "%", "Throttle Position", x => BitConverter.ToInt16(x, 0) * 0.0078125, "StaticUnits", 0, 2); 
			// The six per-cylinder corrections share one signed decoder, so 0xFC reads as -3 and
			// 0x04 as +3.
			yield return new ValueDefinition(GaugeTypes.TIMING_CORRECTION_CYL_1, 0, 1, "", "Timing Correction Cyl.1", x => ((sbyte)x[0]) * 0.75, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.TIMING_CORRECTION_CYL_2, 0, 1, "", "Timing Correction Cyl.2", x => ((sbyte)x[0]) * 0.75, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.TIMING_CORRECTION_CYL_3, 0, 1, "", "Timing Correction Cyl.3", x => ((sbyte)x[0]) * 0.75, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.TIMING_CORRECTION_CYL_4, 0, 1, "", "Timing Correction Cyl.4", x => ((sbyte)x[0]) * 0.75, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.TIMING_CORRECTION_CYL_5, 0, 1, "", "Timing Correction Cyl.5", x => ((sbyte)x[0]) * 0.75, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.TIMING_CORRECTION_CYL_6, 0, 1, "", "Timing Correction Cyl.6", x => ((sbyte)x[0]) * 0.75, "StaticUnits", 0, 3); 
			yield return new ValueDefinition(GaugeTypes.DESIRED_TORQUE_TRANS_INPUT, 22272, 0, 2, "Nm", "Torque: Desired", x => BitConverter.ToInt16(x, 0) * 0.1, "Torque", 0, 1); 
			// Signed half-units: bytes {0x38, 0xFF} give -200, so this reads -100 Nm.
			yield return new ValueDefinition(GaugeTypes.TORQUE_INTERNAL, 22673, 0, 2, "Nm", "Torque: Internal", x => BitConverter.ToInt16(x, 0) * 0.5, "Torque", 0, 1);
			// The byte is cast to sbyte with no scaling, so 0xFF reads as -1 and 0x03 as 3.
			yield return new ValueDefinition(GaugeTypes.GEAR, 22657, 0, 1, "", "Transmission: Gear", x => (sbyte)x[0], "StaticUnits", 0, 0);   
			yield return new ValueDefinition(GaugeTypes.VVT_VALVETRONIC_POSITION, 0, 2, "", "Valvetronic: Position (VVT)", x => BitConverter.ToUInt16(x, 0) * 0.1, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.VVT_VALVETRONIC_SETPOINT, 0, 2, "", "Valvetronic: Setpoint (VVT)", x => BitConverter.ToUInt16(x, 0) * 0.1, "StaticUnits", 0, 3);
			// The four Vanos entries share a signed 1/64 scale: a raw -640 reads as -10.
			yield return new ValueDefinition(GaugeTypes.EXHAUST_VANOS_POSITION, 0, 2, "° kW", "Vanos: Exhaust Position", x => BitConverter.ToInt16(x, 0) * 0.015625, "StaticUnits", 0, 4); 
			yield return new ValueDefinition(GaugeTypes.EXHAUST_VANOS_SETPOINT, 0, 2, "° kW", "Vanos: Exhaust Setpoint", x => BitConverter.ToInt16(x, 0) * 0.015625, "StaticUnits", 0, 4); 
			yield return new ValueDefinition(GaugeTypes.INTAKE_VANOS_POSITION, 0, 2, "° kW", "Vanos: Intake Position", x => BitConverter.ToInt16(x, 0) * 0.015625, "StaticUnits", 0, 4); 
			yield return new ValueDefinition(GaugeTypes.INTAKE_VANOS_SETPOINT, 0, 2, "° kW", "Vanos: Intake Setpoint", x => BitConverter.ToInt16(x, 0) * 0.015625, "StaticUnits", 0, 4); 
			// Dividing by 64.0 forces floating-point division, so a raw 6400 gives 100 km/h and
			// 100 gives 1.5625 rather than an integer-truncated 1.
			yield return new ValueDefinition(GaugeTypes.VEHICLE_SPEED, 0, 2, "km/h", "Vehicle Speed", x => BitConverter.ToUInt16(x, 0) / 64.0, "Speed", 0, 1); 
			// Single unsigned byte at 100/256 per step: a raw 128 reads as 50 %, and 255 as about
			// 99.6 %.
			yield return new ValueDefinition(GaugeTypes.WG_POSITION, 22823, 0, 1, "%", "WG Position: Direct", x => x[0]*0.390625, "StaticUnits", 0, 2); 
			// The factor is about 100 / 65536, so the full unsigned range 0 to 65535 maps onto
			// roughly 0 to 100 %.
			yield return new ValueDefinition(GaugeTypes.WG_POSITION_WITH_SPRING, 0, 2, "%", "WG Position: With Spring Reduction", x => BitConverter.ToUInt16(x, 0) * 0.001525879, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.WG_CONTROL_FINAL, 0, 2, "%", "WG: Control (Final)", x => BitConverter.ToUInt16(x, 0) * 0.001525879, "StaticUnits", 0, 2); 
			// The factor is about 1/16384, so a raw 16384 reads as 1.0 and the full unsigned range
			// reaches just under 4.
			yield return new ValueDefinition(GaugeTypes.WG_DISTRIBUTION_FACTOR, 0, 2, "", "WG: Distribution Factor", x => BitConverter.ToUInt16(x, 0) * 0.000061035156, "StaticUnits", 0, 3);
			yield return new ValueDefinition(GaugeTypes.WG_TARGET_EXHAUST_FLOW, 0, 2, "kg/h", "WG: Target Exhaust Flow", x => BitConverter.ToUInt16(x, 0) * 0.03125, "Air Flow", 0, 3); 
			// Signed, so negative duty values are kept: 32767 gives about 100 % and -32768 about
			// -100 %.
			yield return new ValueDefinition(GaugeTypes.WGDC_AFTER_PID, 0, 2, "%", "WGDC: After PID", x => BitConverter.ToInt16(x, 0) * 0.003051758, "StaticUnits", 0, 2); 
			yield return new ValueDefinition(GaugeTypes.WGDC_AFTER_D, 0, 2, "%", "WGDC: Component-D", x => BitConverter.ToInt16(x, 0) * 0.006103516, "StaticUnits", 0, 2);
			yield return new ValueDefinition(GaugeTypes.WGDC_AFTER_I, 0, 2, "%", "WGDC: Component-I", x => BitConverter.ToInt16(x, 0) * 0.006103516, "StaticUnits", 0, 2);
			yield return new ValueDefinition(GaugeTypes.WGDC_AFTER_P, 0, 2, "%", "WGDC: Component-P", x => BitConverter.ToInt16(x, 0) * 0.006103516, "StaticUnits", 0, 2); 
		}

		#endregion
	}
}

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DiagProtocolInterface;
using DortaVan.Ecu.Engine;
using UNI_Flash;
using static DiagProtocolInterface.DiagProtocolBase;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>
    /// Terminal 15 and engine state (CAS/FEM), the DME's actuators (wastegate, exhaust flap, as DME
    /// routines: 00 closed, 01 open, 02 back to the DME) and the custom code's RAM settings. Each
    /// Retry* call tries up to three times.
    /// </summary>
    public static partial class RenvaTorHelper
    {
        private const int Attempts = 3;
        /// <summary>CAS/FEM terminal status: byte 0 terminal 15 on, bytes 5-6 engine speed.</summary>
        private const ushort TerminalStatus = 0xDADC;
        private const UDS_BMW.UDS_RoutineIdentifier WastegateRoutine = (UDS_BMW.UDS_RoutineIdentifier)0x0F0B;
        private const UDS_BMW.UDS_RoutineIdentifier ExhaustFlapRoutine = (UDS_BMW.UDS_RoutineIdentifier)0x0F0C;
        private const byte ActuatorClosed = 0x00, ActuatorOpen = 0x01, ActuatorAuto = 0x02;

        public static bool GetIgnitionState(bool retry = true)
        {
            var status = ReadTerminalStatus(retry ? Attempts : 1);
            return status != null && status.Length > 0 && status[0] == 1;
        }

        public static bool RetryIgnitionOnViaCas() => Retry(() => SwitchIgnition(IgnitionOn) && GetIgnitionState(false));

        public static bool RetryIgnitionOffViaCas() => Retry(() => SwitchIgnition(IgnitionOff) && !GetIgnitionState(false));

        public static bool RetryIsEngineRunning()
        {
            var status = ReadTerminalStatus(Attempts);
            return status != null && status.Length >= 7 && ((status[5] << 8) | status[6]) > 0;
        }

        public static bool RetryWastegateOpen() => Retry(() => Actuate(WastegateRoutine, ActuatorOpen));

        public static bool RetryWastegateClosed() => Retry(() => Actuate(WastegateRoutine, ActuatorClosed));

        public static bool RetryWastegateAuto() => Retry(() => Actuate(WastegateRoutine, ActuatorAuto));

        /// <summary>Opens, closes and hands the wastegate back to the DME; the text lists each step.</summary>
        public static (bool success, string result) RetryWastegateTest()
        {
            var steps = new[] { ("open", ActuatorOpen), ("closed", ActuatorClosed), ("auto", ActuatorAuto) }
                .Select(step =>
                {
                    var done = Retry(() => Actuate(WastegateRoutine, step.Item2));
                    Thread.Sleep(done ? 500 : 0);
                    return (step.Item1, done);
                }).ToList();
            return (steps.All(s => s.done), "Wastegate test: " + string.Join(", ", steps.Select(s => $"{s.Item1} {(s.done ? "OK" : "failed")}")));
        }

        public static bool RetryExhaustFlapOpen() => Retry(() => Actuate(ExhaustFlapRoutine, ActuatorOpen));

        public static bool RetryExhaustFlapClosed() => Retry(() => Actuate(ExhaustFlapRoutine, ActuatorClosed));

        public static bool RetryExhaustFlapAuto() => Retry(() => Actuate(ExhaustFlapRoutine, ActuatorAuto));

        public static (bool success, string data) RetryReadAntilagStandingRpmSetpoint(uint address, uint length, string ecuArchitecture) => ReadSetting("Antilag Standing RPM Setpoint", address, length, ecuArchitecture);
        public static (bool success, string data) RetryReadBurbleSlot(uint address, uint length, string ecuArchitecture) => ReadSetting("Burble Slot", address, length, ecuArchitecture);
        public static (bool success, string data) RetryReadEthanolOverrideStatus(uint address, uint length, string ecuArchitecture) => ReadSetting("Ethanol Override Status", address, length, ecuArchitecture);
        public static (bool success, string data) RetryReadEthanolOverrideValue(uint address, uint length, string ecuArchitecture) => ReadSetting("Ethanol Override Value", address, length, ecuArchitecture);
        public static (bool success, string data) RetryReadExhaustFlapOtfStatus(uint address, uint length, string ecuArchitecture) => ReadSetting("Exhaust Flap OTF Status", address, length, ecuArchitecture);
        public static (bool success, string data) RetryReadMaxCoolingStatus(uint address, uint length, string ecuArchitecture) => ReadSetting("Max Cooling Status", address, length, ecuArchitecture);
        public static (bool success, string data) RetryReadSwitchableMapSlot(uint address, uint length, string ecuArchitecture) => ReadSetting("Switchable Map Slot", address, length, ecuArchitecture);
        public static (bool success, string data) RetryReadValetModeStatus(uint address, uint length, string ecuArchitecture) => ReadSetting("Valet Mode Status", address, length, ecuArchitecture);

        public static (bool success, string Message) RetrySetAntilagStandingRpmSetpoint(byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength, uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture) =>
            SetSetting("Antilag Standing RPM Setpoint", value, address, length, activeConfigDidAddress, activeConfigDidLength, confirmPositiveAddress, confirmPositiveLength, ecuArchitecture);
        public static (bool success, string Message) RetrySetBurbleSlot(byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength, uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture) =>
            SetSetting("Burble Slot", value, address, length, activeConfigDidAddress, activeConfigDidLength, confirmPositiveAddress, confirmPositiveLength, ecuArchitecture);
        public static (bool success, string Message) RetrySetEthanolOverrideStatus(byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength, uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture) =>
            SetSetting("Ethanol Override Status", value, address, length, activeConfigDidAddress, activeConfigDidLength, confirmPositiveAddress, confirmPositiveLength, ecuArchitecture);
        public static (bool success, string Message) RetrySetEthanolOverrideValue(byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength, uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture) =>
            SetSetting("Ethanol Override Value", value, address, length, activeConfigDidAddress, activeConfigDidLength, confirmPositiveAddress, confirmPositiveLength, ecuArchitecture);
        public static (bool success, string Message) RetrySetExhaustFlapOtfStatus(byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength, uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture) =>
            SetSetting("Exhaust Flap OTF Status", value, address, length, activeConfigDidAddress, activeConfigDidLength, confirmPositiveAddress, confirmPositiveLength, ecuArchitecture);
        public static (bool success, string Message) RetrySetMaxCoolingStatus(byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength, uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture) =>
            SetSetting("Max Cooling Status", value, address, length, activeConfigDidAddress, activeConfigDidLength, confirmPositiveAddress, confirmPositiveLength, ecuArchitecture);
        public static (bool success, string Message) RetrySetSwitchableMapSlot(byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength, uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture) =>
            SetSetting("Switchable Map Slot", value, address, length, activeConfigDidAddress, activeConfigDidLength, confirmPositiveAddress, confirmPositiveLength, ecuArchitecture);
        public static (bool success, string Message) RetrySetValetModeStatus(byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength, uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture) =>
            SetSetting("Valet Mode Status", value, address, length, activeConfigDidAddress, activeConfigDidLength, confirmPositiveAddress, confirmPositiveLength, ecuArchitecture);

        /// <summary>
        /// As the read above, then the engine data (code, configuration, years, displacement) from
        /// the DIF variants and SWFL id; enableProgrammingCheck also checks the programming
        /// dependencies of the module.
        /// </summary>
        public static async Task<UniFlashModuleInfo> ReadVehicleInternal(IEngineMetadataResolver engineMetadataResolver, IUserDialogs userDialogs, ModuleIds moduleId,
            int? sgbdIndex, bool enforceRead, bool disableConnectedVehicleMatch, bool isShadow, bool enableProgrammingCheck)
        {
            var result = await ReadVehicleInternal(userDialogs, moduleId, sgbdIndex, enforceRead, disableConnectedVehicleMatch, isShadow);
            var info = result.ModuleInfo;
            var engine = await engineMetadataResolver.ResolveAsync(
                info.difVarianteList.FirstOrDefault(x => x.SweArt == "HWAP")?.Data,
                info.difVarianteList.FirstOrDefault(x => x.SweArt == "SWFK")?.Data,
                new UNI_Flash.SweVersion(info.swflId).Id);
            if (engine != null)
            {
                info.engineCode = engine.EngineCode;
                info.engineConfiguration = engine.EngineConfiguration;
                info.engineProductionYears = engine.EngineProductionYears;
                info.engineDisplacment = engine.EngineDisplacment;
            }
            if (enableProgrammingCheck)
            {
                var uds = DortaVanCore._UDSDiagIf;
                var check = uds.RoutineControl(UDS_BMW.UDS_RoutineAction.start_Routine, (UDS_BMW.UDS_RoutineIdentifier)0xFF01, null, out var dependencies);
                Logger.Info("{module} programming dependencies: {result}", moduleId,
                    check == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE && dependencies.Length > 0 ? uds.GetCheckProgrammingDependenciesDescription(dependencies[0]) : check.ToString());
            }
            return result;
        }

        private static bool Retry(Func<bool> action)
        {
            for (int attempt = 0; attempt < Attempts; attempt++)
            {
                if (action())
                    return true;
            }
            return false;
        }

        private static byte[] ReadTerminalStatus(int attempts)
        {
            var uds = DortaVanCore._UDSDiagIf;
            var module = uds.ModuleId;
            try
            {
                uds.SimpleModuleInitialization(ModuleIds.CAS, true, true);
                for (int attempt = 0; attempt < attempts; attempt++)
                {
                    if (uds.ReadDataByIdentifier(TerminalStatus, out var status) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
                        return status;
                }
                return null;
            }
            finally
            {
                uds.UpdateActiveModuleId(module);
            }
        }

        /// <summary>Runs the actuator routine on the master DME; the DME echoes the position it took.</summary>
        private static bool Actuate(UDS_BMW.UDS_RoutineIdentifier routine, byte position)
        {
            var uds = DortaVanCore._UDSDiagIf;
            if (!uds.SimpleModuleInitialization(ModuleIds.DME_MASTER, false, true))
                return false;
            var result = uds.RoutineControl(UDS_BMW.UDS_RoutineAction.start_Routine, routine, new[] { position }, out var echo);
            if (result != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
                Logger.Warn("Actuator routine {routine:X4} ({position}) refused: {result}", (ushort)routine, position, result);
            return result == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE && echo.Length > 0 && echo[0] == position;
        }

        private static (bool, string) ReadSetting(string name, uint address, uint length, string ecuArchitecture)
        {
            var value = ReadSettingValue(address, length, ecuArchitecture);
            return value.HasValue ? (true, $"Active {name}: {value}") : (false, $"{name}: could not be read");
        }

        /// <summary>
        /// Writes the value, confirms it (1 to the confirm flag) and makes it the active
        /// configuration (1 to the active configuration flag), then reads it back.
        /// </summary>
        private static (bool, string) SetSetting(string name, byte value, uint address, uint length, uint activeConfigDidAddress, uint activeConfigDidLength,
            uint confirmPositiveAddress, uint confirmPositiveLength, string ecuArchitecture)
        {
            var uds = DortaVanCore._UDSDiagIf;
            var written = Retry(() => uds.SimpleModuleInitialization(ModuleIds.DME_MASTER, false, true)
                && uds.WriteMemoryByAddress(address, ToBytes(value, length, ecuArchitecture)) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE
                && uds.WriteMemoryByAddress(confirmPositiveAddress, ToBytes(1, confirmPositiveLength, ecuArchitecture)) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE
                && uds.WriteMemoryByAddress(activeConfigDidAddress, ToBytes(1, activeConfigDidLength, ecuArchitecture)) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE);
            var readBack = written ? ReadSettingValue(address, length, ecuArchitecture) : null;
            return readBack == value ? (true, $"Active {name}: {value}") : (false, $"{name}: could not be set to {value}");
        }

        private static ulong? ReadSettingValue(uint address, uint length, string ecuArchitecture)
        {
            var uds = DortaVanCore._UDSDiagIf;
            byte[] data = null;
            if (!Retry(() => uds.SimpleModuleInitialization(ModuleIds.DME_MASTER, false, true)
                    && uds.ReadMemoryByAddress(address, length, out data) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE && data.Length == length))
                return null;
            var bigEndian = IsBigEndian(ecuArchitecture) ? data : data.Reverse().ToArray();
            return bigEndian.Aggregate(0UL, (v, b) => (v << 8) | b);
        }

        /// <summary>AURIX keeps values little-endian, PPC big-endian.</summary>
        private static bool IsBigEndian(string ecuArchitecture) => !string.Equals(ecuArchitecture, "AURIX", StringComparison.OrdinalIgnoreCase);

        private static byte[] ToBytes(byte value, uint length, string ecuArchitecture)
        {
            var data = new byte[length];
            data[IsBigEndian(ecuArchitecture) ? length - 1 : 0] = value;
            return data;
        }
    }
}

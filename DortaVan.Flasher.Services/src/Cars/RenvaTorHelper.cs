using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DiagProtocolInterface;
using DortaVan.Flasher.Services.Models;
using NLog;
using UNI_Flash;
using UNI_Flash.Utils;
using static DiagProtocolInterface.DiagProtocolBase;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>
    /// Reads the car's ECUs over the shared UDS link (DortaVanCore) into UniFlashModuleInfo.
    /// </summary>
    public static partial class RenvaTorHelper
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const ushort SvkBackup1 = 0xF104, SvkBackup2 = 0xF105, ManufacturingDate = 0xF18B;
        private const ushort Logistikbereich = 0x401F, BootctrlVersion = 0x4098, CalidCvn = 0x2541;
        private const UDS_BMW.UDS_RoutineIdentifier DifVarianteRoutine = (UDS_BMW.UDS_RoutineIdentifier)0x0205;
        private const UDS_BMW.UDS_RoutineIdentifier IgnitionPowerRoutine = (UDS_BMW.UDS_RoutineIdentifier)0x1001;
        private static readonly byte[] IgnitionOn = { 0x0A, 0x0A, 0x43 }, IgnitionOff = { 0x06, 0x06, 0xA8 };
        /// <summary>The boot loader with the new security (FEMTO unlock only) starts at this BOOTCTRL version.</summary>
        private static readonly Version NewBtldSecurityBootctrlVersion = new Version(5, 0, 0);
        private static readonly ConcurrentDictionary<ModuleIds, (EnetAddress Link, UniFlashModuleInfo Info)> LastReads = new ConcurrentDictionary<ModuleIds, (EnetAddress, UniFlashModuleInfo)>();

        /// <summary>Full read (with the older SVK records); shutdownKl15 switches terminal 15 off afterwards if the read had to switch it on.</summary>
        public static Task<UniFlashModuleInfo> ReadVehicleInternal(IUserDialogs userDialogs, ModuleIds moduleId, int? sgbdIndex, bool shutdownKl15 = true)
        {
            return Task.Run(() => Read(moduleId, sgbdIndex, shutdownKl15, true));
        }

        /// <summary>
        /// Without enforceRead a module already read on this link is not read again; without
        /// disableConnectedVehicleMatch the VIN must be that of the vehicle read before on this
        /// link; isShadow also reads the older SVK records.
        /// </summary>
        public static async Task<UniFlashModuleInfo> ReadVehicleInternal(IUserDialogs userDialogs, ModuleIds moduleId, int? sgbdIndex,
            bool enforceRead, bool disableConnectedVehicleMatch, bool isShadow)
        {
            var link = UniFlashHelper.ConnectedAddress;
            var info = !enforceRead && LastReads.TryGetValue(moduleId, out var last) && last.Link == link
                ? last.Info
                : await Task.Run(() => Read(moduleId, sgbdIndex, true, isShadow));
            if (!disableConnectedVehicleMatch && LastReads.Values.Any(x => x.Link == link && x.Info.ModuleInfo.VIN != info.ModuleInfo.VIN))
            {
                await userDialogs.AlertAsync($"The vehicle changed ({info.ModuleInfo.VIN}); connect again.", null, "OK");
                throw new InvalidOperationException($"Connected vehicle changed to {info.ModuleInfo.VIN}");
            }
            return info;
        }

        public static bool SupportedBootctrlVersions(string bootctrlVersion, string ecuArchitecture, bool femtoUnlock) =>
            SupportedBootctrlVersions(bootctrlVersion, femtoUnlock);

        /// <summary>
        /// femtoUnlock true: the version has the new boot loader security (FEMTO unlock needed);
        /// false: the app's own unlock supports it. An unknown version counts as the old one.
        /// </summary>
        public static bool SupportedBootctrlVersions(string bootctrlVersion, bool femtoUnlock)
        {
            var newSecurity = Version.TryParse(bootctrlVersion, out var version) && version >= NewBtldSecurityBootctrlVersion;
            return femtoUnlock ? newSecurity : !newSecurity;
        }

        /// <summary>The region the ENGINE DIF variant names ("CHN" is China).</summary>
        public static CarRegion ToRegion(this string region) =>
            string.Equals(region, "CHN", StringComparison.OrdinalIgnoreCase) ? CarRegion.China : CarRegion.Other;

        private static UniFlashModuleInfo Read(ModuleIds moduleId, int? sgbdIndex, bool shutdownKl15, bool readSvkBackups)
        {
            var uds = DortaVanCore._UDSDiagIf;
            var switchedOn = false;
            if (!uds.Initialize(moduleId, false, true))
            {
                Logger.Info("{module} does not answer, switching terminal 15 on", moduleId);
                switchedOn = SwitchIgnition(IgnitionOn);
            }
            try
            {
                var info = UniFlashUtilsUds.ReadModuleInfo(moduleId, sgbdIndex);
                var result = new UniFlashModuleInfo
                {
                    ModuleInfo = info,
                    IsBootMode = info.bootMode,
                    EcuArchitecture = info.processorType == "MPC564" ? "PPC" : info.processorType == "TC29X" ? "AURIX" : info.processorType,
                    Fingerprint = Md5Hex(info.VIN + info.serialNo),
                };
                info.swflId = FindXwe(info, 0x08);
                info.swfkId = FindXwe(info, 0x0D);
                info.dualEcus = info.svkActualXweList.Any(x => x.Contains("BTLD-000048D9"));
                if (readSvkBackups)
                    info.sweBackupList = new[] { SvkBackup1, SvkBackup2 }.Select(ReadSvk).Where(x => x != null).ToList();
                result.ManufacturingDate = ReadText(ManufacturingDate, d => $"{d[1]:X2}.{d[2]:X2}.20{d[0]:X2}");
                info.logistikbereich = ReadText(Logistikbereich, d => Regex.Match(Encoding.ASCII.GetString(d), "[a-zA-Z0-9]{8}E").Value);
                result.BootctrlVersion = ReadText(BootctrlVersion, d => Regex.Match(Encoding.ASCII.GetString(d), @"BOOTCTRL_V(\d+\.\d+\.\d+)").Groups[1].Value);
                result.NewBtldSecurity = SupportedBootctrlVersions(result.BootctrlVersion, true);
                ReadCalidCvn(info);
                ReadDifVariante(info);
                LastReads[moduleId] = (UniFlashHelper.ConnectedAddress, result);
                Logger.Info("{module} read: {vin} {serial} {svk}", moduleId, info.VIN, info.serialNo, string.Join(",", info.svkActualXweList));
                return result;
            }
            finally
            {
                if (switchedOn && shutdownKl15)
                    SwitchIgnition(IgnitionOff);
            }
        }

        private static bool SwitchIgnition(byte[] options)
        {
            var uds = DortaVanCore._UDSDiagIf;
            var module = uds.ModuleId;
            var done = uds.Initialize(ModuleIds.CAS, false, true)
                       && uds.RoutineControl(UDS_BMW.UDS_RoutineAction.start_Routine, IgnitionPowerRoutine, options) == UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE;
            Thread.Sleep(done ? 500 : 0);
            uds.Initialize(module, false, true);
            return done;
        }

        private static byte[] FindXwe(ModuleInfo info, byte processClass)
        {
            var xwe = info.svkActualXweList.Select(EcuExtensions.ParseXwe).FirstOrDefault(x => x != null && (byte)x.ProcessClass == processClass);
            return xwe == null ? new byte[8] : XweBytes(xwe);
        }

        private static byte[] XweBytes(UNI_Flash.SweVersion xwe)
        {
            var id = Convert.ToUInt32(xwe.Id, 16);
            return new[] { (byte)xwe.ProcessClass, (byte)(id >> 24), (byte)(id >> 16), (byte)(id >> 8), (byte)id, xwe.Major, xwe.Minor, xwe.Patch };
        }

        private static EcuSvkHistoryItem ReadSvk(ushort identifier)
        {
            if (DortaVanCore._UDSDiagIf.ReadDataByIdentifier(identifier, out var svk) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE || svk.Length < 17)
                return null;
            var list = new List<string>();
            for (int pos = 17; pos + 8 <= svk.Length && list.Count < svk[3]; pos += 8)
                list.Add(DortaVanCore.GetXweString(svk.Skip(pos).Take(8).ToArray()));
            return new EcuSvkHistoryItem { CommandId = $"{identifier:X4}", SweList = list };
        }

        private static string ReadText(ushort identifier, Func<byte[], string> parse)
        {
            if (DortaVanCore._UDSDiagIf.ReadDataByIdentifier(identifier, out var data) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE || data.Length == 0)
                return string.Empty;
            try
            {
                return parse(data);
            }
            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException)
            {
                Logger.Warn("Record {id:X4} not readable: {message}", identifier, ex.Message);
                return string.Empty;
            }
        }

        /// <summary>CALID: ASCII of bytes 0-7; CVN: hex of bytes 16-19.</summary>
        private static void ReadCalidCvn(ModuleInfo info)
        {
            if (DortaVanCore._UDSDiagIf.ReadDataByIdentifier(CalidCvn, out var data) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE || data.Length < 20)
                return;
            info.calid = Encoding.ASCII.GetString(data, 0, 8);
            info.cvn = BitConverter.ToString(data, 16, 4).Replace("-", "");
        }

        /// <summary>
        /// DIF variants of SWFL and SWFK: SWFL's gives the custom code version ("CCv7.1_") and the
        /// A2L ([a-zA-Z0-9]{8}B), SWFK's the region ("-CHN").
        /// </summary>
        private static void ReadDifVariante(ModuleInfo info)
        {
            info.customCodeVersionInstalled = "NotFound";
            foreach (var xwe in new[] { info.swflId, info.swfkId }.Where(x => x[0] != 0))
            {
                if (DortaVanCore._UDSDiagIf.RoutineControl(UDS_BMW.UDS_RoutineAction.start_Routine, DifVarianteRoutine, xwe, out var data) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
                    continue;
                var text = new string(data.Select(b => b < 32 || b > 127 ? '_' : (char)b).ToArray());
                info.difVarianteList.Add(new DifVariante { SweArt = xwe[0] == 0x08 ? "SWFL" : "SWFK", Data = data });
                if (xwe[0] == 0x0D)
                {
                    info.Region = Regex.IsMatch(text, @"-CHN", RegexOptions.IgnoreCase) ? "CHN" : info.Region;
                    continue;
                }
                var cc = Regex.Match(text, @"CCv([^_]+)_", RegexOptions.IgnoreCase);
                if (cc.Success)
                    info.customCodeVersionInstalled = "v" + cc.Groups[1].Value;
                var a2l = Regex.Match(text, "[a-zA-Z0-9]{8}B");
                if (a2l.Success)
                    info.A2Lstring = a2l.Value;
            }
        }

        private static string Md5Hex(string text)
        {
            using var md5 = MD5.Create();
            return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""))).Replace("-", "");
        }
    }
}

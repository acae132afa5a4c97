using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Services.Models;
using UNI_Flash;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>One engine control unit of the car as last read, plus its unlock state.</summary>
    public class Ecu
    {
        public bool IsActive { get; set; }
        public bool IsBootMode { get; set; }
        public bool IsBtldPatchUnknown { get; set; }
        public bool ThirdPartyUnlock { get; set; }
        public string ThirdPartyUnlockName { get; set; }
        public bool HasNewBtldSecurity { get; set; }
        public bool FemtoUnlock { get; set; }
        public List<string> SweList { get; set; } = new List<string>();
        public List<EcuSvkHistoryItem> SweBackupList { get; set; } = new List<EcuSvkHistoryItem>();
        public List<DifVariante> DifVarianteList { get; set; } = new List<DifVariante>();
        public string ManufacturingDate { get; set; }
        public string CustomCodeApplied { get; set; }
        public string CustomCodeVersionInstalled { get; set; }
        public string ILevel { get; set; }
        public string A2Lstring { get; set; }
        public string BootctrlVersion { get; set; }
        public CarRegion Region { get; set; }
        public string CALID { get; set; }
        public string CVN { get; set; }
        public string ProcessorType { get; set; }
        public string SerialNo { get; set; }
        public string Logistikbereich { get; set; }

        /// <summary>The SVK entries as versions, parsed from SweList ("SWFL-00005C64-012.004.002").</summary>
        public List<UNI_Flash.SweVersion> SweVersions => SweList?.Select(EcuExtensions.ParseXwe).Where(x => x != null).ToList();
    }

    public static class EcuExtensions
    {
        private static readonly Dictionary<string, ProcessClass> ProcessClasses = new Dictionary<string, ProcessClass>
        {
            ["HWEL"] = ProcessClass.HWEL, ["HWAP"] = ProcessClass.HWAP, ["CAFD"] = ProcessClass.CAFD,
            ["BTLD"] = ProcessClass.BTLD, ["SWFL"] = ProcessClass.SWFL, ["SWFK"] = ProcessClass.SWFK,
        };

        public static string GetPstIdFromEcu(this Ecu ecu) => Pst(ecu)?.Id;
        public static string GetPstMajorFromEcu(this Ecu ecu) => Pst(ecu)?.Major.ToString("D3");
        public static string GetPstMinorFromEcu(this Ecu ecu) => Pst(ecu)?.Minor.ToString("D3");
        public static string GetPstPatchFromEcu(this Ecu ecu) => Pst(ecu)?.Patch.ToString("D3");

        /// <summary>The program (PST) is the SWFL entry.</summary>
        private static UNI_Flash.SweVersion Pst(Ecu ecu) => ecu?.SweVersions?.FirstOrDefault(x => x.ProcessClass == ProcessClass.SWFL);

        /// <summary>"SWFL-00005C64-012.004.002" gives SWFL, id "5C64", 12.4.2; other text gives null.</summary>
        internal static UNI_Flash.SweVersion ParseXwe(string xwe)
        {
            var parts = xwe?.Split('-');
            if (parts == null || parts.Length != 3 || !ProcessClasses.TryGetValue(parts[0], out var processClass))
                return null;
            var version = parts[2].Split('.');
            if (version.Length != 3 || !version.All(v => byte.TryParse(v, out _)))
                return null;
            return new UNI_Flash.SweVersion
            {
                ProcessClass = processClass,
                Id = parts[1].TrimStart('0'),
                Major = byte.Parse(version[0]),
                Minor = byte.Parse(version[1]),
                Patch = byte.Parse(version[2]),
                SweArt = SweArt.Production,
            };
        }
    }
}

// Stands in for the car: the vehicle (VIN, ignition, engine, battery) and the modules behind its gateway.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CarSimulator
{
    public class Car
    {
        public const byte Gateway = 0x10;
        public const byte DmeMaster = 0x12;
        public const byte DmeSlave = 0x13;
        public const byte Egs = 0x18;
        public const byte Cas = 0x40;
        public const byte Functional = 0xDF;

        private readonly object _lock = new object();

        public string Vin { get; private set; }
        public string Mac { get; set; } = "001A37C0FFEE";
        public bool IgnitionOn { get; set; } = true;
        public int EngineRpm { get; set; }
        public int BatteryMillivolts { get; set; } = 12600;
        public Dictionary<byte, EcuModule> Modules { get; } = new Dictionary<byte, EcuModule>();

        /// <summary>Held while a request changes or reads the state.</summary>
        public object SyncRoot => _lock;

        public EcuModule this[byte address] => Modules[address];

        /// <summary>"single" (one DME, S58 software) or "dual" (DME master and slave, S63 software).</summary>
        public static Car Create(string profile = "single")
        {
            var dual = string.Equals(profile, "dual", StringComparison.OrdinalIgnoreCase);
            if (!dual && !string.Equals(profile, "single", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"unknown car profile '{profile}' (single, dual)");

            var car = new Car { Vin = "WBS8M9C59J5K12345" };
            car.Add(Gateway, "ZGW", 0x0000A1, "HWEL-00001A2B-001.000.000");
            car.AddDme(DmeMaster, "DME", dual ? "SWFL-00004ACF-008.010.001" : "SWFL-00005C64-012.004.002", dual);
            if (dual)
                car.AddDme(DmeSlave, "DME2", "SWFL-00004ACF-008.010.001", true);
            car.Add(Egs, "EGS", 0x0000B7, "SWFL-00002B10-003.001.000");
            var cas = car.Add(Cas, "FEM", 0x0000C3, "SWFL-00003D22-005.002.001");
            cas.ComputedIdentifiers[0x586A] = () => BigEndian((uint)car.BatteryMillivolts, 2);
            // Terminal/engine status: bytes 5-6 hold the engine speed.
            cas.ComputedIdentifiers[0xDADC] = () => new byte[] { (byte)(car.IgnitionOn ? 1 : 0), 0, 0, 0, 0, (byte)(car.EngineRpm >> 8), (byte)car.EngineRpm };
            return car;
        }

        /// <summary>Sets the VIN of the car and of every module.</summary>
        public void SetVin(string vin)
        {
            Vin = vin;
            foreach (var module in Modules.Values)
                module.Vin = vin;
        }

        private EcuModule AddDme(byte address, string name, string swfl, bool dual)
        {
            var dme = Add(address, name, address == DmeMaster ? 0x00F150 : 0x00F151,
                "HWEL-000076A1-001.000.000", dual ? "BTLD-000048D9-004.001.000" : "BTLD-00003F24-003.007.000",
                swfl, "CAFD-00003C3A-004.002.001");
            dme.Identifiers[0x401F] = Encoding.ASCII.GetBytes("LOG 8652731AE");
            dme.Identifiers[0x4098] = Encoding.ASCII.GetBytes("BOOTCTRL_V04.01.07");
            dme.Identifiers[0x2541] = Encoding.ASCII.GetBytes("9WBS8652").Concat(new byte[8]).Concat(new byte[] { 0x1C, 0x4F, 0x88, 0x02 }).ToArray();
            dme.Identifiers[0x3000] = new byte[] { 0x01, 0x20, 0x00, 0x00, 0x10, 0x04, 0x00, 0x7F };
            dme.ComputedIdentifiers[0x4807] = () => BigEndian((uint)EngineRpm, 2);
            dme.Memory.Add(new MemoryArea { Name = "RAM", Start = 0x50000000, Data = new byte[0x4000] });
            // Program flash: a whole map image (8 MiB, AURIX) is written from its start.
            dme.Memory.Add(new MemoryArea { Name = "CAL", Start = 0x80000000, Data = Enumerable.Repeat((byte)0xFF, 0x800000).ToArray(), IsFlash = true });
            dme.DifVariants[0x08] = "#8659731AB#";
            dme.Dtcs.Add(new Dtc { Code = 0x1F2E01, Status = 0x2F });
            dme.Dtcs.Add(new Dtc { Code = 0x120308, Status = 0x08 });
            dme.ShadowDtcs.Add(new Dtc { Code = 0x480A12, Status = 0x08 });
            return dme;
        }

        private EcuModule Add(byte address, string name, int sgbdIndex, params string[] svk)
        {
            var module = new EcuModule(this, address, name) { Vin = Vin };
            module.Identifiers[0xF150] = BigEndian((uint)sgbdIndex, 3);
            module.Identifiers[0xF101] = Svk(svk);
            module.Identifiers[0xF18C] = Encoding.ASCII.GetBytes($"84710{address:X2}563");
            module.Identifiers[0xF18B] = new byte[] { 0x21, 0x06, 0x15 };
            module.ComputedIdentifiers[0xF186] = () => new[] { module.Session };
            module.ComputedIdentifiers[0xF100] = () => new[] { module.Session };             // active session state
            module.ComputedIdentifiers[0x2000] = () => module.ShadowDtcs.SelectMany(DtcRecord).ToArray();
            Modules[address] = module;
            return module;
        }

        /// <summary>
        /// SVK: version, programming dependencies, 0, entry count, 13-byte fingerprint (date BCD
        /// YY MM DD first), then 8 bytes per entry: process class, id (4), major, minor, patch.
        /// </summary>
        public static byte[] Svk(params string[] entries)
        {
            var svk = new List<byte> { 0x01, 0x01, 0x00, (byte)entries.Length, 0x21, 0x06, 0x15 };
            svk.AddRange(new byte[10]);
            foreach (var entry in entries)
            {
                var parts = entry.Split('-');
                var version = parts[2].Split('.').Select(byte.Parse);
                svk.Add(ProcessClasses[parts[0]]);
                svk.AddRange(BigEndian(uint.Parse(parts[1], NumberStyles.HexNumber), 4));
                svk.AddRange(version);
            }
            return svk.ToArray();
        }

        public static readonly Dictionary<string, byte> ProcessClasses = new Dictionary<string, byte>
        {
            ["HWEL"] = 0x01, ["HWAP"] = 0x02, ["CAFD"] = 0x05, ["BTLD"] = 0x06, ["SWFL"] = 0x08, ["SWFK"] = 0x0D,
        };

        public static byte[] DtcRecord(Dtc dtc) => new[] { (byte)(dtc.Code >> 16), (byte)(dtc.Code >> 8), (byte)dtc.Code, dtc.Status };

        public static byte[] BigEndian(uint value, int length)
        {
            var bytes = new byte[length];
            for (int i = length - 1; i >= 0; i--, value >>= 8)
                bytes[i] = (byte)value;
            return bytes;
        }
    }
}

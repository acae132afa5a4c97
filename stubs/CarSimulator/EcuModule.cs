// Stands in for the car: the state of one diagnostic module (DME, CAS/FEM, EGS, gateway...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CarSimulator
{
    public class Dtc
    {
        public uint Code { get; set; }
        public byte Status { get; set; }
    }

    public class MemoryArea
    {
        public string Name { get; set; }
        public uint Start { get; set; }
        public byte[] Data { get; set; }
        public bool IsFlash { get; set; }
        public bool Contains(uint address, uint size) => address >= Start && (ulong)address + size <= Start + (ulong)Data.Length;
    }

    public class EcuModule
    {
        public EcuModule(Car car, byte address, string name)
        {
            Car = car;
            Address = address;
            Name = name;
        }

        public Car Car { get; }
        public byte Address { get; }
        public string Name { get; }

        /// <summary>Data identifiers with fixed content (serial, SVK, coding...); read and written by 0x22/0x2E.</summary>
        public Dictionary<ushort, byte[]> Identifiers { get; } = new Dictionary<ushort, byte[]>();
        /// <summary>Identifiers computed on each read from the state (session, live values...).</summary>
        public Dictionary<ushort, Func<byte[]>> ComputedIdentifiers { get; } = new Dictionary<ushort, Func<byte[]>>();
        public List<Dtc> Dtcs { get; } = new List<Dtc>();
        public List<Dtc> ShadowDtcs { get; } = new List<Dtc>();
        public List<MemoryArea> Memory { get; } = new List<MemoryArea>();
        /// <summary>Routine id → option bytes of every started run, in order.</summary>
        public List<(ushort Routine, byte[] Options)> RoutineLog { get; } = new List<(ushort, byte[])>();
        /// <summary>Input/output controls that have been taken over: id → control state.</summary>
        public Dictionary<ushort, byte[]> IoControls { get; } = new Dictionary<ushort, byte[]>();
        /// <summary>DIF variant text of a software unit by its process class (08 SWFL, 0D SWFK): A2L name, custom code "CCvX.Y_".</summary>
        public Dictionary<byte, string> DifVariants { get; } = new Dictionary<byte, string>();
        /// <summary>Dynamically defined identifiers: id → sources read in order.</summary>
        public Dictionary<ushort, List<Func<byte[]>>> DynamicIdentifiers { get; } = new Dictionary<ushort, List<Func<byte[]>>>();


        public byte Session { get; set; } = 0x01;
        public byte UnlockedLevel { get; set; }
        public byte[] PendingSeed { get; set; }
        public int ResetCount { get; set; }

        public MemoryArea DownloadArea { get; set; }
        public uint DownloadAddress { get; set; }
        public uint DownloadRemaining { get; set; }
        public byte DownloadSequence { get; set; }

        public string Vin
        {
            get => Encoding.ASCII.GetString(Identifiers[0xF190]);
            set => Identifiers[0xF190] = Encoding.ASCII.GetBytes(value);
        }

        public MemoryArea FindArea(uint address, uint size) => Memory.FirstOrDefault(a => a.Contains(address, size));

        public byte[] ReadMemory(uint address, uint size)
        {
            var area = FindArea(address, size);
            if (area == null)
                return null;
            var data = new byte[size];
            Array.Copy(area.Data, address - area.Start, data, 0, size);
            return data;
        }

        public bool WriteMemory(uint address, byte[] data)
        {
            var area = FindArea(address, (uint)data.Length);
            if (area == null)
                return false;
            data.CopyTo(area.Data, address - area.Start);
            return true;
        }

        /// <summary>The content of an identifier now, or null if the module has none.</summary>
        public byte[] ReadIdentifier(ushort id)
        {
            if (ComputedIdentifiers.TryGetValue(id, out var compute))
                return compute();
            if (Identifiers.TryGetValue(id, out var data))
                return data;
            if (DynamicIdentifiers.TryGetValue(id, out var sources))
            {
                var parts = sources.Select(s => s()).ToList();
                return parts.Any(p => p == null) ? null : parts.SelectMany(p => p).ToArray();
            }
            return null;
        }

        /// <summary>A power cycle of the module: back to the default session, locked, volatile definitions gone.</summary>
        public void Reset()
        {
            ResetCount++;
            Session = 0x01;
            UnlockedLevel = 0;
            PendingSeed = null;
            DownloadArea = null;
            DynamicIdentifiers.Clear();
            IoControls.Clear();
        }
    }
}

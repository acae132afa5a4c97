// Stands in for the car: the UDS (ISO 14229) services a module answers, computed from its state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CarSimulator
{
    /// <summary>
    /// Answers one UDS request on one module: the positive reply, a negative reply 7F [sid] [nrc],
    /// or null when no reply is due. Services and routines are tables that can be extended.
    /// </summary>
    public class UdsDispatcher
    {
        public const byte GeneralReject = 0x10, ServiceNotSupported = 0x11, SubFunctionNotSupported = 0x12,
            IncorrectLength = 0x13, ConditionsNotCorrect = 0x22, RequestSequenceError = 0x24, RequestOutOfRange = 0x31,
            SecurityAccessDenied = 0x33, InvalidKey = 0x35, UploadDownloadNotAccepted = 0x70, WrongBlockSequenceCounter = 0x73,
            ServiceNotSupportedInActiveSession = 0x7F;

        /// <summary>Largest TransferData request (service id, counter and data) the modules take.</summary>
        public const int MaxBlockLength = 0x0802;

        /// <summary>Thrown by a service to answer with a negative response.</summary>
        public class NegativeResponse : Exception
        {
            public NegativeResponse(byte code) => Code = code;
            public byte Code { get; }
        }

        public delegate byte[] Service(EcuModule module, byte[] request);
        public delegate byte[] Routine(EcuModule module, byte[] options);

        public Dictionary<byte, Service> Services { get; } = new Dictionary<byte, Service>();
        /// <summary>Routines (0x31, start) by id; the result bytes follow 71 01 [id].</summary>
        public Dictionary<ushort, Routine> Routines { get; } = new Dictionary<ushort, Routine>();

        public UdsDispatcher()
        {
            Services[0x10] = DiagnosticSessionControl;
            Services[0x11] = EcuReset;
            Services[0x14] = ClearDiagnosticInformation;
            Services[0x19] = ReadDtcInformation;
            Services[0x22] = ReadDataByIdentifier;
            Services[0x23] = ReadMemoryByAddress;
            Services[0x27] = SecurityAccess;
            Services[0x2C] = DynamicallyDefineDataIdentifier;
            Services[0x2E] = WriteDataByIdentifier;
            Services[0x2F] = InputOutputControlByIdentifier;
            Services[0x31] = RoutineControl;
            Services[0x34] = RequestDownload;
            Services[0x36] = TransferData;
            Services[0x37] = RequestTransferExit;
            Services[0x3D] = WriteMemoryByAddress;
            Services[0x3E] = TesterPresent;

            Routines[0x0202] = (m, o) => new byte[] { 0x00 };                                   // check memory
            Routines[0xFF00] = EraseMemory;
            Routines[0xFF01] = (m, o) => new byte[] { m.Identifiers[0xF101][1] };             // check programming dependencies
            Routines[0xF030] = (m, o) => Array.Empty<byte>();                                 // reset adaptation values
            Routines[0xF031] = (m, o) => Array.Empty<byte>();                                 // adaptation readiness
            Routines[0x0205] = (m, o) => o.Length > 0 && m.DifVariants.TryGetValue(o[0], out var text)   // DIF variant of a SWE
                ? System.Text.Encoding.ASCII.GetBytes(text) : throw new NegativeResponse(RequestOutOfRange);
            Routines[0x1001] = IgnitionPower;
            Routines[0x0F0B] = (m, o) => Actuator(m, 0x0F0B, o);                               // wastegate
            Routines[0x0F0C] = (m, o) => Actuator(m, 0x0F0C, o);                               // exhaust flap
        }

        public byte[] Handle(EcuModule module, byte[] request)
        {
            if (request.Length == 0)
                return null;
            lock (module.Car.SyncRoot)
            {
                try
                {
                    if (!Services.TryGetValue(request[0], out var service))
                        throw new NegativeResponse(ServiceNotSupported);
                    var response = service(module, request);
                    // Sub-function bit 7 set: suppress the positive response.
                    return response != null && request.Length > 1 && HasSubFunction(request[0]) && (request[1] & 0x80) != 0 ? null : response;
                }
                catch (NegativeResponse nrc)
                {
                    return new byte[] { 0x7F, request[0], nrc.Code };
                }
            }
        }

        private static bool HasSubFunction(byte sid) => sid == 0x10 || sid == 0x11 || sid == 0x19 || sid == 0x27 || sid == 0x2C || sid == 0x31 || sid == 0x3E;

        protected static byte[] Positive(byte[] request, int echo, params byte[] data)
        {
            var response = new byte[echo + data.Length];
            Array.Copy(request, response, echo);
            response[0] = (byte)(request[0] + 0x40);
            data.CopyTo(response, echo);
            return response;
        }

        protected static void Require(bool condition, byte nrc)
        {
            if (!condition)
                throw new NegativeResponse(nrc);
        }

        protected static ushort Word(byte[] data, int offset) => (ushort)((data[offset] << 8) | data[offset + 1]);

        protected static uint Number(byte[] data, int offset, int length)
        {
            uint value = 0;
            for (int i = 0; i < length; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }

        /// <summary>Reads [format] [address] [size] with the byte counts the format gives; returns the bytes used.</summary>
        protected static int AddressAndSize(byte[] data, int offset, out uint address, out uint size)
        {
            Require(data.Length > offset, IncorrectLength);
            int sizeBytes = data[offset] >> 4, addressBytes = data[offset] & 0x0F;
            Require(sizeBytes is >= 1 and <= 4 && addressBytes is >= 1 and <= 4, RequestOutOfRange);
            Require(data.Length >= offset + 1 + addressBytes + sizeBytes, IncorrectLength);
            address = Number(data, offset + 1, addressBytes);
            size = Number(data, offset + 1 + addressBytes, sizeBytes);
            return 1 + addressBytes + sizeBytes;
        }

        protected virtual byte[] TesterPresent(EcuModule m, byte[] rq)
        {
            Require(rq.Length == 2, IncorrectLength);
            Require((rq[1] & 0x7F) == 0, SubFunctionNotSupported);
            return Positive(rq, 2);
        }

        protected virtual byte[] DiagnosticSessionControl(EcuModule m, byte[] rq)
        {
            Require(rq.Length == 2, IncorrectLength);
            var session = (byte)(rq[1] & 0x7F);
            Require(session is 0x01 or 0x02 or 0x03 or 0x41, SubFunctionNotSupported);
            Require(session != 0x02 || m.Car.EngineRpm == 0, ConditionsNotCorrect);
            if (session != m.Session)
            {
                m.UnlockedLevel = 0;
                m.DownloadArea = null;
            }
            m.Session = session;
            // P2 50 ms, P2* 5000 ms.
            return Positive(rq, 2, 0x00, 0x32, 0x01, 0xF4);
        }

        protected virtual byte[] EcuReset(EcuModule m, byte[] rq)
        {
            Require(rq.Length == 2, IncorrectLength);
            Require((rq[1] & 0x7F) is 0x01 or 0x02 or 0x03, SubFunctionNotSupported);
            m.Reset();
            return Positive(rq, 2);
        }

        protected virtual byte[] ClearDiagnosticInformation(EcuModule m, byte[] rq)
        {
            Require(rq.Length == 4, IncorrectLength);
            var group = Number(rq, 1, 3);
            Require(group == 0xFFFFFF || m.Dtcs.Any(d => d.Code == group), RequestOutOfRange);
            m.Dtcs.RemoveAll(d => group == 0xFFFFFF || d.Code == group);
            return Positive(rq, 1);
        }

        protected virtual byte[] ReadDtcInformation(EcuModule m, byte[] rq)
        {
            Require(rq.Length >= 2, IncorrectLength);
            switch (rq[1] & 0x7F)
            {
                case 0x01: // number of DTCs by status mask
                    Require(rq.Length == 3, IncorrectLength);
                    var count = m.Dtcs.Count(d => (d.Status & rq[2]) != 0);
                    return Positive(rq, 2, 0xFF, 0x01, (byte)(count >> 8), (byte)count);
                case 0x02: // DTCs by status mask
                    Require(rq.Length == 3, IncorrectLength);
                    return Positive(rq, 2, new byte[] { 0xFF }.Concat(m.Dtcs.Where(d => (d.Status & rq[2]) != 0).SelectMany(Car.DtcRecord)).ToArray());
                default:
                    throw new NegativeResponse(SubFunctionNotSupported);
            }
        }

        protected virtual byte[] ReadDataByIdentifier(EcuModule m, byte[] rq)
        {
            Require(rq.Length == 3, IncorrectLength);
            var data = m.ReadIdentifier(Word(rq, 1));
            Require(data != null, RequestOutOfRange);
            return Positive(rq, 3, data);
        }

        protected virtual byte[] WriteDataByIdentifier(EcuModule m, byte[] rq)
        {
            Require(rq.Length > 3, IncorrectLength);
            var id = Word(rq, 1);
            Require(m.Identifiers.ContainsKey(id), RequestOutOfRange);
            Require(m.Session != 0x01, ServiceNotSupportedInActiveSession);
            // Identity records (VIN, SVK, serial...) need the security unlock.
            Require(id < 0xF100 || m.UnlockedLevel != 0, SecurityAccessDenied);
            m.Identifiers[id] = rq.Skip(3).ToArray();
            return Positive(rq, 3);
        }

        protected virtual byte[] ReadMemoryByAddress(EcuModule m, byte[] rq)
        {
            var used = AddressAndSize(rq, 1, out var address, out var size);
            Require(rq.Length == 1 + used, IncorrectLength);
            var data = m.ReadMemory(address, size);
            Require(data != null && size > 0, RequestOutOfRange);
            return Positive(rq, 1, data);
        }

        protected virtual byte[] WriteMemoryByAddress(EcuModule m, byte[] rq)
        {
            var used = AddressAndSize(rq, 1, out var address, out var size);
            Require(rq.Length == 1 + used + size, IncorrectLength);
            var area = m.FindArea(address, size);
            Require(area != null && !area.IsFlash, RequestOutOfRange);
            m.WriteMemory(address, rq.Skip(1 + used).ToArray());
            return Positive(rq, 1 + used);
        }

        protected virtual byte[] DynamicallyDefineDataIdentifier(EcuModule m, byte[] rq)
        {
            Require(rq.Length >= 4, IncorrectLength);
            var id = Word(rq, 2);
            Require(id >= 0xF300 && id <= 0xF3FF, RequestOutOfRange);
            switch (rq[1] & 0x7F)
            {
                case 0x01: // by identifier: [source id] [position, 1-based] [size]
                    Require(rq.Length > 4 && (rq.Length - 4) % 4 == 0, IncorrectLength);
                    var byId = new List<Func<byte[]>>();
                    for (int i = 4; i < rq.Length; i += 4)
                    {
                        ushort source = Word(rq, i);
                        int position = rq[i + 2], size = rq[i + 3];
                        var sample = m.ReadIdentifier(source);
                        Require(sample != null && position >= 1 && position - 1 + size <= sample.Length, RequestOutOfRange);
                        byId.Add(() => m.ReadIdentifier(source)?.Skip(position - 1).Take(size).ToArray());
                    }
                    Define(m, id, byId);
                    break;
                case 0x02: // by memory address: [format] ([address] [size])*
                    Require(rq.Length > 5, IncorrectLength);
                    int entry = (rq[4] >> 4) + (rq[4] & 0x0F);
                    Require(entry > 0 && (rq.Length - 5) % entry == 0, IncorrectLength);
                    var byMemory = new List<Func<byte[]>>();
                    for (int i = 5; i < rq.Length; i += entry)
                    {
                        var withFormat = new[] { rq[4] }.Concat(rq.Skip(i).Take(entry)).ToArray();
                        AddressAndSize(withFormat, 0, out var address, out var size);
                        Require(m.FindArea(address, size) != null, RequestOutOfRange);
                        byMemory.Add(() => m.ReadMemory(address, size));
                    }
                    Define(m, id, byMemory);
                    break;
                case 0x03:
                    m.DynamicIdentifiers.Remove(id);
                    break;
                default:
                    throw new NegativeResponse(SubFunctionNotSupported);
            }
            return Positive(rq, 4);
        }

        private static void Define(EcuModule m, ushort id, List<Func<byte[]>> sources)
        {
            if (!m.DynamicIdentifiers.TryGetValue(id, out var existing))
                m.DynamicIdentifiers[id] = existing = new List<Func<byte[]>>();
            existing.AddRange(sources);
        }

        protected virtual byte[] InputOutputControlByIdentifier(EcuModule m, byte[] rq)
        {
            Require(rq.Length >= 4, IncorrectLength);
            var id = Word(rq, 1);
            Require(m.Identifiers.ContainsKey(id) || m.ComputedIdentifiers.ContainsKey(id), RequestOutOfRange);
            switch (rq[3])
            {
                case 0x00: // return control to the module
                    m.IoControls.Remove(id);
                    return Positive(rq, 4);
                case 0x03: // short-term adjustment
                    Require(rq.Length > 4, IncorrectLength);
                    Require(m.Session != 0x01, ServiceNotSupportedInActiveSession);
                    m.IoControls[id] = rq.Skip(4).ToArray();
                    return Positive(rq, 4, m.IoControls[id]);
                default:
                    throw new NegativeResponse(RequestOutOfRange);
            }
        }

        protected virtual byte[] RoutineControl(EcuModule m, byte[] rq)
        {
            Require(rq.Length >= 4, IncorrectLength);
            var id = Word(rq, 2);
            Require(Routines.TryGetValue(id, out var routine), RequestOutOfRange);
            Require((rq[1] & 0x7F) == 0x01, SubFunctionNotSupported);
            var options = rq.Skip(4).ToArray();
            var result = routine(m, options);
            m.RoutineLog.Add((id, options));
            return Positive(rq, 4, result);
        }

        protected virtual byte[] EraseMemory(EcuModule m, byte[] options)
        {
            AddressAndSize(options, 0, out var address, out var size);
            Require(m.Session == 0x02 && m.UnlockedLevel != 0, ConditionsNotCorrect);
            var area = m.FindArea(address, size);
            Require(area != null && area.IsFlash, RequestOutOfRange);
            Array.Fill(area.Data, (byte)0xFF, (int)(address - area.Start), (int)size);
            return new byte[] { 0x00 };
        }

        /// <summary>Terminal 15 through the CAS/FEM: options 0A 0A 43 switch it on, 06 06 A8 off.</summary>
        protected virtual byte[] IgnitionPower(EcuModule m, byte[] options)
        {
            Require(m.Address == Car.Cas, RequestOutOfRange);
            if (options.SequenceEqual(new byte[] { 0x0A, 0x0A, 0x43 }))
                m.Car.IgnitionOn = true;
            else if (options.SequenceEqual(new byte[] { 0x06, 0x06, 0xA8 }))
                m.Car.IgnitionOn = false;
            else
                throw new NegativeResponse(RequestOutOfRange);
            return Array.Empty<byte>();
        }

        /// <summary>DME actuator position: 00 closed, 01 open (held in IoControls), 02 back to the DME; echoes it. Engine off, terminal 15 on.</summary>
        protected virtual byte[] Actuator(EcuModule m, ushort id, byte[] options)
        {
            Require(m.Address == Car.DmeMaster || m.Address == Car.DmeSlave, RequestOutOfRange);
            Require(options.Length == 1 && options[0] <= 2, RequestOutOfRange);
            Require(m.Car.IgnitionOn && m.Car.EngineRpm == 0, ConditionsNotCorrect);
            if (options[0] == 2)
                m.IoControls.Remove(id);
            else
                m.IoControls[id] = options;
            return options;
        }

        /// <summary>Odd level: seed (zeros when unlocked). Even level: key = every seed byte XOR 0x5A.</summary>
        protected virtual byte[] SecurityAccess(EcuModule m, byte[] rq)
        {
            Require(rq.Length >= 2, IncorrectLength);
            var level = (byte)(rq[1] & 0x7F);
            Require(level != 0 && m.Session != 0x01, m.Session == 0x01 ? ServiceNotSupportedInActiveSession : SubFunctionNotSupported);
            if ((level & 1) == 1)
            {
                if (m.UnlockedLevel == level)
                    return Positive(rq, 2, 0, 0, 0, 0);
                m.PendingSeed = Guid.NewGuid().ToByteArray().Take(4).ToArray();
                return Positive(rq, 2, m.PendingSeed);
            }
            Require(m.PendingSeed != null, RequestSequenceError);
            var expected = m.PendingSeed.Select(b => (byte)(b ^ 0x5A));
            m.PendingSeed = null;
            Require(expected.SequenceEqual(rq.Skip(2)), InvalidKey);
            m.UnlockedLevel = (byte)(level - 1);
            return Positive(rq, 2);
        }

        protected virtual byte[] RequestDownload(EcuModule m, byte[] rq)
        {
            Require(rq.Length >= 3, IncorrectLength);
            var used = AddressAndSize(rq, 2, out var address, out var size);
            Require(rq.Length == 2 + used, IncorrectLength);
            Require(m.Session == 0x02, ServiceNotSupportedInActiveSession);
            Require(m.UnlockedLevel != 0, SecurityAccessDenied);
            var area = m.FindArea(address, size);
            Require(area != null && area.IsFlash && size > 0, UploadDownloadNotAccepted);
            m.DownloadArea = area;
            m.DownloadAddress = address;
            m.DownloadRemaining = size;
            m.DownloadSequence = 1;
            return Positive(rq, 1, 0x20, MaxBlockLength >> 8, MaxBlockLength & 0xFF);
        }

        protected virtual byte[] TransferData(EcuModule m, byte[] rq)
        {
            Require(rq.Length >= 2 && rq.Length <= MaxBlockLength, IncorrectLength);
            Require(m.DownloadArea != null, RequestSequenceError);
            Require(rq[1] == m.DownloadSequence, WrongBlockSequenceCounter);
            var data = rq.Skip(2).ToArray();
            Require(data.Length > 0 && data.Length <= m.DownloadRemaining, RequestOutOfRange);
            data.CopyTo(m.DownloadArea.Data, m.DownloadAddress - m.DownloadArea.Start);
            m.DownloadAddress += (uint)data.Length;
            m.DownloadRemaining -= (uint)data.Length;
            m.DownloadSequence++;
            return Positive(rq, 2);
        }

        protected virtual byte[] RequestTransferExit(EcuModule m, byte[] rq)
        {
            Require(m.DownloadArea != null && m.DownloadRemaining == 0, RequestSequenceError);
            m.DownloadArea = null;
            return Positive(rq, 1);
        }
    }
}

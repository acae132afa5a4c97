using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DiagTransportTranslationWrapIf;

namespace DiagProtocolInterface
{
    /// <summary>
    /// UDS (ISO 14229) client for BMW modules over the attached transport. Every service goes to
    /// the active module (UpdateActiveModuleId) unless it names its target.
    /// </summary>
    public class UDS_BMW : DiagProtocolBase
    {
        /// <summary>0 is no error; NRCs keep their byte value; transport errors are 0x100 + code.</summary>
        public enum UDS_ErrorCodes : uint
        {
            UDS_NRC_NONE = 0x00,
            UDS_ERR_REQUEST_OUT_OF_RANGE = 0x31,
            UDS_ERR_FUNCTION_NOT_SUPPORTED_IN_ACTIVE_SESSION = 0x7F,
            UDS_TRANSPORT_ERR_NONE = 0x100,
            UDS_TRANSPORT_ERR_RSP_HEAD_IV = 0x105,
        }

        public enum UDS_RecordIdentifier : ushort
        {
            UDS_RID_ShadowErrorMemory = 0x2000,
            UDS_RID_VehicleVoltage = 0x586A,
            UDS_RID_SVKIdentification = 0xF101,
            UDS_RID_ECUIdentification = 0xF150,
            UDS_RID_ActiveDiagnosticSession = 0xF186,
            UDS_RID_ECUSerialNumber = 0xF18C,
            UDS_RID_VIN = 0xF190,
            REC_SlotId0 = 0xF300,
        }

        public enum UDS_DiagMode : byte
        {
            DEFAULT = 0x01,
            ECUPM = 0x02,
            ECUEXTDIAG = 0x03,
        }

        public enum UDS_RoutineAction : byte
        {
            start_Routine = 0x01,
        }

        public enum UDS_RoutineIdentifier : ushort
        {
            resetMotronicAdaption = 0xF030,
            motronicAdaptionReadiness = 0xF031,
        }

        public enum UDS_ResetMode : byte
        {
            hardReset = 0x01,
        }

        public enum UDS_DtcGroup : uint
        {
            DTC_GROUP_ALL = 0xFFFFFF,
        }

        public enum UDS_DtcReadGroup : byte
        {
            UDS_REPORT_DTC_BY_STATUS_MASK = 0x02,
        }

        /// <summary>addressAndLengthFormatIdentifier; NoAddressOrLenghtFormatId lets the sizes pick it.</summary>
        public enum UDS_AddressFormat : byte
        {
            NoAddressOrLenghtFormatId = 0x00,
        }

        // Pending or confirmed.
        private const byte StoredDtcStatusMask = 0x0C;

        private int _maxWaitingTimeMS = DiagTransportTranslationWrapIfBase.maxWaitingTimeMSDefault;
        private uint _responseModuleId;

        /// <summary>
        /// Opens the ENET cable to the gateway at host:port and puts the ENET transport on it.
        /// </summary>
        public bool Connect(string host, int port, bool ignoreLogs = false)
        {
            var cable = AttachCable(host, port, ignoreLogs);
            if (cable == null)
                return false;

            DiagTransportInterface?.Dispose();
            _transportName = "ENET_RAW";
            _interfaceType = cable.InterfaceName;
            _baudRate = BaudRates.CAN_500K;
            _testerId = (byte)TesterInterfaceIds.ETHERNET;
            DiagTransportInterface = new TransportTranslationWrapPassThrough();
            DiagTransportInterface.AttachTransportToTransportWrapper(_transportName);
            DiagTransportInterface.AttachCableToTransport(cable);
            if (!DiagTransportInterface.Initialize("CAN", (int)_baudRate))
            {
                Logger.Error("Could not initialize {0} on {1}", _transportName, cable.InterfaceName);
                return false;
            }
            SendReceiveFunc = DiagTransportInterface.SendReceive;
            return true;
        }

        public void UpdateActiveModuleId(ModuleIds moduleId)
        {
            _moduleId = (byte)moduleId;
            _modulename = moduleId.ToString();
        }

        public void SetMaxWaitingTimeMilliSeconds(int maxWaitingTimeMS)
        {
            _maxWaitingTimeMS = maxWaitingTimeMS;
        }

        /// <summary>
        /// Makes moduleId the active module and checks that it answers. With switchOnly the module
        /// is only made active (fast switching between modules already initialized).
        /// </summary>
        public bool SimpleModuleInitialization(ModuleIds moduleId, bool switchOnly, bool silent)
        {
            UpdateActiveModuleId(moduleId);
            if (switchOnly)
                return true;
            var result = TesterPresent(silent);
            if (result != UDS_ErrorCodes.UDS_NRC_NONE && !silent)
                Logger.Error("Module {0} does not answer: {1}", moduleId, result);
            return result == UDS_ErrorCodes.UDS_NRC_NONE;
        }

        /// <summary>
        /// As SimpleModuleInitialization, then brings a module left in an extended session back to
        /// the default session. A module in programming (boot) mode stays there.
        /// </summary>
        public bool Initialize(ModuleIds moduleId, bool switchOnly, bool silent)
        {
            if (!SimpleModuleInitialization(moduleId, switchOnly, silent))
                return false;
            if (switchOnly)
                return true;
            if (ReadDataByIdentifier((ushort)UDS_RecordIdentifier.UDS_RID_ActiveDiagnosticSession, out var session) != UDS_ErrorCodes.UDS_NRC_NONE || session.Length == 0)
                return true;
            var mode = session[session.Length - 1];
            if (mode == (byte)UDS_DiagMode.DEFAULT || mode == (byte)UDS_DiagMode.ECUPM)
                return true;
            return DiagnosticSessionControl(UDS_DiagMode.DEFAULT) == UDS_ErrorCodes.UDS_NRC_NONE;
        }

        private UDS_ErrorCodes TesterPresent(bool silent)
        {
            return Request(new byte[] { 0x3E, 0x00 }, 2, out _, silent: silent);
        }

        public UDS_ErrorCodes DiagnosticSessionControl(UDS_DiagMode mode)
        {
            return Request(new byte[] { 0x10, (byte)mode }, 2, out _);
        }

        public UDS_ErrorCodes ECUReset(UDS_ResetMode resetMode, ModuleIds moduleId)
        {
            return Request(new byte[] { 0x11, (byte)resetMode }, 2, out _, (byte)moduleId);
        }

        public UDS_ErrorCodes ReadDataByIdentifier(ushort identifier, out byte[] data)
        {
            return ReadDataByIdentifier(identifier, out data, false);
        }

        public UDS_ErrorCodes ReadDataByIdentifier(UDS_RecordIdentifier identifier, out byte[] data, ref uint reqResponseTime, ref uint requestFinishedTime)
        {
            var watch = Stopwatch.StartNew();
            var result = ReadDataByIdentifier((ushort)identifier, out data, false);
            reqResponseTime = (uint)watch.ElapsedMilliseconds;
            requestFinishedTime = (uint)Environment.TickCount;
            return result;
        }

        /// <summary>Also gives the data length and the module that answered.</summary>
        public UDS_ErrorCodes ReadDataByIdentifier(UDS_RecordIdentifier identifier, out byte[] data, ref uint blockLength, ref uint responseEcuId, bool silent)
        {
            var result = ReadDataByIdentifier((ushort)identifier, out data, silent);
            blockLength = (uint)data.Length;
            responseEcuId = _responseModuleId;
            return result;
        }

        private UDS_ErrorCodes ReadDataByIdentifier(ushort identifier, out byte[] data, bool silent)
        {
            return Request(new byte[] { 0x22, (byte)(identifier >> 8), (byte)identifier }, 3, out data, silent: silent);
        }

        public UDS_ErrorCodes WriteDataByIdentifier(ushort identifier, byte[] data)
        {
            return Request(new byte[] { 0x2E, (byte)(identifier >> 8), (byte)identifier }.Concat(data).ToArray(), 3, out _);
        }

        public UDS_ErrorCodes ReadMemoryByAddress(uint address, uint size, out byte[] data)
        {
            return Request(new byte[] { 0x23 }.Concat(AddressAndSize(address, size)).ToArray(), 1, out data);
        }

        public UDS_ErrorCodes WriteMemoryByAddress(uint address, byte[] data)
        {
            var addressAndSize = AddressAndSize(address, (uint)data.Length);
            return Request(new byte[] { 0x3D }.Concat(addressAndSize).Concat(data).ToArray(), 1 + addressAndSize.Length, out _);
        }

        public UDS_ErrorCodes ReadDiagnosticInformation(UDS_DtcReadGroup readGroup, byte[] statusMask, out byte[] data)
        {
            return Request(new byte[] { 0x19, (byte)readGroup }.Concat(statusMask).ToArray(), 2, out data);
        }

        /// <summary>Reads the stored DTCs (pending or confirmed) of the active module.</summary>
        public UDS_ErrorCodes ReadDtc(out uint[] dtcs)
        {
            dtcs = Array.Empty<uint>();
            var result = ReadDiagnosticInformation(UDS_DtcReadGroup.UDS_REPORT_DTC_BY_STATUS_MASK, new[] { StoredDtcStatusMask }, out var data);
            if (result != UDS_ErrorCodes.UDS_NRC_NONE)
                return result;
            // Availability mask, then records of DTC (3 bytes) and status.
            if (data.Length == 0 || (data.Length - 1) % 4 != 0)
                return UDS_ErrorCodes.UDS_TRANSPORT_ERR_RSP_HEAD_IV;
            dtcs = ParseDtcRecords(data, 1);
            return result;
        }

        /// <summary>Reads the stored DTCs and those of the shadow (secondary) error memory.</summary>
        public UDS_ErrorCodes ReadDtc(out uint[] dtcs, out uint[] shadowDtcs)
        {
            shadowDtcs = Array.Empty<uint>();
            var result = ReadDtc(out dtcs);
            if (result != UDS_ErrorCodes.UDS_NRC_NONE)
                return result;
            result = ReadDataByIdentifier((ushort)UDS_RecordIdentifier.UDS_RID_ShadowErrorMemory, out var data);
            // A module without shadow memory has no such record.
            if (result == UDS_ErrorCodes.UDS_ERR_REQUEST_OUT_OF_RANGE)
                return UDS_ErrorCodes.UDS_NRC_NONE;
            if (result != UDS_ErrorCodes.UDS_NRC_NONE)
                return result;
            if (data.Length % 4 != 0)
                return UDS_ErrorCodes.UDS_TRANSPORT_ERR_RSP_HEAD_IV;
            shadowDtcs = ParseDtcRecords(data, 0);
            return result;
        }

        private static uint[] ParseDtcRecords(byte[] data, int offset)
        {
            var dtcs = new List<uint>();
            for (int i = offset; i + 3 < data.Length; i += 4)
                dtcs.Add(((uint)data[i] << 16) | ((uint)data[i + 1] << 8) | data[i + 2]);
            return dtcs.ToArray();
        }

        /// <summary>Clears a DTC group on one module or, with a functional address (0xDF), on all.</summary>
        public UDS_ErrorCodes ClearDiagnosticInformation(byte target, UDS_DtcGroup group)
        {
            var g = (uint)group;
            return Request(new byte[] { 0x14, (byte)(g >> 16), (byte)(g >> 8), (byte)g }, 1, out _, target);
        }

        public UDS_ErrorCodes RoutineControl(UDS_RoutineAction action, UDS_RoutineIdentifier routine, byte[] options)
        {
            return RoutineControl(action, routine, options, out _);
        }

        public UDS_ErrorCodes RoutineControl(UDS_RoutineAction action, UDS_RoutineIdentifier routine, byte[] options, out byte[] result)
        {
            var r = (ushort)routine;
            return Request(new byte[] { 0x31, (byte)action, (byte)(r >> 8), (byte)r }.Concat(options ?? Array.Empty<byte>()).ToArray(), 4, out result);
        }

        public UDS_ErrorCodes SecurityAccessRequestSeed(byte level, out byte[] seed)
        {
            return Request(new byte[] { 0x27, level }, 2, out seed);
        }

        public UDS_ErrorCodes SecurityAccessSendKey(byte level, byte[] key)
        {
            return Request(new byte[] { 0x27, (byte)(level + 1) }.Concat(key).ToArray(), 2, out _);
        }

        /// <summary>Announces a download of size bytes to address; gives the largest TransferData request.</summary>
        public UDS_ErrorCodes RequestDownload(uint address, uint size, out uint maxBlockLength)
        {
            maxBlockLength = 0;
            var request = new byte[] { 0x34, 0x00, 0x44 }.Concat(BigEndian(address, 4)).Concat(BigEndian(size, 4)).ToArray();
            var result = Request(request, 1, out var data);
            if (result != UDS_ErrorCodes.UDS_NRC_NONE)
                return result;
            var count = data.Length > 0 ? data[0] >> 4 : 0;
            if (count == 0 || data.Length < 1 + count)
                return UDS_ErrorCodes.UDS_TRANSPORT_ERR_RSP_HEAD_IV;
            for (int i = 1; i <= count; i++)
                maxBlockLength = (maxBlockLength << 8) | data[i];
            return result;
        }

        public UDS_ErrorCodes TransferData(byte blockSequenceCounter, byte[] data)
        {
            return Request(new byte[] { 0x36, blockSequenceCounter }.Concat(data).ToArray(), 2, out _);
        }

        public UDS_ErrorCodes RequestTransferExit()
        {
            return Request(new byte[] { 0x37 }, 1, out _);
        }

        public UDS_ErrorCodes DynamicallyDefineDataIdentifier_clearDynamicallyDefinedDataIdentifier(ushort dataIdentifier)
        {
            return Request(new byte[] { 0x2C, 0x03, (byte)(dataIdentifier >> 8), (byte)dataIdentifier }, 4, out _);
        }

        public UDS_ErrorCodes DynamicallyDefineDataIdentifier_defineByIdentifier(ushort dataIdentifier, ushort[] sourceIdentifiers, byte[] positions, byte[] sizes)
        {
            var request = new List<byte> { 0x2C, 0x01, (byte)(dataIdentifier >> 8), (byte)dataIdentifier };
            for (int i = 0; i < sourceIdentifiers.Length; i++)
                request.AddRange(new[] { (byte)(sourceIdentifiers[i] >> 8), (byte)sourceIdentifiers[i], positions[i], sizes[i] });
            return Request(request.ToArray(), 4, out _);
        }

        public UDS_ErrorCodes DynamicallyDefineDataIdentifier_defineByMemoryAddress(ushort dataIdentifier, uint[] addresses, uint[] sizes, UDS_AddressFormat addressFormat)
        {
            byte format = (byte)addressFormat;
            if (addressFormat == UDS_AddressFormat.NoAddressOrLenghtFormatId)
                format = (byte)(sizes.Any(s => s > 0xFF) ? 0x24 : 0x14);
            var request = new List<byte> { 0x2C, 0x02, (byte)(dataIdentifier >> 8), (byte)dataIdentifier, format };
            for (int i = 0; i < addresses.Length; i++)
            {
                request.AddRange(BigEndian(addresses[i], format & 0x0F));
                request.AddRange(BigEndian(sizes[i], format >> 4));
            }
            return Request(request.ToArray(), 4, out _);
        }

        public string GetCheckProgrammingDependenciesDescription(byte programmingDependencies)
        {
            switch (programmingDependencies)
            {
                case 0x00: return "not checked";
                case 0x01: return "OK";
                case 0x02: return "error: software and hardware do not match";
                case 0x03: return "error: software units do not match each other";
                case 0x04: return "error: key data missing or invalid";
                default: return $"unknown (0x{programmingDependencies:X02})";
            }
        }

        /// <summary>
        /// Sends request to target (default: the active module) and checks the answer: a positive
        /// reply repeats the service id + 0x40 and the first echoLength - 1 request bytes after it;
        /// data is what follows. A negative reply gives its NRC. Transport failures and busy replies
        /// (NRC 0x21) are repeated up to the repeat count.
        /// </summary>
        private UDS_ErrorCodes Request(byte[] request, int echoLength, out byte[] data, byte? target = null, bool silent = false)
        {
            data = Array.Empty<byte>();
            if (SendReceiveFunc == null)
                return UDS_ErrorCodes.UDS_TRANSPORT_ERR_NONE + (uint)DiagTransportTranslationWrapIfBase.TransportWrapperErrorCodes.TRANSPORT_ERR_SND_IF;

            var moduleId = target ?? _moduleId;
            var result = UDS_ErrorCodes.UDS_TRANSPORT_ERR_RSP_HEAD_IV;
            for (int attempt = 0; attempt <= cmdResendMaxRetries; attempt++)
            {
                uint responseTesterId = 0, responseModuleId = 0;
                var error = SendReceiveFunc(_testerId, moduleId, request, ref responseTesterId, ref responseModuleId, out var response,
                    true, DiagTransportTranslationWrapIfBase.maxExecutionTimeDefault, _maxWaitingTimeMS, !silent);
                if (error != DiagTransportTranslationWrapIfBase.TransportWrapperErrorCodes.TRANSPORT_ERR_NONE)
                {
                    result = UDS_ErrorCodes.UDS_TRANSPORT_ERR_NONE + (uint)error;
                    continue;
                }
                _responseModuleId = responseModuleId;

                if (CommandStatusNRC(response))
                {
                    result = (UDS_ErrorCodes)response[2];
                    if (response[2] == 0x21)
                        continue;
                    if (!silent)
                        Logger.Info("{0}: service {1:X02} refused, NRC {2:X02}", (ModuleIds)moduleId, request[0], response[2]);
                    return result;
                }
                if (CommandStatusOk(request, response) && response.Length >= echoLength &&
                    response.Skip(1).Take(echoLength - 1).SequenceEqual(request.Skip(1).Take(echoLength - 1)))
                {
                    data = ResponseStripLeading(response, (byte)echoLength);
                    return UDS_ErrorCodes.UDS_NRC_NONE;
                }
                result = UDS_ErrorCodes.UDS_TRANSPORT_ERR_RSP_HEAD_IV;
            }
            if (!silent)
                Logger.Error("{0}: service {1:X02} failed: {2}", (ModuleIds)moduleId, request[0], result);
            return result;
        }

        private static byte[] AddressAndSize(uint address, uint size)
        {
            byte format = (byte)(size > 0xFF ? 0x24 : 0x14);
            return new[] { format }.Concat(BigEndian(address, 4)).Concat(BigEndian(size, format >> 4)).ToArray();
        }

        private static byte[] BigEndian(uint value, int length)
        {
            var bytes = new byte[length];
            for (int i = length - 1; i >= 0; i--, value >>= 8)
                bytes[i] = (byte)value;
            return bytes;
        }
    }
}

/*
 * Builds UDS diagnostic requests addressed to a module over the Ethernet tester interface. A
 * usable builder comes from Create, which binds the connection context's active module. One
 * request method then writes the service bytes into the single stored EcuRequest and returns the
 * builder, and Build hands that request back. Calling a second request method replaces the first
 * request. Multi-byte identifiers, addresses and sizes are written big-endian.
 */
using DortaVan.Ecu.Client.Connection.Contract;
using System;

namespace DortaVan.Ecu.Client.Connection
{
    public class EcuRequestBuilder : IEcuRequestBuilder
    {
        /// <summary>
        /// Null for a builder made with the parameterless constructor; request methods read it with
        /// .Value, which throws on such a builder, so that one serves only to call Create.
        /// </summary>
        private ModuleId? _moduleId;
        private EcuRequest _request;

        private const TesterInterfaceId _testerId = TesterInterfaceId.ETHERNET;

        public EcuRequestBuilder()
        {
        }

        public EcuRequestBuilder(ModuleId moduleId)
        {
            _moduleId = moduleId;
        }

        /// <summary>
        /// Returns a new builder rather than configuring this one, so one instance can produce
        /// independent requests.
        /// </summary>
        public IEcuRequestBuilder Create(EcuConnectionContext context)
        {
            if (context.ActiveModule == null)
            {
                throw new InvalidOperationException("Module not initialized. Please call InitializeModuleCommand");
            }

            return new EcuRequestBuilder(context.ActiveModule.Value);
        }

        /// <summary>
        /// Throws unless a request method has been called on this builder first.
        /// </summary>
        public EcuRequest Build()
        {
            if (_request == null)
            {
                throw new InvalidOperationException("Builder incorrectly configured");
            }

            return _request;
        }

        public IEcuRequestBuilder DiagnosticsSessionControl(UDS_DiagMode diagMode)
        {
            // Produces two bytes: the service ID, then the session type ORed with the No suppress
            // value.
            var diagCmd = UDSFormatCmd(UDS_DiagCmd.DiagnosticSessionControl,
                (byte)diagMode, UDS_SuppressPositiveResponse.No);

            _request = new EcuRequest(diagCmd, TesterInterfaceId.ETHERNET, _moduleId!.Value, false, 0);
            return this;
        }

        public IEcuRequestBuilder TesterPresent()
        {
            // Sub-function 0 ORed with the No suppress value gives a two-byte request.
            var cmd = UDSFormatCmd(UDS_DiagCmd.TesterPresent,
                0, UDS_SuppressPositiveResponse.No);

            _request = new EcuRequest(cmd, TesterInterfaceId.ETHERNET, _moduleId!.Value, false, 0);
            return this;
        }

        public IEcuRequestBuilder ClearDynamicallyDefinedDataIdentifier(UDS_RecordIdentifier recordIdentifier)
        {
            ushort id = (ushort)recordIdentifier;

            // Service 0x2C with sub-function 0x03; for example identifier 0xF300 gives 2C 03 F3
            // 00.
            var cmd = new byte[]
            {
                0x2C, 0x03,
                (byte)(id >> 8), (byte) id
            };
            _request = new EcuRequest(cmd, TesterInterfaceId.ETHERNET, _moduleId!.Value, true, 0);
            return this;
        }

        public IEcuRequestBuilder DefineByIdentifier(UDS_RecordIdentifier recordIdentifier, ushort[] ids, byte[] sourcePosIds, byte[] lengthsIds)
        {
            ushort id = (ushort)recordIdentifier;
            // Four header bytes plus four per entry: the entry's identifier (two bytes), its
            // source position and its length. ids, sourcePosIds and lengthsIds are indexed
            // together, so both byte arrays must be at least as long as ids. For two ids the
            // request is 12 bytes.
            var cmd = new byte[4 + (ids.Length * 4)];
            cmd[0] = 0x2C;
            cmd[1] = 0x01;
            cmd[2] = (byte)(id >> 8);
            cmd[3] = (byte)id;

            for (var i = 0; i < ids.Length; i++)
            {
                var y = i * 4 + 4;
                cmd[y] = (byte)(ids[i] >> 8);
                cmd[y + 1] = (byte)ids[i];
                cmd[y + 2] = sourcePosIds[i];
                cmd[y + 3] = lengthsIds[i];
            }

            _request = new EcuRequest(cmd, TesterInterfaceId.ETHERNET, _moduleId!.Value, true, 0);
            return this;
        }

        public IEcuRequestBuilder DefineByMemoryAddress(UDS_RecordIdentifier recordIdentifier, uint[] memoryAddress, uint[] memorySize)
        {
            ushort id = (ushort)recordIdentifier;
            // Each entry takes five bytes: the address and size from FormatAddressSize without its
            // leading format byte. That format byte is written once at index 4 as source, and 20
            // is the same value COMPACT puts there.
            byte addressSize = 5;
            byte source = 20;
            // For example two addresses give 5 + 2 * 5 = 15 bytes; memorySize must be at least as
            // long as memoryAddress.
            var cmd = new byte[5 + (memoryAddress.Length * addressSize)];
            cmd[0] = 0x2C; //DynamicallyDefineDataIdentifier
            cmd[1] = 0x02;
            cmd[2] = (byte)(id >> 8);
            cmd[3] = (byte)id;
            cmd[4] = source;

            for (var i = 0; i < memoryAddress.Length; i++)
            {
                int n = i * addressSize + 5;
                // With COMPACT, only the low byte of each size is sent.
                ResponseStripLeading(FormatAddressSize(memoryAddress[i], memorySize[i], UDS_AddressFormat.COMPACT),1).CopyTo(cmd, n);
            }
                

            _request = new EcuRequest(cmd, TesterInterfaceId.ETHERNET, _moduleId!.Value, true, 0);
            return this;
        }

        public IEcuRequestBuilder ReadDataByIdentifier(UDS_RecordIdentifier recordIdentifier, int dataMinimumSize)
        {
            ushort id = (ushort)recordIdentifier;
            var cmd = new byte[]
            {
                0x22,
                (byte)(id >> 8), (byte) id
            };

            // dataMinimumSize travels with the request; the standard transmitter skips received
            // data frames shorter than it.
            _request = new EcuRequest(cmd, TesterInterfaceId.ETHERNET, _moduleId!.Value, true, dataMinimumSize);
            return this;
        }

        public IEcuRequestBuilder RoutineControl(UDS_RoutineAction routineAction,
                UDS_RoutineIdentifier routineIdentifier, byte[] arguments)
        {
            // Service 0x31: action byte, two identifier bytes, then the arguments copied
            // unchanged; an empty arguments array gives a 4-byte request.
            var request = new byte[4 + arguments.Length];
            request[0] = 0x31;
            request[1] = (byte)routineAction;
            request[2] = (byte)(((int)routineIdentifier) >> 8);
            request[3] = (byte)(ushort)routineIdentifier;
            arguments.CopyTo(request, 4);

            _request = new EcuRequest(request, TesterInterfaceId.ETHERNET, _moduleId!.Value, true, 0);
            return this;
        }

        public IEcuRequestBuilder ReadMemoryByAddress(uint startAddress, uint size)
        {
            // Unlike DefineByMemoryAddress, the format byte is kept, so the request is 0x23
            // followed by all six COMPACT bytes, 7 bytes in all.
            var mem = FormatAddressSize(startAddress, size, UDS_AddressFormat.COMPACT);
            var cmd = new byte[1 + mem.Length];
            cmd[0] = 0x23;
            mem.CopyTo(cmd, 1);

            _request = new EcuRequest(cmd, TesterInterfaceId.ETHERNET, _moduleId!.Value, true, 0);
            return this;
        }

        /// <summary>
        /// Returns data without its first leadingToStrip bytes, or an empty array when more would
        /// be stripped than exist.
        /// </summary>
        private static byte[] ResponseStripLeading(byte[] data,byte leadingToStrip)
        {
            if (leadingToStrip > data.Length)
            {
                return Array.Empty<byte>();
            }
            var length = data.Length - leadingToStrip;
            var response = new byte[length];
            Buffer.BlockCopy(data, leadingToStrip, response, 0, length);
            return response;
        }

        /// <summary>
        /// COMPACT yields 6 bytes with one size byte, MID 7 with two, and any other format 9 with
        /// four. Byte 0 is the format header and bytes 1 to 4 the address. For example address
        /// 0x00401000 with size 0x10 in COMPACT gives the header byte 20 followed by hex 00 40 10
        /// 00 10.
        /// </summary>
        private byte[] FormatAddressSize(uint startAddress, uint size, UDS_AddressFormat format)
        {
            byte sizeHeader = (byte)((format == UDS_AddressFormat.COMPACT) ? 6 :
                               ((format == UDS_AddressFormat.MID) ? 7 : 9));
            byte addrHeader = (byte)((format == UDS_AddressFormat.COMPACT) ? 20 :
                              ((format == UDS_AddressFormat.MID) ? 36 : 68));
            var output = new byte[sizeHeader];
            output[0] = addrHeader;
            output[1] = (byte)(startAddress >> 24);
            output[2] = (byte)(startAddress >> 16);
            output[3] = (byte)(startAddress >> 8);
            output[4] = (byte)(startAddress);

            if (format == UDS_AddressFormat.COMPACT)
            {
                output[5] = (byte)(size);
            }
            else if (format == UDS_AddressFormat.MID)
            {
                output[5] = (byte)(size >> 8);
                output[6] = (byte)(size);
            }
            else
            {
                output[5] = (byte)(size >> 24);
                output[6] = (byte)(size >> 16);
                output[7] = (byte)(size >> 8);
                output[8] = (byte)(size);
            }

            return output;
        }

        /// <summary>
        /// The sub-command is ORed with the suppress flag value; both callers here pass No.
        /// </summary>
        private byte[] UDSFormatCmd(UDS_DiagCmd serviceId, byte subCommand,
            UDS_SuppressPositiveResponse suppressPositiveResponse = UDS_SuppressPositiveResponse.No)
        {
            return new[] { (byte)serviceId, (byte)(subCommand | (byte)suppressPositiveResponse) };
        }
    }
}

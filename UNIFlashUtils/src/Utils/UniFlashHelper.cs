using System;
using System.Collections.Generic;
using System.Net.Sockets;
using DiagProtocolInterface;
using NLog;

namespace UNI_Flash.Utils
{
    public static partial class UniFlashHelper
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const ushort FirstCodingIdentifier = 0x3000;
        private const ushort LastCodingIdentifier = 0x3FFF;
        private const int ProbeTimeoutMs = 1000;

        /// <summary>The gateway the current link goes to; null before the first connect.</summary>
        public static EnetAddress ConnectedAddress { get; private set; }

        /// <summary>Starts with a fresh, unconnected UDS handler.</summary>
        public static void Init()
        {
            DortaVanCore._UDSDiagIf?.Dispose();
            DortaVanCore._UDSDiagIf = new UDS_BMW();
            ConnectedAddress = null;
            Logger.Info("UNI_Flash initialized");
        }

        /// <summary>Opens the ENET link to the gateway and makes it the shared handler.</summary>
        public static UDS_BMW Connect(EnetAddress address)
        {
            var handler = new UDS_BMW();
            if (!handler.Connect(address.Host, address.TcpPort))
            {
                handler.Dispose();
                throw new InvalidOperationException($"No ENET gateway answers at {address.Host}:{address.TcpPort}");
            }
            DortaVanCore._UDSDiagIf?.Dispose();
            DortaVanCore._UDSDiagIf = handler;
            ConnectedAddress = address;
            return handler;
        }

        /// <summary>
        /// Reads the coding data records (0x3000 upwards, until the module has no more) of the
        /// module and returns them one after another.
        /// </summary>
        public static byte[] ReadCoding(ModuleInfo moduleInfo)
        {
            if (!DortaVanCore._UDSDiagIf.Initialize(moduleInfo.moduleId, false, true))
                throw new UniFlashModuleInitializationException(moduleInfo.moduleId);

            var coding = new List<byte>();
            for (int id = FirstCodingIdentifier; id <= LastCodingIdentifier; id++)
            {
                if (DortaVanCore._UDSDiagIf.ReadDataByIdentifier((ushort)id, out var block) != UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
                    break;
                coding.AddRange(block);
            }
            if (coding.Count == 0)
                throw new InvalidOperationException($"Module {moduleInfo.moduleId} gave no coding data");
            return coding.ToArray();
        }

        /// <summary>
        /// True when the ENET gateway accepts a connection at enetIp (host[:tcpPort[:udpPort]]),
        /// or, without it, at the address of the last connect.
        /// </summary>
        public static bool IsConnected(string enetIp)
        {
            var address = EnetAddress.Parse(enetIp) ?? ConnectedAddress;
            if (address == null)
                return false;
            using var client = new TcpClient();
            try
            {
                return client.ConnectAsync(address.Host, address.TcpPort).Wait(ProbeTimeoutMs) && client.Connected;
            }
            catch (AggregateException ex)
            {
                Logger.Info("ENET gateway {0} not reachable: {1}", address, ex.InnerException?.Message);
                return false;
            }
        }
    }
}

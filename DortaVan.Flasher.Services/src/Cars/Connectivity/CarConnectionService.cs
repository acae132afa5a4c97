using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DiagProtocolInterface;
using DortaVan.Ecu.Client.Commands;
using DortaVan.Flasher.Services.DevMode;
using NLog;
using UNI_Flash.Utils;

namespace DortaVan.Flasher.Services.Cars.Connectivity
{
    /// <summary>
    /// The one UDS link (UDS_BMW over the ENET cable) to the car's gateway, shared by every owner
    /// until the last one disposes its connection. The gateway is found by UDP discovery: sent to
    /// the ENET address setting (dev mode) when set, broadcast on the networks only without it;
    /// the setting's own host is used when discovery stays silent.
    /// </summary>
    public class CarConnectionService : ICarConnectionService
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly object _lock = new object();
        private UDS_BMW _handler;
        private int _owners;

        public CarConnectionService(IDevModeAccessor devModeAccessor)
        {
            _devModeAccessor = devModeAccessor;
        }

        public bool ConnectionReservation
        {
            get { lock (_lock) return _owners > 0; }
        }

        /// <summary>Only while no one holds the link; otherwise a failed connection.</summary>
        public ICarConnection TryConnect(string ownerId)
        {
            lock (_lock)
            {
                if (_owners > 0)
                    return new CarConnection(ownerId, new InvalidOperationException("The car connection is in use"));
            }
            return Open(ownerId, ResolveAddress(true).GetAwaiter().GetResult());
        }

        public async Task<ICarConnection> Connect(string ownerId, bool disableBluetooth = false)
        {
            lock (_lock)
            {
                if (_owners > 0)
                {
                    _owners++;
                    return new CarConnection(ownerId, _handler, Release);
                }
            }
            Logger.Info("Connecting car for {owner} (ENET{bluetooth})", ownerId, disableBluetooth ? ", Bluetooth off" : "");
            return await Task.Run(async () => Open(ownerId, await ResolveAddress(true)));
        }

        private ICarConnection Open(string ownerId, EnetAddress address)
        {
            lock (_lock)
            {
                if (_owners > 0)
                {
                    _owners++;
                    return new CarConnection(ownerId, _handler, Release);
                }
                try
                {
                    if (address == null)
                        throw new InvalidOperationException("No ENET gateway found");
                    _handler = UniFlashHelper.Connect(address);
                    _owners = 1;
                    Logger.Info("Car connected at {address} for {owner}", address, ownerId);
                    return new CarConnection(ownerId, _handler, Release);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Car connection for {owner} failed", ownerId);
                    return new CarConnection(ownerId, ex);
                }
            }
        }

        private void Release()
        {
            lock (_lock)
            {
                if (--_owners > 0)
                    return;
                _owners = 0;
                _handler?.Dispose();
                _handler = null;
            }
        }

        /// <summary>The discovered gateway's IP with the setting's ports, or the setting itself.</summary>
        public async Task<EnetAddress> ResolveAddress(bool allowBroadcast)
        {
            var setting = EnetAddress.Parse(_devModeAccessor.GetEnetIp());
            if (setting == null && !allowBroadcast)
                return null;
            IPEndPoint target = null;
            if (setting != null)
            {
                var ip = IPAddress.TryParse(setting.Host, out var parsed) ? parsed : (await Dns.GetHostAddressesAsync(setting.Host)).First();
                target = new IPEndPoint(ip, setting.UdpPort);
            }
            var detected = await new GetDetectedEcuQueryHandler().Handle(new GetDetectedEcuQuery { Target = target }, CancellationToken.None);
            if (detected.Success && detected.IpEndpoint != null)
            {
                Logger.Info("ENET gateway of {vin} found at {ip}", detected.VIN, detected.IpEndpoint.Address);
                return new EnetAddress
                {
                    Host = detected.IpEndpoint.Address.ToString(),
                    TcpPort = setting?.TcpPort ?? EnetAddress.DefaultTcpPort,
                    UdpPort = setting?.UdpPort ?? EnetAddress.DefaultUdpPort,
                };
            }
            return setting;
        }

        private class CarConnection : ICarConnection
        {
            private Action _release;

            public CarConnection(string ownerId, UDS_BMW handler, Action release)
            {
                OwnerId = ownerId;
                Handler = handler;
                _release = release;
            }

            public CarConnection(string ownerId, Exception reason)
            {
                OwnerId = ownerId;
                Failed = true;
                Reason = reason;
            }

            public bool Failed { get; }
            public Exception Reason { get; }
            public UDS_BMW Handler { get; }
            public string OwnerId { get; }

            public void Dispose() => Interlocked.Exchange(ref _release, null)?.Invoke();
        }
    }
}

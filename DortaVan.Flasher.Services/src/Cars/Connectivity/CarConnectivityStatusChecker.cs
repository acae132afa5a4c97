using System;
using System.Threading;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Models;
using NLog;
using UNI_Flash.Utils;

namespace DortaVan.Flasher.Services.Cars.Connectivity
{
    /// <summary>
    /// Checks every few seconds whether the ENET gateway is reachable and whether a car is
    /// connected (a link is open or a car was read from it). It never broadcasts: without the ENET
    /// address setting it only sees links opened by a connect.
    /// </summary>
    public class CarConnectivityStatusChecker : ICarConnectivityStatusChecker, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(5);
        private readonly ICarConnectionService _carConnectionService;
        private readonly IDCANService _dCANService;
        private Timer _timer;
        private int _checking;

        public CarConnectivityStatusChecker(ICarConnectionService carConnectionService, IDCANService dCANService)
        {
            _carConnectionService = carConnectionService;
            _dCANService = dCANService;
        }

        public event EventHandler<CarConnectivity> StatusChanged;

        public CarConnectivity Status { get; private set; } = CarConnectivity.NotConnected;

        public async Task Init()
        {
            await Check();
            _timer ??= new Timer(_ => _ = Check(), null, Interval, Interval);
        }

        public async Task Check()
        {
            if (Interlocked.Exchange(ref _checking, 1) == 1)
                return;
            try
            {
                var status = CarConnectivity.NotConnected;
                if (_carConnectionService.ConnectionReservation)
                    status = CarConnectivity.CarConnected;
                else
                {
                    var address = await _carConnectionService.ResolveAddress(false) ?? UniFlashHelper.ConnectedAddress;
                    if (address != null && UniFlashHelper.IsConnected(address.ToString()))
                        status = _dCANService.ConnectedCarFingerprint != null ? CarConnectivity.CarConnected : CarConnectivity.EnetConnected;
                }
                if (status != Status)
                {
                    Status = status;
                    Logger.Info("Car connectivity: {status}", status);
                    StatusChanged?.Invoke(this, status);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Car connectivity check failed");
            }
            finally
            {
                _checking = 0;
            }
        }

        public void Dispose() => _timer?.Dispose();
    }
}

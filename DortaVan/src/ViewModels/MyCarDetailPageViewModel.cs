/*
 * Shows read-only details of the connected car on a page. Each public string property reads from
 * one Car held in a field, and formats or joins values on the way. Null-conditional access stops a
 * missing EcuMaster or version list from throwing. On navigation the injected service supplies the
 * car, with an empty Car as fallback, and a change notification for all properties makes bound
 * views read them again.
 */
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.ViewModels
{
    public class MyCarDetailPageViewModel : PageViewModel
    {
        private readonly IDCANService _dCANService;

        public string VIN => _connectedCar.VIN;
        public string SerialNo => _connectedCar.EcuMaster?.SerialNo;
        public string UserCarName => _connectedCar.UserCarName;
        public string ManufacturingDate => _connectedCar.EcuMaster?.ManufacturingDate;
        /// <summary>
        /// Keeps only non-empty parts and joins them with " / ", so architecture "A" with a null
        /// processor gives "A", and two empty parts give an empty string rather than null.
        /// </summary>
        public string ProcessorType => string.Join(" / ", new[] { _connectedCar.EcuArchitecture, _connectedCar.EcuMaster?.ProcessorType }.Where(x => !string.IsNullOrEmpty(x)));
        public string Engine => string.Join(" / ", new[] { _connectedCar.EngineCode, _connectedCar.EngineConfiguration, _connectedCar.EngineProductionYears, _connectedCar.EngineDisplacment }.Where(x => !string.IsNullOrEmpty(x)));
        public string Calid => _connectedCar.EcuMaster?.CALID;
        public string CVN => _connectedCar.EcuMaster?.CVN;
        public string Region => _connectedCar.EcuMaster?.Region.ToString();
        public string SgbdIndex => _connectedCar.SgbdIndex?.ToString();
        public string A2L => _connectedCar.EcuMaster?.A2Lstring;
        public string Logistikbereich => _connectedCar.EcuMaster?.Logistikbereich;
        public string BootctrlVersion => _connectedCar.EcuMaster?.BootctrlVersion;
        /// <summary>
        /// Uses the installed custom code version, and uses the applied value only when the
        /// installed one is null; an empty installed string does not fall back.
        /// </summary>
        public string CustomCode => _connectedCar.EcuMaster?.CustomCodeVersionInstalled ?? _connectedCar.EcuMaster?.CustomCodeApplied;
        /// <summary>
        /// Takes the first SWE entry of that process class, or null when the list is missing or
        /// nothing matches.
        /// </summary>
        public string HWEL => _connectedCar.EcuMaster?.SweVersions?.FirstOrDefault(x => x.ProcessClass == UNI_Flash.ProcessClass.HWEL)?.GetXweString();
        public string HWAP => _connectedCar.EcuMaster?.SweVersions?.FirstOrDefault(x => x.ProcessClass == UNI_Flash.ProcessClass.HWAP)?.GetXweString();
        public string BTLD => _connectedCar.EcuMaster?.SweVersions?.FirstOrDefault(x => x.ProcessClass == UNI_Flash.ProcessClass.BTLD)?.GetXweString();
        public string SWFL => _connectedCar.EcuMaster?.SweVersions?.FirstOrDefault(x => x.ProcessClass == UNI_Flash.ProcessClass.SWFL)?.GetXweString();
        public string SWFK => _connectedCar.EcuMaster?.SweVersions?.FirstOrDefault(x => x.ProcessClass == UNI_Flash.ProcessClass.SWFK)?.GetXweString();
        public string CAFD => _connectedCar.EcuMaster?.SweVersions?.FirstOrDefault(x => x.ProcessClass == UNI_Flash.ProcessClass.CALD)?.GetXweString();
        /// <summary>
        /// Starts as an empty Car so the getters work before navigation, and is replaced as a whole
        /// each time.
        /// </summary>
        private Car _connectedCar = new Car();

        public string ConnectionHost => _connectedCar.ConnectionIpAddress;
        /// <summary>
        /// A port of zero or less gives null instead of "0".
        /// </summary>
        public string ConnectionPort => _connectedCar.ConnectionPort > 0 ? _connectedCar.ConnectionPort.ToString() : null;
        /// <summary>
        /// DateTime.MinValue counts as never set; other values are shown in local time with a
        /// 24-hour clock.
        /// </summary>
        public string LastConnectedOn => _connectedCar.LastLocalUpdateTimestamp > DateTime.MinValue ? _connectedCar.LastLocalUpdateTimestamp.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") : null;
        public string LastSyncedOn => _connectedCar.LastServerSyncTimestamp > DateTime.MinValue ? _connectedCar.LastServerSyncTimestamp.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") : null;

        public MyCarDetailPageViewModel(IDCANService dCANService)
        {
            _dCANService = dCANService;
        }

        public async override Task OnNavigatedToAsync(DortaVan.Models.PageType previousPage, object arg = null)
        {
            _connectedCar = await _dCANService.GetConnectedCar() ?? new Car();

            // Runs only after the field is replaced, because the getters read it when the views
            // refresh.
            OnPropertyChanged(null); // Refresh all bidings for this ViewModel
        }
    }
}

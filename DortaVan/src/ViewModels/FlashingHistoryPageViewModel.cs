/*
 * Loads the flash history for the currently connected car each time the page is shown and exposes
 * it as item view models. The car's fingerprint selects the history, and the entries are ordered
 * newest first before being wrapped together with the navigation service.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.FlashHistory;
using DortaVan.Models;
using DortaVan.Services;
using NLog;

namespace DortaVan.ViewModels
{
    public class FlashingHistoryPageViewModel : PageViewModel
    {
        private ObservableCollection<FlashHistoryItemViewModel> _items = new();
        private readonly IDCANService _dCANService;
        private readonly IFlashHistoryService _flashHistoryService;
        private readonly INavigationService _navigationService;

        public ObservableCollection<FlashHistoryItemViewModel> Items
        {
            get => _items;
            // The collection is replaced as a whole rather than changed in place, so SetProperty's
            // change notification is what makes the view rebind.
            private set => SetProperty(ref _items, value);
        }

        public FlashingHistoryPageViewModel(IDCANService dCANService, IFlashHistoryService flashHistoryService, INavigationService navigationService)
        {
            _dCANService = dCANService;
            _flashHistoryService = flashHistoryService;
            _navigationService = navigationService;
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            var currentCar = await _dCANService.GetConnectedCar();
            var flashHistory = await _flashHistoryService.GetFlashHistory(currentCar.Fingerprint);
            // Sorted by start time, newest first; entries with equal start times put the later
            // finish time first.
            Items = new ObservableCollection<FlashHistoryItemViewModel>(flashHistory
                .OrderByDescending(x => x.StartedAtUtc)
                .ThenByDescending(x => x.FinishedAtUtc)
                .Select(x => new FlashHistoryItemViewModel(x, _navigationService)));
        }
    }
}

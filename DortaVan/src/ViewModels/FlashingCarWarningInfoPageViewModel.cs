/*
 * Shows a numbered list of warning texts received on navigation. When the start command runs, it
 * navigates to the flashing page and passes the same arguments object on. OnNavigatedToAsync
 * stores the arguments and rebuilds the list, and StartFlashing relies on that having happened
 * first.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using NLog;

namespace DortaVan.ViewModels
{
    public class FlashingCarWarningInfoPageViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Kept from the last non-null navigation argument and forwarded unchanged by
        /// StartFlashing, so it is null if the page was never reached with arguments.
        /// </summary>
        private FlashingCarPageNavigationArgs _flashingCarPageNavigationArguments;

        public ObservableCollection<FlashingCarWarningInfoItem> FlashingCarWarningInfos { get; }
        public ICommand StartFlashingCommand { get; }

        public FlashingCarWarningInfoPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            
            StartFlashingCommand = new TraceableCommand(StartFlashing);
            FlashingCarWarningInfos = new ObservableCollection<FlashingCarWarningInfoItem>();
        }

        private async void StartFlashing()
        {
            await _navigationService.NavigateAsync(PageType.FlashingCar, _flashingCarPageNavigationArguments);
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // A null argument leaves both the stored arguments and the current list as they were.
            if (arg == null)
            {
                return base.OnNavigatedToAsync(previousPage, arg);
            }

            _flashingCarPageNavigationArguments = (FlashingCarPageNavigationArgs)arg;
            FlashingCarWarningInfos.Clear();
            // Numbering starts at 1, so warnings "A" and "B" become items (1, "A") and (2, "B").
            int i = 1;

            foreach (var info in _flashingCarPageNavigationArguments.WarningInfos)
            {
                FlashingCarWarningInfos.Add(new FlashingCarWarningInfoItem
                {
                    Index = i++, 
                    Text = info
                });
            }
            
            return base.OnNavigatedToAsync(previousPage, arg);
        }
    }

    public class FlashingCarWarningInfoItem
    {
        public int Index { get; set; }
        public string Text { get; set; }
    }
}

using System.Threading.Tasks;
using DortaVan.Models;
using DortaVan.ViewModels.FlashingCarOptions.Models;

namespace DortaVan.ViewModels.FlashingCarOptions
{
    /// <summary>
    /// The settings of one option; going back hands the option to the options page, which scrolls to it.
    /// </summary>
    public class FlashingCarOptionsItemPageViewModel : PageViewModel
    {
        private CustomizableCustomOptionViewModel _viewModel;

        public CustomizableCustomOptionViewModel ViewModel
        {
            get => _viewModel;
            private set => SetProperty(ref _viewModel, value);
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            if (arg is FlashingCarOptionsItemPageNavigationArgs args)
                ViewModel = args.ViewModel;
            return base.OnNavigatedToAsync(previousPage, arg);
        }
    }
}

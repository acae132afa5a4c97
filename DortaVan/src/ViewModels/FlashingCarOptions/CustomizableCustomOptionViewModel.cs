using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels.FlashingCarOptions.Models;
using Xamarin.Forms;

namespace DortaVan.ViewModels.FlashingCarOptions
{
    /// <summary>
    /// An option with settings of its own: the row that shows it hands over the settings template and
    /// the view model it binds to, and CustomizeCommand opens them on the option item page.
    /// </summary>
    public class CustomizableCustomOptionViewModel : CustomOptionViewModel
    {
        private readonly INavigationService _navigationService;

        public CustomizableCustomOptionViewModel(string option, string info, INavigationService navigationService)
            : base(option, info)
        {
            _navigationService = navigationService;
            CustomizeCommand = new TraceableCommand(Customize, nameof(Customize));
        }

        public DataTemplate ItemTemplate { get; set; }

        public object ItemTemplateViewModel { get; set; }

        private async void Customize()
        {
            await _navigationService.NavigateAsync(PageType.FlashingCarOptionsItem, new FlashingCarOptionsItemPageNavigationArgs(this));
        }
    }
}

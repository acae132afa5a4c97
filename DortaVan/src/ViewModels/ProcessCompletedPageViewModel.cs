using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Shows the result of a finished flash or restore (the CommandResult given by the flashing page).
    /// </summary>
    public class ProcessCompletedPageViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;
        private CommandResult _result;

        public ProcessCompletedPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            BackToMainMenuCommand = new TraceableCommand(BackToMainMenu, nameof(BackToMainMenu));
        }

        public ICommand BackToMainMenuCommand { get; }

        /// <summary>The result's kind; no result counts as an error.</summary>
        public CommandResultType Result => _result?.Result ?? CommandResultType.Error;

        public string Message => _result?.Message;

        public bool Success => _result != null && _result.Result != CommandResultType.Error;

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            _result = arg as CommandResult;
            OnPropertyChanged(nameof(Result));
            OnPropertyChanged(nameof(Message));
            OnPropertyChanged(nameof(Success));
            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private async void BackToMainMenu()
        {
            await _navigationService.NavigateAsync(PageType.MyCar);
        }
    }
}

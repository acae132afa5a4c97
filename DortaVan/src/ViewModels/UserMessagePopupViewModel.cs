/*
 * Shows a popup for a UserMessageCommandResult passed as the navigation argument. When it closes,
 * the result's message name is broadcast through Xamarin.Forms MessagingCenter after the popup is
 * gone.
 */
using DortaVan.Models;
using DortaVan.Services;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DortaVan.ViewModels
{
    public class UserMessagePopupViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;

        UserMessageCommandResult _commandResult;
        public UserMessageCommandResult CommandResult
        {
            get { return _commandResult; }
            set
            {
                SetProperty(ref _commandResult, value);
            }
        }


        public ICommand CloseCommand { get; }
        public UserMessagePopupViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            CloseCommand = new TraceableCommand(Close, nameof(Close));
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            IsBusy = false;

            // The argument must be a UserMessageCommandResult. The direct cast throws for any
            // other type.
            CommandResult = (UserMessageCommandResult)arg;
            // By the usual INotifyPropertyChanged convention, a null name tells bindings that
            // every property changed.
            OnPropertyChanged(null);

            return base.OnNavigatedToAsync(previousPage, arg);
        }

        private async void Close()
        {
            // Nothing here resets IsBusy. The next OnNavigatedToAsync clears it.
            IsBusy = true;
            await _navigationService.ClosePopupAsync();

            // The broadcast happens only after the popup has closed, and an empty name sends
            // nothing. The sender is this view model.
            if (!string.IsNullOrEmpty(_commandResult.MessageToBroadcast))
            {
                Xamarin.Forms.MessagingCenter.Send<object>(this, _commandResult.MessageToBroadcast);
            }
        }
    }
}

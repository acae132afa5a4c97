using System;
using System.Threading.Tasks;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Shows a text while work runs elsewhere; the worker's messages move on to NextPage (close) or
    /// BackPage (back), or change the text. Only the first close or back after the arguments acts.
    /// </summary>
    public class PendingPageViewModel : PageViewModel
    {
        private readonly INavigationService _navigationService;
        private PendingPageNavigationArgs _args;
        private string _text;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public PendingPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            MessagingCenter.Subscribe<object>(this, MessagingCenterIdentifiers.PendingPageCloseNavigation,
                _ => Leave(args => _navigationService.NavigateAsync(args.NextPage, args.NextPageArguments)));
            MessagingCenter.Subscribe<object>(this, MessagingCenterIdentifiers.PendingPageBackNavigation,
                _ => Leave(args => _navigationService.NavigateAsync(args.BackPage)));
            MessagingCenter.Subscribe<object, string>(this, MessagingCenterIdentifiers.PendingPageUpdateText,
                (_, text) => Text = text);
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            _args = arg as PendingPageNavigationArgs;
            Text = _args?.Text;
            return base.OnNavigatedToAsync(previousPage, arg);
        }

        public override Task OnNavigatedFromAsync(PageType nextPage)
        {
            _args = null;
            return base.OnNavigatedFromAsync(nextPage);
        }

        private async void Leave(Func<PendingPageNavigationArgs, Task> navigate)
        {
            var args = _args;
            if (args == null)
                return;
            _args = null;
            try
            {
                await navigate(args);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Leaving the pending page failed");
            }
        }
    }
}

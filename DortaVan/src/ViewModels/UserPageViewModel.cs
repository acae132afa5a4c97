using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// The signed-in user: mail, roles and the bought products not yet redeemed; sync and sign-out as
    /// context options.
    /// </summary>
    public class UserPageViewModel : PageViewModel, IContextOptionsViewModel
    {
        private readonly IUserService _userService;
        private readonly INavigationService _navigationService;
        private string _email;
        private List<string> _roles;
        private ObservableCollection<RedeemableProductItemViewModel> _redeemableProductItems;

        public UserPageViewModel(IUserService userService, INavigationService navigationService)
        {
            _userService = userService;
            _navigationService = navigationService;
            ContextOptions = new Dictionary<string, Action>
            {
                [AppResources.UserPage_Misc_SyncPageButtonText] = Sync,
                [AppResources.UserPage_Misc_Logout] = Logout,
            };
        }

        public Dictionary<string, Action> ContextOptions { get; }

        public string Email
        {
            get => _email;
            private set => SetProperty(ref _email, value);
        }

        public List<string> Roles
        {
            get => _roles;
            private set => SetProperty(ref _roles, value);
        }

        public ObservableCollection<RedeemableProductItemViewModel> RedeemableProductItems
        {
            get => _redeemableProductItems;
            private set
            {
                SetProperty(ref _redeemableProductItems, value);
                OnPropertyChanged(nameof(HasRedeemableProductItems));
            }
        }

        public bool HasRedeemableProductItems => RedeemableProductItems?.Count > 0;

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            await base.OnNavigatedToAsync(previousPage, arg);
            await LoadAsync();
        }

        private async Task LoadAsync()
        {
            var user = await _userService.GetCurrentUser();
            Email = user?.Context?.Credentials?.Email;
            Roles = user?.Roles ?? new List<string>();
            RedeemableProductItems = new ObservableCollection<RedeemableProductItemViewModel>(
                (user?.AvailablePurchases ?? new List<Flasher.Client.Shop.Contract.RedeemableOrderItemsDto>())
                .Select(p => new RedeemableProductItemViewModel(p.ProductName ?? p.ProductSKU,
                    p.OrderItemReferences?.Sum(o => o.Quantity) ?? 0))
                .Where(p => p.Quantity > 0));
        }

        private async void Sync()
        {
            IsBusy = true;
            try
            {
                await _userService.SyncAvailablePurchases();
                await LoadAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Syncing purchases failed");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void Logout()
        {
            await _userService.SignOut();
            await _navigationService.NavigateAsync(PageType.Login);
        }
    }
}

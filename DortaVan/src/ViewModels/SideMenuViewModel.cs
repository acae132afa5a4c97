/*
 * Builds the side menu and handles the user's choice from it. The constructor builds a fixed list
 * of entries once, each keyed either by a PageType to navigate to or by an ActionType to perform.
 * In China retail mode four entries are removed before the list is exposed read-only. Navigate
 * reads the selected entry from the list's selection event and either navigates or calls the
 * matching service: close app, support, dealers or custom tuners.
 */
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    public class SideMenuViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly ICloseAppService _closeAppService;
        private readonly IAppContext _appContext;
        private readonly IUserSupportOpenner _userSupportOpenner;
        private readonly IUserDealerOpenner _userDealerOpenner;
        private readonly IUserCustomTunerOpenner _userCustomTunerOpenner;
        private MenuPageItem _selectedMenuPageItem;

        public ReadOnlyObservableCollection<MenuPageItem> MenuPageItems { get; private set; }

        /// <summary>
        /// Reads the retail mode on each access. The menu list itself only reflects the mode at
        /// construction time.
        /// </summary>
        public bool IsChinaRetailMode => _appContext.RetailMode == Flasher.Services.AppContext.RetailModeEnum.China;

        public MenuPageItem SelectedMenuPageItem
        {
            get => _selectedMenuPageItem;
            set => SetProperty(ref _selectedMenuPageItem, value);
        }

        public ICommand NavigateCommand { get; }

        public SideMenuViewModel(INavigationService navigationService,
                                 ICloseAppService closeAppService,
                                 IAppContext appContext,
                                 IUserSupportOpenner userSupportOpenner,
                                 IUserDealerOpenner userDealerOpenner,
                                 IUserCustomTunerOpenner userCustomTunerOpenner)
        {
            _navigationService = navigationService;
            _closeAppService = closeAppService;
            _appContext = appContext;
            _userSupportOpenner = userSupportOpenner;
            _userDealerOpenner = userDealerOpenner;
            _userCustomTunerOpenner = userCustomTunerOpenner;

            // The menu is built before the command exists, and only once, so a later change of
            // retail mode does not alter the entries.
            InitSideMenuItems();
            NavigateCommand = new TraceableCommand(Navigate, nameof(Navigate));
        }

        private async void Navigate(object obj)
        {
            // The argument is cast directly, so the command expects a SelectedItemChangedEventArgs
            // whose item is a MenuPageItem.
            var menuPageItem = (MenuPageItem)((SelectedItemChangedEventArgs)obj).SelectedItem;

            // An event that carries no item is ignored. Setting the bound selection to null on the
            // next step can lead a list bound to it to report such an empty selection.
            if (menuPageItem == null)
            {
                return;
            }

            SelectedMenuPageItem = null;

            // Id is an object holding either a PageType or an ActionType. Any other type, or an
            // ActionType not handled in the switch below, does nothing.
            if (menuPageItem.Id is PageType pageType)
            {
                await _navigationService.NavigateAsync(pageType);
            }
            else if (menuPageItem.Id is ActionType actionType)
            {
                switch (actionType)
                {
                    case ActionType.Exit:
                        // Exit is the only action that is not awaited.
                        _closeAppService.CloseApplication();
                        break;
                    case ActionType.Support:
                        await _userSupportOpenner.Open();
                        break;
                    case ActionType.Dealers:
                        await _userDealerOpenner.Open();
                        break;
                    case ActionType.CustomTuners:
                        await _userCustomTunerOpenner.Open();
                        break;
                }
            }
        }

        private void InitSideMenuItems()
        {
            // There are ten entries, and they appear in this order in the menu.
            var menuPageItems = new ObservableCollection<MenuPageItem>
            {
                new MenuPageItem
                {
                    Id = PageType.User,
                    Title = AppResources.Menu_User
                },
                new MenuPageItem
                {
                    Id = PageType.CableNotConnected,
                    Title = AppResources.Menu_Connect
                },
                new MenuPageItem
                {
                    Id = PageType.MyCars,
                    Title = AppResources.Menu_MyCars
                },
                new MenuPageItem
                {
                    Id = ActionType.Dealers,
                    Title = AppResources.Menu_Dealers
                },
                new MenuPageItem
                {
                    Id = ActionType.CustomTuners,
                    Title = AppResources.Menu_CustomTuners
                },
                new MenuPageItem
                {
                    Id = ActionType.Support,
                    Title = AppResources.Menu_Support
                },
                new MenuPageItem
                {
                    Id = PageType.About,
                    Title = AppResources.Menu_About
                },
                new MenuPageItem
                {
                    Id = PageType.Feedback,
                    Title = AppResources.Menu_Feedback
                },
                new MenuPageItem
                {
                    Id = PageType.Settings,
                    Title = AppResources.Menu_Settings
                },
                new MenuPageItem
                {
                    Id = ActionType.Exit,
                    Title = AppResources.Menu_Exit
                }
            };

            if (_appContext.RetailMode == RetailModeEnum.China)
            {
                // Each of the four entries removed here appears in the list above, so every First
                // call finds its match. Removing Dealers, CustomTuners, Support and Feedback
                // leaves six entries.
                menuPageItems.Remove(menuPageItems.First(i => i.Id is ActionType actionType && actionType == ActionType.Dealers));
                menuPageItems.Remove(menuPageItems.First(i => i.Id is ActionType actionType && actionType == ActionType.CustomTuners));
                menuPageItems.Remove(menuPageItems.First(i => i.Id is ActionType actionType && actionType == ActionType.Support));
                menuPageItems.Remove(menuPageItems.First(i => i.Id is PageType pageType && pageType == PageType.Feedback));
            }

            // The read-only wrapper keeps the underlying list private, so the menu cannot be
            // changed through MenuPageItems.
            MenuPageItems = new ReadOnlyObservableCollection<MenuPageItem>(menuPageItems);
        }
    }
}

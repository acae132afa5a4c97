/*
 * Drives page and popup navigation over an INavigationRoot, which Init must supply before any
 * other call. Forward moves record the page being left on a private stack of PageType ids. Back
 * moves pop that stack unless the current page's attribute forces a target. Every page move first
 * skips pages disabled for the current retail mode, and sends the user to Login, carrying the
 * target and its argument, when the page requires sign-in. After a page is pushed, every other
 * page in the Forms stack is disposed and removed, so only the new page stays.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AppCenter.Analytics;

using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.User;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.ViewModels;
using DortaVan.Views;

using NLog;

using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;

namespace DortaVan.Services
{
    public class NavigationService : INavigationService
    {
        private static readonly Logger
           Logger = LogManager.GetCurrentClassLogger();

        private readonly IPagesService _pagesService;
        private readonly IPopupsService _popupsService;
        private readonly IAppContext _appContext;
        /// <summary>
        /// Holds ids of pages left by forward navigation. Pending and Login pages are never
        /// recorded, and neither is any move made while going back.
        /// </summary>
        private readonly Stack<PageType> _pageNavigationStack;
        /// <summary>
        /// Assigned by Init. Every other public member dereferences it, so calling one earlier
        /// throws.
        /// </summary>
        private INavigationRoot _navigationRoot;

        /// <summary>
        /// Set in the finally block whenever a next page was created, even if the navigation then
        /// threw.
        /// </summary>
        public BaseViewModel CurrentViewModel { get; private set; }

        public NavigationService(
            IPagesService pagesService,
            IPopupsService popupsService,
            IAppContext appContext)
        {
            _pagesService = pagesService;
            _popupsService = popupsService;
            _appContext = appContext;
            _pageNavigationStack = new Stack<PageType>();
        }

        public void Init(INavigationRoot navigationRoot)
        {
            _navigationRoot = navigationRoot;
        }

        public void OpenSideMenu()
        {
            if (!_navigationRoot.CurrentPage.SlideMenu.IsShown)
            {
                _navigationRoot.CurrentPage.ShowMenu();
                Analytics.TrackEvent($"Side menu openned");
            }
        }

        public async Task NavigateAsync(PageType pageId, object arg = null)
        {
            Analytics.TrackEvent($"Navigate - {pageId}");
            await NavigateWithLimitationsCheck(pageId, arg, isBackNavigation: false);
        }

        /// <summary>
        /// A null argument falls back to the current page's BackwardNavigationParameter.
        /// </summary>
        public async Task NavigateToPreviousAsync(object arg)
        {
            if (arg == null)
            {
                arg = _navigationRoot.CurrentPage?.BackwardNavigationParameter;
            }

            Analytics.TrackEvent($"Navigate to previous");

            var forcedBackToPage = _navigationRoot.CurrentPage.PageId.GetCustomNavigationAttributeValue(s => s.ForceBackNavigationTo);
            // The stack is popped even when a forced target wins, so that entry is discarded. With
            // no forced target and an empty stack, nothing happens.
            var lastPage = _pageNavigationStack.Count > 0 ? _pageNavigationStack.Pop() : (PageType?)null;

            if (forcedBackToPage != null)
            {
                await NavigateWithLimitationsCheck(forcedBackToPage.Value, arg, isBackNavigation: true);
            }
            else if (lastPage != null)
            {
                await NavigateWithLimitationsCheck(lastPage.Value, arg, isBackNavigation: true);
            }
        }

        /// <summary>
        /// The popup's view model is initialized, with the current page as its source, before the
        /// popup is pushed. Popups are never recorded on the back stack.
        /// </summary>
        public async Task NavigateToPopupAsync(PopupType popupId, object arg = null)
        {
            Analytics.TrackEvent($"Navigate to popup - {popupId}");
            var currentPage = _navigationRoot.CurrentPage;
            var popup = _popupsService.GetPopup(popupId);
            await popup.ViewModel.OnNavigatedToAsync(currentPage.PageId, arg);
            await currentPage.Navigation.PushPopupAsync(popup);
        }

        public async Task ClosePopupAsync()
        {
            Analytics.TrackEvent($"Close popup");
            // Afterwards a page for the current id is fetched and pushed. The push is skipped if
            // it is the same instance as the current page.
            await _navigationRoot.CurrentPageContainer.Navigation.PopPopupAsync(animate: false);
            var newPage = _pagesService.GetPage(_navigationRoot.CurrentPage.PageId);
            await PushPageToNavigationStackAsync(newPage, animated: false);
        }

        private async Task NavigateWithLimitationsCheck(PageType pageId, object arg, bool isBackNavigation)
        {
            var userAuthRequired = pageId.GetCustomNavigationAttributeValue(s => s.UserAuthorizationRequired);
            var disabledForMode = pageId.GetCustomNavigationAttributeValue(s => s.DisabledForMode);

            // A page disabled for the current mode is ignored without any message.
            if (disabledForMode.HasValue && _appContext.RetailMode == disabledForMode)
            {
                return;
            }

            if (userAuthRequired && !_appContext.IsLoggedIn())
            {
                // Calls the private overload directly, so Login itself skips the mode and sign-in
                // checks.
                await NavigateAsync(PageType.Login, new LoginPageNavigationArgs { NextPage = pageId, NextPageArguments = arg }, isBackNavigation);
            }
            else
            {
                await NavigateAsync(pageId, arg, isBackNavigation);
            }
        }

        private async Task NavigateAsync(PageType pageId, object arg, bool isBackNavigation)
        {
            var currentPage = _navigationRoot.CurrentPage;

            BasePage nextPage = null;
            try
            {
                nextPage = _pagesService.GetPage(pageId);
                // Both view models stay busy for the whole move. The finally block clears the
                // flags even when the exception is logged and rethrown.
                currentPage.ViewModel.IsBusy = true;
                nextPage.ViewModel.IsBusy = true;
                await currentPage.ViewModel.OnNavigatedFromAsync(pageId);

                // Recording happens after OnNavigatedFromAsync, so if that call throws, the stack
                // is left unchanged.
                if (currentPage.PageId != PageType.Pending && currentPage.PageId != PageType.Login && !isBackNavigation)
                {
                    _pageNavigationStack.Push(currentPage.PageId);
                }

                await nextPage.ViewModel.OnNavigatedToAsync(currentPage.PageId, arg);

                await PushPageToNavigationStackAsync(nextPage, animated: true);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Exception during navigation");
                throw;
            }
            finally
            {
                currentPage.ViewModel.IsBusy = false;

                if (nextPage != null)
                {
                    nextPage.ViewModel.IsBusy = false;
                    CurrentViewModel = nextPage.ViewModel;
                }
            }
        }

        private async Task PushPageToNavigationStackAsync(BasePage newPage, bool animated)
        {
            // Reference comparison: asking to show the page already displayed does nothing.
            if (_navigationRoot.CurrentPage != newPage)
            {
                Logger.Info("Navigating from \"{CurrentPageId}\" to \"{NewPageId}\"", _navigationRoot.CurrentPage.PageId, newPage.PageId);
                var navigation = _navigationRoot.CurrentPageContainer.Navigation;
                await navigation.PushAsync(newPage, animated);

                // The stack is copied because RemovePage changes NavigationStack while it is being
                // enumerated. The cast assumes every page in the stack is a BasePage.
                var stack = new List<Page>(navigation.NavigationStack);
                foreach (var page in stack)
                {
                    if (page != newPage)
                    {
                        ((BasePage)page).Dispose();
                        navigation.RemovePage(page);
                    }
                }
            }
        }

        /// <summary>
        /// Passes no destruction button, so only the cancel button and the given buttons appear.
        /// </summary>
        public Task<string> DisplayActionSheet(string title, string cancel, params string[] buttons) =>
            _navigationRoot.CurrentPage.DisplayActionSheet(title, cancel, destruction: null, buttons);
    }
}

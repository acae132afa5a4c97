/*
 * Presents one flash-allowance entry for a car, exposing its product type, localized label and
 * bought state directly from the wrapped item. ViewCommand opens the stage purchase page with that
 * item whether or not it is bought; only the button label differs.
 */
using System;
using System.Windows.Input;
using DortaVan.Flasher.Services.Models;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    public class FlashCarAllowanceItemViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly FlashAllowanceItem _flashAllowanceItem;

        public FlashAllowanceProductType ProductType => _flashAllowanceItem.ProductType;

        public string ProductTypeText => GetProductTypeText();

        public Car Car { get; }

        public bool IsBought => _flashAllowanceItem.IsBought;

        public string CommandLabel =>
            _flashAllowanceItem.IsBought ? Localization.Resources.AppResources.FlashCarAllowanceItem_View : Localization.Resources.AppResources.FlashCarAllowanceItem_Redeem;

        public ICommand ViewCommand { get; }

        public FlashCarAllowanceItemViewModel(
            FlashAllowanceItem flashAllowanceItem,
            Car connectedCar)
        {
            // Resolved from the container, so callers create the view model with just the item and
            // the car.
            _navigationService = DependencyResolver.Resolve<INavigationService>();
            _flashAllowanceItem = flashAllowanceItem;
            Car = connectedCar;

            ViewCommand = new TraceableCommand(View, nameof(View));
        }

        private async void View()
        {
            // The allowance item itself is the navigation argument for the purchase page.
            await _navigationService.NavigateAsync(PageType.BuyFlashStage, _flashAllowanceItem);
        }

        private string GetProductTypeText()
        {
            return _flashAllowanceItem.ProductType.GetLocalizedString();
        }
    }
}

/*
 * Turns a car's in-app purchases into the list of flash allowance items for that car.
 */
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.Purchases;
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.FlashCarAllowance
{
    public interface IFlashAllowanceItemsFactory
    {
        IReadOnlyList<FlashAllowanceItem> Create(Car car, IReadOnlyList<InAppPurchase> purchases);
    }
}

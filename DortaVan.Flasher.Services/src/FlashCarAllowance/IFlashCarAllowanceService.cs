/*
 * Gets, updates, and creates and saves the flash allowance items of a car; creating returns a
 * mutable List, while reading returns a read-only list.
 */
using DortaVan.Flasher.Services.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.FlashCarAllowance
{
    public interface IFlashCarAllowanceService
    {
        Task<IReadOnlyList<FlashAllowanceItem>> GetFlashAllowanceItems(Car car);
        Task UpdateFlashAllowanceItemsForCar(Car car);
        Task<List<FlashAllowanceItem>> CreateAndSaveFlashAllowanceItems(Car car);
    }
}

/*
 * Builds a stage description asynchronously from a car and a flash allowance item.
 */
using DortaVan.Flasher.Services.Models;
using DortaVan.Models;
using System.Threading.Tasks;

namespace DortaVan.Services
{
    public interface IStageDescriptionFactory
    {
        Task<StageDescription> CreateAsync(Car car, FlashAllowanceItem flashAllowanceItem);
    }
}

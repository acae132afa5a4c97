/*
 * Stores and looks up Car models, together with a user-chosen name and an image for each car.
 * SaveAndMergeWithExistingCar takes the same master and slave inputs as ICarFactory.Create.
 * Several operations appear twice, once taking an ID or a Car and once taking a fingerprint, some
 * with an Async suffix.
 */
using static DiagProtocolInterface.DiagProtocolBase;
using DortaVan.Flasher.Services.Models;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars
{
    public interface ICarsService
    {
        Task Initialize();
        Task<IReadOnlyList<Car>> GetAll();
        Task<Car> GetCarById(string id);
        Task RemoveCarById(string id);
        Task RemoveCar(Car car);
        Task<Car> SaveCar(Car car);
        Task<Car> SaveAndMergeWithExistingCar(
            UniFlashModuleInfo moduleInfoMaster, byte[] codingDataMaster,
            UniFlashModuleInfo moduleInfoSlave, byte[] codingDataSlave);
        Task<bool> IsCarImageExists(Car car);
        Task<Stream> GetCarImageAsync(Car car);
        Task SetCarImageAsync(Car car, Stream image);
        Task<bool> IsUserCarNameExists(Car car);
        Task<string> GetUserCarNameAsync(Car car);
        Task SetUserCarNameAsync(Car car, string userCarName);

        Task<Car> FetchInfo(Car car);
        Task<Car> FetchMaps(string fingerprint);
        Task<Car> GetLastConnectedCar();
        Task DeleteCarAsync(string fingerprint, string vIN);

        Task<Car> GetCarByIdAsync(string id);
        Task<Car> SaveCarAsync(Car car);
        /// <summary>
        /// Returns a MemoryStream here, while the Car overload returns a plain Stream.
        /// </summary>
        Task<MemoryStream> GetCarImageAsync(string fingerprint);
        Task SetCarImageAsync(string fingerprint, Stream image);
    }
}

/*
 * Exposes the current car connectivity status, an event that carries each new CarConnectivity
 * value, and an asynchronous Init.
 */
using DortaVan.Flasher.Services.Models;
using System;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services.Cars.Connectivity
{
    public interface ICarConnectivityStatusChecker
    {
        event EventHandler<CarConnectivity> StatusChanged;
        CarConnectivity Status { get; }
        Task Init();
    }
}

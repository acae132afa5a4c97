/*
 * Runs a manual sync behind a single loading dialog. It checks for internet first. It then
 * refreshes the connected car, or else the last connected one, and downloads that car's map files.
 * Last, it reinitializes the user service. On success it shows an alert and goes back to the
 * previous page. Any exception is logged and shown as a generic error, and IsBusy covers the whole
 * run.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Flasher.Client.Common;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels
{
    public class SyncPageViewModel : PageViewModel
    {
        private readonly ICarsService _carsService;
        private readonly IDCANService _dCANService;
        private readonly IConnectivityStatusAccessor _connectivityStatusAccessor;
        private readonly IFilesService _filesService;
        private readonly INavigationService _navigationService;
        private readonly IUserService _userService;
        private readonly IUserDialogs _userDialogs;

        /// <summary>
        /// A new collection of the four localized advantage strings is built on every read.
        /// </summary>
        public ObservableCollection<string> SyncAdvantages
        {
            get
            {
                return new ObservableCollection<string>
                {
                    AppResources.SyncPage_Advantage_1,
                    AppResources.SyncPage_Advantage_2,
                    AppResources.SyncPage_Advantage_3,
                    AppResources.SyncPage_Advantage_4
                };
            }
        }

        public ICommand SubmitCommand { get; }

        public SyncPageViewModel(
            ICarsService carsService,
            IDCANService dCANService,
            IConnectivityStatusAccessor connectivityStatusAccessor,
            IFilesService filesService,
            INavigationService navigationService,
            IUserService userService,
            IUserDialogs userDialogs)
        {
            _carsService = carsService;
            _dCANService = dCANService;
            _connectivityStatusAccessor = connectivityStatusAccessor;
            _filesService = filesService;
            _navigationService = navigationService;
            _userService = userService;
            _userDialogs = userDialogs;

            SubmitCommand = new TraceableCommand(Submit, nameof(Submit));
        }

        private async void Submit()
        {
            // This is set before the try block so that the finally block always clears it, even on
            // an early return.
            IsBusy = true;

            try
            {
                // The using block closes the loading dialog before the success alert or the error
                // alert appears.
                using (var loading = _userDialogs.Loading(AppResources.Car_Sync))
                {
                    var isConnected = await _connectivityStatusAccessor.IsConnected();
                    if (!isConnected)
                    {
                        await _userDialogs.AlertAsync(AppResources.InternetConnectionRequired, null, AppResources.Ok);
                        // Returning here closes the dialog and clears IsBusy. It shows no success
                        // alert and does not navigate.
                        return;
                    }

                    Logger.Info("Begin car syncing");
                    var car = await GetCar();
                    // When no car is found, the car steps are skipped, but the user sync below
                    // still runs.
                    if (car != null)
                    {
                        // The fetched car replaces the old one, so the downloads use the refreshed
                        // VIN, maps and changesets.
                        car = await _carsService.FetchInfo(car);
                        // The dialog title changes to show which stage of the sync is running.
                        loading.Title = AppResources.Car_Maps_Sync;
                        await _filesService.DownloadFiles(car.VIN, car.Fingerprint, car.StockMap, car.Changesets,
                            car.CustomMaps, car.CustomCodeChangesets);
                    }


                    loading.Title = AppResources.User_Sync;
                    // This runs with or without a car, before the dialog closes.
                    await _userService.Initialize();
                }

                await _userDialogs.AlertAsync(AppResources.Car_Sync_Success, null, AppResources.Ok);

                await _navigationService.NavigateToPreviousAsync();
            }
            catch (Exception exp)
            {
                Logger.Error(exp, "Unknown error while syncing car");
                await _userDialogs.AlertAsync(AppResources.Error_Occured, null, AppResources.Ok);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Prefers the car that is connected now and falls back to the last connected car. The
        /// result can still be null.
        /// </summary>
        private async Task<Car> GetCar()
        {
            var car = await _dCANService.GetConnectedCar();
            if (car == null)
            {
                Logger.Info("Car currently is not choosen. Getting last one");
                car = await _carsService.GetLastConnectedCar();
                // The null-conditional operator keeps logging working when there is no last
                // connected car either.
                Logger.Info("Car[{Fingerprint}] is choosen for sync", car?.Fingerprint);
            }

            return car;
        }
    }
}

/*
 * Lists the user's stored cars and runs the action chosen for a tapped car. OnNavigatedToAsync
 * loads every car from the cars service into _allCars and rebuilds Cars from it through
 * CreateViewModels; the rename and delete branches repeat that reload so the list matches what is
 * stored. Viewing a car makes it the DCAN service's connected car before opening the car page, and
 * deleting the connected car clears that connection first. Close reads the connected fingerprint
 * and the loaded list to choose between going back and showing the cable-not-connected page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DortaVan.ViewModels
{
    public class MyCarsPageViewModel : PageViewModel
    {
        readonly DortaVan.Services.INavigationService _navigationService;
        readonly DortaVan.Flasher.Services.Cars.ICarsService _carsService;
        readonly DortaVan.Flasher.Services.Cars.IDCANService _dCANService;
        readonly Acr.UserDialogs.IUserDialogs _userDialogs;

        /// <summary>
        /// Snapshot of stored cars, filled on navigation and after rename or delete; Close reads
        /// its Count, so it must be loaded before Close runs.
        /// </summary>
        List<DortaVan.Flasher.Services.Models.Car> _allCars;
        System.Collections.ObjectModel.ObservableCollection<CarOverviewViewModel> _cars;

        public System.Windows.Input.ICommand CloseCommand { get; }
        public System.Windows.Input.ICommand SelectedCarChangedCommand { get; }

        /// <summary>
        /// Each reload assigns a new collection instead of editing this one, so SetProperty raises
        /// a single change notification for the whole list.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CarOverviewViewModel> Cars { get => _cars; set => SetProperty(ref _cars, value); }

        public MyCarsPageViewModel(DortaVan.Services.INavigationService navigationService, DortaVan.Flasher.Services.Cars.ICarsService carsService, DortaVan.Flasher.Services.Cars.IDCANService dCANService, Acr.UserDialogs.IUserDialogs userDialogs)
        {
            _navigationService = navigationService;
            _carsService = carsService;
            _dCANService = dCANService;
            _userDialogs = userDialogs;

            CloseCommand = new TraceableCommand(Close);
            SelectedCarChangedCommand = new TraceableCommand(SelectedCarChanged);

        }

        /// <summary>
        /// The argument is cast straight to ItemTappedEventArgs, so any other argument type throws;
        /// being async void, failures are not returned to the command.
        /// </summary>
        async void SelectedCarChanged(object arg)
        {
            var selectedCar = ((Xamarin.Forms.ItemTappedEventArgs)arg).Item as CarOverviewViewModel;

            // The result is the text of the chosen button, and the branches below compare against
            // the three option texts, so choosing cancel normally runs none of them.
            var action = await _userDialogs.ActionSheetAsync(DortaVan.Localization.Resources.AppResources.ChooseCarAction, DortaVan.Localization.Resources.AppResources.Cancel, null, null, new[]
            {
                DortaVan.Localization.Resources.AppResources.MyCars_ViewCar,
                DortaVan.Localization.Resources.AppResources.MyCars_RenameCar,
                DortaVan.Localization.Resources.AppResources.MyCars_DeleteCar
            });

            if (action.Contains(DortaVan.Localization.Resources.AppResources.MyCars_ViewCar))
            {
                // Switching the connected car before navigating lets the car page open on the
                // tapped car.
                _dCANService.ChangeConnectedCar(selectedCar.Fingerprint);
                await _navigationService.NavigateAsync(DortaVan.Models.PageType.MyCar);
            }
            else if (action.Contains(DortaVan.Localization.Resources.AppResources.MyCars_RenameCar))
            {
                // Fetching the stored record by fingerprint means the rename is saved on the car
                // itself, not on the overview view model.
                var car = await _carsService.GetCarByIdAsync(selectedCar.Fingerprint);
                await UpdateUserCarName(car);

                _allCars = (await _carsService.GetAll()).ToList();
                Cars = new System.Collections.ObjectModel.ObservableCollection<CarOverviewViewModel>(CreateViewModels());
            }
            else if (action.Contains(DortaVan.Localization.Resources.AppResources.MyCars_DeleteCar))
            {
                // A null okText leaves the dialog's default confirm label.
                var confirm = await _userDialogs.ConfirmAsync(DortaVan.Localization.Resources.AppResources.MyCars_ConfirmDelete, okText: null, cancelText: DortaVan.Localization.Resources.AppResources.Cancel);

                if (confirm)
                {
                    // Clearing the connection first keeps the DCAN service from pointing at a
                    // fingerprint whose car no longer exists.
                    if (selectedCar.Fingerprint == _dCANService.ConnectedCarFingerprint)
                    {
                        _dCANService.ChangeConnectedCar(string.Empty);
                    }

                    await _carsService.DeleteCarAsync(selectedCar.Fingerprint, selectedCar.VIN);

                    _allCars = (await _carsService.GetAll()).ToList();

                    Cars = new System.Collections.ObjectModel.ObservableCollection<CarOverviewViewModel>(CreateViewModels());
                }
            }
        }

        /// <summary>
        /// Shows the current name prefilled, saves only a confirmed non-empty entry, and returns
        /// the prompt's Value whether or not it was saved.
        /// </summary>
        public async Task<string> UpdateUserCarName(DortaVan.Flasher.Services.Models.Car car)
        {
            var userValue = await _userDialogs.PromptAsync(new Acr.UserDialogs.PromptConfig
            {
                InputType = Acr.UserDialogs.InputType.Name,
                OkText = DortaVan.Localization.Resources.AppResources.Ok,
                Title = DortaVan.Localization.Resources.AppResources.MyCar_PromptUserCarName,
                Text = car.UserCarName
            });

            // Cancelling or submitting empty text leaves the car unchanged and skips the save.
            if (userValue.Ok && !string.IsNullOrEmpty(userValue.Text))
            {
                Logger.Info($"User entered a new car name: '{{car.UserCarName}}' -> '{{promptResult.Value}}'", car.UserCarName, userValue.Value);
                car.UserCarName = userValue.Value;
                await _carsService.SaveCarAsync(car);
            }

            return userValue.Value;
        }

        /// <summary>
        /// The list is reloaded on every arrival, so changes made on other pages show up here.
        /// </summary>
        public override async Task OnNavigatedToAsync(DortaVan.Models.PageType previousPage, object arg)
        {
            _allCars = (await _carsService.GetAll()).ToList();

            Cars = new System.Collections.ObjectModel.ObservableCollection<CarOverviewViewModel>(CreateViewModels());

            await base.OnNavigatedToAsync(previousPage, arg);
        }

        async void Close()
        {
            // Stays false when no car is connected or the connected fingerprint has no stored car.
            bool connectedToCurrentCar = false;

            if (!string.IsNullOrWhiteSpace(_dCANService.ConnectedCarFingerprint))
            {
                var car = await _carsService.GetCarByIdAsync(_dCANService.ConnectedCarFingerprint);
                // The type test is false when the lookup returns null, so a missing record counts
                // as not connected.
                connectedToCurrentCar = car is DortaVan.Flasher.Services.Models.Car;
            }

            // Example: after the connected car was deleted its fingerprint is empty, so the
            // connection is cleared and the cable page opens; with cars stored and the connected
            // car found, the user goes back instead.
            if (_allCars.Count < 1 || !connectedToCurrentCar)
            {
                _dCANService.ChangeConnectedCar(string.Empty);
                await this._navigationService.NavigateAsync(DortaVan.Models.PageType.CableNotConnected);
            }
            else
            {
                await this._navigationService.NavigateToPreviousAsync();
            }
        }

        /// <summary>
        /// Yields one overview view model per loaded car, lazily; it is enumerated once when handed
        /// to the ObservableCollection constructor.
        /// </summary>
        IEnumerable<CarOverviewViewModel> CreateViewModels()
        {
            foreach (var car in _allCars)
            {
                yield return new CarOverviewViewModel(car);
            }
        }
    }
}

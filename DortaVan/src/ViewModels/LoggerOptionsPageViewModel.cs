/*
 * Backs the page where the user picks which parameters the car logger records. OnNavigatedToAsync
 * must run first: it reads the connected car, and the defaults, import and toggle commands all use
 * that car's VIN. It also narrows the incoming option items to those the logger service offers and
 * that pass the compatibility and address checks. Submit hands the checked options to the logger
 * service and goes back, but only if at least one item is checked. The commands clear checkmarks,
 * restore defaults by deleting stored files, open the units page, import a CSV or Excel definition
 * file, and toggle the import button for privileged roles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Gauges;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    public class LoggerOptionsPageViewModel : BaseOptionsPageViewModel
    {
        readonly INavigationService _navigationService;
        readonly IDirectoryPathFactory _directoryPathFactory;
        readonly ILoggerService _flasherLoggerService;
        readonly IValueDefinitionRepository _valueDefinitionRepository;
        readonly IDevModeService _devModeService;
        readonly IFileValueDefinitionRepository _fileValueDefinitionRepository;
        readonly Flasher.Services.AppContext.IAppContext _appContext;
        readonly IDCANService _dCANService;
        readonly IUserDialogs _userDialogs;
        readonly IGaugesService _gaugesService;
        /// <summary>
        /// Mirrors the dev-mode service flag. It is read in the constructor and again on each
        /// navigation, and written through the property when the toggle command runs.
        /// </summary>
        bool _isDevUploadLoggerVariablesCsv;
        Car _connectedCar;
        bool _hasDualEcus;
        /// <summary>
        /// When true, OnNavigatedToAsync sets HasDualEcus even if the car reports a single ECU. It
        /// is read nowhere else.
        /// </summary>
        bool FakeDualEcuLogging = false;

        public bool IsDevUploadLoggerVariablesCsv
        {
            get { return _isDevUploadLoggerVariablesCsv; }
            set { SetProperty(ref _isDevUploadLoggerVariablesCsv, value); }
        }

        public Car ConnectedCar
        {
            get { return _connectedCar; }
            private set { SetProperty(ref _connectedCar, value); }
        }

        /// <summary>
        /// The setter raises no change notification. The value feeds LoggerSettings.LoadFromFile
        /// and GetGaugeModuleName in LoggerDefaults, and the shown code only ever assigns it true.
        /// </summary>
        public bool HasDualEcus
        {
            get
            { return _hasDualEcus; }
            private set { _hasDualEcus = value; }
        }

        /// <summary>
        /// Each command is created once in the constructor and bound to one private method below.
        /// </summary>
        public ICommand UploadLoggerVariablesCsvCommand { get; }
        public ICommand ToggleUploadLoggerVariablesCsvCommand { get; }
        public ICommand LoggerDefaultsCommand { get; }
        public ICommand LoggerUnitsCommand { get; }
        public ICommand LoggerRemoveAllCommand { get; }

        public LoggerOptionsPageViewModel(
            INavigationService navigationService,
            IDirectoryPathFactory directoryPathFactory,
            ILoggerService flasherLoggerService,
            IValueDefinitionRepository valueDefinitionRepository,
            IDevModeService devModeService,
            IFileValueDefinitionRepository fileValueDefinitionRepository,
            Flasher.Services.AppContext.IAppContext appContext,
            IDCANService dCANService,
            IUserDialogs userDialogs,
            IGaugesService gaugesService) : base(navigationService)
        {
            _navigationService = navigationService;
            _directoryPathFactory = directoryPathFactory;
            _flasherLoggerService = flasherLoggerService;
            _valueDefinitionRepository = valueDefinitionRepository;
            _devModeService = devModeService;
            _fileValueDefinitionRepository = fileValueDefinitionRepository;
            _appContext = appContext;
            _dCANService = dCANService;
            _userDialogs = userDialogs;
            _gaugesService = gaugesService;

            // Read here so a binding sees the stored state before the page is navigated to.
            _isDevUploadLoggerVariablesCsv = _devModeService.IsDevUploadLoggerVariablesCsv();

            UploadLoggerVariablesCsvCommand = new Command(UploadLoggerVariablesCsv);
            ToggleUploadLoggerVariablesCsvCommand = new Command(ToggleUploadLoggerVariablesCsv);
            LoggerDefaultsCommand = new Command(LoggerDefaults);
            LoggerUnitsCommand = new Command(LoggerUnits);
            LoggerRemoveAllCommand = new Command(LoggerRemoveAll);
        }

        /// <summary>
        /// The guard looks at every item in OptionalItemViewModels, not at selectedOptions. If
        /// nothing is checked, the user gets an alert and stays on the page.
        /// </summary>
        protected async override void Submit(
            IEnumerable<OptionalItemViewModel> selectedOptions,
            INavigationService navigationService)
        {
            // All returns true for an empty collection, so an empty list also takes the alert
            // branch.
            if (OptionalItemViewModels.All(o => !o.IsChecked))
            {
                Logger.Info(AppResources.Logger_NoMarkedParameters);
                await _userDialogs.AlertAsync(AppResources.Logger_NoMarkedParameters, ok: AppResources.Ok);
            }
            else 
            {
                // Only the option strings are passed on. A null selectedOptions reaches the
                // service as null because of the ?. operator.
                _flasherLoggerService.SetCurrentCustomOptions(selectedOptions?.Select(so => so.Option));
                await navigationService.NavigateToPreviousAsync();
            }
        }

        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            // The field is assigned directly, so the change notification is raised by hand on the
            // next line.
            _isDevUploadLoggerVariablesCsv = _devModeService.IsDevUploadLoggerVariablesCsv();
            OnPropertyChanged(nameof(IsDevUploadLoggerVariablesCsv));

            // Awaited before anything else because the filtering below and later commands
            // dereference ConnectedCar and its VIN.
            ConnectedCar = await _dCANService.GetConnectedCar();
            if (ConnectedCar.DualEcus || FakeDualEcuLogging)
            {
                HasDualEcus = true;
            }

            // Any other arg type leaves the current OptionalItemViewModels unchanged.
            if (arg is IEnumerable<OptionalItemViewModel> optionalItems)
            {
                // Keeps service definitions whose label appears, ignoring case, inside some
                // incoming option, and that pass CheckAvailablilityOfLoggingItem. The next
                // statement keeps incoming items whose option contains a surviving label. For
                // example, option "Oil Temp ECU1" contains label "Oil Temp", so it stays if that
                // definition passes the checks.
                var vals = _flasherLoggerService.GetAvailableCustomOptions(ConnectedCar.VIN)
                    .Where(val => optionalItems.Any(x => x.Option.Contains(val.Label,
                        StringComparison.InvariantCultureIgnoreCase)))
                    .Where(val => CheckAvailablilityOfLoggingItem(val))
                    .Where(val => val != null)
                    .ToArray();

                OptionalItemViewModels = new ObservableCollection<OptionalItemViewModel>(optionalItems.Where(val =>
                    vals.Any(x => val.Option.Contains(x.Label, StringComparison.InvariantCultureIgnoreCase))));
            }
        }

        /// <summary>
        /// Unchecks every item. The collection-name notification makes bindings re-read the list.
        /// </summary>
        private void LoggerRemoveAll()
        {
            foreach (var item in OptionalItemViewModels)
            {
                item.IsChecked = false;
            }
            OnPropertyChanged(nameof(OptionalItemViewModels));
        }

        /// <summary>
        /// Deletes both the per-VIN and public copies of the definitions and settings files, then
        /// rebuilds defaults from what LoadFromFile returns.
        /// </summary>
        private void LoggerDefaults()
        {
            var localValueDefinitionsPath = Path.Combine(_directoryPathFactory.GetCarLoggerPath(ConnectedCar.VIN), "logger_definitions.csv");
            var publicValueDefinitionsPath = Path.Combine(_directoryPathFactory.GetPublicStoragePath(), "logger_definitions.csv");

            FileUtils.Delete(localValueDefinitionsPath);
            FileUtils.Delete(publicValueDefinitionsPath);

            var localSettingsPath = Path.Combine(_directoryPathFactory.GetCarLoggerPath(ConnectedCar.VIN), "logger.json");
            var publicSettingsPath = Path.Combine(_directoryPathFactory.GetPublicStoragePath(), "logger.json");
            // Both settings files are deleted before either load, so the saved settings and the
            // checkmarks below both come from whatever LoadFromFile returns when neither file exists.
            FileUtils.Delete(localSettingsPath);
            FileUtils.Delete(publicSettingsPath);

            var loggerDefaultSettings = LoggerSettings.LoadFromFile(localSettingsPath, publicSettingsPath, HasDualEcus);

            // Drops every gauge whose GaugeType has no value definition for this car.
            // GetValueDefinitions is called again for each element.
            List<EcuDependentGauge> tempLogParam = loggerDefaultSettings.EcuLogParameters.Where(val => _valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN).Any(x => x.Type == val.GaugeType)).ToList();
            loggerDefaultSettings.EcuLogParameters = tempLogParam;
            List<EcuDependentGauge> tempGaugePar = loggerDefaultSettings.EcuGauges.Where(val => _valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN).Any(x => x.Type == val.GaugeType)).ToList();
            loggerDefaultSettings.EcuGauges = tempGaugePar;

            // A second load produces module names used only for the checkmarks. FirstOrDefault
            // cannot return null here because the preceding Where already proved a matching
            // definition exists. Null names from GetGaugeModuleName are dropped.
            var optDefaultLog = LoggerSettings.LoadFromFile(localSettingsPath, publicSettingsPath, HasDualEcus)
                     .EcuLogParameters.Where(val => _valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN).Any(x => x.Type == val.GaugeType)).Select
                (val => _gaugesService.GetGaugeModuleName(
                    _valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN).FirstOrDefault(x => x.Type == val.GaugeType).Label, val.ModuleId, HasDualEcus)).Where(val => val != null).ToList();

            // An item ends up checked if any default module name contains its option text. The
            // containment runs the other way round from the filter in OnNavigatedToAsync.
            foreach (var item in OptionalItemViewModels)
            {
                item.IsChecked = false;
                foreach (var opt in optDefaultLog)
                {
                    if (opt.Contains(item.Option, StringComparison.InvariantCultureIgnoreCase))
                    {
                        item.IsChecked = true;
                    }
                }
            }

            // Only the local path is written, so the public settings file stays deleted.
            LoggerSettings.SaveToFile(localSettingsPath, loggerDefaultSettings);
            OnPropertyChanged(nameof(OptionalItemViewModels));
        }

        private async void LoggerUnits()
        {
            await _navigationService.NavigateAsync(PageType.LoggerUnits);
        }

        /// <summary>
        /// Any exception inside try, including the one thrown for an unknown extension, lands in
        /// the catch. In that case the user sees the extension alert followed by the generic
        /// failure alert. IsBusy is cleared in finally on every path, including the early return.
        /// </summary>
        private async void UploadLoggerVariablesCsv(object obj)
        {
            try
            {
                IsBusy = true;
                FileResult fileResult = await FilePicker.PickAsync(new PickOptions()
                {
                    PickerTitle = "Select a file to import"
                });
                await Task.Delay(500);

                // PickAsync returns null when the user cancels the picker, so nothing is imported.
                if (fileResult == null)
                {
                    Logger.Info("{fileResult.FileName} is an empty file", fileResult?.FileName);
                    return;
                }

                //Read csv into stream and deserialize
                Logger.Info("File Extension: [{extension}]", Path.GetExtension(fileResult.FileName));
                // The extension comparison is exact and case-sensitive, so a file ending in ".CSV"
                // falls through to the invalid-format branch.
                if (Path.GetExtension(fileResult.FileName) == ".csv")
                {
                    Logger.Info("Found *.csv");
                    // The whole file is buffered into a byte array and stored against the car's
                    // VIN.
                    var stream = await fileResult.OpenReadAsync();
                    byte[] data;
                    using (var memoryStream = new MemoryStream())
                    {
                        stream.CopyTo(memoryStream);
                        data = memoryStream.ToArray();
                        memoryStream.Dispose();
                    }
                    _fileValueDefinitionRepository.UploadFromCsv(ConnectedCar.VIN, data);
                }
                else if (Path.GetExtension(fileResult.FileName) == ".xlsx")
                {
                    Logger.Info("Found *.xlsx");
                    // Excel input goes by the file's full path rather than its bytes.
                    _fileValueDefinitionRepository.UploadFromExcel(ConnectedCar.VIN, fileResult.FullPath, 0);
                }
                else
                {
                    Logger.Info("{fileResult.FileName} not a valid CSV or Excel format!", fileResult.FileName);
                    await _userDialogs.AlertAsync(AppResources.Logger_ValueDefinitions_Incorrect_Extension, ok: AppResources.Ok);
                    throw new Exception("Invalid CSV or Excel format!");
                }
                // Reads back every stored definition for the VIN, not only the ones from this
                // file, so labels already shown are filtered out below.
                var listA = _fileValueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN);
                int count = 0;

                // A label is skipped if any existing option contains it. Otherwise it is appended
                // already checked, but only when it passes the availability check. The count only
                // tracks appended items.
                foreach (var item in listA)
                {
                    bool skip = false;
                    foreach (var possItem in OptionalItemViewModels)
                    {
                        if (possItem.Option.Contains(item.Label, StringComparison.InvariantCultureIgnoreCase))
                        {
                            skip = true;
                        }
                        else
                        {
                            Logger.Info("{item} already in the list", item.Label);
                        }
                    }
                    if (skip == false)
                    {
                        if (CheckAvailablilityOfLoggingItem(item))
                        {
                            OptionalItemViewModels.Add(new OptionalItemViewModel(item.Label) { IsChecked = true });
                            count++;
                        }
                        else
                        {
                            Logger.Info("{item} not compatible with car or software", item.Label);
                        }
                    }
                }
                // Appending already notifies the ObservableCollection. This extra notification
                // covers bindings to the property itself.
                OnPropertyChanged(nameof(OptionalItemViewModels));
                // The success text is built from two localized fragments with the count between
                // them.
                var successMsg = AppResources.Logger_Upload_Success_first + count.ToString() + AppResources.Logger_Upload_Success_second;
                Logger.Info("Done! {successMsg}", successMsg);
                await _userDialogs.AlertAsync(successMsg, ok: AppResources.Ok);
            }
            catch
            {
                Logger.Info("Failed to upload custom parameter list");
                await _userDialogs.AlertAsync(AppResources.Logger_Upload_Failed, ok: AppResources.Ok);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Rejects three torque gauge types unless EcuArchitecture is exactly "AURIX". It also
        /// rejects six torque, power and injection types when the car is B4X or S63. Every other
        /// combination returns true.
        /// </summary>
        private bool CheckLoggingItemCompatibility(Flasher.Services.Gauges.GaugeTypes item)
        {
            if (ConnectedCar.EcuArchitecture != "AURIX" && 
                (item == GaugeTypes.RequestedTorque 
                || item == GaugeTypes.MpcDrvrRefTorque 
                || item == GaugeTypes.MpcIndActualTorque))
            {
                Logger.Info("Logging item '{item}' is not allowed for ECU Architecture '{ConnectedCar.EcuArchitecture}'", item, ConnectedCar.EcuArchitecture);
                return false;
            }

            // Check by engine 
            if (ConnectedCar.IsB4X() 
                || ConnectedCar.IsS63())
            {
                // The stacked case labels share one return false. Any other type leaves the switch
                // and reaches return true.
                switch (item)
                {
                    case GaugeTypes.Torque:     // Torque from ECU Raw
                    case GaugeTypes.MaxTorqUntL: // Max Torque (Limit)
                    case GaugeTypes.EngPower:   // Power from ECU Raw
                    case GaugeTypes.MaxPower:   // Max Power (Limit)
                    case GaugeTypes.InjT:       // Fuel Injection Time
                    case GaugeTypes.InjTAdcCorr:// Fuel Injection Time (Charge Air Colling)
                        Logger.Info("Logging item '{option}' is not allowed for Engine '{ConnectedCar.EngineCode}'", item, ConnectedCar.EngineCode);
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks run in a fixed order: compatibility first, then a defined Id, then an address
        /// lookup, then the CUSTOM ranges. Only an item that fails all of them returns false.
        /// </summary>
        private bool CheckAvailablilityOfLoggingItem(ValueDefinition val)
        {
            if (!CheckLoggingItemCompatibility(val.Type))
            {
                return false;
            }

            if (val.Id != null)
            {
                Logger.Info("Found ID for logger item '{valLabel}'!", val.Label);
                return true;
            }
            // The found address is discarded because only its existence decides availability here.
            var found = LoggerDefinitions.TryFindAddress(ConnectedCar, val.Type, out var _);
            if (found)
            {
                Logger.Info("Found address for logger item '{valLabel}'!", val.Label);
                return true;
            }
            
            // check special cases (variables handled by LoggerService, e.g. temperatures)
            if ((int)val.Type <= (int)GaugeTypes.CUSTOM39 ||
                (int)val.Type >= (int)GaugeTypes.CUSTOM1 && (int)val.Type <= (int)GaugeTypes.CUSTOM60
                )
            {
                Logger.Info("Found CUSTOM logger item '{valLabel}'!", val.Label);
                return true;
            }
            
            // The failure log records the ECU software identifiers read from EcuMaster alongside
            // the label.
            Logger.Info("Could not find logger item '{valLabel}' Ram Address for {swflid}, {major}, {minor}, {patch}!", val.Label, ConnectedCar.EcuMaster.GetPstIdFromEcu(), ConnectedCar.EcuMaster.GetPstMajorFromEcu(), ConnectedCar.EcuMaster.GetPstMinorFromEcu(), ConnectedCar.EcuMaster.GetPstPatchFromEcu());

            return false;
        }

        /// <summary>
        /// For developer, tuner, troubleshooter or beta-tester roles this flips the stored flag.
        /// Any other role forces it off. The role test is repeated below to choose the alert.
        /// </summary>
        private async void ToggleUploadLoggerVariablesCsv(object obj)
        {
            if (_appContext.IsDeveloper() || _appContext.IsTuner() || _appContext.IsTroubleshooter() || _appContext.IsBetaTester())
            {
                // The new value is derived from the service, not the cached property, so it flips
                // whatever is actually stored.
                var boolVal = !_devModeService.IsDevUploadLoggerVariablesCsv();
                _devModeService.SetDevUploadLoggerVariablesCsv(boolVal);
                IsDevUploadLoggerVariablesCsv = boolVal;
            }
            else
            {
                var boolVal = false;
                _devModeService.SetDevUploadLoggerVariablesCsv(boolVal);
                IsDevUploadLoggerVariablesCsv = boolVal;
            }

            if (_appContext.IsDeveloper() || _appContext.IsTuner() || _appContext.IsTroubleshooter() || _appContext.IsBetaTester())
            {
                if (_devModeService.IsDevUploadLoggerVariablesCsv())
                {
                    await _userDialogs.AlertAsync("Double Tapping 'List of Parameters' activated 'Custom Parameter' upload button.");
                }
                else
                {
                    await _userDialogs.AlertAsync("Double Tapping 'List of Parameters' deactivated 'Custom Parameter' upload button.");
                    // Turning the upload button off also deletes the custom logger definitions
                    // stored for this VIN.
                    _fileValueDefinitionRepository.DeleteCustomLoggerDefinitions(ConnectedCar.VIN);
                }
            }
            else
            {
                await _userDialogs.AlertAsync("Elevated permissions required!");
                // A user without the required role gets an alert, and any custom definitions for
                // this VIN are deleted as well.
                _fileValueDefinitionRepository.DeleteCustomLoggerDefinitions(ConnectedCar.VIN);
            }
        }
    }
}

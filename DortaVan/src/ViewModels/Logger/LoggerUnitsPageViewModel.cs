/*
 * Edits the logger unit choices for the connected car. On navigation it fetches the car and its
 * saved unit configurations, then asks the service which units are available to each one's source
 * group, building one option item per configuration. The defaults command rebuilds the same items
 * from the service's defaults. Submit saves each item's chosen option, keyed by source group, and
 * navigates back. Every service call is keyed by the car's VIN, engine code and ECU architecture,
 * so _connectedCar must be set by OnNavigatedToAsync before the commands run.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Ecu.Logger.Configuration.User;
using DortaVan.Ecu.Logger.Configuration.User.Storage;
using DortaVan.Flasher.Services.Models;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels.Logger;

public class LoggerUnitsPageViewModel : BaseOptionsPageViewModel
{
    private readonly IDCANService _dCANService;
    private readonly ILoggerUnitsUserConfigurationService _loggerUnitsUserConfigurationService;
    /// <summary>
    /// Set on navigation and dereferenced by the defaults command, Submit and SetOptionsAsync.
    /// </summary>
    private Car _connectedCar;

    public ICommand LoggerUnitDefaultsCommand { get; }

    public LoggerUnitsPageViewModel(INavigationService navigationService, IDCANService dCANService, ILoggerUnitsUserConfigurationService loggerUnitsUserConfigurationService) : base(navigationService)
    {
        _dCANService = dCANService;
        _loggerUnitsUserConfigurationService = loggerUnitsUserConfigurationService;
        LoggerUnitDefaultsCommand = new TraceableCommand(LoggerUnitDefaults, "LoggerUnitDefaults");
    }

    /// <summary>
    /// Replaces the shown items with the service defaults; nothing is saved until Submit.
    /// </summary>
    private async void LoggerUnitDefaults(object obj)
    {
        var items = await _loggerUnitsUserConfigurationService.GetDefaultAsync(_connectedCar.VIN, _connectedCar.EngineCode, _connectedCar.EcuArchitecture);
        await SetOptionsAsync(items);
    }

    /// <summary>
    /// Reads every shown item of the unit item type, not the selectedOptions parameter.
    /// </summary>
    protected override async void Submit(IEnumerable<OptionalItemViewModel> selectedOptions, INavigationService navigationService)
    {
        // ToDictionary throws if two items share a SourceGroup; an item without a group has no
        // key to be stored under and is left out.
        Dictionary<string, string> configs = OptionalItemViewModels.OfType<LoggerUnitUserConfigurationOptionalItemViewModel>().Where(x => x.SourceGroup != null).ToDictionary(x => x.SourceGroup, x => x.Option);
        await _loggerUnitsUserConfigurationService.SetAsync(_connectedCar.VIN, _connectedCar.EngineCode, _connectedCar.EcuArchitecture, configs);
        await navigationService.NavigateToPreviousAsync();
    }

    public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
    {
        _connectedCar = await _dCANService.GetConnectedCar();

        var items = await _loggerUnitsUserConfigurationService.GetAsync(_connectedCar.VIN, _connectedCar.EngineCode, _connectedCar.EcuArchitecture);
        await SetOptionsAsync(items);

        // The base navigation handler runs only after the items are set.
        await base.OnNavigatedToAsync(previousPage, arg);
    }

    /// <summary>
    /// Available units are fetched for one configuration at a time, each awaited in turn. The item
    /// collection is then replaced as a whole rather than updated in place.
    /// </summary>
    private async Task SetOptionsAsync(IEnumerable<LoggerUnitUserConfiguration> config)
    {
        var items = new List<LoggerUnitUserConfigurationOptionalItemViewModel>();
        foreach (var option in config)
        {
            var selectableOptions = await _loggerUnitsUserConfigurationService.GetAvailableUnits(_connectedCar.VIN, _connectedCar.EngineCode, _connectedCar.EcuArchitecture, option.SourceGroup);
            items.Add(new LoggerUnitUserConfigurationOptionalItemViewModel(option, selectableOptions));
        }

        OptionalItemViewModels = new ObservableCollection<OptionalItemViewModel>(items);
    }
}

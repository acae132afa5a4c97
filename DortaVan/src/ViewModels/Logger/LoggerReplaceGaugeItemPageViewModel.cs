/*
 * Lets the user pick a hidden gauge definition to take the place of a visible one.
 * OnNavigatedToAsync receives the gauge to replace as the navigation argument and lists the
 * candidates. Submit hides the old gauge, shows the chosen one with the old gauge's shape, saves
 * both through the configuration service and hands both back to the previous page. Gauge names in
 * the list follow car configuration changes through an event subscribed in the constructor.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels.Logger.Models;

namespace DortaVan.ViewModels.Logger;

public class LoggerReplaceGaugeItemPageViewModel : PageViewModel
{
    private readonly INavigationService _navigationService;
    private readonly ILoggerService _loggerService;
    private readonly IGaugeLogDefinitionConfigurationService _gaugeLogDefinitionConfigurationService;
    private readonly ILoggerPreferenceService _loggerPreferenceService;

    private GaugeLogDefinitionConfigurationViewModel _selectedItem;
    /// <summary>
    /// The gauge being replaced, taken from the navigation argument before Items and SelectedItem
    /// are filled. Submit dereferences it.
    /// </summary>
    private GaugeUserInterfaceConfig _toReplace;
    private ObservableCollection<GaugeLogDefinitionConfigurationViewModel> _items;

    public ObservableCollection<GaugeLogDefinitionConfigurationViewModel> Items
    {
        get => _items;
        private set => SetProperty(ref _items, value);
    }

    public GaugeLogDefinitionConfigurationViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            SetProperty(ref _selectedItem, value);
            // CanSubmit is computed, so its change has to be raised by hand whenever the selection
            // changes.
            OnPropertyChanged(nameof(CanSubmit));
        }
    }

    public bool CanSubmit => SelectedItem != null;

    public ICommand SubmitCommand { get; }

    public LoggerReplaceGaugeItemPageViewModel(INavigationService navigationService, ILoggerService loggerService, IGaugeLogDefinitionConfigurationService gaugeLogDefinitionConfigurationService, ILoggerPreferenceService loggerPreferenceService)
    {
        _navigationService = navigationService;
        _loggerService = loggerService;
        _gaugeLogDefinitionConfigurationService = gaugeLogDefinitionConfigurationService;
        _loggerPreferenceService = loggerPreferenceService;
        SubmitCommand = new TraceableCommand(Submit, "Submit");
        // Keeps the names of listed gauges in step with the A2l measurement name preference.
        _loggerPreferenceService.CarConfigChanged += OnCarConfigChanged;
    }

    public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
    {
        // Any other argument returns early and leaves the previous list and target in place.
        if (arg is not GaugeUserInterfaceConfig config)
        {
            return;
        }

        _toReplace = config;

        CarLoggerPreferenceConfiguration configuration = await _loggerPreferenceService.GetCarConfiguration();
        CarLoggerPreferenceConfiguration prefs = configuration;

        var valid = await _gaugeLogDefinitionConfigurationService.GetAllAsync();
        // A candidate must differ from the replaced gauge in module id or definition code, be
        // hidden, and exist in the logger's gauge definitions. For example, the same code under a
        // different module passes the first filter.
        Items = new ObservableCollection<GaugeLogDefinitionConfigurationViewModel>(
            valid.Where(x => x.ModuleId != config.ModuleId || x.DefinitionCode != config.DefinitionCode)
                 .Where(x => !x.Visible)
                 .Where(x => _loggerService.GaugeDefinitions.Any(c => c.ModuleId == x.ModuleId && c.DefinitionCode == x.DefinitionCode))
                 .Select(x => new GaugeLogDefinitionConfigurationViewModel(_navigationService, x, prefs.PresentA2lMeasurementName, prefs.DualEcusAvailable)));
        // Preselects the first candidate. With none, SelectedItem is null and CanSubmit is false.
        SelectedItem = Items.FirstOrDefault();
    }

    private async void Submit(object obj)
    {
        if (SelectedItem == null)
        {
            return;
        }

        // The old gauge is saved as hidden before the new one is saved as visible.
        _toReplace.Visible = false;
        await _gaugeLogDefinitionConfigurationService.SetAsync(_toReplace.ModuleId, _toReplace.DefinitionCode, _toReplace.Shape?.Clone(), _toReplace.PresentationType, _toReplace.Visible);
        GaugeUserInterfaceConfig replacedBy = SelectedItem.GetFinalConfiguration();
        replacedBy.Visible = true;
        // The chosen gauge takes the old gauge's shape through Clone, and each save is given a
        // further Clone.
        replacedBy.Shape = _toReplace.Shape?.Clone();
        await _gaugeLogDefinitionConfigurationService.SetAsync(replacedBy.ModuleId, replacedBy.DefinitionCode, replacedBy.Shape?.Clone(), replacedBy.PresentationType, replacedBy.Visible);

        // Both configurations are returned to the previous page as the navigation result.
        LoggerReplaceGaugeItemSubmitResult result = new LoggerReplaceGaugeItemSubmitResult(_toReplace, replacedBy);
        await _navigationService.NavigateToPreviousAsync(result);
    }

    /// <summary>
    /// Pushes the new A2l name setting into the name of every listed gauge.
    /// </summary>
    private void OnCarConfigChanged(object sender, CarLoggerPreferenceConfiguration e)
    {
        foreach (GaugeLogDefinitionConfigurationViewModel obj in Items)
        {
            obj.UpdateGaugeName(e.PresentA2lMeasurementName);
        }
    }
}

/*
 * Backs the logger preferences screen. OnNavigatedToAsync loads the connected car, the stored car
 * logger configuration and the dev-mode settings into bindable properties and visibility flags.
 * SubmitAsync writes the edited values back in two places: the module logging preference, A2l name
 * display and instant-start go into the car configuration through the preference service, while
 * fake logging, buffer size and ECU communication logging go to the dev-mode service.
 * GetDraftConfig returns an unsaved copy holding the current choices, and Defaults resets the
 * fields. The upload and clear commands change the user's custom xlsx variables file, reload the
 * template repository and then recompute which of those two buttons show.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Ecu.Logger.Configuration.Templates.Files;
using DortaVan.Flasher.Services;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.AppFiles;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.CarLogger.LoggerPreferences;
using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.ViewModels.Logger.Models;
using Xamarin.Essentials;

namespace DortaVan.ViewModels.Logger;

public class LoggerParametersPreferencesViewModel : BaseViewModel
{
    private readonly IDevModeService _devModeService;
    private readonly ILoggerPreferenceService _loggerPreferenceService;
    private readonly ILoggerTemplateUserFileProvider _loggerTemplateUserFileProvider;
    private readonly IAppContext _appContext;
    private readonly IUserDialogs _userDialogs;
    private readonly ITemplateFileRepository _templateFileRepository;
    private readonly IShareService _shareService;
    private readonly IDCANService _dCANService;

    /// <summary>
    /// Connected car, set in OnNavigatedToAsync. When it is null, the module preference selection
    /// is left unset.
    /// </summary>
    private Car _connectedCar;
    /// <summary>
    /// Car configuration loaded on navigation and null until then. GetDraftConfig returns null
    /// while it is unset, and the LogMasterModuleAsSlave setter dereferences it.
    /// </summary>
    private CarLoggerPreferenceConfiguration _loggerPreferences;
    /// <summary>
    /// Fixed list of three options built in the constructor. Lookups by preference type use First,
    /// so they rely on MasterOnly being in it.
    /// </summary>
    private ObservableCollection<PreferenceTypeViewModel> _moduleLoggingPreferenceTypes;
    private PreferenceTypeViewModel _selectedLoggerPreference;
    private bool _uploadLoggerVariablesVisible;
    private bool _clearCustomLoggerVariablesVisible;
    private bool _logMasterModuleAsSlaveVisible;
    private bool _fakeValueLoggingVisible;
    private bool _moduleLoggingPreferenceSelectionVisible;
    private bool _logEcuCommunicationVisible;
    private bool _presentA2lMeasurementName;
    private bool _startLoggerInstantlyOnPageNavigation;
    private bool _loggerFileBufferSizeVisible;
    private bool _isBusy;
    private bool _selected;
    private bool _fakeValueLogging;
    private bool _logEcuCommunication;
    /// <summary>
    /// Edited here but saved only through the dev-mode service in SubmitAsync. Defaults sets it to
    /// 10,000.
    /// </summary>
    private int _loggerFileBufferSize;

    public ObservableCollection<PreferenceTypeViewModel> ModuleLoggingPreferenceTypes
    {
        get => _moduleLoggingPreferenceTypes;
        private set => SetProperty(ref _moduleLoggingPreferenceTypes, value);
    }

    public PreferenceTypeViewModel SelectedLoggerPreference
    {
        get => _selectedLoggerPreference;
        set => SetProperty(ref _selectedLoggerPreference, value);
    }

    public bool PresentA2lMeasurementName
    {
        get => _presentA2lMeasurementName;
        set => SetProperty(ref _presentA2lMeasurementName, value);
    }

    public bool LogMasterModuleAsSlave
    {
        // Read from the dev-mode service on every get rather than stored in a field. That is why
        // the setter raises the change notification itself after writing.
        get => _devModeService.ShouldLogMasterAsSlave();
        set
        {
            _devModeService.SetMasterAsSlaveLogging(value);
            // Turning master-as-slave logging on or off resets the module preference to
            // MasterOnly; First throws if that entry is ever removed from
            // ModuleLoggingPreferenceTypes.
            SelectedLoggerPreference = ModuleLoggingPreferenceTypes
                .First(x => (ModuleLoggingPreferenceType)x.PreferenceType == ModuleLoggingPreferenceType.MasterOnly);
            // Re-evaluated with the dev-mode service whose master-as-slave setting was just
            // changed. This dereferences _loggerPreferences, so the setter needs
            // OnNavigatedToAsync to have loaded the configuration first.
            ModuleLoggingPreferenceSelectionVisible = _loggerPreferences.CanSelectModuleLoggingPreferences(_connectedCar, _devModeService);
            OnPropertyChanged(nameof(LogMasterModuleAsSlave));
        }
    }

    public bool FakeValueLogging
    {
        get => _fakeValueLogging;
        set => SetProperty(ref _fakeValueLogging, value);
    }

    public int LoggerFileBufferSize
    {
        get => _loggerFileBufferSize;
        set => SetProperty(ref _loggerFileBufferSize, value);
    }

    public bool LogEcuCommunication
    {
        get => _logEcuCommunication;
        set => SetProperty(ref _logEcuCommunication, value);
    }

    public bool StartLoggerInstantlyOnPageNavigation
    {
        get => _startLoggerInstantlyOnPageNavigation;
        set => SetProperty(ref _startLoggerInstantlyOnPageNavigation, value);
    }

    /// <summary>
    /// The visibility flags below are set only inside this class, from the app context, the
    /// dev-mode service or the stored configuration.
    /// </summary>
    public bool ModuleLoggingPreferenceSelectionVisible
    {
        get => _moduleLoggingPreferenceSelectionVisible;
        private set => SetProperty(ref _moduleLoggingPreferenceSelectionVisible, value);
    }

    public bool FakeValueLoggingVisible
    {
        get => _fakeValueLoggingVisible;
        private set => SetProperty(ref _fakeValueLoggingVisible, value);
    }

    public bool LogMasterModuleAsSlaveVisible
    {
        get => _logMasterModuleAsSlaveVisible;
        private set => SetProperty(ref _logMasterModuleAsSlaveVisible, value);
    }

    public bool UploadLoggerVariablesVisible
    {
        get => _uploadLoggerVariablesVisible;
        private set => SetProperty(ref _uploadLoggerVariablesVisible, value);
    }

    public bool ClearCustomLoggerVariablesVisible
    {
        get => _clearCustomLoggerVariablesVisible;
        private set => SetProperty(ref _clearCustomLoggerVariablesVisible, value);
    }

    public bool LogEcuCommunicationVisible
    {
        get => _logEcuCommunicationVisible;
        private set => SetProperty(ref _logEcuCommunicationVisible, value);
    }

    public bool LoggerFileBufferSizeVisible
    {
        get => _loggerFileBufferSizeVisible;
        private set => SetProperty(ref _loggerFileBufferSizeVisible, value);
    }

    /// <summary>
    /// True while the upload or clear command runs. Both commands reset it in a finally block, so
    /// it clears on failure too.
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        private set => SetProperty(ref _isBusy, value);
    }

    public ICommand UploadLoggerVariablesCommand { get; }

    public ICommand ClearCustomLoggerVariablesCommand { get; }

    public ICommand ShareCustomLoggerVariablesCommand { get; }

    public ICommand ShowDualEcuLoggingInfoCommand { get; }

    public ICommand ShowRestartLoggerWarnCommand { get; }

    /// <summary>
    /// Defaults does nothing unless this is true.
    /// </summary>
    public bool Selected
    {
        get => _selected;
        set => SetProperty(ref _selected, value);
    }

    public LoggerParametersPreferencesViewModel(IDevModeService devModeService, ILoggerPreferenceService loggerPreferenceService, ILoggerTemplateUserFileProvider loggerTemplateUserFileProvider, IAppContext appContext, IUserDialogs userDialogs, ITemplateFileRepository templateFileRepository, IShareService shareService, IDCANService dCANService)
    {
        _devModeService = devModeService;
        _loggerPreferenceService = loggerPreferenceService;
        _loggerTemplateUserFileProvider = loggerTemplateUserFileProvider;
        _appContext = appContext;
        _userDialogs = userDialogs;
        _templateFileRepository = templateFileRepository;
        _shareService = shareService;
        _dCANService = dCANService;
        // The list order sets how the options are presented. MasterOnly must stay in the list
        // because the LogMasterModuleAsSlave setter and Defaults look it up with First.
        ModuleLoggingPreferenceTypes = new ObservableCollection<PreferenceTypeViewModel>
        {
            new PreferenceTypeViewModel(ModuleLoggingPreferenceType.Both),
            new PreferenceTypeViewModel(ModuleLoggingPreferenceType.MasterOnly),
            new PreferenceTypeViewModel(ModuleLoggingPreferenceType.SlaveOnly)
        };
        UploadLoggerVariablesCommand = new TraceableCommand(UploadLoggerVariables, "UploadLoggerVariables");
        ShowDualEcuLoggingInfoCommand = new TraceableCommand(ShowDualEcuLoggingInfo, "ShowDualEcuLoggingInfo");
        ClearCustomLoggerVariablesCommand = new TraceableCommand(ClearCustomLoggerVariables, "ClearCustomLoggerVariables");
        ShareCustomLoggerVariablesCommand = new TraceableCommand(ShareCustomLoggerVariables, "ShareCustomLoggerVariables");
        ShowRestartLoggerWarnCommand = new TraceableCommand(ShowRestartLoggerWarn, "ShowRestartLoggerWarn");
    }

    /// <summary>
    /// Resets the editable fields to defaults, but only when Selected is true. Nothing is persisted
    /// here: the dev-mode values reset below reach the dev-mode service only when SubmitAsync runs.
    /// </summary>
    public void Defaults()
    {
        if (!Selected)
        {
            return;
        }

        SelectedLoggerPreference = ModuleLoggingPreferenceTypes.First(x =>
            (ModuleLoggingPreferenceType)x.PreferenceType == ModuleLoggingPreferenceType.MasterOnly);
        PresentA2lMeasurementName = false;
        // The default depends on the connected car and is supplied by the configuration type.
        StartLoggerInstantlyOnPageNavigation = CarLoggerPreferenceConfiguration.GetDefaultStartLoggerInstantlyOnPageNavigation(_connectedCar);
        LoggerFileBufferSize = 10_000;
        FakeValueLogging = false;
        LogEcuCommunication = false;
    }

    /// <summary>
    /// Builds a configuration carrying the current selection, A2l name display and instant-start
    /// values without saving anything. The edits are applied to the result of Clone, not to the
    /// loaded field.
    /// </summary>
    public CarLoggerPreferenceConfiguration GetDraftConfig()
    {
        if (_loggerPreferences == null)
        {
            return null;
        }

        CarLoggerPreferenceConfiguration config = _loggerPreferences.Clone();
        config.ModuleLoggingPreference =
            (ModuleLoggingPreferenceType?)SelectedLoggerPreference?.PreferenceType ?? ModuleLoggingPreferenceType.MasterOnly;
        config.PresentA2lMeasurementName = PresentA2lMeasurementName;
        config.StartLoggerInstantlyOnPageNavigation = StartLoggerInstantlyOnPageNavigation;
        return config;
    }

    /// <summary>
    /// Re-reads the stored configuration rather than reusing the one loaded on navigation, then
    /// overwrites only three of its fields before applying it. The result always reports success;
    /// an exception from a service propagates to the caller.
    /// </summary>
    public async Task<LoggerParametersPreferencesSubmitResult> SubmitAsync()
    {
        CarLoggerPreferenceConfiguration config = await _loggerPreferenceService.GetCarConfiguration();
        // With no selection (no connected car when the page loaded) the stored preference is kept.
        var loggingPreference = (ModuleLoggingPreferenceType?)SelectedLoggerPreference?.PreferenceType ?? config.ModuleLoggingPreference;
        // A restart is flagged only when the module preference changes. For example, stored
        // MasterOnly with Both selected gives true, while changing only the A2l name display gives
        // false.
        bool shouldRestartLogger = loggingPreference != config.ModuleLoggingPreference;
        config.ModuleLoggingPreference = loggingPreference;
        config.PresentA2lMeasurementName = PresentA2lMeasurementName;
        config.StartLoggerInstantlyOnPageNavigation = StartLoggerInstantlyOnPageNavigation;
        await _loggerPreferenceService.ApplyConfiguration(config);
        // These three settings go to the dev-mode service, not the car configuration, and are
        // written after ApplyConfiguration has completed.
        _devModeService.SetFakeLogging(FakeValueLogging);
        _devModeService.SetLoggerFileBufferSize(LoggerFileBufferSize);
        _devModeService.SetLogEcuCommunication(LogEcuCommunication);
        return new LoggerParametersPreferencesSubmitResult(true, shouldRestartLogger);
    }

    /// <summary>
    /// Runs from a command as async void, so every failure is caught here and shown as an alert. It
    /// picks an xlsx file, stores it as the user template file, reloads the template repository,
    /// then confirms. The finally block recomputes the button state and clears IsBusy after
    /// success, cancel or error.
    /// </summary>
    private async void UploadLoggerVariables(object obj)
    {
        try
        {
            IsBusy = true;
            FileResult file = await FilePicker.PickAsync(new PickOptions
            {
                PickerTitle = "Select a xlsx file to import"
            });

            // A cancelled picker yields no file. The return still passes through finally, so the
            // buttons refresh.
            if (file?.FileName == null)
            {
                return;
            }

            // The extension check is case-sensitive, so "data.XLSX" is rejected. The thrown
            // message becomes the body of the failure alert below.
            if (!file.FileName.EndsWith(".xlsx"))
            {
                throw new Exception("File must be of type xlsx");
            }

            await _loggerTemplateUserFileProvider.TrySetAsync(file.FullPath);
            // The repository is reloaded so the newly stored file is picked up.
            await _templateFileRepository.InitializeAsync();

            await Task.Delay(500);
            await _userDialogs.AlertAsync(AppResources.Logger_Upload_XLSX_Success, okText: AppResources.Ok);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"{nameof(UploadLoggerVariables)} error");
            await _userDialogs.AlertAsync(ex.Message, AppResources.Logger_Upload_Failed, AppResources.Ok);
        }
        finally
        {
            await SetLoggerCustomFileButtonStateAsync();
            IsBusy = false;
        }
    }

    /// <summary>
    /// Shares the current custom variables file, passing its file name and full path from the
    /// provider.
    /// </summary>
    private async void ShareCustomLoggerVariables(object obj)
    {
        string path = await _loggerTemplateUserFileProvider.GetFilePath();
        await _shareService.Share(Path.GetFileName(path), path);
    }

    /// <summary>
    /// Removes the custom file and reloads the templates while a loading dialog is shown; disposing
    /// the Loading handle closes the dialog. The buttons are recomputed after the dialog closes,
    /// and IsBusy clears in finally.
    /// </summary>
    private async void ClearCustomLoggerVariables(object obj)
    {
        try
        {
            IsBusy = true;
            using (_userDialogs.Loading(AppResources.Loading))
            {
                await _loggerTemplateUserFileProvider.TryRemoveAsync();
                await _templateFileRepository.InitializeAsync();
            }

            await SetLoggerCustomFileButtonStateAsync();
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Loads the car and configuration first because InitLoggerPreferenceSelection at the end needs
    /// both. GetDraftConfig, SubmitAsync's selection and the LogMasterModuleAsSlave setter all
    /// depend on state set here.
    /// </summary>
    public async Task OnNavigatedToAsync()
    {
        _connectedCar = await _dCANService.GetConnectedCar();
        _loggerPreferences = await _loggerPreferenceService.GetCarConfiguration();
        // The master-as-slave toggle is shown only in dev mode and fake logging only for
        // developers. The ECU communication and buffer size fields share one access check.
        LogMasterModuleAsSlaveVisible = _devModeService.IsDevMode();
        FakeValueLoggingVisible = _appContext.IsDeveloper();
        LogEcuCommunicationVisible = _appContext.HasLoggerDevModeParamsAccess();
        LoggerFileBufferSizeVisible = _appContext.HasLoggerDevModeParamsAccess();
        PresentA2lMeasurementName = _loggerPreferences.PresentA2lMeasurementName;
        StartLoggerInstantlyOnPageNavigation = _loggerPreferences.StartLoggerInstantlyOnPageNavigation;
        FakeValueLogging = _devModeService.IsFakeLogging();
        LoggerFileBufferSize = _devModeService.GetLoggerFileBufferSize();
        LogEcuCommunication = _devModeService.ShouldLogEcuCommunication();

        await SetLoggerCustomFileButtonStateAsync();
        InitLoggerPreferenceSelection();
    }

    /// <summary>
    /// Upload is shown only when the app context allows it and no custom file exists yet. Clear is
    /// shown whenever a file exists, regardless of that permission. For example, allowed with a
    /// file present gives upload hidden and clear shown.
    /// </summary>
    private async Task SetLoggerCustomFileButtonStateAsync()
    {
        bool allowToShowUploadButton = _appContext.AllowToUploadCustomLoggerVariablesFile();
        if (allowToShowUploadButton)
        {
            // ExistsAsync is only called here when upload is allowed; it is called again below for
            // the clear button.
            allowToShowUploadButton = !await _loggerTemplateUserFileProvider.ExistsAsync();
        }

        UploadLoggerVariablesVisible = allowToShowUploadButton;
        bool allowToShowClearFileButton = await _loggerTemplateUserFileProvider.ExistsAsync();
        ClearCustomLoggerVariablesVisible = allowToShowClearFileButton;
    }

    /// <summary>
    /// With no car or configuration, the selection and its visibility are left as they were, so
    /// SubmitAsync then keeps the stored preference.
    /// </summary>
    private void InitLoggerPreferenceSelection()
    {
        if (_connectedCar == null || _loggerPreferences == null)
        {
            return;
        }

        ModuleLoggingPreferenceSelectionVisible = _loggerPreferences.CanSelectModuleLoggingPreferences(_connectedCar, _devModeService);
        // FirstOrDefault leaves the selection null if the stored preference matches none of the
        // three options.
        SelectedLoggerPreference = ModuleLoggingPreferenceTypes.FirstOrDefault(x =>
            (ModuleLoggingPreferenceType)x.PreferenceType == _loggerPreferences.ModuleLoggingPreference);
    }

    private async void ShowDualEcuLoggingInfo(object obj)
    {
        await _userDialogs.AlertAsync(AppResources.DualEcuLogging_Info);
    }

    private async void ShowRestartLoggerWarn(object obj)
    {
        await _userDialogs.AlertAsync(AppResources.LogMasterModuleAsSlave_Info);
    }
}

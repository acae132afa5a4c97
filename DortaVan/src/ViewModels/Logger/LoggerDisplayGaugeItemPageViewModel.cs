/*
 * Edits one gauge's settings. OnNavigatedToAsync copies a GaugeUserInterfaceConfig's scales,
 * presentation type and visibility into bindable properties. Submit writes the edited values back
 * into that same object and navigates back with it. Defaults resets the values and reads the
 * initial visibility from the display template repository. Both commands read _config, so a config
 * must have arrived through navigation first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DortaVan.Ecu.Logger.Configuration.Templates;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User;
using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Services;

namespace DortaVan.ViewModels.Logger
{
    public class LoggerDisplayGaugeItemPageViewModel : PageViewModel
    {
        private GaugeUserInterfaceConfig _config;
        private PreferenceTypeViewModel _presentationType;
        private double _scaleW;
        private double _scaleH;
        private bool _visible;
        private bool _keepAspectRatio;

        private readonly INavigationService _navigationService;
        private readonly ILoggerDefinitionDisplayTemplateRepository _loggerDefinitionDisplayTemplateRepository;

        public ObservableCollection<PreferenceTypeViewModel> PresentationTypes { get; }

        public string ModuleName => _config?.ModuleId.ToModuleName();
        public string Name => _config?.Name;
        public string A2lMeasurementName => _config?.A2lMeasurementName;

        public bool Visible { get => _visible; set => SetProperty(ref _visible, value); }
        public PreferenceTypeViewModel PresentationType { get => _presentationType; set => SetProperty(ref _presentationType, value); }
        public bool KeepAspectRatio { get => _keepAspectRatio; set => SetProperty(ref _keepAspectRatio, value); }

        /// <summary>
        /// When KeepAspectRatio is on, setting one scale copies the value into the other, and the
        /// re-entrant call stops after one bounce. E.g. with W=1 and H=1, setting W to 2: the old H
        /// of 1 differs, so H becomes 2; inside that setter the current W already equals 2, so W is
        /// not set again.
        /// </summary>
        public double ScaleW
        {
            get => _scaleW;
            set
            {
                var ph = ScaleH;
                SetProperty(ref _scaleW, value);
                if (KeepAspectRatio && ph != value)
                {
                    ScaleH = value;
                }
            }
        }

        public double ScaleH
        {
            get => _scaleH;
            set
            {
                var pw = ScaleW;
                SetProperty(ref _scaleH, value);
                if (KeepAspectRatio && pw != value)
                {
                    ScaleW = value;
                }
            }
        }

        public ICommand DefaultsCommand { get; }
        public ICommand SubmitCommand { get; }

        public LoggerDisplayGaugeItemPageViewModel(
            INavigationService navigationService,
            ILoggerDefinitionDisplayTemplateRepository loggerDefinitionDisplayTemplateRepository)
        {
            _navigationService = navigationService;
            _loggerDefinitionDisplayTemplateRepository = loggerDefinitionDisplayTemplateRepository;
            // These are set while KeepAspectRatio is still false, so the two assignments do not
            // drive each other.
            ScaleW = 1;
            ScaleH = 1;
            KeepAspectRatio = true;

            PresentationTypes = new ObservableCollection<PreferenceTypeViewModel>
            {
                new PreferenceTypeViewModel(GaugePresentationType.Circular),
                new PreferenceTypeViewModel(GaugePresentationType.Rectangle)
            };

            DefaultsCommand = new TraceableCommand(Defaults);
            SubmitCommand = new TraceableCommand(Submit);
        }

        private async void Submit(object obj)
        {
            // A config without a shape gets one so the scales can be stored. KeepAspectRatio is
            // not saved; it is derived again from equal scales on the next load.
            _config.Shape ??= new GaugeLogShape();
            _config.Shape.ScaleW = ScaleW;
            _config.Shape.ScaleH = ScaleH;
            _config.PresentationType = (GaugePresentationType)PresentationType.PreferenceType;
            _config.Visible = Visible;

            await _navigationService.NavigateToPreviousAsync(_config);
        }

        private async void Defaults(object obj)
        {
            // Linking is turned on before the scales are reset, so width and height stay equal.
            KeepAspectRatio = true;
            ScaleW = 1;
            ScaleH = 1;
            PresentationType = PresentationTypes.First(x => (GaugePresentationType)x.PreferenceType == GaugePresentationType.Circular);

            var ec = await _loggerDefinitionDisplayTemplateRepository.GetAsync();
            // Visibility comes from the template whose DefinitionCode matches this gauge; with no
            // matching template the gauge is hidden.
            Visible = ec.FirstOrDefault(x => x.DefinitionCode == _config.DefinitionCode)?.InitiallyVisible ?? false;
        }

        public override Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            if (arg is GaugeUserInterfaceConfig c)
            {
                _config = c;

                // Linking is derived before the scales are assigned. Equal stored scales, or no
                // shape at all (null equals null), turn it on. Unequal scales turn it off, so each
                // scale is restored on its own.
                KeepAspectRatio = c.Shape?.ScaleW == c.Shape?.ScaleH;
                ScaleW = c.Shape?.ScaleW ?? 1;
                ScaleH = c.Shape?.ScaleH ?? 1;

                // First throws if the config's type matches neither the Circular nor the Rectangle
                // entry.
                PresentationType = PresentationTypes.First(x => (GaugePresentationType)x.PreferenceType == _config.PresentationType);
                Visible = _config.Visible;

                // These names are computed from _config, so listeners are notified explicitly
                // after it is replaced.
                OnPropertyChanged(nameof(ModuleName));
                OnPropertyChanged(nameof(A2lMeasurementName));
                OnPropertyChanged(nameof(Name));
            }

            return Task.CompletedTask;
        }
    }
}

/*
 * Presents one gauge reading for binding: a definition supplies identity, title and unit, and a
 * value supplies Min, Max and the current Value. The constructor replaces the unit with the logger
 * service's configured unit name for the measurement type, zeroes the range and computes a fill
 * fraction. Later Update(GaugeValue) calls replace the value and raise notices for the properties
 * that read through to it. Update(int, bool) moves the gauge's display slot, and the change-prompt
 * command raises GaugeChangePrompt with the current slot.
 */
using System;
using System.Windows.Input;
using DiagProtocolInterface;
using DortaVan.Flasher.Services.CarLogger;
using DortaVan.Flasher.Services.Gauges;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    public class GaugeItemViewModel : BaseViewModel
    {
        private readonly ILoggerService _flasherLoggerService;

        private GaugeDefinition _definition;
        private GaugeValue _value;
        private int _displayOrder;

        private decimal _progressValue;
        private bool _expandedMode;

        /// <summary>
        /// Raised with the gauge's current display order, so a subscriber can tell which slot asked
        /// to be changed.
        /// </summary>
        public event EventHandler<int> GaugeChangePrompt;

        public GaugeTypes Id => _definition.Id;
        public DiagProtocolBase.ModuleIds ModuleId => _definition.ModuleId;
        public string Title => _definition.Title;
        public string Unit => _definition.Unit;
        /// <summary>
        /// Min, Max and Value read straight from _value, so they notify only through the explicit
        /// calls in Update(GaugeValue).
        /// </summary>
        public decimal Min => _value.Min;
        public decimal Max => _value.Max;
        public decimal Value => _value.Value;
        public ICommand GaugeChangePromptCommand { get; }
        public ICommand GaugeExpandedModePromptCommand { get; }

        public decimal ProgressValue
        {
            get => _progressValue;
            private set => SetProperty(ref _progressValue, value);
        }

        public int DisplayOrder
        {
            get => _displayOrder;
            private set => SetProperty(ref _displayOrder, value);
        }

        public bool ExpandedMode
        {
            get => _expandedMode;
            set => SetProperty(ref _expandedMode, value);
        }

       

        public GaugeItemViewModel(int displayIndex, GaugeDefinition definition, GaugeValue value, ILoggerService flasherLoggerService)
        {
            _flasherLoggerService = flasherLoggerService;
            _definition = definition;
            _displayOrder = displayIndex;
            _value = value;

            // With Min and Max both 0 the range is empty, so the initial ProgressValue is 0 until
            // an update supplies a range.
            _value.Min = 0;
            _value.Max = 0;

            ChangeUnits();

            _progressValue = GetProgressValue();

            GaugeChangePromptCommand = new Command(() => GaugeChangePrompt?.Invoke(this, _displayOrder));

            GaugeExpandedModePromptCommand = new Command(() => ExpandedMode = !ExpandedMode);
        }

        /// <summary>
        /// For nine known measurement types, the definition's unit is replaced with the logger
        /// service's unit name, compared by exact string match. Any other type keeps the
        /// definition's own unit. The result is written into _definition, so Unit returns the new
        /// name from then on.
        /// </summary>
        private void ChangeUnits()
        {
            if (_definition.MeasurementType.Equals("Air Pressure")) _definition.Unit = _flasherLoggerService.AirPressureUnitName;
            else if (_definition.MeasurementType.Equals("Fuel Pressure")) _definition.Unit = _flasherLoggerService.FuelPressureUnitName;
            else if (_definition.MeasurementType.Equals("Torque")) _definition.Unit = _flasherLoggerService.TorqueUnitName;
            else if (_definition.MeasurementType.Equals("Temperature")) _definition.Unit = _flasherLoggerService.TemperatureUnitName;
            else if (_definition.MeasurementType.Equals("Air Flow")) _definition.Unit = _flasherLoggerService.AirFlowUnitName;
            else if (_definition.MeasurementType.Equals("Air Fuel")) _definition.Unit = _flasherLoggerService.AirFuelUnitName;
            else if (_definition.MeasurementType.Equals("Speed")) _definition.Unit = _flasherLoggerService.SpeedUnitName;
            else if (_definition.MeasurementType.Equals("Volume")) _definition.Unit = _flasherLoggerService.VolumeUnitName;
            else if (_definition.MeasurementType.Equals("Power")) _definition.Unit = _flasherLoggerService.PowerUnitName;
        }

        public void Update(int displayOrder, bool raisePropertyChanged = true)
        {
            // The field is written directly, so with raisePropertyChanged false, bindings keep
            // showing the old DisplayOrder until a later notice.
            _displayOrder = displayOrder;

            if (raisePropertyChanged) OnPropertyChanged(nameof(DisplayOrder));
        }

        public void Update(GaugeValue value)
        {
            // A value without UpdateTextVal is dropped entirely: neither the stored value nor the
            // progress changes.
            if (value.UpdateTextVal)
            {
                _value = value;
                ProgressValue = GetProgressValue();

                OnPropertyChanged(nameof(Min));
                OnPropertyChanged(nameof(Max));
                OnPropertyChanged(nameof(ProgressValue));
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Returns the share of the range covered: for Min 0, Max 200 and Value 50 it is 1 -
        /// 150/200 = 0.25. An empty or inverted range gives 0, a Value below Min is clamped to 0,
        /// and a Value above Max gives more than 1.
        /// </summary>
        private decimal GetProgressValue()
        {
            var max = _value.Max;
            var val = _value.Value;
            var totalValRange = max - _value.Min;

            if (totalValRange <= 0) return 0;

            var progress = 1 - (max - val) / totalValRange;
            return progress <= 0 ? 0 : progress;
        }
    }
}

/*
 * Runs a background loop that reads live engine values from one or two engine control modules over
 * a diagnostic connection, pushes them to gauges and, while logging is on, buffers them as
 * comma-separated rows and appends them to a log file. StartAsync or SetCurrentCustomOptions start
 * the loop. StartLogToFileAsync waits until the loop has built its header list before it opens the
 * file, and CheckAutoStart can open or close it from the pedal value. StartLogLoopInternal defines
 * one dynamic data identifier slot per module from memory blocks and identifiers, then reads that
 * slot repeatedly and parses each reply in the same order. The unit name properties drive both the
 * header units and the value conversions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using UNI_Flash.Utils;
using Xamarin.Essentials;

using static DiagProtocolInterface.DiagProtocolBase;
using static DiagProtocolInterface.UDS_BMW;
using DortaVan.Files;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Cache;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Cars.FlashHistory;

using DortaVan.Flasher.Services.DevMode;
using DortaVan.Flasher.Services.Files;
using DortaVan.Flasher.Services.Gauges;
using DortaVan.Flasher.Services.LoggerPreferences;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.NetworkPreferences;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using Acr.UserDialogs;


namespace DortaVan.Flasher.Services.CarLogger
{
    public class LoggerService : ILoggerService
    {
        private static readonly Logger Logger = LogManager.GetLogger(nameof(LoggerService));
        private readonly IGaugesService _gaugesService;
        private readonly IDCANService _dCANService;
        private readonly IDirectoryPathFactory _directoryPathFactory;
        private readonly IValueDefinitionRepository _valueDefinitionRepository;
        private readonly ICacheService _cacheService;
        private readonly IDevModeAccessor _devModeAccessor;
        private readonly IFlashHistoryService _flashHistoryService;
        private readonly IAppContext _appContext;
        private readonly ILoggerFileService _loggerFileService;
        private readonly ILoggerFileNameFactory _loggerFileNameFactory;
        private readonly INetworkPreferenceService _networkPreferenceService;
        private readonly ICarConnectionService _carConnectionService;
        private readonly IUserDialogs _userDialogs;
        private readonly ILoggerPreferenceService _loggerPreferenceService;

        /// <summary>
        /// Created by StartLogToFileAsync. The read loop appends buffered rows to it and keeps them
        /// buffered while it is still null.
        /// </summary>
        private ILoggerFileScope? _loggerFileScope;

        /// <summary>
        /// Refreshed from the DCAN service at every loop start and every file start.
        /// GetCurrentCustomOptions and SetCurrentCustomOptions read its VIN, so they need a car to
        /// have been fetched first.
        /// </summary>
        private Car? _connectedCar;

        private bool _hasDualEcus;

        /// <summary>
        /// Static, so it is shared by every instance: only one log loop body runs at a time. A new
        /// loop that cannot get it within 3 s simply does nothing.
        /// </summary>
        private static readonly SemaphoreSlim _logLoopSem = new SemaphoreSlim(1);
        /// <summary>
        /// Cleared by StopAsync, SetCurrentCustomOptions, a fingerprint mismatch, a lost adapter or
        /// 15 s without a good read. The read loop and the retry loop in StartLogLoop both test it
        /// on each pass.
        /// </summary>
        private volatile bool _isLogLooping;

        /// <summary>
        /// Retry budget for StartLogLoopInternal. It is set to 3 when a loop starts, lowered by one
        /// each time a slot definition fails, and zeroed by StopAsync and on exit.
        /// </summary>
        private int _loggingAttemptsLeft;

        /// <summary>
        /// Written by the loop thread and read by StartLogToFileAsync and MergeDualEcuValues, hence
        /// volatile. It maps each logged module to its final definitions sorted by label, in the
        /// same order the identifiers were defined in the slot.
        /// </summary>
        private volatile ConcurrentDictionary<ModuleIds, ValueDefinition[]>? _currentLogLoopVals;
        /// <summary>
        /// Merged, label-sorted definitions of all logged modules. It gives both the file header
        /// order and the column order of each row, and StartLogToFileAsync waits on it becoming
        /// non-null.
        /// </summary>
        private volatile List<ValueDefinition>? _headerOrganizationList;

        /// <summary>
        /// Start of the current file. Rows are only written for passes whose start time is not
        /// earlier than this.
        /// </summary>
        private DateTime _currentLoggingStarted;
        /// <summary>
        /// Both values are overwritten on each successful module read while logging. Each row
        /// therefore carries the values from the last module read in that pass.
        /// </summary>
        private long _logTimeStamp;
        private int _logDeltaTimeStamp;

        private bool _isLogging;
        private bool _isAutoStartEnabled;
        /// <summary>
        /// True on AURIX and false on PPC, as chosen in StartLogLoopInternal. ApplyByteOrder uses
        /// it to decide whether to reverse address-read bytes.
        /// </summary>
        private bool _lohi;

        /// <summary>
        /// Developer test offset added by ApplyUnitConversionValue. It rises by 0.25 on each call
        /// and drops back to 0 once it passes 1000.
        /// </summary>
        private double counter = 0.25;

        /// <summary>
        /// Modules visited by the read loop, in order. StartLogLoopInternal fills it with one or
        /// two entries, and it stays null until then unless it is set from outside.
        /// </summary>
        private List<ModuleIds> _moduleIds;
        /// <summary>
        /// Last raw values seen for engine speed, internal torque and air mass, before any unit
        /// conversion. ApplyPowerConversion computes power from them.
        /// </summary>
        private double _engineSpeed;
        private double _torqueInternal;
        private double _massAirFlow;

        /// <summary>
        /// Set from whether the saved logger options select any parameter for the master or the
        /// slave. NotLoggingModule uses these flags to skip a module throughout the loop.
        /// </summary>
        private bool _isLoggingMaster;
        private bool _isLoggingSlave;
        private int _numberOfLoggedModules;

        /// <summary>
        /// The one dynamic identifier slot that every module is defined into. It is cleared and
        /// redefined at each loop start.
        /// </summary>
        private UDS_RecordIdentifier DDDI_SlotId = UDS_RecordIdentifier.REC_SlotId0;
        /// <summary>
        /// Reply timeout handed to the handler before every read.
        /// </summary>
        private int maxWaitingTimeMilliSeconds = 400;
        /// <summary>
        /// Rows are flushed to the file once 30 are buffered or 8 s have passed since the last
        /// write, whichever comes first.
        /// </summary>
        private int maxSamplesToBufferBeforeDumping = 30;
        private long maxTimeIntervalBeforeDumpingMS = 8000;
        /// <summary>
        /// Minimum gap between successful reads of the same module. With 10 ms, a module is read
        /// again on any pass that starts at least 10 ms after its last good reply.
        /// </summary>
        private long samplingIntervalMS = 10;

        /// <summary>
        /// When true, every car is treated as dual-ECU and the module list becomes DME_MASTER
        /// twice, so the dual-module path can be run with one control unit.
        /// </summary>
        private bool FakeDualEcuLogging = false;

        public event EventHandler<bool>? IsLoggingChanged;
        public event EventHandler<bool>? IsAutoStartEnabledChanged;
        public Models.Car ConnectedCar {
            get {
                return _connectedCar;
            }
            private set {
                _connectedCar = value;
            }
        }

        /// <summary>
        /// Raises IsAutoStartEnabledChanged on every set, even when the value is unchanged.
        /// CheckAutoStart does nothing while this is false.
        /// </summary>
        public bool IsAutoStartEnabled {
            get => _isAutoStartEnabled;
            set {
                _isAutoStartEnabled = value;
                IsAutoStartEnabledChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Raises IsLoggingChanged on every set. The loops and the stop methods set it to false
        /// repeatedly, so listeners can see several false events in a row.
        /// </summary>
        public bool IsLogging {
            get => _isLogging;
            private set {
                _isLogging = value;
                IsLoggingChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Compares by reference, so assigning the same list instance is ignored, while a new list
        /// with equal contents is still stored.
        /// </summary>
        public List<ModuleIds> ModuleIds {
            get => _moduleIds;
            set {
                if (_moduleIds == value)
                    return;
                _moduleIds = value;
            }
        }

        /// <summary>
        /// Only ever set to true in this class. Once a dual-ECU car (or the fake flag) is seen, it
        /// stays true for this instance and changes the module-specific labels from GaugesService.
        /// </summary>
        public bool HasDualEcus {
            get => _hasDualEcus;
            private set {
                _hasDualEcus = value;
            }
        }

        /// <summary>
        /// Each name is compared against exact strings in the conversion methods, for example
        /// "PSI", "°F" or "mph". A name that matches none of them leaves values and units in the
        /// source unit. The index values are only stored and cached.
        /// </summary>
        public string? AirPressureUnitName { get; set; }
        public int AirPressureUnitIndex { get; set; }
        public string? FuelPressureUnitName { get; set; }
        public int FuelPressureUnitIndex { get; set; }
        public string? TorqueUnitName { get; set; }
        public int TorqueUnitIndex { get; set; }

        public string? PowerUnitName { get; set; }
        public int PowerUnitIndex { get; set; }
        public string? PowerCalculationName { get; set; }
        public int PowerCalculationIndex { get; set; }
        public string? TemperatureUnitName { get; set; }
        public int TemperatureUnitIndex { get; set; }
        public string? AirFlowUnitName { get; set; }
        public int AirFlowUnitIndex { get; set; }
        public string? AirFuelUnitName { get; set; }
        public int AirFuelUnitIndex { get; set; }
        public string? SpeedUnitName { get; set; }
        public int SpeedUnitIndex { get; set; }
        public string? VolumeUnitName { get; set; }
        public int VolumeUnitIndex { get; set; }
        public string? TimeStampUnitName { get; set; }
        public int TimeStampUnitIndex { get; set; }

        public LoggerService(
            IGaugesService gaugesService,
            IDCANService dCANService,
            IDirectoryPathFactory directoryPathFactory,
            IValueDefinitionRepository valueDefinitionRepository,
            ICacheService cacheService,
            IDevModeAccessor devModeAccessor,
            IFlashHistoryService flashHistoryService,
            IAppContext appContext,
            ILoggerFileService loggerFileService,
            ILoggerFileNameFactory loggerFileNameFactory,
            INetworkPreferenceService networkPreferenceService,
            ICarConnectionService carConnectionService,
            IUserDialogs userDialogs,
            ILoggerPreferenceService loggerPreferenceService)
        {
            _gaugesService = gaugesService;
            _dCANService = dCANService;
            _directoryPathFactory = directoryPathFactory;
            _valueDefinitionRepository = valueDefinitionRepository;
            _cacheService = cacheService;
            _devModeAccessor = devModeAccessor;
            _flashHistoryService = flashHistoryService;
            _appContext = appContext;
            _loggerFileService = loggerFileService;
            _loggerFileNameFactory = loggerFileNameFactory;
            _networkPreferenceService = networkPreferenceService;
            _carConnectionService = carConnectionService;
            _userDialogs = userDialogs;
            _loggerPreferenceService = loggerPreferenceService;
        }

        /// <summary>
        /// Reads a flat array of 22 strings from the cache, as name/index pairs in a fixed order,
        /// for example [0]="hPa" and [1]="0" for air pressure. SaveLoggerUnits writes the same
        /// order, so the two methods must change together.
        /// </summary>
        public async Task GetLoggerUnitsFromCache()
        {
            Logger.Info("Loading logger units from cache...");

            string[]? _loggerUnitSetting;
            try
            {
                // Any failure here falls into the catch, including a missing key, a null array in
                // the foreach, an array shorter than 22 entries, or an empty entry. In every such
                // case all eleven units are reset to their defaults, even those already read.
                _loggerUnitSetting = await _cacheService.GetObject<string[]>("LoggerUnitSettings");
                // Any empty or null element rejects the whole array. This throw is caught below,
                // so the defaults are loaded.
                foreach (string s in _loggerUnitSetting)
                {
                    if (string.IsNullOrEmpty(s))
                        throw new ArgumentException("Parameter cannot be empty or null", nameof(_loggerUnitSetting));
                }
                AirPressureUnitName = _loggerUnitSetting[0];
                // TryParse leaves 0 in the out value when the text is not a number, so an
                // unparsable index becomes 0 without an error.
                int.TryParse(_loggerUnitSetting[1], out int AirPressureUnitIndexTemp);
                AirPressureUnitIndex = AirPressureUnitIndexTemp;
                FuelPressureUnitName = _loggerUnitSetting[2];
                int.TryParse(_loggerUnitSetting[3], out int FuelPressureUnitIndexTemp);
                FuelPressureUnitIndex = FuelPressureUnitIndexTemp;
                TorqueUnitName = _loggerUnitSetting[4];
                int.TryParse(_loggerUnitSetting[5], out int TorqueUnitIndexTemp);
                TorqueUnitIndex = TorqueUnitIndexTemp;
                TemperatureUnitName = _loggerUnitSetting[6];
                int.TryParse(_loggerUnitSetting[7], out int TemperatureUnitIndexTemp);
                TemperatureUnitIndex = TemperatureUnitIndexTemp;
                AirFlowUnitName = _loggerUnitSetting[8];
                int.TryParse(_loggerUnitSetting[9], out int AirFlowUnitIndexTemp);
                AirFlowUnitIndex = AirFlowUnitIndexTemp;
                AirFuelUnitName = _loggerUnitSetting[10];
                int.TryParse(_loggerUnitSetting[11], out int AirFuelUnitIndexTemp);
                AirFuelUnitIndex = AirFuelUnitIndexTemp;
                SpeedUnitName = _loggerUnitSetting[12];
                int.TryParse(_loggerUnitSetting[13], out int SpeedUnitIndexTemp);
                SpeedUnitIndex = SpeedUnitIndexTemp;
                VolumeUnitName = _loggerUnitSetting[14];
                int.TryParse(_loggerUnitSetting[15], out int VolumeUnitIndexTemp);
                VolumeUnitIndex = VolumeUnitIndexTemp;
                TimeStampUnitName = _loggerUnitSetting[16];
                int.TryParse(_loggerUnitSetting[17], out int TimeStampUnitIndexTemp);
                TimeStampUnitIndex = TimeStampUnitIndexTemp;
                PowerUnitName = _loggerUnitSetting[18];
                int.TryParse(_loggerUnitSetting[19], out int PowerUnitIndexTemp);

                PowerUnitIndex = PowerUnitIndexTemp;
                PowerCalculationName = _loggerUnitSetting[20];
                int.TryParse(_loggerUnitSetting[21], out int PowerCalculationIndexTemp);
                PowerCalculationIndex = PowerCalculationIndexTemp;
            }
            catch
            {
                // These defaults match the ones SaveLoggerUnits substitutes for null names, so
                // loading and saving agree on a fresh install.
                Logger.Info("Error, no key?, not saved? loading unit defaults...");
                AirPressureUnitName = "hPa";
                AirPressureUnitIndex = 0;
                FuelPressureUnitName = "MPa";
                FuelPressureUnitIndex = 0;
                TorqueUnitName = "Nm";
                TorqueUnitIndex = 0;
                TemperatureUnitName = "°C";
                TemperatureUnitIndex = 0;
                AirFlowUnitName = "kg/h";
                AirFlowUnitIndex = 0;
                AirFuelUnitName = "lambda";
                AirFuelUnitIndex = 0;
                SpeedUnitName = "km/h";
                SpeedUnitIndex = 0;
                VolumeUnitName = "L";
                VolumeUnitIndex = 0;
                TimeStampUnitName = "Start of Log";
                TimeStampUnitIndex = 0;
                PowerUnitName = "bhp";
                PowerUnitIndex = 0;
                PowerCalculationName = "From Torque";
                PowerCalculationIndex = 0;
            }

            // Rebuilt from the properties only so that the log line below shows the units in
            // effect, whether they came from the cache or from the defaults.
            _loggerUnitSetting = new[] {
                AirPressureUnitName, AirPressureUnitIndex.ToString(), FuelPressureUnitName, FuelPressureUnitIndex.ToString(),
                TorqueUnitName, TorqueUnitIndex.ToString(), TemperatureUnitName, TemperatureUnitIndex.ToString(),
                AirFlowUnitName, AirFlowUnitIndex.ToString(), AirFuelUnitName, AirFuelUnitIndex.ToString(),
                SpeedUnitName, SpeedUnitIndex.ToString(), VolumeUnitName, VolumeUnitIndex.ToString(),
                TimeStampUnitName, TimeStampUnitIndex.ToString(), PowerUnitName, PowerUnitIndex.ToString(), PowerCalculationName, PowerCalculationIndex.ToString(),
            };

            Logger.Info("Loaded these units: {JsonConvert.SerializeObject(LoggerUnitSettings)}", JsonConvert.SerializeObject(_loggerUnitSetting));
        }

        /// <summary>
        /// Replaces each null name with its default and sets its index to 0, then stores all 22
        /// strings in the order that GetLoggerUnitsFromCache reads.
        /// </summary>
        public async Task SaveLoggerUnits()
        {

            if (AirPressureUnitName == null) { Logger.Info("Name is null, saving default unit..."); AirPressureUnitName = "hPa"; AirPressureUnitIndex = 0; }
            if (FuelPressureUnitName == null) { Logger.Info("Name is null, saving default unit..."); FuelPressureUnitName = "MPa"; FuelPressureUnitIndex = 0; }
            if (TorqueUnitName == null) { Logger.Info("Name is null, saving default unit..."); TorqueUnitName = "Nm"; TorqueUnitIndex = 0; }
            if (TemperatureUnitName == null) { Logger.Info("Name is null, saving default unit..."); TemperatureUnitName = "°C"; TemperatureUnitIndex = 0; }
            if (AirFlowUnitName == null) { Logger.Info("Name is null, saving default unit..."); AirFlowUnitName = "kg/h"; AirFlowUnitIndex = 0; }
            if (AirFuelUnitName == null) { Logger.Info("Name is null, saving default unit..."); AirFuelUnitName = "lambda"; AirFuelUnitIndex = 0; }
            if (SpeedUnitName == null) { Logger.Info("Name is null, saving default unit..."); SpeedUnitName = "km/h"; SpeedUnitIndex = 0; }
            if (VolumeUnitName == null) { Logger.Info("Name is null, saving default unit..."); VolumeUnitName = "L"; VolumeUnitIndex = 0; }
            if (TimeStampUnitName == null) { Logger.Info("Name is null, saving default unit..."); TimeStampUnitName = "Start of Log"; TimeStampUnitIndex = 0; }
            if (PowerUnitName == null) { Logger.Info("Name is null, saving default unit..."); PowerUnitName = "bhp"; PowerUnitIndex = 0; }
            if (PowerCalculationName == null) { Logger.Info("Name is null, saving default unit..."); PowerCalculationName = "From Torque"; PowerCalculationIndex = 0; }
            string[] vals = new string[] {
                AirPressureUnitName, AirPressureUnitIndex.ToString(), FuelPressureUnitName, FuelPressureUnitIndex.ToString(),
                TorqueUnitName, TorqueUnitIndex.ToString(), TemperatureUnitName, TemperatureUnitIndex.ToString(),
                AirFlowUnitName, AirFlowUnitIndex.ToString(), AirFuelUnitName, AirFuelUnitIndex.ToString(),
                SpeedUnitName, SpeedUnitIndex.ToString(), VolumeUnitName, VolumeUnitIndex.ToString(),
                TimeStampUnitName, TimeStampUnitIndex.ToString(), PowerUnitName, PowerUnitIndex.ToString(),
                PowerCalculationName, PowerCalculationIndex.ToString(),
            };

            // Overwrites the whole entry in one call. Nothing is saved per unit, so every pair is
            // always rewritten.
            await _cacheService.InsertObject<string[]>("LoggerUnitSettings", vals);
        }

        /// <summary>
        /// Builds the selectable options by taking every value definition once per module,
        /// relabelled for that module. With two modules the list holds each definition twice, for
        /// example a master label and a slave label. ModuleIds must be set first, and an empty list
        /// gives an empty result.
        /// </summary>
        public IReadOnlyList<ValueDefinition> GetAvailableCustomOptions(string vin)
        {
            var gauges = new List<ValueDefinition>();

            foreach (var moduleId in ModuleIds)
            {
                // The whole list is resorted by label after each module, so master and slave
                // entries end up interleaved by label rather than grouped by module.
                gauges=gauges.Concat(_valueDefinitionRepository.GetValueDefinitions(vin).Select(val => UpdateValueDefinitionWithModuleName(val, moduleId))).OrderBy(val => val.Label).ToList();
            }

            return gauges.ToList();
        }

        /// <summary>
        /// Copies the definition with its label replaced by the module-specific name from
        /// GaugesService, so header labels and option strings can be matched to a module.
        /// HasDualEcus decides which form of name is used.
        /// </summary>
        public ValueDefinition UpdateValueDefinitionWithModuleName(ValueDefinition val, ModuleIds moduleId)
        {
            return new ValueDefinition(
                val.Type,
                val.Id,
                val.Address1,
                val.Length,
                val.Unit,
                _gaugesService.GetGaugeModuleName(val.Label, moduleId, HasDualEcus),
                val.Convert,
                val.MeasurementType,
                val.DisplayPrecision,
                val.Precision,
                false
            );
        }


        /// <summary>
        /// Opens a log file only when the read loop is already running and not yet logging. A
        /// second call while logging does nothing.
        /// </summary>
        public async Task StartLogToFileAsync()
        {

            if (IsLogging == false)
            {
                // Without a running loop there is no header list to wait for. The method returns,
                // alerting only when the start was manual and the adapter cannot be reached.
                if (_isLogLooping == false)
                {
                    if (!isAutoStartLogging && !UniFlashHelper.IsConnected(_devModeAccessor.GetEnetIp()))
                        await _userDialogs.AlertAsync(Localization.Resources.AppResources.Flash_Msg_PleaseConnectOBD, null, Localization.Resources.AppResources.Ok, default(CancellationToken?));

                    //If we are not connected we simply return 
                    return;
                }
                // Fetched again so the file name and file header reflect the current car, and
                // dual-ECU status may be raised here too.
                ConnectedCar = await _dCANService.GetConnectedCar();
                if (ConnectedCar.DualEcus || FakeDualEcuLogging)
                    HasDualEcus = true;

                // May be null when the car has no successful flash. Both the file name builder and
                // the file scope receive it as is.
                FlashHistoryItem? latestFlashItem = await _flashHistoryService.GetLastSucceddedFlashHistoryItem(ConnectedCar.Fingerprint);

                // Taken before the waits below. The loop only writes rows whose pass began after
                // this moment, and not before IsLogging turns true at the end.
                _currentLoggingStarted = DateTime.Now;
                var loggerFilename = _loggerFileNameFactory.New()
                    .IncludeTimeStamp(_currentLoggingStarted)
                    .IncludeFlashHistoryItem(latestFlashItem)
                    .IncludeCar(ConnectedCar)
                    .Create();

                //Wait for these guys to get initialized! THis is a bit hacky as we could not find a nice way of waiting on them?
                int retryCounter = 0;
                // This waits while the read loop runs until it has built the header list at least
                // once. It then waits up to 60 × 50 ms = 3 s for it to become non-empty.
                while (this._headerOrganizationList == null)
                {
                    // If the loop stops before it has built the list, nothing is opened and
                    // IsLogging stays false.
                    if (!_isLogLooping)
                        return;
                    await Task.Delay(50);
                }
                // retryCounter++ < 60 caps the second wait at 60 sleeps of 50 ms each. After that
                // the file is opened with whatever headers exist, which may be none.
                while (_headerOrganizationList?.Count() == 0 && retryCounter++ < 60)
                {
                    await Task.Delay(50);
                }

                // Each header is a quoted "Label [Unit]", for example a label Boost with unit hPa
                // gives "Boost [hPa]". Its position matches the value order MergeDualEcuValues
                // builds from the same list.
                var headers = _headerOrganizationList?.Where(i => !excludedVars.Contains(i.Type)).Select(x => $"\"{x.Label} [{x.Unit}]\"").ToList() ?? new List<string>();
                _loggerFileScope = await _loggerFileService.CreateLoggerFileScopeAsync(ConnectedCar, latestFlashItem, headers, loggerFilename);

                // Set only after the file scope exists, so the loop cannot buffer rows before
                // there is a file to flush them to.
                IsLogging = true;
            }
        }

        /// <summary>
        /// Sets the display unit on the definition from the chosen unit names, and for pressures
        /// the rounding precision as well. It changes the passed object and returns it, so the
        /// value it receives must be a fresh copy, as the one Intercept builds is.
        /// </summary>
        private ValueDefinition ApplyUnitConversionName(ValueDefinition val)
        {
            // Surely there is a better way to do this, my C# is bad. 
            if (val.MeasurementType.Equals("Air Pressure"))
            {
                val.Unit = AirPressureUnitName;
                // Coarser units get two decimals and everything else, including hPa, gets none.
                // For example 1.234 bar is kept as 1.23, while 1234 hPa stays 1234.
                if (AirPressureUnitName.Equals("MPa")) { val.Precision = 2; }
                else if (AirPressureUnitName.Equals("PSI")) { val.Precision = 2; }
                else if (AirPressureUnitName.Equals("bar")) { val.Precision = 2; }
                else if (AirPressureUnitName.Equals("atm")) { val.Precision = 2; }
                else { val.Precision = 0; }
            }
            else if (val.MeasurementType.Equals("Fuel Pressure"))
            {
                val.Unit = FuelPressureUnitName;
                if (FuelPressureUnitName.Equals("MPa")) { val.Precision = 2; }
                else if (FuelPressureUnitName.Equals("PSI")) { val.Precision = 2; }
                else if (FuelPressureUnitName.Equals("bar")) { val.Precision = 2; }
                else if (FuelPressureUnitName.Equals("atm")) { val.Precision = 2; }
                else { val.Precision = 0; }
            }
            else if (val.MeasurementType.Equals("Torque"))
            {
                val.Unit = TorqueUnitName;
            }
            else if (val.MeasurementType.Equals("Temperature"))
            {
                val.Unit = TemperatureUnitName;
            }
            else if (val.MeasurementType.Equals("Air Flow"))
            {
                val.Unit = AirFlowUnitName;
            }
            else if (val.MeasurementType.Equals("Air Fuel"))
            {
                val.Unit = AirFuelUnitName;
            }
            else if (val.MeasurementType.Equals("Speed"))
            {
                val.Unit = SpeedUnitName;
            }
            else if (val.MeasurementType.Equals("Volume"))
            {
                val.Unit = VolumeUnitName;
            }
            else if (val.MeasurementType.Equals("Power"))
            {
                val.Unit = PowerUnitName + " " + PowerCalculationName;
            }

            return val;
        }

        /// <summary>
        /// Converts one decoded value into the chosen unit according to the definition's
        /// measurement type. It also records engine speed, torque and air mass for the power
        /// calculation, so power uses the latest of those values seen in this read or an earlier
        /// one.
        /// </summary>
        private double ApplyUnitConversionValue(ValueDefinition var, double input)
        {
            // This function is called every so often from another thread. Not very clean. 

            if (_appContext.IsDeveloper() && _devModeAccessor.IsDevLogging())
            {
                // In developer mode with dev logging on, each call adds the rising counter, so
                // logged values visibly change even when the car is idle.
                input += counter;
                counter += 0.25;
                if (counter > 1000) { counter = 0; }
            }

            // Captured after the dev offset but before any unit conversion, so the power formula
            // always works in the source units.
            if (var.Type == GaugeTypes.ENGINE) { _engineSpeed = input; }
            if (var.Type == GaugeTypes.TORQUE_INTERNAL) { _torqueInternal = input; }
            if (var.Type == GaugeTypes.AIR_MASS) { _massAirFlow = input; }

            if (var.MeasurementType.Equals("Air Pressure"))
            {
                // For these three boost types, 1000 is taken off in the source unit before
                // conversion. For example 2200 becomes 1200, which is 1.2 in bar.
                if (var.Type == GaugeTypes.BOOST_PRE_TB || var.Type == GaugeTypes.BOOST_INTAKE_MANIFOLD || var.Type == GaugeTypes.BOOST_TARGET_PRESSURE)
                { return ApplyAirPressureConversion(input - 1000); }
                return ApplyAirPressureConversion(input);
            }
            if (var.MeasurementType.Equals("Fuel Pressure")) { return ApplyFuelPressureConversion(input); }
            if (var.MeasurementType.Equals("Torque")) { return ApplyTorqueConversion(input); }
            if (var.MeasurementType.Equals("Temperature")) { return ApplyTemperatureConversion(input); }
            if (var.MeasurementType.Equals("Air Flow")) { return ApplyAirFlowConversion(input); }
            if (var.MeasurementType.Equals("Air Fuel")) { return ApplyAirFuelConversion(input); }
            if (var.MeasurementType.Equals("Speed")) { return ApplySpeedConversion(input); }
            if (var.MeasurementType.Equals("Volume")) { return ApplyVolumeConversion(input); }
            if (var.MeasurementType.Equals("Power")) { return ApplyPowerConversion(); }

            return input;
        }

        #region ValueConversion

        /// <summary>
        /// Input is in hPa. For example 1500 hPa gives 0.15 MPa, about 21.76 PSI, 1.5 bar or about
        /// 1.48 atm.
        /// </summary>
        private double ApplyAirPressureConversion(double input)
        {
            if (AirPressureUnitName.Equals("MPa")) { return input / 10000; }
            if (AirPressureUnitName.Equals("PSI")) { return input * 0.014503773773; }
            if (AirPressureUnitName.Equals("bar")) { return input * 0.001; }
            if (AirPressureUnitName.Equals("atm")) { return input * 0.000986923266716; }

            return input;
        }

        /// <summary>
        /// Input is in MPa, so hPa multiplies by 10000. For example 20 MPa gives 200000 hPa, about
        /// 2900.8 PSI, 200 bar or about 197.4 atm.
        /// </summary>
        private double ApplyFuelPressureConversion(double input)
        {
            if (FuelPressureUnitName.Equals("hPa")) { return input * 10000; }
            if (FuelPressureUnitName.Equals("PSI")) { return input * 145.03773773; }
            if (FuelPressureUnitName.Equals("bar")) { return input * 10; }
            if (FuelPressureUnitName.Equals("atm")) { return input * 9.86923266716; }

            return input;
        }

        private double ApplyTorqueConversion(double input)
        {
            // For example 400 Nm divided by 1.35582 gives about 295 lb-ft.
            if (TorqueUnitName.Equals("lb-ft")) { return input / 1.35582; }

            return input;
        }

        private double ApplyTemperatureConversion(double input)
        {
            // For example 90 °C gives 90 × 1.8 + 32 = 194 °F.
            if (TemperatureUnitName.Equals("°F")) { return (input * 1.8) + 32; }

            return input;
        }

        private double ApplyAirFlowConversion(double input)
        {
            // Input is in kg/h. For example 360 kg/h divided by 3.6 gives 100 g/s.
            if (AirFlowUnitName.Equals("g/s")) { return input / 3.6; }

            return input;
        }

        private double ApplyAirFuelConversion(double input)
        {
            // Input is lambda. For example 1.0 gives 14.7 and 0.85 gives about 12.5.
            if (AirFuelUnitName.Equals("AFR")) { return input * 14.7; }

            return input;
        }

        private double ApplySpeedConversion(double input)
        {
            // For example 100 km/h divided by 1.609344 gives about 62.1 mph.
            if (SpeedUnitName.Equals("mph")) { return input / 1.609344; }

            return input;
        }

        private double ApplyVolumeConversion(double input)
        {
            // Input is litres. For example 50 L gives about 13.2 US gallons or about 11.0 imperial
            // gallons.
            if (VolumeUnitName.Equals("gal (US)")) { return input * 0.26417205236; }
            if (VolumeUnitName.Equals("gal (Imp)")) { return input * 0.2199692483; }

            return input;
        }

        /// <summary>
        /// Ignores its gauge's own reading and computes power from the values captured in
        /// ApplyUnitConversionValue.
        /// </summary>
        private double ApplyPowerConversion()
        {
            double a;
            // From torque, 400 Nm at 5000 rpm gives 400 × 5000 / 7127 ≈ 280.6. Otherwise air mass
            // is used, so 800 kg/h × 0.347222 ≈ 277.8.
            if (PowerCalculationName.Equals("From Torque")) { a = (_torqueInternal * _engineSpeed) / 7127; }
            else { a = (_massAirFlow * 0.347222); }

            // This scales the bhp figure into the chosen unit. For example, 280.6 becomes about
            // 244 whp, 209 kW or 284.5 PS.
            if (PowerUnitName.Equals("whp")) { return a / 1.15; }
            if (PowerUnitName.Equals("kW")) { return a / 1.341; }
            if (PowerUnitName.Equals("PS")) { return a * 1.014; }

            return a;
        }


        #endregion

        //This function is called every so often from another thread.
        private byte[] ApplyByteOrder(byte[] input)
        {
            // Reverses the array it is given in place and returns that same array, so the caller's
            // array changes too. The read loop calls this right after its own Array.Reverse. On
            // AURIX the two reversals cancel and Convert sees the bytes in reply order, while on
            // PPC it sees them reversed.
            if (_lohi)
            {
                byte[] a = input;
                Array.Reverse(a);
                return a;
            }
            return input;
        }



        /// <summary>
        /// Stops file output but leaves the read loop and gauges running. Clearing the auto-start
        /// flag means a later manual start shows the adapter alert again when needed.
        /// </summary>
        public Task StopLogToFileAsync()
        {
            IsLogging = false;
            isAutoStartLogging = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts the loop on the thread pool without waiting for it, so the returned task
        /// completes before any connection is made.
        /// </summary>
        public Task StartAsync()
        {
            StartLogLoop();
            return Task.CompletedTask;
        }
        /// <summary>
        /// Stops both file output and the loop. Zeroing the attempt count also keeps StartLogLoop
        /// from retrying once the current pass ends.
        /// </summary>
        public Task StopAsync()
        {
            IsLogging = false;
            _isLogLooping = false;
            _loggingAttemptsLeft = 0;
            return Task.CompletedTask;
        }

        #region Logging internals


        /// <summary>
        /// Wraps StartLogLoopInternal in a retry loop of up to 3 attempts, serialized by the static
        /// semaphore. Callers do not wait on the returned task.
        /// </summary>
        private Task StartLogLoop()
        {
            return Task.Run(async () =>
            {
                // A loop still shutting down holds the semaphore, so a restart waits up to 3 s for
                // it to finish. A restart that cannot get it in time is dropped.
                if (_logLoopSem.Wait(3000))
                {
                    try
                    {
                        ConnectedCar = await _dCANService.GetConnectedCar();

                        // Network preference is switched before the adapter check, so that check
                        // runs on the network used for car communication.
                        await _networkPreferenceService.SetNetworkPreferenceForFlashingCommunication();

                        if (!UniFlashHelper.IsConnected(_devModeAccessor.GetEnetIp()))
                        {
                            //NO OBD -> just return. 
                            _isLogLooping = false;
                            await _userDialogs.AlertAsync(Localization.Resources.AppResources.Flash_Msg_PleaseConnectOBD, null, Localization.Resources.AppResources.Ok, default(CancellationToken?));
                            return;
                        }

                        // A fresh loop always starts without file output. Logging resumes only
                        // through StartLogToFileAsync or auto-start.
                        IsLogging = false;
                        _isLogLooping = true;

                        _loggingAttemptsLeft = 3;

                        // StartLogLoopInternal returns either after lowering the attempt count on
                        // a slot definition failure, which leads to a retry on a new connection,
                        // or after the read loop ends with _isLogLooping false, which ends this
                        // while.
                        while (_loggingAttemptsLeft > 0 && _isLogLooping)
                        {
                            await StartLogLoopInternal();
                        }
                    }
                    catch (Exception e)
                    {

                        // Any exception, such as an unsupported processor or no selected
                        // parameters, ends the loop without a retry.
                        _isLogLooping = false;
                        IsLogging = false;
                        _loggingAttemptsLeft = 0;
                        Logger.Error(e, "LogLoop unhandled exception");
                    }
                    finally
                    {
                        // Runs on every path so the flags read false and the semaphore is freed
                        // for the next StartLogLoop.
                        _isLogLooping = false;
                        IsLogging = false;
                        _loggingAttemptsLeft = 0;
                        _logLoopSem.Release();
                    }
                }
            });
        }

        /*
        * This section is for intercepting incoming value defitions, and checks if we need to revert to using a remote address instead of a simple id.
        */

        private ValueDefinition? Intercept(ValueDefinition val, UniFlashModuleInfo moduleInfo)
        {
            // Returns a copy that reads by RAM address (Id 0), by identifier, or by its own custom
            // address, or null when none applies. Callers drop the nulls.
            uint address1;
            //Can only potentially affect parameters with both an Id and an address, as we need to change from a ID to an address.
            if (LoggerDefinitions.TryFindAddress(moduleInfo, val.Type, out address1))
            {
                // An address found for a type outside this list does not fall through to the
                // identifier branch. It reaches the not-found log below and yields null.
                switch (val.Type)
                {
                    case GaugeTypes.ENGINE:
                    case GaugeTypes.LOAD_TARGET:
                    case GaugeTypes.LAMBDA_ACTUAL:
                    case GaugeTypes.FUEL_MASS:
                    case GaugeTypes.LAMBDA_TARGET:
                    case GaugeTypes.TORQUE_INTERNAL:
                    case GaugeTypes.AIR_MASS:
                    case GaugeTypes.RAIL_PRESSURE_ACTUAL:
                    case GaugeTypes.RAIL_PRESSURE_TARGET:
                    case GaugeTypes.CHARGE_AIR_TEMPERATURE:
                    case GaugeTypes.AIR_INTAKE_TEMPERATURE:
                    case GaugeTypes.IGNITION_ANGLE_CYL1:
                    case GaugeTypes.IGNITION_ANGLE_CYL2:
                    case GaugeTypes.IGNITION_ANGLE_CYL3:
                    case GaugeTypes.IGNITION_ANGLE_CYL4:
                    case GaugeTypes.IGNITION_ANGLE_CYL5:
                    case GaugeTypes.IGNITION_ANGLE_CYL6:
                    case GaugeTypes.THROTTLE_POSITION:
                    case GaugeTypes.GEAR:
                    case GaugeTypes.ENGINE_TEMPERATURE:
                    case GaugeTypes.LIMITER1:
                    case GaugeTypes.DESIRED_TORQUE_TRANS_INPUT:
                    case GaugeTypes.KNOCK_COUNTER:
                    case GaugeTypes.EGT_BEFORE_TURBINE:
                    case GaugeTypes.TIMING_CORRECTION_CYL_1:
                    case GaugeTypes.TIMING_CORRECTION_CYL_2:
                    case GaugeTypes.TIMING_CORRECTION_CYL_3:
                    case GaugeTypes.TIMING_CORRECTION_CYL_4:
                    case GaugeTypes.TIMING_CORRECTION_CYL_5:
                    case GaugeTypes.TIMING_CORRECTION_CYL_6:
                    case GaugeTypes.SPOOL_MODE:
                    case GaugeTypes.WG_POSITION:
                    case GaugeTypes.WG_POSITION_WITH_SPRING:
                    case GaugeTypes.WG_CONTROL_FINAL:
                    case GaugeTypes.WGDC_AFTER_PID:
                    case GaugeTypes.WGDC_AFTER_P:
                    case GaugeTypes.WGDC_AFTER_D:
                    case GaugeTypes.WGDC_AFTER_I:
                    case GaugeTypes.WG_TARGET_EXHAUST_FLOW:
                    case GaugeTypes.WG_DISTRIBUTION_FACTOR:
                    case GaugeTypes.PEDAL_POSITION:
                    case GaugeTypes.LAMBDA_STATUS:
                    case GaugeTypes.IGN_TIMING_AVG:
                    case GaugeTypes.EGT_BEFORE_KAT_MODEL:
                    case GaugeTypes.RATIO_REF_KNOCK_CONTROL:
                    case GaugeTypes.LONG_FUEL_TRIM:
                    case GaugeTypes.SHORT_FUEL_TRIM:
                    case GaugeTypes.F_OCTAN_FACTOR:
                    case GaugeTypes.BURBLE_STATUS:
                    case GaugeTypes.VEHICLE_SPEED:
                    case GaugeTypes.FUEL_TANK_LVL:
                    case GaugeTypes.TARGET_ENGINE_TEMPERATURE:
                    case GaugeTypes.INTERCOOLER_COOLANT_VOLUME_FLOW:
                    case GaugeTypes.STATUS_USECASE_ANTR:
                    case GaugeTypes.ENGINE_OIL_TEMPERATURE:
                    case GaugeTypes.VVT_VALVETRONIC_POSITION:
                    case GaugeTypes.VVT_VALVETRONIC_SETPOINT:
                    case GaugeTypes.EXHAUST_VANOS_SETPOINT:
                    case GaugeTypes.INTAKE_VANOS_SETPOINT:
                    case GaugeTypes.EXHAUST_VANOS_POSITION:
                    case GaugeTypes.INTAKE_VANOS_POSITION:
                    case GaugeTypes.MAP_SWITCH:
                    case GaugeTypes.BURBLE_AGGRES_LEVEL_CUSTOM:
                    case GaugeTypes.BOOST_PRE_TB:
                    case GaugeTypes.BOOST_INTAKE_MANIFOLD:
                    case GaugeTypes.BOOST_TARGET_PRESSURE:
                    case GaugeTypes.BOOST_DELTA:
                    case GaugeTypes.BOOST_REQ_MAX:
                    case GaugeTypes.BOOST_BEFCMPR:
                    case GaugeTypes.BOOST_PP:
                    case GaugeTypes.BOOST_IP:
                    case GaugeTypes.BOOST_DP:
                    case GaugeTypes.BOOST_CMPRGRA:
                    case GaugeTypes.BOOST_DIFCRTNPP:
                    case GaugeTypes.BOOST_DIF_GRADIANT:
                    case GaugeTypes.BOOST_PPLIM:
                    case GaugeTypes.BOOST_FADEDYN:
                    case GaugeTypes.BOOST_MF_EX:
                    case GaugeTypes.BOOST_TURBINE_POWER_AFTER_PID:
                    case GaugeTypes.BOOST_TURBINE_POWER_COMPR_MAP:
                    case GaugeTypes.INJECTION_DELIVERY_TIME:
                    case GaugeTypes.INJECTION_STATUS:
                    case GaugeTypes.INJECTION_MASS_FLOW:
                    case GaugeTypes.INJECTION_MAX_MASS_FLOW:
                    case GaugeTypes.INJECTION_HPFP_MASS_FLOW:
                    case GaugeTypes.INJECTION_HIGH_PRESSURE_MASS_FLOW:
                    case GaugeTypes.INJECTION_CURRENT_SINGLE_DURATION:
                    case GaugeTypes.INJECTION_MAX_SINGLE_DURATION:
                    case GaugeTypes.BOOST_MAF_CORRECTED:
                    case GaugeTypes.BOOST_CHARGE_FACTOR_RATIO:
                    case GaugeTypes.BOOST_AMBIENT:
                    case GaugeTypes.BOOST_EXAUST_MANIFOLD:
                    case GaugeTypes.LOAD_ACTUAL:
                    case GaugeTypes.LOAD_TARGET_FROM_MD:
                    case GaugeTypes.LOAD_DELTA:
                    case GaugeTypes.LOAD_MAX_TARGET:
                    case GaugeTypes.LOAD_LIMIT_INDEX:
                    case GaugeTypes.LOAD_LIMIT_FADE_FACTOR:
                    case GaugeTypes.LOAD_LIMIT_CONDENSATION:
                    case GaugeTypes.LOAD_LIMIT_BOOST:
                    case GaugeTypes.LOAD_LIMIT_MAX:
                    case GaugeTypes.LOAD_LIMIT_EKP:
                    case GaugeTypes.LOAD_LIMIT_IGN_DELAY:
                    case GaugeTypes.LOAD_LIMIT_EGT:
                    case GaugeTypes.LOAD_LIMIT_OPF:
                    case GaugeTypes.LOAD_LIMIT_FUEL:
                    case GaugeTypes.INJECTION_TORQUE_LIMIT_STATUS:
                    case GaugeTypes.POWER_INTERNAL:
                    case GaugeTypes.AMBIENT_AIR_TEMPERATURE:
                    case GaugeTypes.EXHAUST_FLAP_STATUS:
                    case GaugeTypes.EXHAUST_FLAP_DUTY_CYCLE:
                    case GaugeTypes.MAX_COOLING_STATUS:
                    case GaugeTypes.ANTILAG_STATUS:
                    case GaugeTypes.ANTILAG_IS_STATIONARY:
                    case GaugeTypes.ANTILAG_SHUTDOWN_REASON:
                        {
                            //We use address specified in the LoggerDefinition json file and the special LoggerLogic logic. 
                            Logger.Info("Logger item '{valLabel}' has address '0x{Addr}'", val.Label, address1.ToString("X4"));
                            // Id 0 marks the value as address-read, so the grouping step puts it
                            // into a memory block and the identifier step skips it.
                            return new ValueDefinition(val.Type, 0, address1, val.Length, val.Unit, val.Label, val.Convert, val.MeasurementType, val.DisplayPrecision, val.Precision, false);
                        }
                    default:
                        break;
                }
            }
            //If no address was found, we check if the standard VD can be used.
            else if (val.Id.HasValue)
            {
                // Reached only when no address was found, so the copy keeps its identifier and
                // takes the address1 out value left by the failed lookup.
                Logger.Info("Found ID 'd{val.Id}' for logger item '{valLabel}'!", val.Id, val.Label);
                return new ValueDefinition(val.Type, val.Id, address1, val.Length, val.Unit, val.Label, val.Convert, val.MeasurementType, val.DisplayPrecision, val.Precision, false);
            }
            //Custom values are mostly VDs that are not defined on the vehicle yet.
            else if ((val.Type >= GaugeTypes.CUSTOM1 && val.Type <= GaugeTypes.CUSTOM40) || (val.Type >= GaugeTypes.CUSTOM41 && val.Type <= GaugeTypes.CUSTOM100))
            {
                // Custom types use the address stored in their own definition, read as a memory
                // block just like a found address.
                Logger.Info("CUSTOM logger item '{valLabel}' using address '0x{val.Address1}'", val.Label, val.Address1.ToString("X4"));
                return new ValueDefinition(val.Type, 0, val.Address1, val.Length, val.Unit, val.Label, val.Convert, val.MeasurementType, val.DisplayPrecision, val.Precision, false);
            }
            // The log shows bytes 3 and 4 of swflId as one hex word and bytes 5 to 7 as separate
            // numbers.
            Logger.Info("Could not find logger item '{valLabel}' Ram Address for {swflid}, {major}, {minor}, {patch}!", val.Label, ((moduleInfo.ModuleInfo.swflId[3] << 8) + moduleInfo.ModuleInfo.swflId[4]).ToString("X4"), moduleInfo.ModuleInfo.swflId[5], moduleInfo.ModuleInfo.swflId[6], moduleInfo.ModuleInfo.swflId[7]);
            return null;
        }



        /// <summary>
        /// Connects, checks the car, builds the per-module read layout, defines it in each module's
        /// identifier slot and then reads and parses that slot until _isLogLooping turns false. It
        /// returns early with one fewer attempt when a slot definition fails.
        /// </summary>
        private async Task StartLogLoopInternal()
        {
            // The connection is disposed when this method returns, so every retry from
            // StartLogLoop opens a new one.
            using var carConnection = await _carConnectionService.Connect("LoggerService", false);
            carConnection.Handler.Initialize(global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, false, true);

            //Getting the type of moduleIDs we should use                   
            ConnectedCar = await _dCANService.GetConnectedCar();
            if (ConnectedCar.DualEcus || FakeDualEcuLogging)
                HasDualEcus = true;

            // The module is read live and its fingerprint compared with the stored car, so values
            // cannot be logged against the wrong car's definitions.
            var moduleInfo = await RenvaTorHelper.ReadVehicleInternal(_userDialogs, global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER, ConnectedCar?.GetFallbackSgbdIndex(), false, true, false);
            if (ConnectedCar.Fingerprint != moduleInfo.Fingerprint)
            {
                Logger.Info("Detected fingerprint mismatch. Expected: \"" + ConnectedCar.Fingerprint + "\" current \"" + moduleInfo.Fingerprint + "\"");
                await _userDialogs.AlertAsync(Localization.Resources.AppResources.Logger_Cannot_StartLog_VinMismatch, null, Localization.Resources.AppResources.Ok, default(CancellationToken?));
                await StopAsync();
                return;
            }

            // Only PPC and AURIX pass the check below. The choice sets _lohi, which controls how
            // address-read bytes are ordered before Convert.
            if (ConnectedCar.EcuArchitecture == "PPC") { Logger.Info("PPC detected, using HILO byte order."); _lohi = false; }
            if (ConnectedCar.EcuArchitecture == "AURIX") { Logger.Info("Aurix detected, using LOHI byte order."); _lohi = true; }

            if (ConnectedCar.EcuArchitecture != "AURIX" && ConnectedCar.EcuArchitecture != "PPC")
            {
                Logger.Info("  Error, unsupported processor type. Only PPC and Aurix are supported.Type: {type}", moduleInfo.ModuleInfo.processorType);
                throw new Exception("  Error, unsupported processor type. Only PPC and Aurix are supported. Type: " + moduleInfo.ModuleInfo.processorType);
            }

            // The module preference decides whether the slave counts as logged and which modules
            // the dual-ECU list holds.
            var loggerConfiguration = await _loggerPreferenceService.GetConfiguration();

            var moduleLoggingPref = loggerConfiguration.ModuleLoggingPreference;

            // A module is logged only when the saved options select at least one of its
            // parameters, and MasterOnly excludes the slave even when it has selections.
            _isLoggingMaster = GetCurrentCustomOptions(ConnectedCar.VIN, global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER).Count() >= 1;
            _isLoggingSlave = GetCurrentCustomOptions(ConnectedCar.VIN, global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE).Count() >= 1 && moduleLoggingPref != ModuleLoggingPreferenceType.MasterOnly;

            // This count must equal the number of modules in a pass's results before a row is
            // written. With both modules logged, a row needs a good read from each one in the same
            // pass.
            _numberOfLoggedModules = 0;
            if (_isLoggingMaster) { _numberOfLoggedModules += 1; }
            if (_isLoggingSlave) { _numberOfLoggedModules += 1; }

            if (!_isLoggingMaster && !_isLoggingSlave)
            {
                Logger.Info("  Error, No logging parameters were selected");
                throw new Exception("  Error, No logging parameters were selected");
            }

            //Handling of the modules to log to support multiple setups
            if (this.HasDualEcus)
            {
                // Fake mode lists DME_MASTER twice. Since the loop keys its dictionaries by
                // module, the second entry reuses the first one's entries.
                if (FakeDualEcuLogging) // USED FOR TESTING, should NEVER BE ACTIVE IN STABLE VERSIONS
                {
                    ModuleIds = new List<ModuleIds>
                        {
                            global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER,
                            global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER
                        };
                }
                else
                {
                    // Both, SlaveOnly and MasterOnly map to their module lists, and any other
                    // value falls back to master only.
                    switch (moduleLoggingPref)
                    {
                        case ModuleLoggingPreferenceType.Both:
                            ModuleIds = new List<ModuleIds>
                            {
                                global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER,
                                global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE
                            };
                            break;
                        case ModuleLoggingPreferenceType.SlaveOnly:
                            ModuleIds = new List<ModuleIds>
                            {
                                global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE
                            };
                            break;
                        case ModuleLoggingPreferenceType.MasterOnly:
                        default:
                            ModuleIds = new List<ModuleIds>
                            {
                                global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER
                            };
                            break;
                    }
                }
            }
            else
            {
                ModuleIds = new List<ModuleIds>
                {
                    global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER
                };
            }

            // Some cars don't support all log params, if they are not supported exclude them1
            if (ConnectedCar.IsB4X() == false && ConnectedCar.IsS63() == false)
            {
                // Cars other than B4X and S63 get an empty exclusion list. This replaces the field
                // for the life of the service, so the default cylinder exclusions stop applying
                // after such a car has been seen.
                this.excludedVars = new List<GaugeTypes> { };
            }

            // Per-module layout built below. The address start list and block length list describe
            // memory blocks, the identifier list and identifier length list describe identifiers,
            // and the last list holds a 1 for each identifier.
            var currentCustomOptions = new ConcurrentDictionary<ModuleIds, IEnumerable<string>>();

            var ecuValuesList = new ConcurrentDictionary<ModuleIds, ValueDefinition[]>();
            var moduleLoggerValuesAddRamAddrGroupedByBlockMax128 = new ConcurrentDictionary<ModuleIds, List<List<ValueDefinition>>>();

            var ecuValuesForAddressesAddr = new ConcurrentDictionary<ModuleIds, List<uint>>();
            var ecuValuesListBytesLengthAddr = new ConcurrentDictionary<ModuleIds, List<ushort>>();
            var ecuValuesListBytesLengthLen = new ConcurrentDictionary<ModuleIds, List<uint>>();
            var ecuValuesListBytesLengthMul = new ConcurrentDictionary<ModuleIds, List<byte>>();
            var ecuValuesListBytesMuliplicer = new ConcurrentDictionary<ModuleIds, List<byte>>();

            // Set true when the pedal value is added as an identifier and false when it is added
            // as a memory address. The parser uses it to know where the pedal bytes sit in the
            // reply.
            var autoCheckValueParameterUsesAddress = false;
            // First throws if the repository has no PEDAL_POSITION definition. Intercept may
            // return null for it, and then no module is chosen for the auto-start check.
            var autoCheckVal = Intercept(_valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN).First(x => x.Type == GaugeTypes.PEDAL_POSITION), moduleInfo);
            // Remains None when Intercept gave null, so no module carries the pedal value and
            // auto-start never fires.
            var autoCheckValModule = global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.None;


            // Reset before the modules are added, so StartLogToFileAsync waits for a complete
            // rebuild.
            _headerOrganizationList = new List<ValueDefinition>();
            _currentLogLoopVals = new ConcurrentDictionary<ModuleIds, ValueDefinition[]>();
            foreach (var moduleId in this.ModuleIds)
            {

                //If we were unable to query this module, just don't add it to the log. It will be an empty group and cause issues later if we try and query it anyhow.
                if (NotLoggingModule(moduleId))
                    continue;

                // The pedal value is attached to the first module actually logged, which is the
                // master when both are logged.
                if (autoCheckVal != null && autoCheckValModule == global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.None)
                {
                    autoCheckValModule = moduleId;
                }
                Logger.Info("Configuring ValueDefinitions for module [{0}]...", moduleId);
                // These option strings are module-specific labels taken from the saved settings.
                // They filter which definitions this module logs.
                currentCustomOptions.TryAdd(moduleId, GetCurrentCustomOptions(ConnectedCar.VIN, moduleId));

                // A definition is kept when any selected option contains its module label,
                // ignoring case. It is then checked against the exclusions, mapped through
                // Intercept, unit-named and sorted by label. This sorted order is the identifier
                // order used both for the slot definition and for parsing.
                ecuValuesList.TryAdd(moduleId,
                    _valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN)
                    .Select(val => UpdateValueDefinitionWithModuleName(val, moduleId))
                    .Where(val =>
                        (currentCustomOptions[moduleId].Any((string x) => x.Contains(val.Label, System.StringComparison.InvariantCultureIgnoreCase)))
                    )
                    .Where(val => !excludedVars.Contains(val.Type))
                    .Select(val => Intercept(val, moduleInfo))
                    .Where(val => val != null)
                    .Select(val => ApplyUnitConversionName(val))
                    .OrderBy(val => val.Label)
                    .ToArray()
                );


                _currentLogLoopVals.TryAdd(moduleId, ecuValuesList[moduleId]);
                // The merged list is resorted by label after each module, so the header mixes both
                // modules' columns by label.
                _headerOrganizationList = (_headerOrganizationList.Concat(_currentLogLoopVals[moduleId])).OrderBy((ValueDefinition v) => v.Label).ToList();

                // Only address-read values with a nonzero address are grouped, in spans of up to
                // 128 bytes from each group's first address. Identifier values are handled
                // separately below.
                moduleLoggerValuesAddRamAddrGroupedByBlockMax128.TryAdd(moduleId, CreateGroups(ecuValuesList[moduleId].Where(val => val.Id.HasValue == false || (val.Id.HasValue == true && val.Id.Value == 0)).Where(val => val.Address1 != 0).ToArray(), 128, moduleId));

                var ecuValuesForAddresses1 = new List<uint>();
                var ecuValuesListBytesLength1 = new List<ushort>();
                var ecuValuesListBytesLength2 = new List<uint>();
                var ecuValuesListBytesLength3 = new List<byte>();
                var ecuValuesListBytesLength4 = new List<byte>();
                foreach (var group in moduleLoggerValuesAddRamAddrGroupedByBlockMax128[moduleId])
                {
                    // Block layout for the slot. For example, 0x1000 with length 2 and 0x1004 with
                    // length 4 give start 0x1000 and length 0x1007 − 0x1000 + 1 = 8. The read loop
                    // recomputes this same layout to slice the reply.
                    var startAddress = (uint)group.Min((ValueDefinition x) => x.Address1);
                    var blockLen = (byte)(group.Max((ValueDefinition x) => x.Address1 + x.Length - 1) - startAddress + 1);
                    ecuValuesForAddresses1.Add(startAddress);
                    Logger.Info("Module [{0}] has added [0x{1}] bytes from [0x{2}] address", moduleId, blockLen.ToString("X2"), startAddress.ToString("X4"));
                    ecuValuesListBytesLength2.Add(blockLen);
                }
                ValueDefinition[] array = ecuValuesList[moduleId];
                foreach (ValueDefinition valueDefinition in array)
                {
                    // Identifiers are added in the label order of the definitions, and the parser
                    // below walks _currentLogLoopVals in that same order.
                    if (valueDefinition.Id.HasValue && valueDefinition.Id.Value != 0)
                    {
                        ecuValuesListBytesLength1.Add((ushort)valueDefinition.Id.Value);
                        ecuValuesListBytesLength3.Add((byte)valueDefinition.Length);
                        ecuValuesListBytesLength4.Add(1);
                        Logger.Info("added '0x{ValueId}' id", valueDefinition.Id.Value.ToString("X2"));
                    }
                    else if (valueDefinition.Id.HasValue)
                    {
                        Logger.Info("Not adding id for [{ValueType}], [{ValueId}] is invalid", valueDefinition.Type.ToString(), valueDefinition.Id.Value.ToString("X2"));
                    }
                    else
                    {
                        Logger.Info("Not adding id for [{ValueType}], Id missing", valueDefinition.Type.ToString());
                    }
                }

                // The pedal value is appended after this module's own values, either at the end of
                // the identifier list or at the end of the block list.
                if (moduleId == autoCheckValModule)
                {
                    Logger.Info("Adding AutoStartChecker for module [{0}]", moduleId);
                    if (autoCheckVal.Id.HasValue && autoCheckVal.Id.Value != 0)
                    {
                        ecuValuesListBytesLength1.Add((ushort)autoCheckVal.Id.Value);
                        ecuValuesListBytesLength3.Add((byte)autoCheckVal.Length);
                        ecuValuesListBytesLength4.Add(1);
                        Logger.Info("added '0x{AutoStartCheckValIdVal}' id for auto-start", autoCheckVal.Id.Value.ToString("X2"));
                        autoCheckValueParameterUsesAddress = true;
                    }
                    else
                    {
                        // Added as one more memory block, so its bytes follow the grouped blocks
                        // in the reply.
                        ecuValuesForAddresses1.Add(autoCheckVal.Address1);
                        ecuValuesListBytesLength2.Add((byte)autoCheckVal.Length);
                        autoCheckValueParameterUsesAddress = false;
                        Logger.Info("added '0x{AutoStartCheckValAddr1}' address for auto-start", autoCheckVal.Address1.ToString("X4"));
                    }
                }
                else
                {
                    Logger.Info("Skipping AutoStartChecker for module [{0}]", moduleId);
                }
                
                // TryAdd does nothing for a key that is already present, so in fake dual mode the
                // second DME_MASTER entry keeps the first one's lists.
                ecuValuesForAddressesAddr.TryAdd(moduleId, ecuValuesForAddresses1);
                ecuValuesListBytesLengthLen.TryAdd(moduleId, ecuValuesListBytesLength2);
                ecuValuesListBytesLengthAddr.TryAdd(moduleId, ecuValuesListBytesLength1);
                ecuValuesListBytesLengthMul.TryAdd(moduleId, ecuValuesListBytesLength3);
                ecuValuesListBytesMuliplicer.TryAdd(moduleId, ecuValuesListBytesLength4);

                Logger.Info("ValueDefinitions on module [{0}] are ready", moduleId);
            }

            var moduleLastEventTimestamp = new ConcurrentDictionary<ModuleIds, DateTime>();             // Used for calculating the sampling interval and the 'If no read data in last 15s, trigger dialog error and exit'
            var moduleLastSuccesfulQueryMade = new ConcurrentDictionary<ModuleIds, DateTime>();         // Used for deciding how gauges are updated
            var moduleLastValidBlockTimestamp = new ConcurrentDictionary<ModuleIds, DateTime>();        // Used to calculate the age in ms from last succesful readout

            foreach (var moduleId in this.ModuleIds)
            {
                //If we were unable to query this module, just don't add it to the log. It will be an empty group and cause issues later if we try and query it anyhow.
                if (NotLoggingModule(moduleId))
                    continue;

                Logger.Info("Configuring DDDI and timestamps for module [{0}]...", moduleId);
                // Each module is selected in turn so its own slot can be cleared and redefined.
                // Memory blocks are defined before identifiers, which is the order the parser
                // expects in replies.
                carConnection.Handler.Initialize(moduleId, false, false);
                carConnection.Handler.DynamicallyDefineDataIdentifier_clearDynamicallyDefinedDataIdentifier((ushort)DDDI_SlotId);
                if (ecuValuesForAddressesAddr[moduleId].Count > 0)
                {
                    if (carConnection.Handler.DynamicallyDefineDataIdentifier_defineByMemoryAddress((ushort)DDDI_SlotId,
                            ecuValuesForAddressesAddr[moduleId].ToArray(),
                            ecuValuesListBytesLengthLen[moduleId].ToArray(), UDS_AddressFormat.NoAddressOrLenghtFormatId) !=
                        global::DiagProtocolInterface.UDS_BMW.UDS_ErrorCodes.UDS_NRC_NONE)
                    {
                        Logger.Info("\n Could not DynamicallyDefineDataIdentifier_defineByMemoryAddress module, exiting");
                        Logger.Info("\n Failed to add addresses: {theaddress}", JsonConvert.SerializeObject(ecuValuesForAddressesAddr[moduleId]));
                        // The pre-decrement both lowers the retry budget and logs the new count.
                        // After returning, StartLogLoop retries only while attempts remain.
                        Logger.Info("\n Logging attempts left: [ " + --_loggingAttemptsLeft + " ] / 3");
                        return;
                    }
                    Logger.Info("\n DynamicallyDefineDataIdentifier_defineByMemoryAddress module, OK");
                }

                if (ecuValuesListBytesLengthAddr[moduleId].Count > 0)
                {
                    if (carConnection.Handler.DynamicallyDefineDataIdentifier_defineByIdentifier((ushort)DDDI_SlotId,
                            ecuValuesListBytesLengthAddr[moduleId].ToArray(), ecuValuesListBytesMuliplicer[moduleId].ToArray(), ecuValuesListBytesLengthMul[moduleId].ToArray())
                        != UDS_ErrorCodes.UDS_NRC_NONE)
                    {
                        Logger.Info("\n Could not DynamicallyDefineDataIdentifier_defineByIdentifier module, exiting");
                        Logger.Info("\n Failed to add IDs: {theid}", JsonConvert.SerializeObject(ecuValuesListBytesMuliplicer[moduleId]));
                        Logger.Info("\n Logging attempts left: [ " + --_loggingAttemptsLeft + " ] / 3");
                        return;
                    }
                    Logger.Info("\n DynamicallyDefineDataIdentifier_defineByIdentifier module, OK");
                };

                // All three timestamps start now, so the first read's gap and the 15 s timeout
                // count from the end of setup.
                moduleLastEventTimestamp.TryAdd(moduleId, DateTime.Now);
                moduleLastSuccesfulQueryMade.TryAdd(moduleId, DateTime.Now);
                moduleLastValidBlockTimestamp.TryAdd(moduleId, DateTime.Now);
                Logger.Info("DDDI and timestamps on module [{0}] are ready", moduleId);

            }

            // Gauges get a true flag at most about every 150 ms per module and false otherwise.
            // For example, good reads at 60, 120 and 180 ms after the last flagged one give false,
            // false and true.
            int blockTimerThresholdMS = 150;
            // Counts every successful read across all modules and is never reset during the loop.
            // It is written as the third column, and a value of 1 marks the very first record.
            int fileLastWriteTimerRecordsCount = 0;
            // Time of the last flush, used to force a write after 8 s even with fewer than 30
            // rows.
            DateTime fileLastWriteTimer = DateTime.Now;
            List<string> logLines = new List<string>();
            while (_isLogLooping)
            {
                var stopwatch = Stopwatch.StartNew();

                var timestamp = DateTime.Now;
                var moduleBlockValues        = new ConcurrentDictionary<ModuleIds, ConcurrentDictionary<ValueDefinition, double>>();

                // Starts as the last module so the first module in the list is always selected on
                // the first pass. With [DME_MASTER, DME_SLAVE], the handler switches to each
                // module in turn on every pass.
                var moduleIdToQueryLast = this.ModuleIds.Last();

                foreach (var moduleId in this.ModuleIds)
                {
                    //If we were unable to query this module, just don't add it to the log. It will be an empty group and make the logic think we're logging for a module we don't have.
                    if (NotLoggingModule(moduleId))
                        continue;

                    // Timestamps of module handling - last attemps
                    
                    if ((DateTime.Now - moduleLastEventTimestamp[moduleId]).TotalMilliseconds >= samplingIntervalMS)
                    {
                        // Both are filled by the read. responseEcuId must equal the module asked,
                        // so a late reply from the other module is treated as a failure.
                        uint blockLength = 0;
                        uint responseEcuId = 0;
                        if (moduleIdToQueryLast != moduleId)
                            carConnection.Handler.Initialize(moduleId, true, false);

                        carConnection.Handler.SetMaxWaitingTimeMilliSeconds(maxWaitingTimeMilliSeconds);
                        byte[] readBytes;
                        if ((carConnection.Handler.ReadDataByIdentifier(DDDI_SlotId, out readBytes, ref blockLength, ref responseEcuId, true) == UDS_ErrorCodes.UDS_NRC_NONE)
                            && ((ModuleIds)responseEcuId == moduleId))
                        {
                            // Updated only on success, so a failing module is retried on every
                            // pass and the 15 s timeout measures time since its last good reply.
                            moduleLastEventTimestamp.AddOrUpdate(moduleId, DateTime.Now, (ModuleIds key, DateTime oldvalue) => DateTime.Now);
                            fileLastWriteTimerRecordsCount++;

                            // We query each module one at a time, alternating,
                            // so the "most recent" timestamp for the block is the one
                            // used for all the blocks

                            var previousLastSuccesQuery = timestamp - moduleLastSuccesfulQueryMade[moduleId];
                            
                            // The parser works on this copy of the reply, slicing it by a running
                            // offset.
                            var readBytes2 = new byte[readBytes.Length];
                            Array.Copy(readBytes, readBytes2, readBytes.Length);
                            ConcurrentDictionary<ValueDefinition, double> values = new ConcurrentDictionary<ValueDefinition, double>();

                            UInt32 byteStartIndex = 0;
                            foreach (List<ValueDefinition> valueDefinitions in moduleLoggerValuesAddRamAddrGroupedByBlockMax128[moduleId])
                            {
                                // Recomputes the same start and length as the setup loop from the
                                // same groups, so the slices line up with the defined blocks.
                                var minAddress1 = (UInt32)valueDefinitions.Min((ValueDefinition x) => x.Address1);
                                var blockLen1 = (byte)(valueDefinitions.Max((ValueDefinition x) => x.Address1 + x.Length - 1) - minAddress1 + 1);

                                byte[] readBytes1 = new byte[blockLen1];
                                // The response holds the address blocks first, in group order,
                                // each blockLen1 bytes long. byteStartIndex carries on past them
                                // and an address-based auto-start value into the identifier
                                // values and then an identifier-based auto-start value, so
                                // this read order must match the order the slot was defined in.
                                Array.Copy(readBytes2, byteStartIndex, readBytes1, 0, blockLen1);
                                // Advances past this block. After the last block the offset points
                                // at either the address-read pedal bytes or the first identifier
                                // value.
                                byteStartIndex += blockLen1;

                                foreach (ValueDefinition valueDefinition in valueDefinitions)
                                {
                                    byte[] byteBlock = new byte[valueDefinition.Length];
                                    // Offset inside the block is the value's address minus the
                                    // block start. For example, a value at 0x1004 in a block from
                                    // 0x1000 takes bytes 4 to 7.
                                    Array.Copy(readBytes1, (int)(valueDefinition.Address1 - minAddress1), byteBlock, 0, valueDefinition.Length);
                                    Array.Reverse(byteBlock);
                                    byteBlock = ApplyByteOrder(byteBlock);

                                    double valueDefinition2 = valueDefinition.Convert(byteBlock);
                                    valueDefinition2 = ApplyUnitConversionValue(valueDefinition, valueDefinition2);
                                    // The gauge gets the display precision and the log gets the
                                    // stored precision. For example 12.3456 with display 1 and
                                    // precision 2 shows 12.3 and logs 12.35.
                                    double rounded = Math.Round(valueDefinition2, valueDefinition.DisplayPrecision);
                                    valueDefinition2 = Math.Round(valueDefinition2, valueDefinition.Precision);

                                    Array.Reverse(byteBlock);
                                    values.TryAdd(valueDefinition, valueDefinition2);

                                    if (previousLastSuccesQuery.TotalMilliseconds >= blockTimerThresholdMS)
                                    {
                                        _gaugesService?.UpdateGaugeValue(valueDefinition.Type, moduleId, (decimal)rounded, true);
                                    }
                                    else
                                    {
                                        _gaugesService?.UpdateGaugeValue(valueDefinition.Type, moduleId, (decimal)rounded, false);
                                    }

                                }
                            }

                            // Remembers where the address-read pedal bytes start before the offset
                            // skips them to reach the identifier values.
                            UInt32 autoCheckByteStartIndex = byteStartIndex;
                            if (moduleId == autoCheckValModule && !autoCheckValueParameterUsesAddress)
                            {
                                byteStartIndex += autoCheckVal.Length;
                            }

                            var valueDefinitionArray = _currentLogLoopVals[moduleId];
                            for (int i = 0; i < valueDefinitionArray.Length; ++i)
                            {
                                var val = valueDefinitionArray[i];
                                // Identifier values sit in the reply in label order after the
                                // blocks. Unlike the address path, they get only one reversal and
                                // no ApplyByteOrder, whatever the architecture.
                                if (val.Id.HasValue && val.Id.Value != 0)
                                {
                                    byte[] byteBlock = new byte[val.Length];
                                    Array.Copy(readBytes2, byteStartIndex, byteBlock, 0, (int)val.Length);
                                    byteStartIndex += val.Length;

                                    // For some reason we need to reverse the order again, no idea why really...?
                                    Array.Reverse(byteBlock);
                                    double valueDefinition2 = val.Convert(byteBlock);
                                    valueDefinition2 = ApplyUnitConversionValue(val, valueDefinition2);
                                    double rounded = Math.Round(valueDefinition2, val.DisplayPrecision);
                                    valueDefinition2 = Math.Round(valueDefinition2, val.Precision);
                                    Array.Reverse(byteBlock);
                                    values.TryAdd(val, valueDefinition2);

                                    if (previousLastSuccesQuery.TotalMilliseconds >= blockTimerThresholdMS)
                                    {
                                        _gaugesService?.UpdateGaugeValue(val.Type, moduleId, (decimal)rounded, true);
                                    }
                                    else
                                    {
                                        _gaugesService?.UpdateGaugeValue(val.Type, moduleId, (decimal)rounded, false);
                                    }
                                }
                            }

                            // The identifier-path pedal bytes come last in the reply, after every
                            // identifier value, because they were appended to the end of the
                            // identifier list.
                            if (moduleId == autoCheckValModule)
                            {
                                if (autoCheckValueParameterUsesAddress)
                                {
                                    if (autoCheckVal.Id.HasValue && autoCheckVal.Id.Value != 0)
                                    {
                                        byte[] array = new byte[autoCheckVal.Length];
                                        Array.Copy(readBytes2, (int)byteStartIndex, array, 0, (int)autoCheckVal.Length);
                                        byteStartIndex += autoCheckVal.Length;
                                        Array.Reverse(array);
                                        // The pedal value is rounded before its unit conversion is
                                        // applied. CheckAutoStart is async void and runs without
                                        // the loop waiting for it.
                                        double pedalValue = Math.Round(autoCheckVal.Convert(array), autoCheckVal.Precision);
                                        pedalValue = ApplyUnitConversionValue(autoCheckVal, pedalValue);
                                        CheckAutoStart(autoCheckVal, autoCheckVal, pedalValue);
                                    }
                                }
                                else
                                {
                                    // When the pedal value comes by memory address, it was
                                    // appended to the address list after the grouped blocks, so
                                    // its bytes are read from just after those blocks.
                                    byte[] array = new byte[autoCheckVal.Length];
                                    Array.Copy(readBytes2, (int)autoCheckByteStartIndex, array, 0, (int)autoCheckVal.Length);
                                    byteStartIndex += autoCheckVal.Length;
                                    Array.Reverse(array);
                                    array = ApplyByteOrder(array);
                                    double pedalValue = Math.Round(autoCheckVal.Convert(array), autoCheckVal.Precision);
                                    pedalValue = ApplyUnitConversionValue(autoCheckVal, pedalValue);
                                    CheckAutoStart(autoCheckVal, autoCheckVal, pedalValue);
                                }
                            }

                            // Only reset once the 150 ms threshold has passed, which is what
                            // spaces out the true flags sent to the gauges.
                            if (previousLastSuccesQuery.TotalMilliseconds >= blockTimerThresholdMS)
                            {
                                moduleLastSuccesfulQueryMade.AddOrUpdate(moduleId, DateTime.Now, (ModuleIds key, DateTime oldvalue) => DateTime.Now);
                            }


                            // The pass start time must not be earlier than the file start. A file
                            // opened in the middle of a pass gets its first row from the next
                            // pass.
                            if (this.IsLogging && (_currentLoggingStarted <= timestamp))
                            {
                                // On the very first record the previous time equals the current
                                // one, giving a delta of 0. Otherwise the stored previous block
                                // time is kept.
                                DateTime tmpPreviousTimestamp = fileLastWriteTimerRecordsCount <= 1 ? timestamp : moduleLastValidBlockTimestamp[moduleId];
                                moduleLastValidBlockTimestamp.AddOrUpdate(moduleId, tmpPreviousTimestamp, (ModuleIds key, DateTime oldvalue) => tmpPreviousTimestamp);
                                _logTimeStamp = (long)(timestamp - this._currentLoggingStarted).TotalMilliseconds;        // Time from start of log, in ms
                                // Epoch mode replaces the elapsed time with the current Unix time
                                // in milliseconds.
                                if (TimeStampUnitName.Equals("Epoch")) { _logTimeStamp = DateTimeOffset.Now.ToUnixTimeMilliseconds(); }    // Time, in ms, since 1.1.1970

                                // For example, a previous valid block 100 ms before this pass
                                // gives a delta of 100.
                                _logDeltaTimeStamp = (int)(timestamp - moduleLastValidBlockTimestamp[moduleId]).TotalMilliseconds;      // Time from previous valid block to this one, in ms
                                // Only the values from this pass are stored, and moduleBlockValues
                                // is new each pass, so rows never mix passes.
                                moduleBlockValues.AddOrUpdate(moduleId, values, (ModuleIds key, ConcurrentDictionary<ValueDefinition, double> oldvalue) => values);

                                moduleLastValidBlockTimestamp.AddOrUpdate(moduleId, timestamp, (ModuleIds key, DateTime oldvalue) => timestamp);
                            }
                        }
                        else
                        {
                            // A single failure is only logged. The module is retried on the next
                            // pass.
                            Logger.Error("could not execute query successfully");
                            // Probably a timeout? Stop query and thow error if it's been more than 15s since last received data
                            if ((DateTime.Now - moduleLastEventTimestamp[moduleId]).TotalSeconds > 15)
                            {
                                // Stopping here still lets the current pass finish and flush,
                                // because IsLogging is false. StartLogLoop then sees the loop flag
                                // cleared and does not retry.
                                _isLogLooping = false;
                                this.IsLogging = false;
                                await _userDialogs.AlertAsync(Localization.Resources.AppResources.Logger_Msg_CommunicationError, null, Localization.Resources.AppResources.Ok, default(CancellationToken?));
                            }
                        }
                    }
                    // Records the module visited last, so the next module is selected on the
                    // handler only when it differs.
                    moduleIdToQueryLast = moduleId;
                }

                // A row is only written when every logged module returned values in this pass.
                // MergeDualEcuValues then orders them by the header list.
                List<double> newJointLogLoopValues;
                if (this.IsLogging && (moduleBlockValues.Count() == this._numberOfLoggedModules) && MergeDualEcuValues(moduleBlockValues, out newJointLogLoopValues))
                {
                    // We need to have queried all blocks
                    logLines.Add(                        
                        _logTimeStamp + "," + _logDeltaTimeStamp + "," + fileLastWriteTimerRecordsCount + "," + 
                        string.Join(",", newJointLogLoopValues.Select((double v) => v.ToString(CultureInfo.InvariantCulture))));
                    moduleBlockValues = new ConcurrentDictionary<ModuleIds, ConcurrentDictionary<ValueDefinition, double>>();
                }
                stopwatch.Stop();

                //Global logging & log looping logic for all modules!
                if (this.IsLogging == false || (logLines.Count() >= maxSamplesToBufferBeforeDumping) || ((DateTime.Now - fileLastWriteTimer).TotalMilliseconds >= maxTimeIntervalBeforeDumpingMS))
                {
                    // Flushes on stop, at 30 rows or after 8 s. With no file scope yet, the rows
                    // stay buffered.
                    if (logLines.Count() > 0 && _loggerFileScope != null)
                    {
                        // string.Join puts '\n' only between rows, and the whole batch is appended
                        // in one call.
                        var joinedLines = string.Join("\n", logLines.Select((string v) => v.ToString(CultureInfo.InvariantCulture)));
                        _loggerFileScope.AppendFile(joinedLines);
                        fileLastWriteTimer = DateTime.Now;
                        logLines = new List<string>();
                    }
                }

                stopwatch = null;
                moduleBlockValues = null;
            }

            GC.Collect();
        }


        /// <summary>
        /// Only DME_MASTER and DME_SLAVE are tied to the master and slave flags. Any other module id is
        /// always treated as logged.
        /// </summary>
        private bool NotLoggingModule(ModuleIds moduleId)
        {
            switch (moduleId)
            {
                case global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER:
                    return _isLoggingMaster != true;
                case global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE:
                    return _isLoggingSlave != true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds one row in header order by looking up, for each header definition, the module
        /// whose value set holds that same definition object. Values that cannot be found are left
        /// out without a placeholder. It returns true in every case.
        /// </summary>
        private bool MergeDualEcuValues(ConcurrentDictionary<ModuleIds, ConcurrentDictionary<ValueDefinition, double>> ecuValues, out List<double> jointEcuValuesList)
        {
            jointEcuValuesList = new List<double>();

            // Find what vals the slave and master had and push to the external values that must remain in order
            foreach (var headerLogVal in _headerOrganizationList)
            {
                // With two modules, a master header is also tried against the slave. The slave's
                // type list may contain the type while its values lack that master object, so this
                // path logs and continues.
                foreach (var ecu in ecuValues)
                {
                    ValueDefinition[] valueDefinitionArray;
                    if (!_currentLogLoopVals.TryGetValue(ecu.Key, out valueDefinitionArray))
                    {
                        if (HasDualEcus)
                            Logger.Info("Error: '_currentLogLoopVals' missing 'ecu.Key' [{0}]", ecu.Key);
                        continue;
                    }

                    if (!valueDefinitionArray.Select((ValueDefinition val) => val.Type).Contains(headerLogVal.Type))
                    {
                        if (HasDualEcus)
                            Logger.Info("Error: 'valueDefinitionArray' missing 'headerLogVal.Type' [{0}]", headerLogVal.Type);
                        continue;
                    }

                    double value;
                    // The header entries are the same objects used as keys when values are stored,
                    // so this lookup finds the value read for that exact definition.
                    if (!ecu.Value.TryGetValue(headerLogVal, out value))
                    {
                        if (HasDualEcus)
                            Logger.Info("Error: 'ecu.Value' missing for 'headerLogVal' [{0}]", headerLogVal.Label);
                        continue;
                    }
                    jointEcuValuesList.Add(value);
                }

            }
            return true;
        }

        /// <summary>
        /// Auto-start state machine on the pedal value, with _autoStartThresholdExceededAt as its
        /// only timer. Being async void, it lets the read loop carry on while StartLogToFileAsync
        /// waits for its headers.
        /// </summary>
        private async void CheckAutoStart(ValueDefinition autoCheckVal, ValueDefinition val, double value)
        {
            // The loop passes the pedal definition as both arguments, so the type check passes at
            // those calls.
            if (!IsAutoStartEnabled
                || val.Type != autoCheckVal.Type)
                return;

            // Starts only after readings of 45 or more that span at least 500 ms. For example
            // readings of 50 at 0, 300 and 520 ms set the timer, wait, and start at 520.
            if (IsLogging == false && value >= 45)
            {
                if (_autoStartThresholdExceededAt == null)
                {
                    _autoStartThresholdExceededAt = DateTime.Now;
                }
                else if ((DateTime.Now - _autoStartThresholdExceededAt.Value) >= TimeSpan.FromMilliseconds(500))
                {
                    // The flag is set before the start so StartLogToFileAsync skips the adapter
                    // alert.
                    _autoStartThresholdExceededAt = null;
                    isAutoStartLogging = true;
                    await StartLogToFileAsync();
                }
            }
            else if (IsLogging == false)
            {
                // Any reading below 45 while not logging resets the timer, so the 500 ms must be
                // continuous.
                _autoStartThresholdExceededAt = null;
            }
            else if (isAutoStartLogging == true && IsLogging == true && value <= 5)
            {
                // Stopping applies only to auto-started logging. Readings between 5 and 45 while
                // logging leave the timer as is, so a later reading of 5 or less more than 2 s
                // after the first one stops the file.
                if (_autoStartThresholdExceededAt == null)
                {
                    _autoStartThresholdExceededAt = DateTime.Now;
                }
                else if ((DateTime.Now - _autoStartThresholdExceededAt.Value) > TimeSpan.FromSeconds(2))
                {
                    _autoStartThresholdExceededAt = null;
                    await StopLogToFileAsync();
                }
            }
        }

        /// <summary>
        /// Sorts by address and starts a new group whenever a value's address is more than
        /// blockSize past the group's first address. With 128, values at 0x1000 and 0x1080 share a
        /// group, while 0x1081 starts a new one.
        /// </summary>
        private static List<List<ValueDefinition>> CreateGroups(ValueDefinition[] vals, byte blockSize, ModuleIds moduleId)
        {
            Logger.Info("grouping into groups max. {blockSize} byte blocks...", blockSize);
            var groups = new List<List<ValueDefinition>>();
            var group = new List<ValueDefinition>();
            groups.Add(group);
            foreach (var val in vals.OrderBy((ValueDefinition x) => x.Address1))
            {
                if (group.Any() && val.Address1 - group[0].Address1 > blockSize)
                {
                    group = new List<ValueDefinition>();
                    groups.Add(group);
                }
                group.Add(val);
            }
            Logger.Info("grouped into [{groupsCount}] groups for module [{moduleId}]", groups.Count(), moduleId);
            // The first group is created before the loop, so it is filtered out when there is no
            // input, and an empty array gives an empty list.
            return groups.Where((List<ValueDefinition> g) => g.Any()).ToList();
        }

        /// <summary>
        /// Loads logger.json from the car's folder, with the public storage copy passed as the
        /// second path. It returns the module-specific labels of the saved parameters for one
        /// module.
        /// </summary>
        public IEnumerable<string> GetCurrentCustomOptions(string vin, ModuleIds moduleId, bool maySetDefaults = false)
        {
            var path = Path.Combine(_directoryPathFactory.GetCarLoggerPath(vin), "logger.json");
            var path2 = Path.Combine(_directoryPathFactory.GetPublicStoragePath(), "logger.json");
            // File paths use the vin argument while definitions are looked up by ConnectedCar.VIN,
            // so a connected car must be set. Saved gauge types without a definition are dropped.
            return LoggerSettings.LoadFromFile(path, path2, HasDualEcus, maySetDefaults).EcuLogParameters.Where((EcuDependentGauge g) => g.ModuleId == moduleId).Select((EcuDependentGauge val) => _valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN).FirstOrDefault((ValueDefinition x) => x.Type == val.GaugeType)).Where((ValueDefinition val) => val != null)
                .Select((ValueDefinition val) => _gaugesService.GetGaugeModuleName(val.Label, moduleId, HasDualEcus))
                .ToList();
        }

        /// <summary>
        /// Stops the loop, rewrites the saved parameter list from the chosen labels, and starts a
        /// new loop, which waits on the semaphore for the old one to exit.
        /// </summary>
        public void SetCurrentCustomOptions(IEnumerable<string> customOptions)
        {
            IsLogging = false;
            _isLogLooping = false;
            var ecuGauges = new List<EcuDependentGauge>();
            foreach (ModuleIds moduleId in ModuleIds)
            {
                // Each label is matched to its module by name and then to the first definition
                // whose label it contains, ignoring case. Labels with no matching definition are
                // dropped.
                List<EcuDependentGauge> ecuGauges2 = (from label in customOptions
                                                      where MatchesModuleIdLabel(ModuleIds, moduleId, label)
                                                      select _valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN).FirstOrDefault((ValueDefinition val) => label.Contains(val.Label, StringComparison.InvariantCultureIgnoreCase)) into val
                                                      where val != null
                                                      select val.Type into g
                                                      select new EcuDependentGauge
                                                      {
                                                          ModuleId = moduleId,
                                                          GaugeType = g
                                                      }).ToList();
                // The combined list is resorted by gauge type after each module.
                ecuGauges = ecuGauges.Concat(ecuGauges2).OrderBy((EcuDependentGauge x) => x.GaugeType).ToList();
            }
            var path = Path.Combine(_directoryPathFactory.GetCarLoggerPath(ConnectedCar.VIN), "logger.json");
            var path2 = Path.Combine(_directoryPathFactory.GetPublicStoragePath(), "logger.json");
            var loggerSettings = LoggerSettings.LoadFromFile(path, path2, HasDualEcus, false);
            loggerSettings.EcuLogParameters = ecuGauges;
            // Saved gauges whose type has no definition for this car are removed before saving.
            loggerSettings.EcuGauges = loggerSettings.EcuGauges.Where((EcuDependentGauge val) => _valueDefinitionRepository.GetValueDefinitions(ConnectedCar.VIN).Any((ValueDefinition x) => x.Type == val.GaugeType)).ToList();
            LoggerSettings.SaveToFile(path, loggerSettings);
            StartLogLoop();
        }

        private bool MatchesModuleIdLabel(List<ModuleIds> ModuleIds, ModuleIds moduleId, string label)
        {
            // With one module every label belongs to it. With two, DME_SLAVE takes labels
            // containing the slave name and any other module takes labels containing the master
            // name.
            if (ModuleIds.Count() == 1)
            {
                return true;
            }
            if (moduleId != global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_MASTER && moduleId == global::DiagProtocolInterface.DiagProtocolBase.ModuleIds.DME_SLAVE)
            {
                return label.Contains(Localization.Resources.AppResources.GaugeModuleName_Slave, System.StringComparison.InvariantCultureIgnoreCase);
            }
            return label.Contains(Localization.Resources.AppResources.GaugeModuleName_Master, System.StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion


        #region UnConverted

        /// <summary>
        /// Marks that the current file was opened by CheckAutoStart. Only such files are closed by
        /// the pedal dropping, and it also suppresses the adapter alert in StartLogToFileAsync.
        /// </summary>
        private volatile bool isAutoStartLogging = false;
        /// <summary>
        /// Shared by the start and stop timing in CheckAutoStart. Null means no threshold crossing
        /// is being timed.
        /// </summary>
        private DateTime? _autoStartThresholdExceededAt;

        // Some cars don't support these variables, therefore exclude by default
        private List<GaugeTypes> excludedVars = new List<GaugeTypes> {
            GaugeTypes.IGNITION_ANGLE_CYL5, // S85 does not have
            GaugeTypes.IGNITION_ANGLE_CYL6,	// S85 does not have
            GaugeTypes.TIMING_CORRECTION_CYL_5,
            GaugeTypes.TIMING_CORRECTION_CYL_6,
            GaugeTypes.IGNITION_ANGLE_OFFSET_CYL5,
            GaugeTypes.IGNITION_ANGLE_OFFSET_CYL6,
        };


        #endregion

    }
}

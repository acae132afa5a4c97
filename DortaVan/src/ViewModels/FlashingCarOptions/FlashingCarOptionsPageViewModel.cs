/*
 * Backs the options page shown before a car is flashed. It moves each setting between a
 * CustomOptionsUserConfiguration saved per VIN and the bindable option view models and value
 * properties the page shows. On a fresh arrival, OnNavigatedToAsync takes the connected car, the
 * flasher command and the target custom-code version from the argument. It loads the saved
 * configuration and calls SetInitialCustomOptions, which applies defaults, decides each option's
 * visibility from car support, user role and version, then copies stored values into the bound
 * properties. Submit copies them back, asks the user to confirm risky combinations, saves under
 * the VIN and navigates on with the command.
 */
using DortaVan.CustomCode;
using DortaVan.CustomCode.Options.Configuration.User;
using DortaVan.CustomCode.Options.DTC;
using DortaVan.CustomCode.Options.DTC.Models;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;

namespace DortaVan.ViewModels.FlashingCarOptions
{
    /// <summary>
    /// One instance serves one options session. The option view models, the plain value properties
    /// beside them and _customOptions stay in step through the explicit copies in
    /// SetInitialCustomOptions and Submit. A new configuration value therefore needs a backing
    /// field, a property, a load line and a store line before it round-trips.
    /// </summary>
    public class FlashingCarOptionsPageViewModel : BaseOptionsPageViewModel
    {
        /// <summary>
        /// The injected services are assigned once in the constructor. _dCANService supplies the
        /// connected car, _carCompatabilityService answers the per-car feature questions behind
        /// most visibility rules, and _customOptionsUserConfigurationService reads and writes the
        /// configuration keyed by the car's VIN.
        /// </summary>
        private readonly INavigationService _navigationService;
        private readonly IDCANService _dCANService;
        private readonly IAppContext _appContext;
        private readonly IUserDialogs _userDialogs;
        private readonly ICarCompatabilityService _carCompatabilityService;
        private readonly ICustomOptionsUserConfigurationService _customOptionsUserConfigurationService;
        private readonly IDtcCodesResolver _dtcCodesResolver;

        /// <summary>
        /// This is the configuration being edited. OnNavigatedToAsync loads it per VIN and
        /// OnDefault replaces it with a fresh instance. Submit writes every bound value into it
        /// before any validation runs, so after a cancelled confirmation it already holds the
        /// page's values even though nothing was saved.
        /// </summary>
        private CustomOptionsUserConfiguration _customOptions;
        /// <summary>
        /// It is set only when the navigation argument implements IContinousFlasherCommand. Its
        /// concrete type decides the HPFP stage requirement, the custom-stage checks and
        /// switchable-map eligibility, and Submit hands it to the next page. If no such argument
        /// arrives it stays null, and every one of those type checks is false.
        /// </summary>
        private IContinousFlasherCommand _flasherCommand;
        /// <summary>
        /// This backs ScrollTo. It holds the argument returned from the option item page, so the
        /// view can scroll back to that entry.
        /// </summary>
        private object _scrollTo;

        private CustomOptionViewModel _flashingSegmentOptions;
        /// <summary>
        /// These antilag values are loaded from the configuration unconditionally. Submit writes
        /// the expert group (rpm differences, temperature limits, curve and flat values) back only
        /// when AntilagExpertOptions is checked. Otherwise it calls SetAntilagSimpleMode on the
        /// configuration instead.
        /// </summary>
        private CustomizableCustomOptionViewModel _antilag;
        private int _antilagTargetBoostRoll;
        private int _antilagTargetBoostStand;
        private int _antilagRpmSetpoint;
        private int _antilagRollingSpeedThreshold;
        private int _antilagRollRpmMin;
        private int _antilagRollRpmMax;
        private int _antilagAggressionRoll;
        private int _antilagAggressionStand;
        private int _antilagPedal;
        private int _antilagActivationDelay;
        private int _antilagMaxDuration;
        private int _antilagEngineSlot;
        private int _antilagRpmDiffRoll;
        private int _antilagRpmDiffStand;
        private int _antilagOverBoostThreshold;
        private int _antilagCoolantTempMin;
        private int _antilagCoolantTempMax;
        private int _antilagEgtTempMax;
        private int _antilagIatTempMax;
        private int _antilagCurveSafetyTorqueCap;
        private int _antilagCurveIgnStand;
        private int _antilagCurveIgnRoll;
        private int _antilagCurveLambdaStand;
        private int _antilagCurveLambdaRoll;
        private int _antilagFlatSafetyTorqueCap;
        private double _antilagFlatIgnStand;
        private double _antilagFlatIgnRoll;
        private double _antilagFlatLambdaStand;
        private double _antilagFlatLambdaRoll;
        private CustomizableCustomOptionViewModel _lsdInstalled;
        /// <summary>
        /// A final drive ratio held as a double. When LsdInstalled is checked, Submit accepts only
        /// values from 2 to 5 inclusive, so 1.9 or 5.1 stops the submit.
        /// </summary>
        private double _lsdInstalledFinalDrive;
        private CustomizableCustomOptionViewModel _ethanolSupport;
        /// <summary>
        /// This is a version gate computed by SetFlexFuelEthanolContentVisibility, not an option
        /// toggle; the view can use it to show or hide the five content slots. Submit copies the
        /// slot values whatever this flag says.
        /// </summary>
        private bool _flexFuelEthanolContentAllowed;
        private int _flexFuelEthanolContentSlot0;
        private int _flexFuelEthanolContentSlot1;
        private int _flexFuelEthanolContentSlot2;
        private int _flexFuelEthanolContentSlot3;
        private int _flexFuelEthanolContentSlot4;
        /// <summary>
        /// Delay value copied one-to-one with the configuration. Its companion flag below is a
        /// version gate from SetFlexFuelDelayToShowOnDashVisibility, not a stored setting.
        /// </summary>
        private int _flexFuelDelayToShowOnDash;
        private bool _flexFuelDelayToShowOnDashAllowed;
        private CustomizableCustomOptionViewModel _customCodeMenu;
        private int _customCodeMenuDelayToEnter;
        private int _customCodeMenuTimeout;
        private CustomizableCustomOptionViewModel _exhaustFlapOnTheFly;
        private int _exhaustFlapOnTheFlyMaxLoad;
        private CustomizableCustomOptionViewModel _valetMode;
        private int _valetMaxPedal;
        private int _valetMaxEngineSpeed;
        private int _valetMaxVehicleSpeed;
        private int _valetRegularTorqueLevel;
        private int _valetRestrictiveTorqueLevel;
        private CustomizableCustomOptionViewModel _hPFPInstalled;
        private CustomizableCustomOptionViewModel _tcuLimiterStatic;
        /// <summary>
        /// TcuLimiterStaticTorque is loaded as the smaller of the new and legacy torque fields.
        /// _tcuLimiterTorqueStock is chosen per engine family on every load, and
        /// _tcuLimiterStatic_Name is a display label built at load time.
        /// </summary>
        private int _tcuLimiterStaticTorque;
        private int _tcuLimiterTorqueStock;
        private string _tcuLimiterStatic_Name;
        /// <summary>
        /// Mirrors the configuration flag that the two TCU limiter visibility methods set as a side
        /// effect. It is read back from the configuration only after both methods have run.
        /// </summary>
        private bool _tcuTorqueLimiterPatchMethodIsDynamic;
        private CustomizableCustomOptionViewModel _coldStartDelete;
        private CustomizableCustomOptionViewModel _torqueGauge;
        /// <summary>
        /// The gauge maxima are held in slider steps, not in the stored units. The configuration
        /// keeps them multiplied by 80 (by 40 for kg·m), and integer division converts back on
        /// load.
        /// </summary>
        private int _torqueGaugeMax_Nm;
        private int _torqueGaugeMax_lbft;
        private int _torqueGaugeMax_kgm;
        private CustomizableCustomOptionViewModel _powerGauge;
        private int _powerGaugeMax_kW;
        private int _powerGaugeMax_hp;
        private CustomizableCustomOptionViewModel _burble;
        /// <summary>
        /// Holds one of the BurbleUpShiftAggressionList strings. Submit stores both the text and
        /// its list index.
        /// </summary>
        private string _burbleUpShiftAggression;
        private int _burble_CW_SOUND_Value;
        private CustomizableCustomOptionViewModel _cooling;
        private int _maxCoolingRegularTargetEngineTemperature;
        private int _maxCoolingTargetEngineTemperature;
        private int _maxCoolingTargetIntercoolerCoolantVolumeFlow;
        private int _burbleFlameTiming;
        private int _burbleFlameFuel;
        private CustomizableCustomOptionViewModel _startupRoar;
        private int _startupRoarDuration;
        private int _startupRoarAggression;
        private CustomizableCustomOptionViewModel _torqueByGear;
        private int _torqueByGear_GearAll_MaxTorque;
        private int _torqueByGear_Gear0_MaxTorque;
        private int _torqueByGear_Gear1_MaxTorque;
        private int _torqueByGear_Gear2_MaxTorque;
        private int _torqueByGear_Gear3_MaxTorque;
        private int _torqueByGear_Gear4_MaxTorque;
        private int _torqueByGear_Gear5_MaxTorque;
        private int _torqueByGear_Gear6_MaxTorque;
        private int _torqueByGear_Gear7_MaxTorque;
        private int _torqueByGear_Gear8_MaxTorque;
        private int _torqueByGear_Gear9_MaxTorque;
        private CustomizableCustomOptionViewModel _idleRpm;
        private int _idleRpmTargetBase;
        private int _idleRpmTargetClutchDelay;
        private int _idleRpmTargetClutch;
        /// <summary>
        /// Map id taken from a UniFlashStageFlashCommand argument. GetChangesetVersionNumber reads
        /// its Value; when it is null that read throws, and the method's catch turns the result
        /// into version 0.0.
        /// </summary>
        private int? _selectedMapId;
        /// <summary>
        /// True when the flasher command is a stage 2 or stage 2.5 command. Every
        /// SetInitialCustomOptions recomputes it, and Submit reads it for the switchable-maps HPFP
        /// confirmation.
        /// </summary>
        private bool _hpfpStageRequired;
        /// <summary>
        /// True when the flasher command is a custom map command. It is recomputed on each load,
        /// and Submit uses it to decide whether the tuner override needs a confirmation.
        /// </summary>
        private bool _customStage;
        /// <summary>
        /// Written only by SetSwitchableMapsVisibility. It is true when the car supports switchable
        /// maps but the selected OTS changeset is below the minimum, and it is forced false for
        /// developers and testers. OnNavigatedToAsync shows an alert when it is true after loading;
        /// OnDefault recomputes it but shows nothing.
        /// </summary>
        private bool NotifyUserSwitchableMapsAreAvailable;

        /// <summary>
        /// Visible only to developers flashing a custom map. Its checked state round-trips through
        /// the configuration.
        /// </summary>
        public CustomOptionViewModel SkipCrcCorrection
        {
            get => _skipCrcCorrection;
            set => SetProperty(ref _skipCrcCorrection, value);
        }

        /// <summary>
        /// Visible only to developers. The checked state is loaded from and saved to the
        /// configuration.
        /// </summary>
        public CustomOptionViewModel PrepareFileWithoutFlashing
        {
            get => _prepareFileWithoutFlashing;
            set => SetProperty(ref _prepareFileWithoutFlashing, value);
        }

        /// <summary>
        /// Shown to developers and PST testers and always loaded unchecked. When it and
        /// ForceFlashPST are both checked, Submit requires one of the two with/without custom code
        /// choices before continuing.
        /// </summary>
        public CustomOptionViewModel FlashingSegmentOptions
        {
            get => _flashingSegmentOptions;
            set => SetProperty(ref _flashingSegmentOptions, value);
        }

        /// <summary>
        /// Always loaded unchecked, whatever the configuration holds, so the choice has to be made
        /// again in each session.
        /// </summary>
        public CustomOptionViewModel ForceFlashPST
        {
            get => _forceFlashPST;
            set => SetProperty(ref _forceFlashPST, value);
        }

        public CustomOptionViewModel ForceFlashPST_WithCustomCode
        {
            get => _forceFlashPST_WithCustomCode;
            set => SetProperty(ref _forceFlashPST_WithCustomCode, value);
        }

        public CustomOptionViewModel ForceFlashPST_WithoutCustomCode
        {
            get => _forceFlashPST_WithoutCustomCode;
            set => SetProperty(ref _forceFlashPST_WithoutCustomCode, value);
        }

        /// <summary>
        /// Always loaded checked, whatever the configuration holds, although Submit still saves the
        /// state the user leaves it in.
        /// </summary>
        public CustomOptionViewModel PreventPSTFlash
        {
            get => _preventPSTFlash;
            set => SetProperty(ref _preventPSTFlash, value);
        }

        /// <summary>
        /// Visibility comes from SetSwitchableMapsVisibility. The loaded checked state keeps the
        /// saved value only when the role, stage or version conditions in SetInitialCustomOptions
        /// allow it.
        /// </summary>
        public CustomOptionViewModel SwitchableMaps
        {
            get => _switchableMaps;
            set => SetProperty(ref _switchableMaps, value);
        }

        public CustomizableCustomOptionViewModel LsdInstalled
        {
            get => _lsdInstalled;
            set => SetProperty(ref _lsdInstalled, value);
        }

        /// <summary>
        /// Bound directly rather than through an option view model. Submit range-checks it only
        /// when LsdInstalled is checked.
        /// </summary>
        public double LsdInstalledFinalDrive
        {
            get => _lsdInstalledFinalDrive;
            set => SetProperty(ref _lsdInstalledFinalDrive, value);
        }

        public CustomizableCustomOptionViewModel EthanolSupport
        {
            get => _ethanolSupport;
            set => SetProperty(ref _ethanolSupport, value);
        }

        public CustomOptionViewModel FlexFuelBlending
        {
            get => _flexFuelBlending;
            set => SetProperty(ref _flexFuelBlending, value);
        }

        public CustomOptionViewModel FlexFuelSensorInstalled
        {
            get => _flexFuelSensorInstalled;
            set => SetProperty(ref _flexFuelSensorInstalled, value);
        }

        public CustomOptionViewModel FlexFuelEthanolContent
        {
            get => _flexFuelEthanolContent;
            set => SetProperty(ref _flexFuelEthanolContent, value);
        }

        /// <summary>
        /// Set from SetFlexFuelEthanolContentVisibility on each load: true when the relevant
        /// custom-code version is at least 7.2.
        /// </summary>
        public bool FlexFuelEthanolContentAllowed
        {
            get => _flexFuelEthanolContentAllowed;
            set => SetProperty(ref _flexFuelEthanolContentAllowed, value);
        }

        /// <summary>
        /// The five ethanol content slots, 0 to 4, are copied one-to-one to and from the
        /// configuration with no range checks here.
        /// </summary>
        public int FlexFuelEthanolContentSlot0
        {
            get => _flexFuelEthanolContentSlot0;
            set => SetProperty(ref _flexFuelEthanolContentSlot0, value);
        }

        public int FlexFuelEthanolContentSlot1
        {
            get => _flexFuelEthanolContentSlot1;
            set => SetProperty(ref _flexFuelEthanolContentSlot1, value);
        }

        public int FlexFuelEthanolContentSlot2
        {
            get => _flexFuelEthanolContentSlot2;
            set => SetProperty(ref _flexFuelEthanolContentSlot2, value);
        }

        public int FlexFuelEthanolContentSlot3
        {
            get => _flexFuelEthanolContentSlot3;
            set => SetProperty(ref _flexFuelEthanolContentSlot3, value);
        }

        public int FlexFuelEthanolContentSlot4
        {
            get => _flexFuelEthanolContentSlot4;
            set => SetProperty(ref _flexFuelEthanolContentSlot4, value);
        }

        public int FlexFuelDelayToShowOnDash
        {
            get => _flexFuelDelayToShowOnDash;
            set => SetProperty(ref _flexFuelDelayToShowOnDash, value);
        }

        /// <summary>
        /// Set on each load from SetFlexFuelDelayToShowOnDashVisibility: true when the relevant
        /// custom-code version is at least 7.1.
        /// </summary>
        public bool FlexFuelDelayToShowOnDashAllowed
        {
            get => _flexFuelDelayToShowOnDashAllowed;
            set => SetProperty(ref _flexFuelDelayToShowOnDashAllowed, value);
        }

        /// <summary>
        /// Its checked state matters beyond itself. On cars where any ECU requires the Femto unlock
        /// it gates the visibility of ExhaustFlapOnTheFly and ValetMode, and Submit runs the valet
        /// and exhaust-flap checks only when it is checked.
        /// </summary>
        public CustomizableCustomOptionViewModel CustomCodeMenu
        {
            get => _customCodeMenu;
            set => SetProperty(ref _customCodeMenu, value);
        }

        public int CustomCodeMenuDelayToEnter
        {
            get => _customCodeMenuDelayToEnter;
            set => SetProperty(ref _customCodeMenuDelayToEnter, value);
        }

        public int CustomCodeMenuTimeout
        {
            get => _customCodeMenuTimeout;
            set => SetProperty(ref _customCodeMenuTimeout, value);
        }

        public CustomizableCustomOptionViewModel ExhaustFlapOnTheFly
        {
            get => _exhaustFlapOnTheFly;
            set => SetProperty(ref _exhaustFlapOnTheFly, value);
        }

        /// <summary>
        /// When CustomCodeMenu and ExhaustFlapOnTheFly are both checked, Submit asks for
        /// confirmation if this is above 10; a value of exactly 10 passes silently.
        /// </summary>
        public int ExhaustFlapOnTheFlyMaxLoad
        {
            get => _exhaustFlapOnTheFlyMaxLoad;
            set => SetProperty(ref _exhaustFlapOnTheFlyMaxLoad, value);
        }

        public CustomizableCustomOptionViewModel ValetMode
        {
            get => _valetMode;
            set => SetProperty(ref _valetMode, value);
        }

        public int ValetMaxPedal
        {
            get => _valetMaxPedal;
            set => SetProperty(ref _valetMaxPedal, value);
        }

        public int ValetMaxEngineSpeed
        {
            get => _valetMaxEngineSpeed;
            set => SetProperty(ref _valetMaxEngineSpeed, value);
        }

        public int ValetMaxVehicleSpeed
        {
            get => _valetMaxVehicleSpeed;
            set => SetProperty(ref _valetMaxVehicleSpeed, value);
        }

        /// <summary>
        /// Submit compares the two valet torque levels when CustomCodeMenu and ValetMode are both
        /// checked. For example, regular 300 with restrictive 350 stops the submit with an alert,
        /// while equal values pass.
        /// </summary>
        public int ValetRegularTorqueLevel
        {
            get => _valetRegularTorqueLevel;
            set => SetProperty(ref _valetRegularTorqueLevel, value);
        }

        public int ValetRestrictiveTorqueLevel
        {
            get => _valetRestrictiveTorqueLevel;
            set => SetProperty(ref _valetRestrictiveTorqueLevel, value);
        }

        public CustomOptionViewModel IntakeInstalled
        {
            get => _intakeInstalled;
            set => SetProperty(ref _intakeInstalled, value);
        }

        /// <summary>
        /// Visible only when the compatibility service reports HPFP support for the car. Its
        /// visibility also decides whether the four hardware-variant flags below load from the
        /// configuration.
        /// </summary>
        public CustomizableCustomOptionViewModel HPFPInstalled
        {
            get => _hPFPInstalled;
            set => SetProperty(ref _hPFPInstalled, value);
        }

        /// <summary>
        /// When HPFPInstalled is hidden, this loads checked and the other three variant flags load
        /// unchecked, ignoring stored values. Otherwise all four come from the configuration.
        /// </summary>
        public CustomOptionViewModel B58TU_Installed
        {
            get => _b58TU_Installed;
            set => SetProperty(ref _b58TU_Installed, value);
        }

        public CustomOptionViewModel SpoolPerformance_Installed
        {
            get => _spoolPerformance_Installed;
            set => SetProperty(ref _spoolPerformance_Installed, value);
        }

        public CustomOptionViewModel Dorch_Stage1_Installed
        {
            get => _dorch_Stage1_Installed;
            set => SetProperty(ref _dorch_Stage1_Installed, value);
        }

        public CustomOptionViewModel Dorch_Stage2_Installed
        {
            get => _dorch_Stage2_Installed;
            set => SetProperty(ref _dorch_Stage2_Installed, value);
        }

        public CustomOptionViewModel OpfDelete
        {
            get => _opfDelete;
            set => SetProperty(ref _opfDelete, value);
        }

        /// <summary>
        /// Visible only when SetTcuLimiterDynamicVisibility allows it. Its checked state
        /// round-trips through the configuration unchanged.
        /// </summary>
        public CustomOptionViewModel TcuLimiterDynamic
        {
            get => _tcuLimiterDynamic;
            set => SetProperty(ref _tcuLimiterDynamic, value);
        }

        public CustomizableCustomOptionViewModel TcuLimiterStatic
        {
            get => _tcuLimiterStatic;
            set => SetProperty(ref _tcuLimiterStatic, value);
        }

        /// <summary>
        /// Loaded as the smaller of the current and legacy stored torques. For example, 600 and 500
        /// load as 500, and Submit then saves 500 into the current field only.
        /// </summary>
        public int TcuLimiterStaticTorque
        {
            get => _tcuLimiterStaticTorque;
            set => SetProperty(ref _tcuLimiterStaticTorque, value);
        }
        /// <summary>
        /// Reset on every load from the engine family: 440 for B4X, 550 for B58, 650 for S58, 800
        /// for S63 and 1000 for any other car. Any saved value is overwritten before it is read.
        /// </summary>
        public int TcuLimiterTorqueStock
        {
            get => _tcuLimiterTorqueStock;
            set => SetProperty(ref _tcuLimiterTorqueStock, value);
        }

        /// <summary>
        /// A display label built on each load from two localized strings and a fixed 1000 Nm
        /// figure. The engine-family stock value is not part of it.
        /// </summary>
        public string TcuLimiterStatic_Name
        {
            get => _tcuLimiterStatic_Name;
            set => SetProperty(ref _tcuLimiterStatic_Name, value);
        }

        /// <summary>
        /// Reflects which limiter patch method the visibility checks settled on. When both the
        /// dynamic and the static checks pass, the static check runs second and leaves this false.
        /// </summary>
        public bool TcuTorqueLimiterPatchMethodIsDynamic
        {
            get => _tcuTorqueLimiterPatchMethodIsDynamic;
            set => SetProperty(ref _tcuTorqueLimiterPatchMethodIsDynamic, value);
        }

        public CustomizableCustomOptionViewModel ColdStartDelete
        {
            get => _coldStartDelete;
            set => SetProperty(ref _coldStartDelete, value);
        }

        public CustomOptionViewModel ColdStartDeleteAlways
        {
            get => _coldStartDeleteAlways;
            set => SetProperty(ref _coldStartDeleteAlways, value);
        }

        public CustomOptionViewModel ColdStartDeleteIfWarm
        {
            get => _coldStartDeleteIfWarm;
            set => SetProperty(ref _coldStartDeleteIfWarm, value);
        }

        /// <summary>
        /// Besides being saved, a checked Dcat is what switches on the antilag and flame-map
        /// confirmations in Submit.
        /// </summary>
        public CustomOptionViewModel Dcat
        {
            get => _dcat;
            set => SetProperty(ref _dcat, value);
        }

        public CustomOptionViewModel Vmax
        {
            get => _vmax;
            set => SetProperty(ref _vmax, value);
        }

        /// <summary>
        /// Saved to the configuration field ExhaustFlapAlwaysOpen, whose name differs from this
        /// property's.
        /// </summary>
        public CustomOptionViewModel ExhautFlap
        {
            get => _exhautFlap;
            set => SetProperty(ref _exhautFlap, value);
        }

        public CustomOptionViewModel RadiatorFlap
        {
            get => _radiatorFlap;
            set => SetProperty(ref _radiatorFlap, value);
        }

        public CustomizableCustomOptionViewModel TorqueGauge
        {
            get => _torqueGauge;
            set => SetProperty(ref _torqueGauge, value);
        }

        /// <summary>
        /// In slider steps of 80 stored units. For example, 5 here is saved as 400, and a stored
        /// 430 loads back as 5 because integer division drops the remainder.
        /// </summary>
        public int TorqueGaugeMax_Nm
        {
            get => _torqueGaugeMax_Nm;
            set => SetProperty(ref _torqueGaugeMax_Nm, value);
        }

        public int TorqueGaugeMax_lbft
        {
            get => _torqueGaugeMax_lbft;
            set => SetProperty(ref _torqueGaugeMax_lbft, value);
        }

        /// <summary>
        /// Uses steps of 40 stored units rather than 80. For example, 3 is saved as 120.
        /// </summary>
        public int TorqueGaugeMax_kgm
        {
            get => _torqueGaugeMax_kgm;
            set => SetProperty(ref _torqueGaugeMax_kgm, value);
        }

        public CustomizableCustomOptionViewModel PowerGauge
        {
            get => _powerGauge;
            set => SetProperty(ref _powerGauge, value);
        }

        /// <summary>
        /// Both power gauge maxima use steps of 80 stored units, like the Nm and lb-ft torque
        /// maxima.
        /// </summary>
        public int PowerGaugeMax_kW
        {
            get => _powerGaugeMax_kW;
            set => SetProperty(ref _powerGaugeMax_kW, value);
        }

        public int PowerGaugeMax_hp
        {
            get => _powerGaugeMax_hp;
            set => SetProperty(ref _powerGaugeMax_hp, value);
        }

        public CustomizableCustomOptionViewModel Burble
        {
            get => _burble;
            set => SetProperty(ref _burble, value);
        }
        /// <summary>
        /// Visible only to developers, troubleshooters and tuners, and hidden for one specific
        /// stock-file PST id and version. Each driving-mode flag below round-trips through the
        /// configuration independently.
        /// </summary>
        public CustomOptionViewModel BurbleSpecifyDrivingModes
        {
            get => _burbleSpecifyDrivingModes;
            set => SetProperty(ref _burbleSpecifyDrivingModes, value);
        }

        public CustomOptionViewModel BurbleEnableEcoDrivingMode
        {
            get => _burbleEnableEcoDrivingMode;
            set => SetProperty(ref _burbleEnableEcoDrivingMode, value);
        }

        public CustomOptionViewModel BurbleEnableEcoPlusDrivingMode
        {
            get => _burbleEnableEcoPlusDrivingMode;
            set => SetProperty(ref _burbleEnableEcoPlusDrivingMode, value);
        }

        public CustomOptionViewModel BurbleEnableComfortDrivingMode
        {
            get => _burbleEnableComfortDrivingMode;
            set => SetProperty(ref _burbleEnableComfortDrivingMode, value);
        }

        public CustomOptionViewModel BurbleEnableComfortPlusDrivingMode
        {
            get => _burbleEnableComfortPlusDrivingMode;
            set => SetProperty(ref _burbleEnableComfortPlusDrivingMode, value);
        }

        public CustomOptionViewModel BurbleEnableSportDrivingMode
        {
            get => _burbleEnableSportDrivingMode;
            set => SetProperty(ref _burbleEnableSportDrivingMode, value);
        }

        public CustomOptionViewModel BurbleEnableSportPlusDrivingMode
        {
            get => _burbleEnableSportPlusDrivingMode;
            set => SetProperty(ref _burbleEnableSportPlusDrivingMode, value);
        }

        public CustomOptionViewModel BurbleUpShift
        {
            get => _burbleUpShift;
            set => SetProperty(ref _burbleUpShift, value);
        }

        /// <summary>
        /// Expected to be one of the BurbleUpShiftAggressionList strings. Submit stores its index
        /// as well; a value not in the list, including null, gives -1.
        /// </summary>
        public string BurbleUpShiftAggression
        {
            get => _burbleUpShiftAggression;
            set => SetProperty(ref _burbleUpShiftAggression, value);
        }

        /// <summary>
        /// Visible only to developers, troubleshooters and tuners. When it is hidden, Submit stores
        /// it unchecked with a value of 9 instead of what the page holds.
        /// </summary>
        public CustomOptionViewModel Burble_CW_SOUND
        {
            get => _burble_CW_SOUND;
            set => SetProperty(ref _burble_CW_SOUND, value);
        }

        public int Burble_CW_SOUND_Value
        {
            get => _burble_CW_SOUND_Value;
            set => SetProperty(ref _burble_CW_SOUND_Value, value);
        }

        /// <summary>
        /// Rebuilt on every load by SetBurbleStyleList with either three or four entries, so the
        /// index Submit stores for a given style can differ between cars.
        /// </summary>
        public ObservableCollection<string> BurbleStyleList
        {
            get => _burbleStyleList;
            set => SetProperty(ref _burbleStyleList, value);
        }

        public int BurbleStyle1Aggressiveness
        {
            get => _burbleStyle1Aggressiveness;
            set => SetProperty(ref _burbleStyle1Aggressiveness, value);
        }

        public int BurbleStyle2Aggressiveness
        {
            get => _burbleStyle2Aggressiveness;
            set => SetProperty(ref _burbleStyle2Aggressiveness, value);
        }
        public int BurbleStyle3SportAggressiveness
        {
            get => _burbleStyle3SportAggressiveness;
            set => SetProperty(ref _burbleStyle3SportAggressiveness, value);
        }

        public int BurbleStyle3NormalAggressiveness
        {
            get => _burbleStyle3NormalAggressiveness;
            set => SetProperty(ref _burbleStyle3NormalAggressiveness, value);
        }

        public int BurbleDurationSport
        {
            get => _burbleDurationSport;
            set => SetProperty(ref _burbleDurationSport, value);
        }

        public int BurbleDurationSportPlus
        {
            get => _burbleDurationSportPlus;
            set => SetProperty(ref _burbleDurationSportPlus, value);
        }

        public int BurbleRpmMin
        {
            get => _burbleRpmMin;
            set => SetProperty(ref _burbleRpmMin, value);
        }

        public int BurbleRpmMax
        {
            get => _burbleRpmMax;
            set => SetProperty(ref _burbleRpmMax, value);
        }

        public int BurbleSpeedMin
        {
            get => _burbleSpeedMin;
            set => SetProperty(ref _burbleSpeedMin, value);
        }

        public int BurbleSpeedMax
        {
            get => _burbleSpeedMax;
            set => SetProperty(ref _burbleSpeedMax, value);
        }

        /// <summary>
        /// Its position in BurbleStyleList is saved alongside the text. If the saved style is not
        /// in the current list, such as a fourth style on a three-entry list, the stored index is
        /// -1.
        /// </summary>
        public string BurbleAggressionStyle
        {
            get => _burbleAggressionStyle;
            set => SetProperty(ref _burbleAggressionStyle, value);
        }

        public CustomizableCustomOptionViewModel Cooling
        {
            get => _cooling;
            set => SetProperty(ref _cooling, value);
        }

        /// <summary>
        /// Visible only when the compatibility service reports max cooling support for the car at
        /// the target custom-code version.
        /// </summary>
        public CustomOptionViewModel MaxCooling
        {
            get => _maxCooling;
            set => SetProperty(ref _maxCooling, value);
        }

        public int MaxCoolingRegularTargetEngineTemperature
        {
            get => _maxCoolingRegularTargetEngineTemperature;
            set => SetProperty(ref _maxCoolingRegularTargetEngineTemperature, value);
        }
        public int MaxCoolingTargetEngineTemperature
        {
            get => _maxCoolingTargetEngineTemperature;
            set => SetProperty(ref _maxCoolingTargetEngineTemperature, value);
        }

        public int MaxCoolingTargetIntercoolerCoolantVolumeFlow
        {
            get => _maxCoolingTargetIntercoolerCoolantVolumeFlow;
            set => SetProperty(ref _maxCoolingTargetIntercoolerCoolantVolumeFlow, value);
        }

        /// <summary>
        /// Visible only when the compatibility service reports flame map support. Checked together
        /// with Burble and Dcat, it triggers a confirmation in Submit.
        /// </summary>
        public CustomOptionViewModel BurbleFlame
        {
            get => _burbleFlame;
            set => SetProperty(ref _burbleFlame, value);
        }

        public int BurbleFlameTiming
        {
            get => _burbleFlameTiming;
            set => SetProperty(ref _burbleFlameTiming, value);
        }

        public int BurbleFlameFuel
        {
            get => _burbleFlameFuel;
            set => SetProperty(ref _burbleFlameFuel, value);
        }

        public CustomizableCustomOptionViewModel StartupRoar
        {
            get => _startupRoar;
            set => SetProperty(ref _startupRoar, value);
        }

        public int StartupRoarDuration
        {
            get => _startupRoarDuration;
            set => SetProperty(ref _startupRoarDuration, value);
        }

        public int StartupRoarAggression
        {
            get => _startupRoarAggression;
            set => SetProperty(ref _startupRoarAggression, value);
        }

        public CustomizableCustomOptionViewModel TorqueByGear
        {
            get => _torqueByGear;
            set => SetProperty(ref _torqueByGear, value);
        }
        /// <summary>
        /// All-gears and individual-gears choices are saved as two separate flags. Nothing here
        /// stops both being checked or both unchecked.
        /// </summary>
        public CustomOptionViewModel TorqueByGear_AllGears
        {
            get => _torqueByGear_AllGears;
            set => SetProperty(ref _torqueByGear_AllGears, value);
        }

        public CustomOptionViewModel TorqueByGear_IndividualGears
        {
            get => _torqueByGear_IndividualGears;
            set => SetProperty(ref _torqueByGear_IndividualGears, value);
        }

        public int TorqueByGear_GearAll_MaxTorque
        {
            get => _torqueByGear_GearAll_MaxTorque;
            set => SetProperty(ref _torqueByGear_GearAll_MaxTorque, value);
        }

        /// <summary>
        /// Gears 0 to 9 each carry their own maximum, copied one-to-one with the configuration
        /// alongside the all-gears maximum.
        /// </summary>
        public int TorqueByGear_Gear0_MaxTorque
        {
            get => _torqueByGear_Gear0_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear0_MaxTorque, value);
        }

        public int TorqueByGear_Gear1_MaxTorque
        {
            get => _torqueByGear_Gear1_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear1_MaxTorque, value);
        }

        public int TorqueByGear_Gear2_MaxTorque
        {
            get => _torqueByGear_Gear2_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear2_MaxTorque, value);
        }

        public int TorqueByGear_Gear3_MaxTorque
        {
            get => _torqueByGear_Gear3_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear3_MaxTorque, value);
        }

        public int TorqueByGear_Gear4_MaxTorque
        {
            get => _torqueByGear_Gear4_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear4_MaxTorque, value);
        }

        public int TorqueByGear_Gear5_MaxTorque
        {
            get => _torqueByGear_Gear5_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear5_MaxTorque, value);
        }

        public int TorqueByGear_Gear6_MaxTorque
        {
            get => _torqueByGear_Gear6_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear6_MaxTorque, value);
        }

        public int TorqueByGear_Gear7_MaxTorque
        {
            get => _torqueByGear_Gear7_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear7_MaxTorque, value);
        }

        public int TorqueByGear_Gear8_MaxTorque
        {
            get => _torqueByGear_Gear8_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear8_MaxTorque, value);
        }

        public int TorqueByGear_Gear9_MaxTorque
        {
            get => _torqueByGear_Gear9_MaxTorque;
            set => SetProperty(ref _torqueByGear_Gear9_MaxTorque, value);
        }

        /// <summary>
        /// Non-developers always see this loaded checked; only developers get the saved value. When
        /// it is checked, Submit fetches the general code list again for the car's A2L string.
        /// </summary>
        public CustomOptionViewModel RemoveGeneralDtcCodes
        {
            get => _removeGeneralDtcCodes;
            set => SetProperty(ref _removeGeneralDtcCodes, value);
        }

        /// <summary>
        /// Exposes the instance built in the constructor. Its CustomizeCommand opens the user DTC
        /// list and can run only while this option is checked.
        /// </summary>
        public CustomOptionViewModel RemoveUserDtcCodes
        {
            get => _removeUserDtcCodes;
            set => SetProperty(ref _removeUserDtcCodes, value);
        }

        /// <summary>
        /// Visible and loadable as checked only when flashing a custom map as a developer, tuner or
        /// troubleshooter. On a custom stage, Submit asks for confirmation when it is checked.
        /// </summary>
        public CustomOptionViewModel TunerOverrideDst
        {
            get => _tunerOverrideDst;
            set => SetProperty(ref _tunerOverrideDst, value);
        }

        public CustomizableCustomOptionViewModel Antilag
        {
            get => _antilag;
            set => SetProperty(ref _antilag, value);
        }

        /// <summary>
        /// When Antilag and Dcat are checked, a roll or stand target boost above 46 asks for a
        /// second confirmation in Submit; 46 itself passes.
        /// </summary>
        public int AntilagTargetBoostRoll
        {
            get => _antilagTargetBoostRoll;
            set => SetProperty(ref _antilagTargetBoostRoll, value);
        }

        public int AntilagTargetBoostStand
        {
            get => _antilagTargetBoostStand;
            set => SetProperty(ref _antilagTargetBoostStand, value);
        }

        public int AntilagRpmSetpoint
        {
            get => _antilagRpmSetpoint;
            set => SetProperty(ref _antilagRpmSetpoint, value);
        }

        public int AntilagRollingSpeedThreshold
        {
            get => _antilagRollingSpeedThreshold;
            set => SetProperty(ref _antilagRollingSpeedThreshold, value);
        }

        public int AntilagRollRpmMin
        {
            get => _antilagRollRpmMin;
            set => SetProperty(ref _antilagRollRpmMin, value);
        }

        public int AntilagRollRpmMax
        {
            get => _antilagRollRpmMax;
            set => SetProperty(ref _antilagRollRpmMax, value);
        }

        public int AntilagAggressionRoll
        {
            get => _antilagAggressionRoll;
            set => SetProperty(ref _antilagAggressionRoll, value);
        }

        public int AntilagAggressionStand
        {
            get => _antilagAggressionStand;
            set => SetProperty(ref _antilagAggressionStand, value);
        }

        public int AntilagPedal
        {
            get => _antilagPedal;
            set => SetProperty(ref _antilagPedal, value);
        }

        public int AntilagActivationDelay
        {
            get => _antilagActivationDelay;
            set => SetProperty(ref _antilagActivationDelay, value);
        }

        public int AntilagMaxDuration
        {
            get => _antilagMaxDuration;
            set => SetProperty(ref _antilagMaxDuration, value);
        }

        /// <summary>
        /// Replaced on every load by the slot the compatibility service gives for the connected
        /// car, so a slot saved earlier is not what the page shows.
        /// </summary>
        public int AntilagEngineSlot
        {
            get => _antilagEngineSlot;
            set => SetProperty(ref _antilagEngineSlot, value);
        }

        /// <summary>
        /// Decides in Submit whether the expert antilag values are saved from the page or replaced
        /// through SetAntilagSimpleMode.
        /// </summary>
        public CustomOptionViewModel AntilagExpertOptions
        {
            get => _antilagExpertOptions;
            set => SetProperty(ref _antilagExpertOptions, value);
        }

        /// <summary>
        /// Visible only when Antilag is visible and ignition cut is supported or a developer
        /// override applies. When hidden, it loads unchecked and Submit saves it unchecked if
        /// expert options are on.
        /// </summary>
        public CustomOptionViewModel AntilagUseIgnitionCut
        {
            get => _antilagUseIgnitionCut;
            set => SetProperty(ref _antilagUseIgnitionCut, value);
        }

        public int AntilagRpmDiffRoll
        {
            get => _antilagRpmDiffRoll;
            set => SetProperty(ref _antilagRpmDiffRoll, value);
        }

        public int AntilagRpmDiffStand
        {
            get => _antilagRpmDiffStand;
            set => SetProperty(ref _antilagRpmDiffStand, value);
        }

        public int AntilagOverBoostThreshold
        {
            get => _antilagOverBoostThreshold;
            set => SetProperty(ref _antilagOverBoostThreshold, value);
        }

        public int AntilagCoolantTempMin
        {
            get => _antilagCoolantTempMin;
            set => SetProperty(ref _antilagCoolantTempMin, value);
        }

        public int AntilagCoolantTempMax
        {
            get => _antilagCoolantTempMax;
            set => SetProperty(ref _antilagCoolantTempMax, value);
        }

        public int AntilagEgtTempMax
        {
            get => _antilagEgtTempMax;
            set => SetProperty(ref _antilagEgtTempMax, value);
        }

        public int AntilagIatTempMax
        {
            get => _antilagIatTempMax;
            set => SetProperty(ref _antilagIatTempMax, value);
        }

        public int AntilagCurveSafetyTorqueCap
        {
            get => _antilagCurveSafetyTorqueCap;
            set => SetProperty(ref _antilagCurveSafetyTorqueCap, value);
        }

        public int AntilagCurveIgnStand
        {
            get => _antilagCurveIgnStand;
            set => SetProperty(ref _antilagCurveIgnStand, value);
        }

        public int AntilagCurveIgnRoll
        {
            get => _antilagCurveIgnRoll;
            set => SetProperty(ref _antilagCurveIgnRoll, value);
        }

        public int AntilagCurveLambdaStand
        {
            get => _antilagCurveLambdaStand;
            set => SetProperty(ref _antilagCurveLambdaStand, value);
        }

        public int AntilagCurveLambdaRoll
        {
            get => _antilagCurveLambdaRoll;
            set => SetProperty(ref _antilagCurveLambdaRoll, value);
        }

        /// <summary>
        /// Visible only to developers. Its checked state is saved regardless of the expert setting.
        /// </summary>
        public CustomOptionViewModel AntilagDevOptions
        {
            get => _antilagDevOptions;
            set => SetProperty(ref _antilagDevOptions, value);
        }

        public int AntilagFlatSafetyTorqueCap
        {
            get => _antilagFlatSafetyTorqueCap;
            set => SetProperty(ref _antilagFlatSafetyTorqueCap, value);
        }

        public double AntilagFlatIgnStand
        {
            get => _antilagFlatIgnStand;
            set => SetProperty(ref _antilagFlatIgnStand, value);
        }

        public double AntilagFlatIgnRoll
        {
            get => _antilagFlatIgnRoll;
            set => SetProperty(ref _antilagFlatIgnRoll, value);
        }

        public double AntilagFlatLambdaStand
        {
            get => _antilagFlatLambdaStand;
            set => SetProperty(ref _antilagFlatLambdaStand, value);
        }

        public double AntilagFlatLambdaRoll
        {
            get => _antilagFlatLambdaRoll;
            set => SetProperty(ref _antilagFlatLambdaRoll, value);
        }

        /// <summary>
        /// The idle rpm group round-trips as a flag, two integer targets and two sub-flags, with no
        /// validation in Submit.
        /// </summary>
        public CustomizableCustomOptionViewModel IdleRpm
        {
            get => _idleRpm;
            set => SetProperty(ref _idleRpm, value);
        }

        public int IdleRpmTargetBase
        {
            get => _idleRpmTargetBase;
            set => SetProperty(ref _idleRpmTargetBase, value);
        }

        public CustomOptionViewModel IdleRpm6mt
        {
            get => _idleRpm6mt;
            set => SetProperty(ref _idleRpm6mt, value);
        }

        public int IdleRpmTargetClutchDelay
        {
            get => _idleRpmTargetClutchDelay;
            set => SetProperty(ref _idleRpmTargetClutchDelay, value);
        }

        public int IdleRpmTargetClutch
        {
            get => _idleRpmTargetClutch;
            set => SetProperty(ref _idleRpmTargetClutch, value);
        }

        public CustomOptionViewModel IdleRpmTargetClutchFast
        {
            get => _idleRpmTargetClutchFast;
            set => SetProperty(ref _idleRpmTargetClutchFast, value);
        }

        /// <summary>
        /// Created in the constructor and bound to OnDefault, which resets the page to a fresh
        /// configuration after confirmation.
        /// </summary>
        public ICommand DefaultCommand { get; }

        /// <summary>
        /// Options that only toggle are built here from a localized title and info string. Options
        /// that open a detail page are built in the constructor, because an instance field
        /// initializer cannot use the navigation service parameter.
        /// </summary>
        private CustomOptionViewModel _prepareFileWithoutFlashing = new CustomOptionViewModel(
            AppResources.CO_PrepareFileWithoutFlashing,
            AppResources.CO_PrepareFileWithoutFlashing_Info);

        private CustomOptionViewModel _skipCrcCorrection = new CustomOptionViewModel(
            AppResources.CO_SkipCrcCorrection,
            AppResources.CO_SkipCrcCorrection_Info,
            null);

        private CustomOptionViewModel _forceFlashPST = new CustomOptionViewModel(
            AppResources.CO_FORCE_FLASH_PST,
            AppResources.ATTENTION_FLASING_DURATION
            );

        private CustomOptionViewModel _forceFlashPST_WithCustomCode = new CustomOptionViewModel(
            AppResources.CO_FORCE_FLASH_PST_WITH_CUSTOM_CODE,
            AppResources.CO_FORCE_FLASH_PST_WITH_CUSTOM_CODE_INFO
            );

        private CustomOptionViewModel _forceFlashPST_WithoutCustomCode = new CustomOptionViewModel(
            AppResources.CO_FORCE_FLASH_PST_WITHOUT_CUSTOM_CODE,
            AppResources.CO_FORCE_FLASH_PST_WITHOUT_CUSTOM_CODE_INFO
            );

        private CustomOptionViewModel _preventPSTFlash = new CustomOptionViewModel(
            AppResources.CO_PREVENT_PST_FLASH,
            AppResources.CO_PREVENT_PST_FLASH_INFO
            );

        private CustomOptionViewModel _switchableMaps = new CustomOptionViewModel(
            AppResources.CO_SWITCHABLE_MAPS,
            AppResources.CO_SWITCHABLE_MAPS_Info
        );

        private CustomOptionViewModel _antilagExpertOptions = new CustomOptionViewModel(
            AppResources.CO_AntilagExpert,
            AppResources.CO_AntilagExpert_Info
            );

        private CustomOptionViewModel _antilagUseIgnitionCut = new CustomOptionViewModel(
            AppResources.CO_AntilagUseIgnitionCut,
            AppResources.CO_AntilagUseIgnitionCut_Info
            );

        private CustomOptionViewModel _antilagDevOptions = new CustomOptionViewModel(
            AppResources.CO_AntilagDevOptions,
            AppResources.CO_AntilagDevOptions_Info
            );

        private CustomOptionViewModel _flexFuelBlending = new CustomOptionViewModel(
                    AppResources.CO_FlexFuelBlending,
                    AppResources.CO_FlexFuelBlending_Info
                    );

        private CustomOptionViewModel _flexFuelSensorInstalled = new CustomOptionViewModel(
            AppResources.CO_FlexFuelSensorInstalled,
            AppResources.CO_FlexFuelSensorInstalled_Info
            );

        private CustomOptionViewModel _flexFuelEthanolContent = new CustomOptionViewModel(
                    AppResources.CO_FlexFuelEthanolContent,
                    AppResources.CO_FlexFuelEthanolContent_Info
                    );

        private CustomOptionViewModel _intakeInstalled = new CustomOptionViewModel(
            AppResources.CO_IntakeInstalled,
            AppResources.CO_IntakeInstalled_Info
        );

        /// <summary>
        /// The four hardware-variant options get no info text, unlike most other options.
        /// </summary>
        private CustomOptionViewModel _b58TU_Installed = new CustomOptionViewModel(
            AppResources.CO_B58TU_Installed,
            null
        );

        private CustomOptionViewModel _spoolPerformance_Installed = new CustomOptionViewModel(
            AppResources.CO_SpoolPerformance_Installed,
            null
        );

        private CustomOptionViewModel _dorch_Stage1_Installed = new CustomOptionViewModel(
            AppResources.CO_Dorch_Stage1_Installed,
            null
        );

        private CustomOptionViewModel _dorch_Stage2_Installed = new CustomOptionViewModel(
            AppResources.CO_Dorch_Stage2_Installed,
            null
        );

        private CustomOptionViewModel _opfDelete = new CustomOptionViewModel(
            AppResources.CO_OPF_Delete,
            AppResources.CO_OpfDelete_Info
        );

        private CustomOptionViewModel _tcuLimiterDynamic = new CustomOptionViewModel(
            AppResources.CO_TcuLimiterDynamic,
            AppResources.CO_TcuLimiterDynamic_Info
            );

        private CustomOptionViewModel _coldStartDeleteAlways = new CustomOptionViewModel(
            AppResources.CO_ColdStartDeleteAlways,
            AppResources.CO_ColdStartDeleteAlways_Info
        );

        private CustomOptionViewModel _coldStartDeleteIfWarm = new CustomOptionViewModel(
            AppResources.CO_ColdStartDeleteIfWarm,
            AppResources.CO_ColdStartDeleteIfWarm_Info
        );

        private CustomOptionViewModel _dcat = new CustomOptionViewModel(
            AppResources.CO_Dcat,
            AppResources.CO_Dcat_Info
        );

        private CustomOptionViewModel _vmax = new CustomOptionViewModel(
            AppResources.CO_Vmax_SpeedLimit,
            AppResources.CO_Vmax_Info
        );

        private CustomOptionViewModel _exhautFlap = new CustomOptionViewModel(
            AppResources.CO_EXHAUST_FLAPS_ALWAYS_OPEN,
            AppResources.CO_ExhautFlap_Info
        );

        private CustomOptionViewModel _radiatorFlap = new CustomOptionViewModel(
            AppResources.CO_RADIATOR_FLAPS,
            AppResources.CO_RadiatorFlap_Info
        );

        private CustomOptionViewModel _burbleSpecifyDrivingModes = new CustomOptionViewModel(
            AppResources.CO_BurbleSpecifyDrivingModes,
            AppResources.CO_BurbleSpecifyDrivingModes_Info
            );

        private CustomOptionViewModel _burbleEnableEcoDrivingMode = new CustomOptionViewModel(
            AppResources.CO_BurbleEnableEcoDrivingMode,
            AppResources.CO_BurbleEnableEcoDrivingMode_Info
            );

        private CustomOptionViewModel _burbleEnableEcoPlusDrivingMode = new CustomOptionViewModel(
            AppResources.CO_BurbleEnableEcoPlusDrivingMode,
            AppResources.CO_BurbleEnableEcoPlusDrivingMode_Info
            );

        private CustomOptionViewModel _burbleEnableComfortDrivingMode = new CustomOptionViewModel(
            AppResources.CO_BurbleEnableComfortDrivingMode,
            AppResources.CO_BurbleEnableComfortDrivingMode_Info
            );

        private CustomOptionViewModel _burbleEnableComfortPlusDrivingMode = new CustomOptionViewModel(
            AppResources.CO_BurbleEnableComfortPlusDrivingMode,
            AppResources.CO_BurbleEnableComfortPlusDrivingMode_Info
            );

        private CustomOptionViewModel _burbleEnableSportDrivingMode = new CustomOptionViewModel(
            AppResources.CO_BurbleEnableSportDrivingMode,
            AppResources.CO_BurbleEnableSportDrivingMode_Info
            );

        private CustomOptionViewModel _burbleEnableSportPlusDrivingMode = new CustomOptionViewModel(
            AppResources.CO_BurbleEnableSportPlusDrivingMode,
            AppResources.CO_BurbleEnableSportPlusDrivingMode_Info
            );

        private CustomOptionViewModel _burbleUpShift = new CustomOptionViewModel(
            AppResources.CO_BurbleUpShift,
            AppResources.CO_BurbleUpShift_Info
            );

        private CustomOptionViewModel _burble_CW_SOUND = new CustomOptionViewModel(
            AppResources.CO_Burble_CW_SOUND,
            AppResources.CO_Burble_CW_SOUND_Info
        );

        private CustomOptionViewModel _maxCooling = new CustomOptionViewModel(
            AppResources.CO_Max_Cooling_OnTheFly,
            AppResources.CO_Max_Cooling_Info
        );

        private CustomOptionViewModel _burbleFlame = new CustomOptionViewModel(
            AppResources.CO_BurbleFlame,
            AppResources.CO_BurbleFlame_Info
        );

        private CustomOptionViewModel _torqueByGear_AllGears = new CustomOptionViewModel(
            AppResources.CO_TorqueByGear_AllGears,
            AppResources.CO_TorqueByGear_AllGears_Info,
            null
        );

        private CustomOptionViewModel _torqueByGear_IndividualGears = new CustomOptionViewModel(
            AppResources.CO_TorqueByGear_IndividualGears,
            AppResources.CO_TorqueByGear_IndividualGears_Info,
            null
        );

        private CustomOptionViewModel _removeGeneralDtcCodes = new CustomOptionViewModel(
            AppResources.CO_RemoveGeneralDtcCodes,
            AppResources.CO_RemoveGeneralDtcCodes_Info
        );

        private CustomOptionViewModel _removeUserDtcCodes = new CustomOptionViewModel(
            AppResources.CO_RemoveUserDtcCodes,
            AppResources.CO_RemoveUserDtcCodes_Info
        );

        private CustomOptionViewModel _tunerOverrideDst = new CustomOptionViewModel(
            AppResources.CO_TunerOverrideDst,
            AppResources.CO_TunerOverrideDst_Info
        );

        private CustomOptionViewModel _idleRpm6mt = new CustomOptionViewModel(
            AppResources.CO_IdleRpm6mt,
            AppResources.CO_IdleRpm6mt_Info
        );

        private CustomOptionViewModel _idleRpmTargetClutchFast = new CustomOptionViewModel(
            AppResources.CO_IdleRpmTargetClutchFast,
            AppResources.CO_IdleRpmTargetClutchFast_Info
        );

        /// <summary>
        /// Starts at 0.0 and changes only when the navigation argument is a
        /// UniFlashFlashingCommandSupport. Left at 0.0, every non-Femto version gate fails; for
        /// example 0.0 is below the 0.5, 6.9 and 7.0 minimums.
        /// </summary>
        private Version _targetCustomCodeVersion = new Version(0, 0);

        /// <summary>
        /// Fixed order: OEM, soft, hard. Submit saves the selected entry's index, so OEM is 0, soft
        /// is 1 and hard is 2.
        /// </summary>
        public ObservableCollection<string> BurbleUpShiftAggressionList { get; } = new ObservableCollection<string>()
        {
            AppResources.FlashingCarOptionsPage_BurbleUpShift_OEM,
            AppResources.FlashingCarOptionsPage_BurbleUpShift_Soft,
            AppResources.FlashingCarOptionsPage_BurbleUpShift_Hard
        };

        /// <summary>
        /// Backing field for BurbleStyleList. SetBurbleStyleList assigns a new collection on every
        /// load instead of editing the old one.
        /// </summary>
        private ObservableCollection<string> _burbleStyleList;

        private int _burbleStyle1Aggressiveness;
        private int _burbleStyle2Aggressiveness;
        private int _burbleStyle3SportAggressiveness;
        private int _burbleStyle3NormalAggressiveness;

        private int _burbleDurationSport;
        private int _burbleDurationSportPlus;

        private int _burbleRpmMin;
        private int _burbleRpmMax;

        private int _burbleSpeedMin;
        private int _burbleSpeedMax;
        private string _burbleAggressionStyle;

        /// <summary>
        /// The connected car, fetched on each full navigation. Visibility rules, the engine-family
        /// stock torque, DTC lookup and the VIN used for loading and saving all read it, so it must
        /// be set before SetInitialCustomOptions or Submit runs.
        /// </summary>
        private Car _car;

        /// <summary>
        /// Builds the option view models that need the navigation service, stores the services, and
        /// wires the user DTC customize command and the default command. No car or configuration
        /// exists until OnNavigatedToAsync runs.
        /// </summary>
        public FlashingCarOptionsPageViewModel(
            INavigationService navigationService,
            IDCANService dCANService,
            IAppContext appContext,
            IUserDialogs userDialogs,
            ICarCompatabilityService carCompatabilityService,
            ICustomOptionsUserConfigurationService customOptionsUserConfigurationService,
            IDtcCodesResolver dtcCodesResolver)
            : base(navigationService)
        {
            // Each customizable option receives the navigation service so it can open its own
            // detail page. Their checked states are still loaded and saved by this class.
            _torqueByGear = new CustomizableCustomOptionViewModel(
                AppResources.CO_TorqueByGear,
                AppResources.CO_TorqueByGear_Info,
                navigationService
            );

            _lsdInstalled = new CustomizableCustomOptionViewModel(
                AppResources.CO_LsdInstalled,
                AppResources.CO_LsdInstalled_Info,
                navigationService
            );

            _startupRoar = new CustomizableCustomOptionViewModel(
                AppResources.CO_StartupRoar,
                AppResources.CO_StartupRoar_Info,
                navigationService
            );

            _cooling = new CustomizableCustomOptionViewModel(
                AppResources.CO_Cooling,
                AppResources.CO_Cooling_Info,
                navigationService
            );

            _burble = new CustomizableCustomOptionViewModel(
                AppResources.CO_Burble,
                AppResources.CO_Burble_Info,
                navigationService
            );

            _torqueGauge = new CustomizableCustomOptionViewModel(
                AppResources.CO_TorqueGauge,
                AppResources.CO_TorqueGauge_Info,
                navigationService
            );

            _powerGauge = new CustomizableCustomOptionViewModel(
                AppResources.CO_PowerGauge,
                AppResources.CO_PowerGauge_Info,
                navigationService
            );

            _coldStartDelete = new CustomizableCustomOptionViewModel(
                AppResources.CO_Cold_Start_Delete,
                AppResources.CO_ColdStartDelete_Info,
                navigationService
            );

            _tcuLimiterStatic = new CustomizableCustomOptionViewModel(
                AppResources.CO_TcuLimiterStatic,
                AppResources.CO_TcuLimiterStatic_Info,
                navigationService
            );

            _hPFPInstalled = new CustomizableCustomOptionViewModel(
                AppResources.CO_HPFPINSTALLED,
                AppResources.CO_HPFPINSTALLED_Info,
                navigationService
            );

            _antilag = new CustomizableCustomOptionViewModel(
                AppResources.CO_Antilag,
                AppResources.CO_Antilag_Info,
                navigationService
            );

            _valetMode = new CustomizableCustomOptionViewModel(
                AppResources.CO_ValetMode,
                AppResources.CO_ValetMode_Info,
                navigationService
            );

            _exhaustFlapOnTheFly = new CustomizableCustomOptionViewModel(
                AppResources.CO_ExhaustFlapOnTheFly,
                AppResources.CO_ExhaustFlapOnTheFly_Info,
                navigationService
            );

            _customCodeMenu = new CustomizableCustomOptionViewModel(
                AppResources.CO_CustomCodeMenu,
                AppResources.CO_CustomCodeMenu_Info,
                navigationService
            );

            _ethanolSupport = new CustomizableCustomOptionViewModel(
                AppResources.CO_Ethanol,
                AppResources.CO_Ethanol_Info,
                navigationService
            );

            _idleRpm = new CustomizableCustomOptionViewModel(
                AppResources.CO_IdleRpm,
                AppResources.CO_IdleRpm_Info,
                navigationService
            );

            _flashingSegmentOptions = new CustomOptionViewModel(
                AppResources.CO_FlashingSegmentOptions,
                AppResources.CO_FlashingSegmentOptions_Info
            );

            _navigationService = navigationService;
            _dCANService = dCANService;
            _appContext = appContext;
            _userDialogs = userDialogs;
            _carCompatabilityService = carCompatabilityService;
            _customOptionsUserConfigurationService = customOptionsUserConfigurationService;
            _dtcCodesResolver = dtcCodesResolver;

            // Replaces the initializer's instance with one carrying a CustomizeCommand. The
            // can-execute lambda reads the field at call time and treats a null field as false.
            _removeUserDtcCodes = new CustomOptionViewModel(
                AppResources.CO_RemoveUserDtcCodes,
                AppResources.CO_RemoveUserDtcCodes_Info)
            {
                CustomizeCommand = new TraceableCommand(
                    CustomizeUserDtcCodes,
                    x => _removeUserDtcCodes?.IsChecked ?? false,
                    nameof(CustomizeUserDtcCodes))
            };

            // Wraps OnDefault in a TraceableCommand. The name is passed along with the action.
            DefaultCommand = new TraceableCommand(OnDefault, nameof(OnDefault));
        }

        /// <summary>
        /// Async void because a command calls it. After the user confirms, it discards the loaded
        /// configuration and re-runs the whole initial load with a new default instance. It keeps
        /// the same car, command and target version, and nothing is saved until Submit.
        /// </summary>
        private async void OnDefault()
        {
            if (!await _userDialogs.ConfirmAsync(
                AppResources.FlashingCarOptionsPage_RestoreDefaultConfirmationPrompt,
                okText: AppResources.Ok,
                cancelText: AppResources.Cancel))
            {
                return;
            }

            // A new CustomOptionsUserConfiguration starts with null DTC lists.
            // SetInitialCustomOptions then fetches the general codes again and creates an empty
            // user list.
            _customOptions = new CustomOptionsUserConfiguration();
            await SetInitialCustomOptions();
        }

        /// <summary>
        /// Copies every page value into _customOptions, then runs blocking checks and confirmations
        /// in a fixed order; any cancel or failed check returns without saving or navigating. Only
        /// when all pass does it save by VIN and navigate to the warning page. Async void means
        /// exceptions from the awaited calls are not returned to a caller.
        /// </summary>
        protected override async void Submit(IEnumerable<OptionalItemViewModel> selectedOptions, INavigationService navigationService)
        {
            // This copy runs before any check, so an early return later leaves _customOptions
            // updated in memory but unsaved.
            _customOptions.SkipCrcCorrection = SkipCrcCorrection.IsChecked;
            _customOptions.PrepareFileWithoutFlashing = PrepareFileWithoutFlashing.IsChecked;
            _customOptions.FlashingSegmentOptions = FlashingSegmentOptions.IsChecked;
            _customOptions.ForceFlashPST = ForceFlashPST.IsChecked;
            _customOptions.ForceFlashPST_WithCustomCode = ForceFlashPST_WithCustomCode.IsChecked;
            _customOptions.ForceFlashPST_WithoutCustomCode = ForceFlashPST_WithoutCustomCode.IsChecked;
            _customOptions.PreventPSTFlash = PreventPSTFlash.IsChecked;
            _customOptions.SwitchableMaps = SwitchableMaps.IsChecked;
            _customOptions.IntakeInstalled = IntakeInstalled.IsChecked;
            _customOptions.HPFPInstalled = HPFPInstalled.IsChecked;
            _customOptions.B58TU_Installed = B58TU_Installed.IsChecked;
            _customOptions.SpoolPerformance_Installed = SpoolPerformance_Installed.IsChecked;
            _customOptions.Dorch_Stage1_Installed = Dorch_Stage1_Installed.IsChecked;
            _customOptions.Dorch_Stage2_Installed = Dorch_Stage2_Installed.IsChecked;
            _customOptions.OpfDelete = OpfDelete.IsChecked;
            _customOptions.LsdInstalled = LsdInstalled.IsChecked;
            _customOptions.LsdInstalledFinalDrive = LsdInstalledFinalDrive;
            _customOptions.EthanolSupport = EthanolSupport.IsChecked;
            _customOptions.FlexFuelBlending = FlexFuelBlending.IsChecked;
            _customOptions.FlexFuelSensorInstalled = FlexFuelSensorInstalled.IsChecked;
            _customOptions.FlexFuelEthanolContent = FlexFuelEthanolContent.IsChecked;
            _customOptions.FlexFuelEthanolContentSlot0 = FlexFuelEthanolContentSlot0;
            _customOptions.FlexFuelEthanolContentSlot1 = FlexFuelEthanolContentSlot1;
            _customOptions.FlexFuelEthanolContentSlot2 = FlexFuelEthanolContentSlot2;
            _customOptions.FlexFuelEthanolContentSlot3 = FlexFuelEthanolContentSlot3;
            _customOptions.FlexFuelEthanolContentSlot4 = FlexFuelEthanolContentSlot4;
            _customOptions.FlexFuelDelayToShowOnDash = FlexFuelDelayToShowOnDash;
            _customOptions.CustomCodeMenu = CustomCodeMenu.IsChecked;
            _customOptions.CustomCodeMenuDelayToEnter = CustomCodeMenuDelayToEnter;
            _customOptions.CustomCodeMenuTimeout = CustomCodeMenuTimeout;
            _customOptions.ExhaustFlapOnTheFly = ExhaustFlapOnTheFly.IsChecked;
            _customOptions.ExhaustFlapOnTheFlyMaxLoad = ExhaustFlapOnTheFlyMaxLoad;
            _customOptions.ValetMode = ValetMode.IsChecked;
            _customOptions.ValetMaxPedal = ValetMaxPedal;
            _customOptions.ValetMaxEngineSpeed = ValetMaxEngineSpeed;
            _customOptions.ValetMaxVehicleSpeed = ValetMaxVehicleSpeed;
            _customOptions.ValetRegularTorqueLevel = ValetRegularTorqueLevel;
            _customOptions.ValetRestrictiveTorqueLevel = ValetRestrictiveTorqueLevel;
            _customOptions.TcuLimiterStatic = TcuLimiterStatic.IsChecked;
            _customOptions.TcuLimiterStaticTorque = TcuLimiterStaticTorque;
            _customOptions.TcuLimiterDynamic = TcuLimiterDynamic.IsChecked;
            _customOptions.TcuTorqueLimiterPatchMethodIsDynamic = TcuTorqueLimiterPatchMethodIsDynamic;
            _customOptions.TcuLimiterTorqueStock = TcuLimiterTorqueStock;
            _customOptions.ColdStartDelete = ColdStartDelete.IsChecked;
            _customOptions.ColdStartDeleteAlways = ColdStartDeleteAlways.IsChecked;
            _customOptions.ColdStartDeleteIfWarm = ColdStartDeleteIfWarm.IsChecked;
            _customOptions.Dcat = Dcat.IsChecked;
            _customOptions.Vmax = Vmax.IsChecked;
            _customOptions.ExhaustFlapAlwaysOpen = ExhautFlap.IsChecked;
            _customOptions.RadiatorFlap = RadiatorFlap.IsChecked;
            _customOptions.TorqueGauge = TorqueGauge.IsChecked;
            _customOptions.PowerGauge = PowerGauge.IsChecked;
            // Converts slider steps back to stored units. For example, a torque slider of 6
            // becomes 480, and a kg·m slider of 6 becomes 240.
            _customOptions.TorqueGaugeMax_Nm = TorqueGaugeMax_Nm * 80;
            _customOptions.TorqueGaugeMax_lbft = TorqueGaugeMax_lbft * 80;
            _customOptions.TorqueGaugeMax_kgm = TorqueGaugeMax_kgm * 40;
            _customOptions.PowerGaugeMax_kW = PowerGaugeMax_kW * 80;
            _customOptions.PowerGaugeMax_hp = PowerGaugeMax_hp * 80;
            _customOptions.Burble = Burble.IsChecked;

            // V7.0 Burble Options
            _customOptions.BurbleSpecifyDrivingModes = BurbleSpecifyDrivingModes.IsChecked;
            _customOptions.BurbleEnableEcoDrivingMode = BurbleEnableEcoDrivingMode.IsChecked;
            _customOptions.BurbleEnableEcoPlusDrivingMode = BurbleEnableEcoPlusDrivingMode.IsChecked;
            _customOptions.BurbleEnableComfortDrivingMode = BurbleEnableComfortDrivingMode.IsChecked;
            _customOptions.BurbleEnableComfortPlusDrivingMode = BurbleEnableComfortPlusDrivingMode.IsChecked;
            _customOptions.BurbleEnableSportDrivingMode = BurbleEnableSportDrivingMode.IsChecked;
            _customOptions.BurbleEnableSportPlusDrivingMode = BurbleEnableSportPlusDrivingMode.IsChecked;
            
            _customOptions.BurbleUpShift = BurbleUpShift.IsChecked;
            _customOptions.BurbleUpShiftAggression =  BurbleUpShiftAggression;
            // Stores the list position of the chosen text. Hard gives 2; null or text missing from
            // the list gives -1.
            _customOptions.BurbleUpShiftAggressionIndex_Selected = BurbleUpShiftAggressionList.IndexOf(BurbleUpShiftAggression);

            // Uses visibility as the gate, so roles that cannot see the option always save it off
            // with a value of 9, whatever the hidden control holds.
            if (Burble_CW_SOUND.IsVisible)
            {
                _customOptions.Burble_CW_SOUND = Burble_CW_SOUND.IsChecked;
                _customOptions.Burble_CW_SOUND_Value = Burble_CW_SOUND_Value;
            }
            else
            {
                _customOptions.Burble_CW_SOUND = false;
                _customOptions.Burble_CW_SOUND_Value = 9;
            }

            _customOptions.BurbleStyle1Aggressiveness = BurbleStyle1Aggressiveness;
            _customOptions.BurbleStyle2Aggressiveness = BurbleStyle2Aggressiveness;
            _customOptions.BurbleStyle3SportAggressiveness = BurbleStyle3SportAggressiveness;
            _customOptions.BurbleStyle3NormalAggressiveness = BurbleStyle3NormalAggressiveness;

            _customOptions.BurbleDurationSport = BurbleDurationSport;
            _customOptions.BurbleDurationSportPlus = BurbleDurationSportPlus;

            _customOptions.BurbleRpmMin = BurbleRpmMin;
            _customOptions.BurbleRpmMax = BurbleRpmMax;

            _customOptions.BurbleSpeedMin = BurbleSpeedMin;
            _customOptions.BurbleSpeedMax = BurbleSpeedMax;

            _customOptions.BurbleAggressionStyle = BurbleAggressionStyle;
            // The index depends on the list built for this car. Style 2 is 2 in both lists, but
            // style 3 is found only in the four-entry list.
            _customOptions.BurbleAggressionStyleIndex_Selected = BurbleStyleList.IndexOf(BurbleAggressionStyle);

            _customOptions.Cooling = Cooling.IsChecked;
            _customOptions.MaxCooling = MaxCooling.IsChecked;
            _customOptions.MaxCoolingRegularTargetEngineTemperature = MaxCoolingRegularTargetEngineTemperature;
            _customOptions.MaxCoolingTargetEngineTemperature = MaxCoolingTargetEngineTemperature;
            _customOptions.MaxCoolingTargetIntercoolerCoolantVolumeFlow = MaxCoolingTargetIntercoolerCoolantVolumeFlow;

            _customOptions.BurbleFlame = BurbleFlame.IsChecked;
            _customOptions.BurbleFlameTiming = BurbleFlameTiming;
            _customOptions.BurbleFlameFuel = BurbleFlameFuel;

            _customOptions.StartupRoar = StartupRoar.IsChecked;
            _customOptions.StartupRoarDuration = StartupRoarDuration;
            _customOptions.StartupRoarAggression = StartupRoarAggression;

            _customOptions.TorqueByGear = TorqueByGear.IsChecked;
            _customOptions.TorqueByGear_AllGears = TorqueByGear_AllGears.IsChecked;
            _customOptions.TorqueByGear_IndividualGears = TorqueByGear_IndividualGears.IsChecked;
            _customOptions.TorqueByGear_GearAll_MaxTorque = TorqueByGear_GearAll_MaxTorque;
            _customOptions.TorqueByGear_Gear0_MaxTorque = TorqueByGear_Gear0_MaxTorque;
            _customOptions.TorqueByGear_Gear1_MaxTorque = TorqueByGear_Gear1_MaxTorque;
            _customOptions.TorqueByGear_Gear2_MaxTorque = TorqueByGear_Gear2_MaxTorque;
            _customOptions.TorqueByGear_Gear3_MaxTorque = TorqueByGear_Gear3_MaxTorque;
            _customOptions.TorqueByGear_Gear4_MaxTorque = TorqueByGear_Gear4_MaxTorque;
            _customOptions.TorqueByGear_Gear5_MaxTorque = TorqueByGear_Gear5_MaxTorque;
            _customOptions.TorqueByGear_Gear6_MaxTorque = TorqueByGear_Gear6_MaxTorque;
            _customOptions.TorqueByGear_Gear7_MaxTorque = TorqueByGear_Gear7_MaxTorque;
            _customOptions.TorqueByGear_Gear8_MaxTorque = TorqueByGear_Gear8_MaxTorque;
            _customOptions.TorqueByGear_Gear9_MaxTorque = TorqueByGear_Gear9_MaxTorque;

            _customOptions.IdleRpm = IdleRpm.IsChecked;
            _customOptions.IdleRpmTargetBase = IdleRpmTargetBase;
            _customOptions.IdleRpm6mt = IdleRpm6mt.IsChecked;
            _customOptions.IdleRpmTargetClutchDelay = IdleRpmTargetClutchDelay;
            _customOptions.IdleRpmTargetClutch = IdleRpmTargetClutch;
            _customOptions.IdleRpmTargetClutchFast = IdleRpmTargetClutchFast.IsChecked;

            _customOptions.TunerOverrideDst = TunerOverrideDst.IsChecked;
            _customOptions.DtcCodeMasking = RemoveGeneralDtcCodes.IsChecked;

            // Refetched on every submit when masking is on, so the saved list follows the
            // resolver's current codes for the car's A2L string; with masking off it is saved
            // empty.
            _customOptions.GeneralDtcCodesToRemove = _customOptions.DtcCodeMasking
                ? (await _dtcCodesResolver.GetGeneralDtcCodesAsync(_car.EcuMaster.A2Lstring)).Select(x => x.Code).ToList()
                : new List<string>();

            // The user code list itself is not taken from the page. It comes from
            // ApplyDtcRemovalListSelection, and a null list is replaced with an empty one.
            _customOptions.UserDtcCodesDeletion = RemoveUserDtcCodes.IsChecked;
            _customOptions.UserDtcCodesToRemove = _customOptions.UserDtcCodesToRemove ?? new List<string>();

            _customOptions.Antilag = Antilag.IsChecked;
            _customOptions.AntilagTargetBoostRoll = AntilagTargetBoostRoll;
            _customOptions.AntilagTargetBoostStand = AntilagTargetBoostStand;
            _customOptions.AntilagRpmSetpoint = AntilagRpmSetpoint;
            _customOptions.AntilagRollingSpeedThreshold = AntilagRollingSpeedThreshold;
            _customOptions.AntilagRollRpmMin = AntilagRollRpmMin;
            _customOptions.AntilagRollRpmMax = AntilagRollRpmMax;
            _customOptions.AntilagAggressionRoll = AntilagAggressionRoll;
            _customOptions.AntilagAggressionStand = AntilagAggressionStand;
            _customOptions.AntilagPedal = AntilagPedal;
            _customOptions.AntilagActivationDelay = AntilagActivationDelay;
            _customOptions.AntilagMaxDuration = AntilagMaxDuration;
            _customOptions.AntilagEngineSlot = AntilagEngineSlot;
            _customOptions.AntilagDevOptions = AntilagDevOptions.IsChecked;
            _customOptions.AntilagExpertOptions = AntilagExpertOptions.IsChecked;

            // Only with expert options on are the expert values taken from the page. The ignition
            // cut flag also needs the option to be visible.
            if (_customOptions.AntilagExpertOptions)
            {
                if (AntilagUseIgnitionCut.IsVisible)
                {
                    _customOptions.AntilagUseIgnitionCut = AntilagUseIgnitionCut.IsChecked;
                }
                else
                {
                    _customOptions.AntilagUseIgnitionCut = false;
                }
                _customOptions.AntilagRpmDiffRoll = AntilagRpmDiffRoll;
                _customOptions.AntilagRpmDiffStand = AntilagRpmDiffStand;
                _customOptions.AntilagOverBoostThreshold = AntilagOverBoostThreshold;
                _customOptions.AntilagCoolantTempMin = AntilagCoolantTempMin;
                _customOptions.AntilagCoolantTempMax = AntilagCoolantTempMax;
                _customOptions.AntilagEgtTempMax = AntilagEgtTempMax;
                _customOptions.AntilagIatTempMax = AntilagIatTempMax;
                _customOptions.AntilagCurveSafetyTorqueCap = AntilagCurveSafetyTorqueCap;
                _customOptions.AntilagCurveIgnStand = AntilagCurveIgnStand;
                _customOptions.AntilagCurveIgnRoll = AntilagCurveIgnRoll;
                _customOptions.AntilagCurveLambdaStand = AntilagCurveLambdaStand;
                _customOptions.AntilagCurveLambdaRoll = AntilagCurveLambdaRoll;
                _customOptions.AntilagFlatSafetyTorqueCap = AntilagFlatSafetyTorqueCap;
                _customOptions.AntilagFlatIgnStand = AntilagFlatIgnStand;
                _customOptions.AntilagFlatIgnRoll = AntilagFlatIgnRoll;
                _customOptions.AntilagFlatLambdaStand = AntilagFlatLambdaStand;
                _customOptions.AntilagFlatLambdaRoll = AntilagFlatLambdaRoll;
            }
            else
            {
                // Without expert options, SetAntilagSimpleMode decides those values instead of the
                // page's expert fields.
                _customOptions.SetAntilagSimpleMode();
            }

            // Force flash with segment options needs one of the two custom code choices. If
            // neither is checked, the user sees an alert rather than a confirmation and the submit
            // stops.
            if (FlashingSegmentOptions.IsChecked && ForceFlashPST.IsChecked && ForceFlashPST_WithCustomCode.IsChecked == false && ForceFlashPST_WithoutCustomCode.IsChecked == false)
            {
                await _userDialogs.AlertAsync(AppResources.CO_ForceFlashPst_Warning, AppResources.CO_ForceFlashPst_Warning_Title, AppResources.Continue);
                Logger.Info("User selected Force Flash PST without selecting if they want/don't want custom code applied");
                return;
            }

            // Rejects a restrictive valet torque above the regular one, only when both the menu
            // and valet mode are checked. This is an alert with no way to continue.
            if (CustomCodeMenu.IsChecked
                    && ValetMode.IsChecked
                    && ValetRestrictiveTorqueLevel > ValetRegularTorqueLevel)
            {
                await _userDialogs.AlertAsync(AppResources.CO_ValetRegularGreaterThanRestrictiveTorqueLevel_Warning, AppResources.CO_ValetRegularGreaterThanRestrictiveTorqueLevel_Warning_Title, AppResources.Continue);
                Logger.Info(AppResources.CO_ValetRegularGreaterThanRestrictiveTorqueLevel_Warning_Title);
                return;
            }

            // The warning appears only for a stage 2 or 2.5 command on a B5X car with switchable
            // maps on and no HPFP. Continuing logs the acknowledgement; cancelling stops the
            // submit.
            if (SwitchableMaps.IsChecked
                && !HPFPInstalled.IsChecked
                && _car.IsB5X()
                && _hpfpStageRequired)
            {
                if (!await _userDialogs.ConfirmAsync(AppResources.CO_SWITCHABLE_MAPS_Warning, AppResources.CO_SWITCHABLE_MAPS_Warning_Title, AppResources.Continue, AppResources.Cancel))
                {
                    return;
                }
                Logger.Info("User acknowledged the absence of a HPFP when flashing Stage 2/2.5 with switchable maps enabled");
                Logger.Info(AppResources.CO_SWITCHABLE_MAPS_Warning);
            }

            // A confirmation for the tuner override, shown only when flashing a custom map.
            if (TunerOverrideDst.IsChecked
                && _customStage)
            {
                if (!await _userDialogs.ConfirmAsync(AppResources.CO_TunerOverride_Warning, AppResources.CO_TunerOverride_Warning_Title, AppResources.Continue, AppResources.Cancel))
                {
                    return;
                }

                Logger.Info("User acknowledged the absence of Custom Code data (burbles + max cooling)");
                Logger.Info(AppResources.CO_TunerOverride_Warning);
            }

            // The antilag confirmations run only when Dcat is also checked. The boost and ignition
            // cut questions follow only after this first one is accepted.
            if (Antilag.IsChecked && Dcat.IsChecked)
            {
                if (!await _userDialogs.ConfirmAsync(AppResources.CO_Antilag_Warning, AppResources.CO_Antilag_Warning_Title, AppResources.Continue, AppResources.Cancel))
                {
                    return;
                }
                Logger.Info("User acknowledged the risks of using Antilag");
                Logger.Info(AppResources.CO_Antilag_Warning_Title);

                // Reads the values already copied into the configuration. For example, roll 47
                // with stand 40 triggers the question, and roll 46 with stand 46 does not.
                if ((_customOptions.AntilagTargetBoostRoll > 46)
                    || (_customOptions.AntilagTargetBoostStand > 46))
                {
                    if (!await _userDialogs.ConfirmAsync(AppResources.CO_Antilag_HighBoost_Warning, AppResources.CO_Antilag_HighBoost_Warning_Title, AppResources.Continue, AppResources.Cancel))
                    {
                        return;
                    }

                    Logger.Info("User acknowledged the risks of using increased boost for Antilag");
                    Logger.Info(AppResources.CO_Antilag_HighBoost_Warning_Title);
                }

                // Reads the page control, not the saved value. The control is forced unchecked on
                // load when hidden, so hidden ignition cut never asks.
                if (AntilagUseIgnitionCut.IsChecked)
                {
                    if (!await _userDialogs.ConfirmAsync(AppResources.CO_Antilag_IgnitionCut_Warning, AppResources.CO_Antilag_IgnitionCut_Warning_Title, AppResources.Continue, AppResources.Cancel))
                    {
                        return;
                    }
                    Logger.Info("User acknowledged the risks of using ignition cut for Antilag");
                    Logger.Info(AppResources.CO_Antilag_IgnitionCut_Warning_Title);
                }
            }

            // A flame map confirmation needs Burble, Dcat and BurbleFlame all checked.
            if (Burble.IsChecked && Dcat.IsChecked && BurbleFlame.IsChecked)
            {
                if (!await _userDialogs.ConfirmAsync(AppResources.CO_BurbleFlame_Warning, AppResources.CO_BurbleFlame_Warning_Title, AppResources.Continue, AppResources.Cancel))
                {
                    return;
                }
                Logger.Info("User acknowledged the risks of using a flame map");
                Logger.Info(AppResources.CO_BurbleFlame_Warning);
            }

            // A checked LSD always asks for confirmation first; the final drive range check
            // follows only if the user continues.
            if (LsdInstalled.IsChecked)
            {
                if (!await _userDialogs.ConfirmAsync(AppResources.CO_LsdInstalled_Warning, AppResources.CO_LsdInstalled_Warning_Title, AppResources.Continue, AppResources.Cancel))
                {
                    return;
                }
                Logger.Info("User acknowledged the risks of using incorrect final drive ratios");
                Logger.Info(AppResources.CO_LsdInstalled_Warning_Title);

                // Inclusive range 2 to 5. Outside it the user sees an alert whose only button is
                // the Cancel text, and the submit stops.
                if ((LsdInstalledFinalDrive < 2) || (LsdInstalledFinalDrive > 5))
                {
                    await _userDialogs.AlertAsync(AppResources.CO_LsdInstalledFinalDrive_Warning, AppResources.CO_LsdInstalledFinalDrive_Warning_Title, AppResources.Cancel);
                    Logger.Info(AppResources.CO_LsdInstalledFinalDrive_Warning_Title);
                    return;
                }
            }

            // A maximum load above 10 needs confirmation when the menu and on-the-fly flaps are
            // both checked.
            if (CustomCodeMenu.IsChecked
                && ExhaustFlapOnTheFly.IsChecked
                && ExhaustFlapOnTheFlyMaxLoad > 10) 
            {
                if (!await _userDialogs.ConfirmAsync(
                    AppResources.CO_ExhaustFlapOnTheFlyMaxLoad_Warning,
                    AppResources.CO_ExhaustFlapOnTheFlyMaxLoad_Warning_Title,
                    AppResources.Continue,
                    AppResources.Cancel)) 
                {
                    return;
                }
                Logger.Info("User acknowledged the risks of using incorrect max load for opening exhuast flaps");
                Logger.Info(AppResources.CO_ExhaustFlapOnTheFlyMaxLoad_Warning_Title);
            }

            // Saves under the VIN of the car read at navigation, so a later load for the same VIN
            // starts from these values.
            await _customOptionsUserConfigurationService.SetAsync(_car.VIN, _customOptions);

            // The next page receives the same command object that arrived here and the
            // configuration instance just saved.
            var args = new FlashingCarPageNavigationArgs
            {
                ContinousCommand = _flasherCommand,
                Options = _customOptions,
            };

            // Uses the navigation service passed into Submit rather than the field. Both come from
            // the constructor path shown.
            await navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, args);
        }

        /// <summary>
        /// Clears ScrollTo when leaving, so a later return from the item page sets a new target and
        /// raises a change even for the same entry.
        /// </summary>
        public override Task OnNavigatedFromAsync(PageType nextPage)
        {
            ScrollTo = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns from the DTC list and item pages only patch state and return early, so the page
        /// is not reloaded and unsaved edits survive. Any other arrival does a full load of the
        /// car, command, version and saved configuration, then may show two alerts.
        /// </summary>
        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            if (previousPage == PageType.UserDtcRemovalList)
            {
                // Applies the user's DTC selection straight to the configuration. No view property
                // changes, because the user list is never shown on this page.
                ApplyDtcRemovalListSelection(arg);
                return;
            }

            if (previousPage == PageType.FlashingCarOptionsItem)
            {
                // Passes the returned argument to the view as the scroll target and skips the full
                // reload.
                ScrollTo = arg;
                return;
            }

            // Fetched before the argument checks because every later step, including loading by
            // VIN, needs the car.
            _car = await _dCANService.GetConnectedCar();

            // The three pattern checks are independent, so one argument can supply a map id, a
            // target version and a flasher command at once.
            if (arg is UniFlashStageFlashCommand stageFlashCommand)
            {
                _selectedMapId = stageFlashCommand.MapId;
            }

            if (arg is UniFlashFlashingCommandSupport uniFlashFlashingCommand)
            {
                // Parsed from the command's version string and used by all non-Femto version
                // gates. Without this argument type, the earlier value stays; on a new instance
                // that is 0.0.
                _targetCustomCodeVersion = CustomCodeVersions.GetCustomCodeVersionFromString(uniFlashFlashingCommand.TargetCustomCodeVersion);
                Logger.Info($"Custom Code version available in app: [v{_targetCustomCodeVersion}]");
            }

            if (arg is IContinousFlasherCommand flasherCommand)
            {
                _flasherCommand = flasherCommand;
                // The command's own custom options are handed to SetOptions before the saved
                // configuration is loaded.
                SetOptions(_flasherCommand.GetCustomOptions());
            }

            // Loads the saved configuration for this VIN, or the service's default when none
            // exists, so each car keeps its own settings.
            _customOptions = await _customOptionsUserConfigurationService.GetOrDefaultAsync(_car.VIN);

            // Must follow the car, command and version assignments above: visibility rules, stage
            // flags and the switchable-maps notification all read them.
            await SetInitialCustomOptions();

            // The flag was just set by SetSwitchableMapsVisibility inside the initial load, so the
            // alert reflects this arrival's changeset check.
            if (NotifyUserSwitchableMapsAreAvailable == true)
            {
                await _userDialogs.AlertAsync(
                    AppResources.SwitchableMaps_OTSminVersionWarning,
                    AppResources.SwitchableMaps_OTSminVersionWarning_Title);
                Logger.Info(AppResources.SwitchableMaps_OTSminVersionWarning);
            }

            // Compares the installed custom-code version string exactly, so only the text v6.9
            // shows the antilag fuel cut notice.
            if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                && _car.EcuMaster.CustomCodeVersionInstalled == "v6.9")
            {
                await _userDialogs.AlertAsync(
                    AppResources.CustomCode_AntilagUpdateFuelCut,
                    AppResources.CustomCode_AntilagUpdateFuelCut_Title);
                Logger.Info(AppResources.CustomCode_AntilagUpdateFuelCut);
            }
        }

        /// <summary>
        /// The private setter always raises the change, even when the value is unchanged or null.
        /// </summary>
        public object ScrollTo
        {
            get => _scrollTo;
            private set
            {
                _scrollTo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ignores arguments of any other type, leaving the user list untouched. A result with a
        /// null list clears the selection to an empty list.
        /// </summary>
        private void ApplyDtcRemovalListSelection(object arg)
        {
            if (!(arg is DtcRemovalListPageResult result))
            {
                return;
            }

            // ToList copies the returned sequence, so later changes to the result object do not
            // reach the configuration.
            _customOptions.UserDtcCodesToRemove = result.RemovalList?.ToList() ?? new List<string>();
        }

        /// <summary>
        /// Rebuilds the whole page state from _customOptions in three phases: stage flags and
        /// configuration defaults, then visibility of each option, then checked states and values.
        /// Some later steps read earlier ones: exhaust flap and valet visibility read
        /// CustomCodeMenu's checked state, and the TCU patch method is read after both limiter
        /// visibility checks set it.
        /// </summary>
        private async Task SetInitialCustomOptions()
        {
            // Both flags depend on _flasherCommand, so they must be computed after
            // OnNavigatedToAsync has stored the command.
            _hpfpStageRequired = CheckHpfpStageRequirements();
            _customStage = CheckIfCustomStage();

            // Replaces any saved engine slot with the car's slot from the compatibility service
            // before the antilag defaults are applied.
            _customOptions.AntilagEngineSlot = _carCompatabilityService.GetAntilagEngineSlot(_car);
            _customOptions.SetAntilagDefaults();

            _customOptions.SetCoolingDefaults();
            _customOptions.SetGaugeDefaults();

            _customOptions.SetBurble_CW_Sound_Value_Defaults();
            _customOptions.SetBurbleUpShiftAggressionDefaults();

            // Builds the burble style list before the burble defaults and before
            // BurbleAggressionStyle is loaded, so the view has its choices ready.
            SetBurbleStyleList(_car);

            _customOptions.SetBurbleStyle1AggressionDefaults();
            _customOptions.SetBurbleStyle2AggressionDefaults();
            _customOptions.SetBurbleStyle3AggressionDefaults();

            _customOptions.SetBurbleDurationSportDefaults();
            _customOptions.SetBurbleDurationSportPlusDefaults();

            _customOptions.SetBurbleRpmMaxDefaults();
            _customOptions.SetBurbleRpmMinDefaults();

            _customOptions.SetBurbleSpeedMaxDefaults();
            _customOptions.SetBurbleSpeedMinDefaults();

            _customOptions.SetBurbleAggressionStyleDefaults();

            _customOptions.SetTcuLimiterStaticDefaults();
            _customOptions.SetBurbleFlameDefaults();
            _customOptions.SetStartupRoarDefaults();
            _customOptions.SetTorqueByGearDefaults();
            _customOptions.SetIdleRpmDefaults();

            // Fetches general codes only when the configuration holds none, so a saved list is
            // kept here; Submit refetches it when masking is on.
            _customOptions.GeneralDtcCodesToRemove = _customOptions.GeneralDtcCodesToRemove
                ?? (await _dtcCodesResolver.GetGeneralDtcCodesAsync(_car.EcuMaster.A2Lstring)).Select(x => x.Code).ToList();

            _customOptions.UserDtcCodesToRemove = _customOptions.UserDtcCodesToRemove 
                ?? new List<string>();

            // Visible only to a developer flashing a custom map.
            SkipCrcCorrection.IsVisible = SetSkipCrcCorrectionVisibility();

            // Developer only. Its checked state is still loaded from the configuration for
            // everyone.
            PrepareFileWithoutFlashing.IsVisible = _appContext.IsDeveloper();

            // Developers and PST testers see segment options; everyone else does not.
            FlashingSegmentOptions.IsVisible = _appContext.IsDeveloper() || _appContext.IsTesterPST();

            // Besides returning visibility, this call sets NotifyUserSwitchableMapsAreAvailable,
            // which OnNavigatedToAsync reads afterwards.
            SwitchableMaps.IsVisible = SetSwitchableMapsVisibility();

            IntakeInstalled.IsVisible = true;

            HPFPInstalled.IsVisible = _carCompatabilityService.IsHpfpSupportedCar(_car);

            OpfDelete.IsVisible = true;

            // The first matching family wins, in the order B4X, B58, S58, S63. A car matching none
            // gets 1000.
            _customOptions.TcuLimiterTorqueStock = _car.IsB4X() ? 440 : _car.IsB58() ? 550 : _car.IsS58() ? 650 
    : _car.IsS63() ? 800 : 1000;

            // The label always shows 1000 Nm, whatever stock value was chosen just above.
            TcuLimiterStatic_Name = AppResources.FlashingCarOptionsPage_TcuLimiterStatic + "\n("
                + AppResources.FlashingCarOptionsPage_TcuLimiterStatic_DefaultLimit + "1000 Nm)";

            // Dynamic is checked before static. Each can set the patch method flag, and the static
            // check runs second, so its false wins when both pass.
            TcuLimiterDynamic.IsVisible = SetTcuLimiterDynamicVisibility();

            TcuLimiterStatic.IsVisible = SetTcuLimiterStaticVisibility();

            RadiatorFlap.IsVisible = SetRadiatorFlapVisibility();

            TorqueGauge.IsVisible = true;

            PowerGauge.IsVisible = true;

            // Role-gated, then hidden for one stock file whose PST id, major, minor and patch all
            // equal the listed strings. A difference in any one of them leaves the option visible.
            BurbleSpecifyDrivingModes.IsVisible = (_appContext.IsDeveloper() || _appContext.IsTroubleshooter() || _appContext.IsTuner())
                && !(_car.GetPstIdFromStockFile() == "3076" 
                && _car.GetPstMajorFromStockFile() == "050" 
                && _car.GetPstMinorFromStockFile() == "006" 
                && _car.GetPstPatchFromStockFile() == "002");

            BurbleUpShift.IsVisible = true;

            Burble_CW_SOUND.IsVisible = _appContext.IsDeveloper() || _appContext.IsTroubleshooter() || _appContext.IsTuner();

            Cooling.IsVisible = true;

            // Support depends on the target custom-code version as well as the car.
            MaxCooling.IsVisible = _carCompatabilityService
                .IsMaxCoolingSupportedCar(_car, _targetCustomCodeVersion);

            BurbleFlame.IsVisible = _carCompatabilityService.IsFlameMapSupportedCar(_car);

            StartupRoar.IsVisible = _carCompatabilityService.IsStartupRoarSupportedCar(_car);

            RemoveGeneralDtcCodes.IsVisible = _appContext.IsDeveloper() || _appContext.IsTroubleshooter() || _appContext.IsTuner();

            RemoveUserDtcCodes.IsVisible = true;

            TunerOverrideDst.IsVisible = SetTunerOverrideDstVisibility();

            // Expert options follow antilag visibility, and ignition cut needs both antilag
            // visibility and its own check. Developer overrides inside those methods can make
            // either true.
            Antilag.IsVisible = SetAntilagVisibility();
            AntilagExpertOptions.IsVisible = Antilag.IsVisible;
            AntilagUseIgnitionCut.IsVisible = Antilag.IsVisible && SetAntilagIgnitionCutVisibility();
            AntilagDevOptions.IsVisible = _appContext.IsDeveloper();

            // Checked states are loaded only after all visibility decisions, so rules that depend
            // on visibility, such as HPFP and antilag, see final values.
            SkipCrcCorrection.IsChecked = _customOptions.SkipCrcCorrection;
            PrepareFileWithoutFlashing.IsChecked = _customOptions.PrepareFileWithoutFlashing;
            // These four PST flags ignore saved values. Segment and force flags start unchecked
            // and prevent flash starts checked on every load.
            FlashingSegmentOptions.IsChecked = false;
            ForceFlashPST.IsChecked = false;
            ForceFlashPST_WithCustomCode.IsChecked = false;
            ForceFlashPST_WithoutCustomCode.IsChecked = false;
            PreventPSTFlash.IsChecked = true;
            // The conditional operator binds looser than ||, so the four alternatives together
            // form the condition. If any holds, the saved value is used; otherwise the option
            // loads unchecked.
            SwitchableMaps.IsChecked = _appContext.IsDeveloper() || _appContext.IsTesterSwitchableMaps() || !CheckIfCustomStage() || CustomCodeVersions.IsAtLeastCustomCodev7x("v" + _targetCustomCodeVersion) ? _customOptions.SwitchableMaps : false;
            IntakeInstalled.IsChecked = _customOptions.IntakeInstalled;
            HPFPInstalled.IsChecked = _customOptions.HPFPInstalled;

            // Without visible HPFP support, the B58TU variant is forced on and the other three
            // forced off. The saved variant flags are used only when HPFP is visible.
            if (HPFPInstalled.IsVisible == false)
            {
                B58TU_Installed.IsChecked = true;
                SpoolPerformance_Installed.IsChecked = false;
                Dorch_Stage1_Installed.IsChecked = false;
                Dorch_Stage2_Installed.IsChecked = false;
            }
            else
            {
                B58TU_Installed.IsChecked = _customOptions.B58TU_Installed;
                SpoolPerformance_Installed.IsChecked = _customOptions.SpoolPerformance_Installed;
                Dorch_Stage1_Installed.IsChecked = _customOptions.Dorch_Stage1_Installed;
                Dorch_Stage2_Installed.IsChecked = _customOptions.Dorch_Stage2_Installed;
            }

            OpfDelete.IsChecked = _customOptions.OpfDelete;
            LsdInstalled.IsChecked = _customOptions.LsdInstalled;
            LsdInstalledFinalDrive = _customOptions.LsdInstalledFinalDrive;
            EthanolSupport.IsChecked = _customOptions.EthanolSupport;
            FlexFuelBlending.IsChecked = _customOptions.FlexFuelBlending;
            FlexFuelSensorInstalled.IsChecked = _customOptions.FlexFuelSensorInstalled;
            FlexFuelEthanolContent.IsChecked = _customOptions.FlexFuelEthanolContent;
            FlexFuelEthanolContentSlot0 = _customOptions.FlexFuelEthanolContentSlot0;
            FlexFuelEthanolContentSlot1 = _customOptions.FlexFuelEthanolContentSlot1;
            FlexFuelEthanolContentSlot2 = _customOptions.FlexFuelEthanolContentSlot2;
            FlexFuelEthanolContentSlot3 = _customOptions.FlexFuelEthanolContentSlot3;
            FlexFuelEthanolContentSlot4 = _customOptions.FlexFuelEthanolContentSlot4;
            FlexFuelDelayToShowOnDash = _customOptions.FlexFuelDelayToShowOnDash;
            // Visibility and version gates for the ethanol options are computed after their values
            // load. Nothing here depends on the order.
            EthanolSupport.IsVisible = SetEthanolSupportVisibility();
            FlexFuelEthanolContentAllowed = SetFlexFuelEthanolContentVisibility();
            FlexFuelDelayToShowOnDashAllowed = SetFlexFuelDelayToShowOnDashVisibility();
            // The menu's checked state is set before the exhaust flap and valet visibility checks,
            // which read it on Femto-unlocked cars.
            CustomCodeMenu.IsVisible = SetCustomCodeMenuVisibility();
            CustomCodeMenu.IsChecked = _customOptions.CustomCodeMenu;
            CustomCodeMenuDelayToEnter = _customOptions.CustomCodeMenuDelayToEnter;
            CustomCodeMenuTimeout = _customOptions.CustomCodeMenuTimeout;
            ExhaustFlapOnTheFly.IsVisible = SetExhaustFlapOnTheFlyVisibility();
            ExhaustFlapOnTheFly.IsChecked = _customOptions.ExhaustFlapOnTheFly;
            ExhaustFlapOnTheFlyMaxLoad = _customOptions.ExhaustFlapOnTheFlyMaxLoad;
            ValetMode.IsVisible = SetValetModeVisibility();
            ValetMode.IsChecked = _customOptions.ValetMode;
            ValetMaxPedal = _customOptions.ValetMaxPedal;
            ValetMaxEngineSpeed = _customOptions.ValetMaxEngineSpeed;
            ValetMaxVehicleSpeed = _customOptions.ValetMaxVehicleSpeed;
            ValetRegularTorqueLevel = _customOptions.ValetRegularTorqueLevel;
            ValetRestrictiveTorqueLevel = _customOptions.ValetRestrictiveTorqueLevel;
            // Either the current or the legacy flag turns static on, so a configuration saved with
            // only the legacy flag still loads as checked.
            TcuLimiterStatic.IsChecked = _customOptions.TcuLimiterStatic || _customOptions.TcuLimiter; // backwards compatibility
            TcuLimiterStaticTorque = Math.Min(_customOptions.TcuLimiterStaticTorque, _customOptions.TcuLimiterTorque); // backwards compatibility
            TcuTorqueLimiterPatchMethodIsDynamic = _customOptions.TcuTorqueLimiterPatchMethodIsDynamic;
            TcuLimiterDynamic.IsChecked = _customOptions.TcuLimiterDynamic;
            TcuLimiterTorqueStock = _customOptions.TcuLimiterTorqueStock;
            ColdStartDelete.IsChecked = _customOptions.ColdStartDelete;
            ColdStartDeleteAlways.IsChecked = _customOptions.ColdStartDeleteAlways;
            ColdStartDeleteIfWarm.IsChecked = _customOptions.ColdStartDeleteIfWarm;
            Dcat.IsChecked = _customOptions.Dcat;
            Vmax.IsChecked = _customOptions.Vmax;
            ExhautFlap.IsChecked = _customOptions.ExhaustFlapAlwaysOpen;
            RadiatorFlap.IsChecked = _customOptions.RadiatorFlap;
            TorqueGauge.IsChecked = _customOptions.TorqueGauge;
            PowerGauge.IsChecked = _customOptions.PowerGauge;
            // Integer division turns stored units into slider steps. For example, stored 800 gives
            // 10 and stored 810 also gives 10.
            TorqueGaugeMax_Nm = _customOptions.TorqueGaugeMax_Nm / 80; // 80 = 1 unit
            TorqueGaugeMax_lbft = _customOptions.TorqueGaugeMax_lbft / 80; // 80 = 1 unit
            TorqueGaugeMax_kgm = _customOptions.TorqueGaugeMax_kgm / 40; // 40 = 1 unit
            PowerGaugeMax_kW = _customOptions.PowerGaugeMax_kW / 80; // 80 = 1 unit
            PowerGaugeMax_hp = _customOptions.PowerGaugeMax_hp / 80; // 80 = 1 unit
            Burble.IsChecked = _customOptions.Burble;

            // V7.0 Burble Options
            BurbleSpecifyDrivingModes.IsChecked = _customOptions.BurbleSpecifyDrivingModes;
            BurbleEnableEcoDrivingMode.IsChecked  = _customOptions.BurbleEnableEcoDrivingMode;
            BurbleEnableEcoPlusDrivingMode.IsChecked = _customOptions.BurbleEnableEcoPlusDrivingMode;
            BurbleEnableComfortDrivingMode.IsChecked = _customOptions.BurbleEnableComfortDrivingMode;
            BurbleEnableComfortPlusDrivingMode.IsChecked = _customOptions.BurbleEnableComfortPlusDrivingMode;
            BurbleEnableSportDrivingMode.IsChecked = _customOptions.BurbleEnableSportDrivingMode;
            BurbleEnableSportPlusDrivingMode.IsChecked = _customOptions.BurbleEnableSportPlusDrivingMode;
            BurbleUpShift.IsChecked = _customOptions.BurbleUpShift;
            BurbleUpShiftAggression = _customOptions.BurbleUpShiftAggression;
            Burble_CW_SOUND.IsChecked = _customOptions.Burble_CW_SOUND;
            Burble_CW_SOUND_Value = _customOptions.Burble_CW_SOUND_Value;

            BurbleStyle1Aggressiveness = _customOptions.BurbleStyle1Aggressiveness;
            BurbleStyle2Aggressiveness = _customOptions.BurbleStyle2Aggressiveness;
            BurbleStyle3SportAggressiveness = _customOptions.BurbleStyle3SportAggressiveness;
            BurbleStyle3NormalAggressiveness = _customOptions.BurbleStyle3NormalAggressiveness;

            BurbleDurationSport = _customOptions.BurbleDurationSport;
            BurbleDurationSportPlus = _customOptions.BurbleDurationSportPlus;

            BurbleRpmMin = _customOptions.BurbleRpmMin;
            BurbleRpmMax = _customOptions.BurbleRpmMax;

            BurbleSpeedMin = _customOptions.BurbleSpeedMin;
            BurbleSpeedMax = _customOptions.BurbleSpeedMax;

            BurbleAggressionStyle = _customOptions.BurbleAggressionStyle;

            Cooling.IsChecked = _customOptions.Cooling;
            MaxCooling.IsChecked = _customOptions.MaxCooling;
            MaxCoolingRegularTargetEngineTemperature = _customOptions.MaxCoolingRegularTargetEngineTemperature;
            MaxCoolingTargetEngineTemperature = _customOptions.MaxCoolingTargetEngineTemperature;
            MaxCoolingTargetIntercoolerCoolantVolumeFlow = _customOptions.MaxCoolingTargetIntercoolerCoolantVolumeFlow;

            BurbleFlame.IsChecked = _customOptions.BurbleFlame;
            BurbleFlameTiming = _customOptions.BurbleFlameTiming;
            BurbleFlameFuel = _customOptions.BurbleFlameFuel;

            StartupRoar.IsChecked = _customOptions.StartupRoar;
            StartupRoarDuration = _customOptions.StartupRoarDuration;
            StartupRoarAggression = _customOptions.StartupRoarAggression;

            TorqueByGear.IsChecked = _customOptions.TorqueByGear;
            TorqueByGear_AllGears.IsChecked = _customOptions.TorqueByGear_AllGears;
            TorqueByGear_IndividualGears.IsChecked = _customOptions.TorqueByGear_IndividualGears;
            TorqueByGear_GearAll_MaxTorque = _customOptions.TorqueByGear_GearAll_MaxTorque;
            TorqueByGear_Gear0_MaxTorque = _customOptions.TorqueByGear_Gear0_MaxTorque;
            TorqueByGear_Gear1_MaxTorque = _customOptions.TorqueByGear_Gear1_MaxTorque;
            TorqueByGear_Gear2_MaxTorque = _customOptions.TorqueByGear_Gear2_MaxTorque;
            TorqueByGear_Gear3_MaxTorque = _customOptions.TorqueByGear_Gear3_MaxTorque;
            TorqueByGear_Gear4_MaxTorque = _customOptions.TorqueByGear_Gear4_MaxTorque;
            TorqueByGear_Gear5_MaxTorque = _customOptions.TorqueByGear_Gear5_MaxTorque;
            TorqueByGear_Gear6_MaxTorque = _customOptions.TorqueByGear_Gear6_MaxTorque;
            TorqueByGear_Gear7_MaxTorque = _customOptions.TorqueByGear_Gear7_MaxTorque;
            TorqueByGear_Gear8_MaxTorque = _customOptions.TorqueByGear_Gear8_MaxTorque;
            TorqueByGear_Gear9_MaxTorque = _customOptions.TorqueByGear_Gear9_MaxTorque;

            IdleRpm.IsChecked = _customOptions.IdleRpm;
            IdleRpmTargetBase = _customOptions.IdleRpmTargetBase;
            IdleRpm6mt.IsChecked = _customOptions.IdleRpm6mt;
            IdleRpmTargetClutchDelay = _customOptions.IdleRpmTargetClutchDelay;
            IdleRpmTargetClutch = _customOptions.IdleRpmTargetClutch;
            IdleRpmTargetClutchFast.IsChecked = _customOptions.IdleRpmTargetClutchFast;

            // For non-developers the first term is already true, so general DTC masking always
            // loads checked; developers get the saved value.
            RemoveGeneralDtcCodes.IsChecked = !_appContext.IsDeveloper() || _customOptions.DtcCodeMasking;
            RemoveUserDtcCodes.IsChecked = _customOptions.UserDtcCodesDeletion;
            // Repeats the visibility condition so a saved override never loads checked where the
            // option is hidden.
            TunerOverrideDst.IsChecked = SetTunerOverrideDstVisibility() && _customOptions.TunerOverrideDst;

            // Hidden antilag always loads unchecked, whatever was saved.
            Antilag.IsChecked = Antilag.IsVisible && _customOptions.Antilag;
            AntilagTargetBoostRoll = _customOptions.AntilagTargetBoostRoll;
            AntilagTargetBoostStand = _customOptions.AntilagTargetBoostStand;
            AntilagRpmSetpoint = _customOptions.AntilagRpmSetpoint;
            AntilagRollingSpeedThreshold = _customOptions.AntilagRollingSpeedThreshold;
            AntilagRollRpmMin = _customOptions.AntilagRollRpmMin;
            AntilagRollRpmMax = _customOptions.AntilagRollRpmMax;
            AntilagPedal = _customOptions.AntilagPedal;
            AntilagActivationDelay = _customOptions.AntilagActivationDelay;
            AntilagMaxDuration = _customOptions.AntilagMaxDuration;
            AntilagEngineSlot = _customOptions.AntilagEngineSlot;
            AntilagExpertOptions.IsChecked = _customOptions.AntilagExpertOptions;

            // Mirrors Submit: a hidden ignition cut loads off, so it is neither saved nor asked
            // about.
            if (AntilagUseIgnitionCut.IsVisible)
            {
                AntilagUseIgnitionCut.IsChecked = _customOptions.AntilagUseIgnitionCut;
            }
            else
            {
                AntilagUseIgnitionCut.IsChecked = false;
            }

            // The expert values load whether or not expert options are checked, so the page shows
            // them ready when the user turns expert mode on.
            AntilagRpmDiffRoll = _customOptions.AntilagRpmDiffRoll;
            AntilagRpmDiffStand = _customOptions.AntilagRpmDiffStand;
            AntilagOverBoostThreshold = _customOptions.AntilagOverBoostThreshold;
            AntilagCoolantTempMin = _customOptions.AntilagCoolantTempMin;
            AntilagCoolantTempMax = _customOptions.AntilagCoolantTempMax;
            AntilagEgtTempMax = _customOptions.AntilagEgtTempMax;
            AntilagIatTempMax = _customOptions.AntilagIatTempMax;

            AntilagAggressionRoll = _customOptions.AntilagAggressionRoll;
            AntilagAggressionStand = _customOptions.AntilagAggressionStand;
            AntilagCurveSafetyTorqueCap = _customOptions.AntilagCurveSafetyTorqueCap;
            AntilagCurveIgnStand = _customOptions.AntilagCurveIgnStand;
            AntilagCurveIgnRoll = _customOptions.AntilagCurveIgnRoll;
            AntilagCurveLambdaStand = _customOptions.AntilagCurveLambdaStand;
            AntilagCurveLambdaRoll = _customOptions.AntilagCurveLambdaRoll;
            AntilagDevOptions.IsChecked = _customOptions.AntilagDevOptions;

            AntilagFlatSafetyTorqueCap = _customOptions.AntilagFlatSafetyTorqueCap;
            AntilagFlatIgnStand = _customOptions.AntilagFlatIgnStand;
            AntilagFlatIgnRoll = _customOptions.AntilagFlatIgnRoll;
            AntilagFlatLambdaStand = _customOptions.AntilagFlatLambdaStand;
            AntilagFlatLambdaRoll = _customOptions.AntilagFlatLambdaRoll;
        }

        /// <summary>
        /// Both conditions are needed: a custom map command and a developer role.
        /// </summary>
        private bool SetSkipCrcCorrectionVisibility()
        {
            return CheckIfCustomStage() && _appContext.IsDeveloper();
        }

        /// <summary>
        /// Returns the compatibility service's answer unchanged; the branches only choose which log
        /// line is written.
        /// </summary>
        private bool SetRadiatorFlapVisibility()
        {
            bool radiatorFlapVisible = _carCompatabilityService.IsRadiatorFlapSupportedCar(_car);
            if (radiatorFlapVisible)
            {
                Logger.Info("Radiator Flap is available for this car/software");
                return radiatorFlapVisible;
            }
            Logger.Info("Radiator Flap unavailable for this car/software");
            return radiatorFlapVisible;
        }

        /// <summary>
        /// Decides static TCU limiter visibility from one of two version sources. With any ECU
        /// needing the Femto unlock it uses the installed custom-code version, which must be
        /// present and not contain NOTFOUND; otherwise it uses the target version. When visible, it
        /// also sets the configuration's patch method to static.
        /// </summary>
        private bool SetTcuLimiterStaticVisibility()
        {
            bool tcuLimiterStaticVisible = false;

            // The installed version is parsed before the presence checks run. The parsed value is
            // only used when the string is non-blank and does not contain NOTFOUND, compared
            // case-insensitively.
            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");
                Version ccVersionInstalled =
                    CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && _carCompatabilityService.IsTcuLimiterStaticMethodSupportedCustomCodeVersion(ccVersionInstalled)
                    && _carCompatabilityService.IsTcuLimiterBypassSupportedCar(_car))
                {
                    tcuLimiterStaticVisible = true;
                    _customOptions.TcuTorqueLimiterPatchMethodIsDynamic = false;
                }
            }
            else if (_carCompatabilityService.IsTcuLimiterStaticMethodSupportedCustomCodeVersion(_targetCustomCodeVersion)
                && _carCompatabilityService.IsTcuLimiterBypassSupportedCar(_car))
            {
                // This branch uses the target version, so a car without the Femto requirement is
                // judged by what will be flashed, not what is installed.
                tcuLimiterStaticVisible = true;
                _customOptions.TcuTorqueLimiterPatchMethodIsDynamic = false;
            }

            if (tcuLimiterStaticVisible)
            {
                Logger.Info("Tcu Limiter Static is available for this car/software");
            }
            else
            {
                Logger.Info("Tcu Limiter Static is unavailable for this car/software");
            }

            return tcuLimiterStaticVisible;
        }

        /// <summary>
        /// Mirrors the static check but with a fixed minimum of 0.5. Its non-Femto branch also
        /// requires that the static method is not supported for the target version, so only one
        /// method fits that branch. When visible, it sets the patch method to dynamic.
        /// </summary>
        private bool SetTcuLimiterDynamicVisibility()
        {
            bool tcuLimiterDynamicVisible = false;
            // Compared as a Version. An installed 0.10 counts as newer than 0.5, and the default
            // 0.0 target fails.
            Version tcuDynamicMinVersion = Version.Parse("0.5");
            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");
                Version ccVersionInstalled =
                    CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled) 
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && ccVersionInstalled >= tcuDynamicMinVersion)
                {
                    tcuLimiterDynamicVisible = true;
                    _customOptions.TcuTorqueLimiterPatchMethodIsDynamic = true;
                }
            }
            else if (_targetCustomCodeVersion >= tcuDynamicMinVersion
                && !_carCompatabilityService.IsTcuLimiterStaticMethodSupportedCustomCodeVersion(_targetCustomCodeVersion)
                && _carCompatabilityService.IsTcuLimiterBypassSupportedCar(_car))
            {
                // Static support rules out this branch, so without the Femto requirement the
                // dynamic and static options are never both visible.
                tcuLimiterDynamicVisible = true;
                _customOptions.TcuTorqueLimiterPatchMethodIsDynamic = true;
            }

            if (tcuLimiterDynamicVisible)
            {
                Logger.Info("Tcu Limiter Dynamic is available for this car/software");
            }
            else
            {
                Logger.Info("Tcu Limiter Dynamic is unavailable for this car/software");
            }

            return tcuLimiterDynamicVisible;
        }

        /// <summary>
        /// Gate at 7.0 with the same installed or target split as the other version checks. Unlike
        /// antilag or the TCU limiter, it asks the compatibility service nothing about the car.
        /// </summary>
        private bool SetEthanolSupportVisibility()
        {
            bool ethanolSupportVisible = false;
            Version ethanolSupportMinVersion = Version.Parse("7.0");
            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");
                Version ccVersionInstalled =
                    CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && ccVersionInstalled >= ethanolSupportMinVersion)
                {
                    ethanolSupportVisible = true;
                }
            }
            else if (_targetCustomCodeVersion >= ethanolSupportMinVersion)
            {
                ethanolSupportVisible = true;
            }

            if (ethanolSupportVisible)
            {
                Logger.Info("Ethanol Support is available for this car/software");
            }
            else
            {
                Logger.Info("Ethanol Support unavailable");
            }

            return ethanolSupportVisible;
        }

        /// <summary>
        /// Same pattern with a 7.1 minimum; for example a target of 7.0 fails and 7.1 passes.
        /// </summary>
        private bool SetFlexFuelDelayToShowOnDashVisibility()
        {
            bool flexFuelDelayToShowOnDashVisible = false;
            Version flexFuelDelayToShowOnDashMinVersion = Version.Parse("7.1");
            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");
                Version ccVersionInstalled =
                    CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && ccVersionInstalled >= flexFuelDelayToShowOnDashMinVersion)
                {
                    flexFuelDelayToShowOnDashVisible = true;
                }
            }
            else if (_targetCustomCodeVersion >= flexFuelDelayToShowOnDashMinVersion)
            {
                flexFuelDelayToShowOnDashVisible = true;
            }

            if (flexFuelDelayToShowOnDashVisible)
            {
                Logger.Info("FlexFuelDelayToShowOnDash is available for this car/software");
            }
            else
            {
                Logger.Info("FlexFuelDelayToShowOnDash unavailable");
            }

            return flexFuelDelayToShowOnDashVisible;
        }

        /// <summary>
        /// Same pattern with a 7.2 minimum, the highest of the version gates here.
        /// </summary>
        private bool SetFlexFuelEthanolContentVisibility()
        {
            bool flexFuelEthanolContentVisible = false;
            Version flexFuelEthanolContentMinVersion = Version.Parse("7.2");
            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");
                Version ccVersionInstalled =
                    CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && ccVersionInstalled >= flexFuelEthanolContentMinVersion)
                {
                    flexFuelEthanolContentVisible = true;
                }
            }
            else if (_targetCustomCodeVersion >= flexFuelEthanolContentMinVersion)
            {
                flexFuelEthanolContentVisible = true;
            }

            if (flexFuelEthanolContentVisible)
            {
                Logger.Info("FlexFuelEthanolContent is available for this car/software");
            }
            else
            {
                Logger.Info("FlexFuelEthanolContent unavailable");
            }

            return flexFuelEthanolContentVisible;
        }

        /// <summary>
        /// Same pattern with a 7.1 minimum. Its result is assigned before the exhaust flap and
        /// valet checks that read the menu's checked state.
        /// </summary>
        private bool SetCustomCodeMenuVisibility()
        {
            bool customCodeMenuVisible = false;
            Version customCodeMenuMinVersion = Version.Parse("7.1");
            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");
                Version ccVersionInstalled =
                    CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && ccVersionInstalled >= customCodeMenuMinVersion)
                {
                    customCodeMenuVisible = true;
                }
            }
            else if (_targetCustomCodeVersion >= customCodeMenuMinVersion)
            {
                customCodeMenuVisible = true;
            }

            if (customCodeMenuVisible)
            {
                Logger.Info("CustomCodeMenu is available for this car/software");
            }
            else
            {
                Logger.Info("CustomCodeMenu unavailable");
            }

            return customCodeMenuVisible;
        }

        /// <summary>
        /// Same 7.1 gate, but the Femto branch also needs CustomCodeMenu checked, which is loaded
        /// just before this call. The non-Femto branch ignores the menu.
        /// </summary>
        private bool SetExhaustFlapOnTheFlyVisibility() {
            bool exhaustFlapOnTheFlyVisible = false;
            Version exhaustFlapOnTheFlyMinVersion = Version.Parse("7.1");
            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");
                Version ccVersionInstalled =
                    CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && ccVersionInstalled >= exhaustFlapOnTheFlyMinVersion
                    && CustomCodeMenu.IsChecked)
                {
                    exhaustFlapOnTheFlyVisible = true;
                }
            }
            else if (_targetCustomCodeVersion >= exhaustFlapOnTheFlyMinVersion)
            {
                exhaustFlapOnTheFlyVisible = true;
            }

            if (exhaustFlapOnTheFlyVisible)
            {
                Logger.Info("ExhaustFlapOnTheFly is available for this car/software");
            }
            else
            {
                Logger.Info("ExhaustFlapOnTheFly unavailable");
            }

            return exhaustFlapOnTheFlyVisible;
        }

        /// <summary>
        /// Identical in shape to the exhaust flap check: 7.1 minimum, and the Femto branch also
        /// needs CustomCodeMenu checked.
        /// </summary>
        private bool SetValetModeVisibility()
        {
            bool valetModeVisible = false;
            Version valetModeMinVersion = Version.Parse("7.1");
            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");
                Version ccVersionInstalled =
                    CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && ccVersionInstalled >= valetModeMinVersion
                    && CustomCodeMenu.IsChecked)
                {
                    valetModeVisible = true;
                }
            }
            else if (_targetCustomCodeVersion >= valetModeMinVersion)
            {
                valetModeVisible = true;
            }

            if (valetModeVisible)
            {
                Logger.Info("ValetMode is available for this car/software");
            }
            else
            {
                Logger.Info("ValetMode unavailable");
            }

            return valetModeVisible;
        }

        /// <summary>
        /// Needs version 6.9 or later plus the compatibility service's antilag support, judged
        /// against the installed version for Femto cars and the target version otherwise. The log
        /// records that result before any override.
        /// </summary>
        private bool SetAntilagVisibility()
        {
            var antilagVisible = false;
            var antilagMinVersion = Version.Parse("6.9");

            if (_car.AnyEcuReqiresFemtoUnlock)
            {
                Logger.Info("Custom Code cannot be changed on Femto unlocked ECUs, current Custom Code installed: [" + _car.EcuMaster.CustomCodeVersionInstalled + "]");

                var ccVersionInstalled = CustomCodeVersions.GetCustomCodeVersionFromString(_car.EcuMaster.CustomCodeVersionInstalled);

                if (!string.IsNullOrWhiteSpace(_car.EcuMaster.CustomCodeVersionInstalled)
                    && !_car.EcuMaster.CustomCodeVersionInstalled.ToUpper().Contains("NOTFOUND")
                    && (ccVersionInstalled >= antilagMinVersion)
                    && _carCompatabilityService.IsAntilagSupportedCar(_car, ccVersionInstalled))
                {
                    antilagVisible = true;
                }
            }
            else if ((_targetCustomCodeVersion >= antilagMinVersion)
                && _carCompatabilityService.IsAntilagSupportedCar(_car, _targetCustomCodeVersion))
            {
                antilagVisible = true;
            }

            if (antilagVisible)
            {
                Logger.Info("Antilag is available for this car/software");
            }
            else
            {
                Logger.Info("Antilag is unavailable on this car/software");
            }

            // Developers and antilag v6.9 testers see antilag whatever the support checks said,
            // after the real result has been logged.
            if (_appContext.IsDeveloper() || _appContext.CanTestAntilagCustomCodeV69()) return true;

            return antilagVisible;
        }

        /// <summary>
        /// Returns the car's ignition cut support, with the same developer and tester override as
        /// antilag visibility.
        /// </summary>
        private bool SetAntilagIgnitionCutVisibility()
        {
            var antilagIgnitionCutVisible = _carCompatabilityService.IsAntilagIgnitionCutSupportedCar(_car);

            if (antilagIgnitionCutVisible)
            {
                Logger.Info("Antilag Ignition cut is available for this car/software");
            }
            else
            {
                Logger.Info("Antilag Ignition cut is unavailable on this car/software");
            }

            if (_appContext.IsDeveloper() || _appContext.CanTestAntilagCustomCodeV69()) return true;

            return antilagIgnitionCutVisible;
        }

        /// <summary>
        /// Any stage 2 or stage 2.5 command counts; a null command matches neither and gives false.
        /// </summary>
        private bool CheckHpfpStageRequirements()
        {
            var hpfpStagedRequired =
                _flasherCommand is IStageSecondFlashCommand ||
                _flasherCommand is IStageSecondPointFiveFlashCommand;

            return hpfpStagedRequired;
        }

        /// <summary>
        /// A null command is not a custom map command, so it gives false.
        /// </summary>
        private bool CheckIfCustomStage()
        {
            return _flasherCommand is ICustomMapFlashCommand;
        }

        /// <summary>
        /// Developers and cars without on-the-fly burble support get four styles including style 3.
        /// Supported non-developer cars get three, so style 3 is offered only in the first case.
        /// </summary>
        private void SetBurbleStyleList(Car car)
        {
            if (_appContext.IsDeveloper() || !_carCompatabilityService.IsBurbleOTFSupportedCar(car, _targetCustomCodeVersion))
            {
                BurbleStyleList = new ObservableCollection<string>()
                {
                    AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_Off,
                    AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_1,
                    AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_2,
                    AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_3
                };

                return;
            }

            BurbleStyleList = new ObservableCollection<string>()
            {
                AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_Off,
                AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_1,
                AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_2
            };
        }

        /// <summary>
        /// Also used in SetInitialCustomOptions to gate the loaded checked state, so visibility and
        /// checked state follow the same rule.
        /// </summary>
        private bool SetTunerOverrideDstVisibility() => CheckIfCustomStage() && (_appContext.IsDeveloper() || _appContext.IsTuner() || _appContext.IsTroubleshooter());

        /// <summary>
        /// Checks car support at the target version, then allows 7.x targets outright. Otherwise it
        /// allows OTS stage 1, 2 and 2.5 commands whose changeset meets the minimum. A changeset
        /// below the minimum raises the notify flag instead. Developers, switchable-maps testers
        /// and users cleared for v6.0 custom code with a custom bin always get true with the flag
        /// cleared.
        /// </summary>
        private bool SetSwitchableMapsVisibility()
        {
            var switchableMapsVisible = false;
            var notifyUserSwitchableMapsAreAvailable = false;
            // Fetched before the support check and used only in the OTS changeset branch and its
            // logs.
            var switchableMapsMinVersion = _carCompatabilityService.GetSwtichableMapMinSupportedVersion(_car, _targetCustomCodeVersion);

            if (_carCompatabilityService.IsSwitchableMapSupportedCar(_car, _targetCustomCodeVersion))
            {
                // The Version is turned into a string such as v7.1 for the helper. A target of 7.0
                // or higher is taken as available here, with no changeset check.
                if (CustomCodeVersions.IsAtLeastCustomCodev7x("v" + _targetCustomCodeVersion))
                {
                    Logger.Info("Switchable Maps are available in custom code versions greater than 7.0!");
                    switchableMapsVisible = true;
                }
                else if (_flasherCommand is IStageFirstFlashCommand ||
                    _flasherCommand is IStageSecondFlashCommand ||
                    _flasherCommand is IStageSecondPointFiveFlashCommand)
                {
                    // Reads the selected map's changeset. Any failure, including no selected map,
                    // gives 0.0, which fails any positive minimum and raises the notify flag.
                    var changesetVersionNumber = GetChangesetVersionNumber();
                    Logger.Info("Selected changeset: v{changesetVersionNumber}", changesetVersionNumber);
                    // The minimum is formatted with the invariant culture before Version.Parse, so
                    // a culture that writes a comma as decimal separator cannot break the parse.
                    if (changesetVersionNumber >= Version.Parse(switchableMapsMinVersion.ToString(CultureInfo.InvariantCulture)))
                    {
                        Logger.Info("Switchable Maps are available! selected v{changesetVersionNumber} >= minimum v{minChangesetVersionNumber}", changesetVersionNumber, switchableMapsMinVersion);
                        switchableMapsVisible = true;
                    }
                    else
                    {
                        Logger.Info("Target OTS map/changeset version must be a minimum of {minChangesetVersionNumber} to allow Switchable maps", switchableMapsMinVersion);
                        notifyUserSwitchableMapsAreAvailable = true;
                    }
                }
                else
                {
                    Logger.Info("Switchable maps unavailable for non OTS flashing when regular user (not developer/SwitchableMapsTester)");
                }
            }
            else
            {
                Logger.Info("Switchable maps unavailable on cars other than Fxx B58");
            }

            // Give developers or testers access no matter what.
            if (_appContext.IsDeveloper() 
                || _appContext.IsTesterSwitchableMaps() 
                || _appContext.CanFlashCustomCodeV60WithCustomBin())
            {
                // The override clears the notification too, so these roles are never alerted about
                // OTS minimums.
                NotifyUserSwitchableMapsAreAvailable = false;
                return true;
            }

            NotifyUserSwitchableMapsAreAvailable = notifyUserSwitchableMapsAreAvailable;
            return switchableMapsVisible;
        }

        /// <summary>
        /// Turns the selected map's changeset version into a Version. A null or empty string and
        /// any exception, including a missing map id, give 0.0, so callers always receive a
        /// comparable value.
        /// </summary>
        private Version GetChangesetVersionNumber()
        {
            try
            {
                // _selectedMapId.Value throws when no map id was set; the catch below logs that
                // and returns 0.0.
                var changeset = _car.Changesets.GetChangeset(_selectedMapId.Value);
                string versionNumber = changeset.VersionNumber;
                
                if (string.IsNullOrEmpty(versionNumber))
                {
                    Logger.Info("Changeset version string is null or empty! Returning '0.0'");
                    return new Version(0, 0);
                }

                // Read as a version, so "2.10" is above "2.9", as is the minimum it is compared
                // with.
                return Version.Parse(versionNumber);
            }
            catch (Exception e)
            {
                // Logs the exception and falls back to 0.0 rather than letting a lookup failure
                // end the visibility computation.
                Logger.Error(e, "Unable to retrieve changeset version number");
                return new Version(0, 0);
            }
        }

        /// <summary>
        /// Async void so the command can call it. It opens the user DTC list with the current
        /// selection; the result returns through OnNavigatedToAsync and
        /// ApplyDtcRemovalListSelection.
        /// </summary>
        private async void CustomizeUserDtcCodes(object obj)
        {
            await _navigationService.NavigateAsync(PageType.UserDtcRemovalList, new DtcRemovalListPageNavigationArgs(_customOptions.UserDtcCodesToRemove));
        }
    }
}

/*
 * Backs the options page shown before a car is flashed. On arrival it reads the navigation
 * argument and the connected car, then loads the options saved for that car's VIN into a
 * DefaultCustomOptions model. It clamps out-of-range values to presets and builds one
 * CustomOptionViewModel per checkbox, plus plain bound values for sliders and pickers. The runtime
 * type of the navigation argument, the user's roles in IAppContext and the car-compatibility
 * service decide which options are visible and which saved choices are honoured. On submit the
 * page state is copied back into the same model, confirmation dialogs may stop the flow, and only
 * when all are accepted are the options saved per VIN and passed with the flasher command to the
 * warning page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DortaVan.Files;
using DortaVan.Flasher.Commands;
using DortaVan.Flasher.Commands.Models;
using DortaVan.Flasher.Services.AppContext;
using DortaVan.Flasher.Services.Cars;
using DortaVan.Flasher.Services.Models;
using DortaVan.Flasher.Services.User;
using DortaVan.Localization.Resources;
using DortaVan.Models;
using DortaVan.Models.NavigationArgs;
using DortaVan.Services;
using Xamarin.Forms;

namespace DortaVan.ViewModels
{
    /// <summary>
    /// Overrides Submit and OnNavigatedToAsync from BaseOptionsPageViewModel. Every bindable member
    /// raises change notification through SetProperty. Checkbox options are CustomOptionViewModel
    /// instances that SetInitialCustomOptions recreates on each load, so bindings receive a new
    /// object rather than a mutated one. SetInitialCustomOptions is the only place that turns the
    /// model into page state, and it runs after every navigation and after a restore to defaults.
    /// </summary>
    public class FlashingCarOptionsPageViewModel : BaseOptionsPageViewModel
    {
        /// <summary>
        /// Supplies the connected car in OnNavigatedToAsync; the car is read once per navigation
        /// and kept in _car for the visibility rules and the file name.
        /// </summary>
        private readonly IDCANService _dCANService;
        /// <summary>
        /// Gives the data folder under which the per-VIN options file is stored; see
        /// GetCustomOptionsJsonFilename.
        /// </summary>
        private readonly IDirectoryPathFactory _directoryPathFactory;
        /// <summary>
        /// Role queries (developer, tuner, troubleshooter and the tester roles) used both by the
        /// visibility rules and by the values forced when options are loaded.
        /// </summary>
        private readonly IAppContext _appContext;
        /// <summary>
        /// Assigned only when the navigation argument implements IContinousFlasherCommand. Submit
        /// hands it to the next page as is, so it is null if no such argument has arrived yet.
        /// </summary>
        private IContinousFlasherCommand _flasherCommand;

        /// <summary>
        /// Navigation argument kept for the page's lifetime. CheckHpfpStageRequirements,
        /// CheckIfCustomStage and the visibility helpers test its runtime type against the
        /// flash-command interfaces, so it must be stored before SetInitialCustomOptions runs.
        /// </summary>
        private object _arg;
        private readonly IUserDialogs _userDialogs;
        /// <summary>
        /// Per-car capability checks (HPFP, max cooling, flame map, startup roar, switchable maps,
        /// TCU limiter, antilag, burble list) that gate which options are shown.
        /// </summary>
        private readonly ICarCompatabilityService _carCompatabilityService;

        /// <summary>
        /// The options model shared by loading and submitting. OnNavigatedToAsync or OnDefault
        /// replaces it, and SetInitialCustomOptions clamps it and copies it into page properties.
        /// Submit writes page state back into this same instance before saving and passing it on.
        /// </summary>
        private DefaultCustomOptions _customOptions;

        /// <summary>
        /// Each CustomOptionViewModel property wraps one checkbox. Submit reads its IsChecked,
        /// while SetInitialCustomOptions replaces the whole object and then sets IsChecked from the
        /// model or from a forced value.
        /// </summary>
        private CustomOptionViewModel _prepareFileWithoutFlashing;

        public CustomOptionViewModel PrepareFileWithoutFlashing
        {
            get { return _prepareFileWithoutFlashing; }
            set { SetProperty(ref _prepareFileWithoutFlashing, value); }
        }

        private CustomOptionViewModel _flashingSegmentOptions;

        public CustomOptionViewModel FlashingSegmentOptions
        {
            get { return _flashingSegmentOptions; }
            set { SetProperty(ref _flashingSegmentOptions, value); }
        }

        private CustomOptionViewModel _forceFlashPST;

        public CustomOptionViewModel ForceFlashPST
        {
            get { return _forceFlashPST; }
            set { SetProperty(ref _forceFlashPST, value); }
        }

        private CustomOptionViewModel _forceFlashPST_WithCustomCode;

        public CustomOptionViewModel ForceFlashPST_WithCustomCode
        {
            get { return _forceFlashPST_WithCustomCode; }
            set { SetProperty(ref _forceFlashPST_WithCustomCode, value); }
        }

        private CustomOptionViewModel _preventPSTFlash;

        public CustomOptionViewModel PreventPSTFlash
        {
            get { return _preventPSTFlash; }
            set { SetProperty(ref _preventPSTFlash, value); }
        }

        private CustomOptionViewModel _switchableMaps;

        public CustomOptionViewModel SwitchableMaps
        {
            get { return _switchableMaps; }
            set { SetProperty(ref _switchableMaps, value); }
        }

        private CustomOptionViewModel _antilag;

        public CustomOptionViewModel Antilag
        {
            get { return _antilag; }
            set { SetProperty(ref _antilag, value); }
        }

        /// <summary>
        /// Basic antilag slider values. Submit copies all of them whatever the expert setting. In
        /// simple mode the two aggression values also become the curve ignition values in the
        /// model.
        /// </summary>
        private int _antilagTargetBoostRoll;
        private int _antilagTargetBoostStand;
        private int _antilagRpmSetpoint;
        private int _antilagRollingSpeedThreshold;
        private int _antilagRollRpmMin;
        private int _antilagRollRpmMax;
        private int _antilagAggressionRoll;
        private int _antilagAggressionStand;
        private int _antilagPedal;

        public int AntilagTargetBoostRoll
        {
            get { return _antilagTargetBoostRoll; }
            set { SetProperty(ref _antilagTargetBoostRoll, value); }
        }
        public int AntilagTargetBoostStand
        {
            get { return _antilagTargetBoostStand; }
            set { SetProperty(ref _antilagTargetBoostStand, value); }
        }
        public int AntilagRpmSetpoint
        {
            get { return _antilagRpmSetpoint; }
            set { SetProperty(ref _antilagRpmSetpoint, value); }
        }
        public int AntilagRollingSpeedThreshold
        {
            get { return _antilagRollingSpeedThreshold; }
            set { SetProperty(ref _antilagRollingSpeedThreshold, value); }
        }
        public int AntilagRollRpmMin
        {
            get { return _antilagRollRpmMin; }
            set { SetProperty(ref _antilagRollRpmMin, value); }
        }
        public int AntilagRollRpmMax
        {
            get { return _antilagRollRpmMax; }
            set { SetProperty(ref _antilagRollRpmMax, value); }
        }
        public int AntilagAggressionRoll
        {
            get { return _antilagAggressionRoll; }
            set { SetProperty(ref _antilagAggressionRoll, value); }
        }
        public int AntilagAggressionStand
        {
            get { return _antilagAggressionStand; }
            set { SetProperty(ref _antilagAggressionStand, value); }
        }

        public int AntilagPedal
        {
            get { return _antilagPedal; }
            set { SetProperty(ref _antilagPedal, value); }
        }

        /// <summary>
        /// When checked, Submit keeps the expert and flat antilag values the user entered; when
        /// unchecked, they are replaced by presets.
        /// </summary>
        private CustomOptionViewModel _antilagExpertOptions;

        public CustomOptionViewModel AntilagExpertOptions
        {
            get { return _antilagExpertOptions; }
            set { SetProperty(ref _antilagExpertOptions, value); }
        }

        /// <summary>
        /// Expert antilag values are loaded from the model on every visit. Submit copies them back
        /// only when AntilagExpertOptions is checked; otherwise SetAntilagSimpleMode overwrites the
        /// model fields with fixed presets.
        /// </summary>
        private int _antilagCutTimeRoll;
        private int _antilagCutTimeStand;
        private int _antilagRpmDiffRoll;
        private int _antilagRpmDiffStand;
        private int _antilagOverBoostThreshold;
        private int _antilagCoolantTempMin;
        private int _antilagCoolantTempMax;
        private int _antilagEgtTempMax;
        private int _antilagIatTempMax;
        private int _antilagTargetBoostHystRoll;
        private int _antilagTargetBoostHystStand;
        private int _antilagCurveSafetyTorqueCap;
        private int _antilagCurveIgnStand;
        private int _antilagCurveIgnRoll;
        private int _antilagCurveLambdaStand;
        private int _antilagCurveLambdaRoll;
        public int AntilagCutTimeRoll
        {
            get { return _antilagCutTimeRoll; }
            set { SetProperty(ref _antilagCutTimeRoll, value); }
        }
        public int AntilagCutTimeStand
        {
            get { return _antilagCutTimeStand; }
            set { SetProperty(ref _antilagCutTimeStand, value); }
        }
        public int AntilagRpmDiffRoll
        {
            get { return _antilagRpmDiffRoll; }
            set { SetProperty(ref _antilagRpmDiffRoll, value); }
        }
        public int AntilagRpmDiffStand
        {
            get { return _antilagRpmDiffStand; }
            set { SetProperty(ref _antilagRpmDiffStand, value); }
        }
        public int AntilagOverBoostThreshold
        {
            get { return _antilagOverBoostThreshold; }
            set { SetProperty(ref _antilagOverBoostThreshold, value); }
        }
        public int AntilagCoolantTempMin
        {
            get { return _antilagCoolantTempMin; }
            set { SetProperty(ref _antilagCoolantTempMin, value); }
        }
        public int AntilagCoolantTempMax
        {
            get { return _antilagCoolantTempMax; }
            set { SetProperty(ref _antilagCoolantTempMax, value); }
        }
        public int AntilagEgtTempMax
        {
            get { return _antilagEgtTempMax; }
            set { SetProperty(ref _antilagEgtTempMax, value); }
        }
        public int AntilagIatTempMax
        {
            get { return _antilagIatTempMax; }
            set { SetProperty(ref _antilagIatTempMax, value); }
        }
        public int AntilagTargetBoostHystRoll
        {
            get { return _antilagTargetBoostHystRoll; }
            set { SetProperty(ref _antilagTargetBoostHystRoll, value); }
        }
        public int AntilagTargetBoostHystStand
        {
            get { return _antilagTargetBoostHystStand; }
            set { SetProperty(ref _antilagTargetBoostHystStand, value); }
        }
        public int AntilagCurveSafetyTorqueCap
        {
            get { return _antilagCurveSafetyTorqueCap; }
            set { SetProperty(ref _antilagCurveSafetyTorqueCap, value); }
        }
        public int AntilagCurveIgnStand
        {
            get { return _antilagCurveIgnStand; }
            set { SetProperty(ref _antilagCurveIgnStand, value); }
        }
        public int AntilagCurveIgnRoll
        {
            get { return _antilagCurveIgnRoll; }
            set { SetProperty(ref _antilagCurveIgnRoll, value); }
        }
        public int AntilagCurveLambdaStand
        {
            get { return _antilagCurveLambdaStand; }
            set { SetProperty(ref _antilagCurveLambdaStand, value); }
        }
        public int AntilagCurveLambdaRoll
        {
            get { return _antilagCurveLambdaRoll; }
            set { SetProperty(ref _antilagCurveLambdaRoll, value); }
        }

        private CustomOptionViewModel _antilagDevOptions;

        public CustomOptionViewModel AntilagDevOptions
        {
            get { return _antilagDevOptions; }
            set { SetProperty(ref _antilagDevOptions, value); }
        }

        /// <summary>
        /// Flat antilag values. The ignition and lambda fields are doubles. They are copied back
        /// only in the expert branch of Submit, not by the AntilagDevOptions checkbox, which only
        /// has its own IsChecked stored.
        /// </summary>
        private int _antilagFlatSafetyTorqueCap;
        private double _antilagFlatIgnStand;
        private double _antilagFlatIgnRoll;
        private double _antilagFlatLambdaStand;
        private double _antilagFlatLambdaRoll;

        public int AntilagFlatSafetyTorqueCap
        {
            get { return _antilagFlatSafetyTorqueCap; }
            set { SetProperty(ref _antilagFlatSafetyTorqueCap, value); }
        }
        public double AntilagFlatIgnStand
        {
            get { return _antilagFlatIgnStand; }
            set { SetProperty(ref _antilagFlatIgnStand, value); }
        }
        public double AntilagFlatIgnRoll
        {
            get { return _antilagFlatIgnRoll; }
            set { SetProperty(ref _antilagFlatIgnRoll, value); }
        }
        public double AntilagFlatLambdaStand
        {
            get { return _antilagFlatLambdaStand; }
            set { SetProperty(ref _antilagFlatLambdaStand, value); }
        }
        public double AntilagFlatLambdaRoll
        {
            get { return _antilagFlatLambdaRoll; }
            set { SetProperty(ref _antilagFlatLambdaRoll, value); }
        }

        private CustomOptionViewModel _hPFPInstalled;

        public CustomOptionViewModel HPFPInstalled
        {
            get { return _hPFPInstalled; }
            set { SetProperty(ref _hPFPInstalled, value); }
        }

        private CustomOptionViewModel _b58TU_Installed;

        public CustomOptionViewModel B58TU_Installed
        {
            get { return _b58TU_Installed; }
            set { SetProperty(ref _b58TU_Installed, value); }
        }

        private CustomOptionViewModel _spoolPerformance_Installed;

        public CustomOptionViewModel SpoolPerformance_Installed
        {
            get { return _spoolPerformance_Installed; }
            set { SetProperty(ref _spoolPerformance_Installed, value); }
        }

        private CustomOptionViewModel _dorch_Stage1_Installed;

        public CustomOptionViewModel Dorch_Stage1_Installed
        {
            get { return _dorch_Stage1_Installed; }
            set { SetProperty(ref _dorch_Stage1_Installed, value); }
        }

        private CustomOptionViewModel _dorch_Stage2_Installed;

        public CustomOptionViewModel Dorch_Stage2_Installed
        {
            get { return _dorch_Stage2_Installed; }
            set { SetProperty(ref _dorch_Stage2_Installed, value); }
        }

        private CustomOptionViewModel _opfDelete;

        public CustomOptionViewModel OpfDelete
        {
            get { return _opfDelete; }
            set { SetProperty(ref _opfDelete, value); }
        }

        private CustomOptionViewModel _t8HPNotInstalled;

        public CustomOptionViewModel T8HPNotInstalled
        {
            get { return _t8HPNotInstalled; }
            set { SetProperty(ref _t8HPNotInstalled, value); }
        }

        private CustomOptionViewModel _tcuLimiter;

        public CustomOptionViewModel TcuLimiter
        {
            get { return _tcuLimiter; }
            set { SetProperty(ref _tcuLimiter, value); }
        }

        /// <summary>
        /// TcuLimiterTorque is the user's value, kept in 250..1000 by SetTcuLimiterDefaults.
        /// TcuLimiterTorqueStock is recomputed from the car type on every load and shown inside
        /// TcuLimiterTorque_Name.
        /// </summary>
        private int _tcuLimiterTorque;
        private int _tcuLimiterTorqueStock;
        private string _tcuLimiterTorque_Name;

        public int TcuLimiterTorque
        {
            get { return _tcuLimiterTorque; }
            set { SetProperty(ref _tcuLimiterTorque, value); }
        }
        public int TcuLimiterTorqueStock
        {
            get { return _tcuLimiterTorqueStock; }
            set { SetProperty(ref _tcuLimiterTorqueStock, value); }
        }

        public string TcuLimiterTorque_Name
        {
            get { return _tcuLimiterTorque_Name; }
            set { SetProperty(ref _tcuLimiterTorque_Name, value); }
        }

        private CustomOptionViewModel _coldStartDelete;

        public CustomOptionViewModel ColdStartDelete
        {
            get { return _coldStartDelete; }
            set { SetProperty(ref _coldStartDelete, value); }
        }

        private CustomOptionViewModel _dcat;

        public CustomOptionViewModel Dcat
        {
            get { return _dcat; }
            set { SetProperty(ref _dcat, value); }
        }

        private CustomOptionViewModel _vmax;

        public CustomOptionViewModel Vmax
        {
            get { return _vmax; }
            set { SetProperty(ref _vmax, value); }
        }

        private CustomOptionViewModel _exhautFlap;

        public CustomOptionViewModel ExhautFlap
        {
            get { return _exhautFlap; }
            set { SetProperty(ref _exhautFlap, value); }
        }

        private CustomOptionViewModel _torqueGauge;

        public CustomOptionViewModel TorqueGauge
        {
            get { return _torqueGauge; }
            set { SetProperty(ref _torqueGauge, value); }
        }

        /// <summary>
        /// Gauge maxima in page units. The model stores each value multiplied by its constant, so
        /// these hold the stored value divided by 80, or by 40 for kgm, truncated by integer
        /// division.
        /// </summary>
        private int _torqueGaugeMax_Nm;
        private int _torqueGaugeMax_lbft;
        private int _torqueGaugeMax_kgm;

        public int TorqueGaugeMax_Nm
        {
            get { return _torqueGaugeMax_Nm; }
            set { SetProperty(ref _torqueGaugeMax_Nm, value); }
        }

        public int TorqueGaugeMax_lbft
        {
            get { return _torqueGaugeMax_lbft; }
            set { SetProperty(ref _torqueGaugeMax_lbft, value); }
        }

        public int TorqueGaugeMax_kgm
        {
            get { return _torqueGaugeMax_kgm; }
            set { SetProperty(ref _torqueGaugeMax_kgm, value); }
        }

        private CustomOptionViewModel _powerGauge;

        public CustomOptionViewModel PowerGauge
        {
            get { return _powerGauge; }
            set { SetProperty(ref _powerGauge, value); }
        }

        /// <summary>
        /// Power gauge maxima in page units; both are scaled by
        /// POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10 between page and model.
        /// </summary>
        private int _powerGaugeMax_kW;
        private int _powerGaugeMax_hp;

        public int PowerGaugeMax_kW
        {
            get { return _powerGaugeMax_kW; }
            set { SetProperty(ref _powerGaugeMax_kW, value); }
        }
        public int PowerGaugeMax_hp
        {
            get { return _powerGaugeMax_hp; }
            set { SetProperty(ref _powerGaugeMax_hp, value); }
        }

        private CustomOptionViewModel _burble;

        public CustomOptionViewModel Burble
        {
            get { return _burble; }
            set { SetProperty(ref _burble, value); }
        }

        private CustomOptionViewModel _burbleSpecifyDrivingModes;

        public CustomOptionViewModel BurbleSpecifyDrivingModes
        {
            get { return _burbleSpecifyDrivingModes; }
            set { SetProperty(ref _burbleSpecifyDrivingModes, value); }
        }

        private CustomOptionViewModel _burbleEnableEcoDrivingMode;

        public CustomOptionViewModel BurbleEnableEcoDrivingMode
        {
            get { return _burbleEnableEcoDrivingMode; }
            set { SetProperty(ref _burbleEnableEcoDrivingMode, value); }
        }

        private CustomOptionViewModel _burbleEnableEcoPlusDrivingMode;

        public CustomOptionViewModel BurbleEnableEcoPlusDrivingMode
        {
            get { return _burbleEnableEcoPlusDrivingMode; }
            set { SetProperty(ref _burbleEnableEcoPlusDrivingMode, value); }
        }

        private CustomOptionViewModel _burbleEnableComfortDrivingMode;

        public CustomOptionViewModel BurbleEnableComfortDrivingMode
        {
            get { return _burbleEnableComfortDrivingMode; }
            set { SetProperty(ref _burbleEnableComfortDrivingMode, value); }
        }

        private CustomOptionViewModel _burbleEnableComfortPlusDrivingMode;

        public CustomOptionViewModel BurbleEnableComfortPlusDrivingMode
        {
            get { return _burbleEnableComfortPlusDrivingMode; }
            set { SetProperty(ref _burbleEnableComfortPlusDrivingMode, value); }
        }

        private CustomOptionViewModel _burbleEnableSportDrivingMode;

        public CustomOptionViewModel BurbleEnableSportDrivingMode
        {
            get { return _burbleEnableSportDrivingMode; }
            set { SetProperty(ref _burbleEnableSportDrivingMode, value); }
        }

        private CustomOptionViewModel _burbleEnableSportPlusDrivingMode;

        public CustomOptionViewModel BurbleEnableSportPlusDrivingMode
        {
            get { return _burbleEnableSportPlusDrivingMode; }
            set { SetProperty(ref _burbleEnableSportPlusDrivingMode, value); }
        }

        private CustomOptionViewModel _burbleUpShift;

        public CustomOptionViewModel BurbleUpShift
        {
            get { return _burbleUpShift; }
            set { SetProperty(ref _burbleUpShift, value); }
        }

        private CustomOptionViewModel _burbleDownShift;

        public CustomOptionViewModel BurbleDownShift
        {
            get { return _burbleDownShift; }
            set { SetProperty(ref _burbleDownShift, value); }
        }

        private CustomOptionViewModel _burble_CW_SOUND;

        public CustomOptionViewModel Burble_CW_SOUND
        {
            get { return _burble_CW_SOUND; }
            set { SetProperty(ref _burble_CW_SOUND, value); }
        }
        private int _burble_CW_SOUND_Value;

        public int Burble_CW_SOUND_Value
        {
            get { return _burble_CW_SOUND_Value; }
            set { SetProperty(ref _burble_CW_SOUND_Value, value); }
        }

        /// <summary>
        /// Picker items. SetBurbleStyleList rebuilds the list on each load, with three or four
        /// entries depending on the car.
        /// </summary>
        private List<string> _burbleStyleList;

        public List<string> BurbleStyleList
        {
            get { return _burbleStyleList; }
            set { SetProperty(ref _burbleStyleList, value); }
        }

        private int _burbleStyle1Aggressiveness;

        public int BurbleStyle1Aggressiveness
        {
            get { return _burbleStyle1Aggressiveness; }
            set { SetProperty(ref _burbleStyle1Aggressiveness, value); }
        }

        private int _burbleStyle2Aggressiveness;

        public int BurbleStyle2Aggressiveness
        {
            get { return _burbleStyle2Aggressiveness; }
            set { SetProperty(ref _burbleStyle2Aggressiveness, value); }
        }

        private int _burbleStyle3SportAggressiveness;

        public int BurbleStyle3SportAggressiveness
        {
            get { return _burbleStyle3SportAggressiveness; }
            set { SetProperty(ref _burbleStyle3SportAggressiveness, value); }
        }

        private int _burbleStyle3NormalAggressiveness;

        public int BurbleStyle3NormalAggressiveness
        {
            get { return _burbleStyle3NormalAggressiveness; }
            set { SetProperty(ref _burbleStyle3NormalAggressiveness, value); }
        }

        private int _burbleDurationSport;

        public int BurbleDurationSport
        {
            get { return _burbleDurationSport; }
            set { SetProperty(ref _burbleDurationSport, value); }
        }

        private int _burbleDurationSportPlus;

        public int BurbleDurationSportPlus
        {
            get { return _burbleDurationSportPlus; }
            set { SetProperty(ref _burbleDurationSportPlus, value); }
        }

        private int _burbleRpmMin;

        public int BurbleRpmMin
        {
            get { return _burbleRpmMin; }
            set { SetProperty(ref _burbleRpmMin, value); }
        }

        private int _burbleRpmMax;

        public int BurbleRpmMax
        {
            get { return _burbleRpmMax; }
            set { SetProperty(ref _burbleRpmMax, value); }
        }

        private int _burbleSpeedMin;

        public int BurbleSpeedMin
        {
            get { return _burbleSpeedMin; }
            set { SetProperty(ref _burbleSpeedMin, value); }
        }

        private int _burbleSpeedMax;

        public int BurbleSpeedMax
        {
            get { return _burbleSpeedMax; }
            set { SetProperty(ref _burbleSpeedMax, value); }
        }

        /// <summary>
        /// The style text and its picker index travel as a pair. SetBurbleAggressionStyleDefaults
        /// derives the index from the text in the model before both are copied into these
        /// properties.
        /// </summary>
        private int _burbleAggressionStyleIndex_Selected;
        private string _burbleAggressionStyle;

        public string BurbleAggressionStyle
        {
            get { return _burbleAggressionStyle; }
            set { SetProperty(ref _burbleAggressionStyle, value); }
        }
        public int BurbleAggressionStyleIndex_Selected
        {
            get { return _burbleAggressionStyleIndex_Selected; }
            set { SetProperty(ref _burbleAggressionStyleIndex_Selected, value); }
        }

        /// <summary>
        /// Connected car read in OnNavigatedToAsync. When it is null, the capability checks receive
        /// null, the options file is not read, and the TCU stock torque falls back to 950.
        /// </summary>
        private Car _car;

        private CustomOptionViewModel _cooling;

        public CustomOptionViewModel Cooling
        {
            get { return _cooling; }
            set { SetProperty(ref _cooling, value); }
        }

        private CustomOptionViewModel _maxCooling;

        public CustomOptionViewModel MaxCooling
        {
            get { return _maxCooling; }
            set { SetProperty(ref _maxCooling, value); }
        }

        private int _maxCoolingRegularTargetEngineTemperature;

        public int MaxCoolingRegularTargetEngineTemperature
        {
            get { return _maxCoolingRegularTargetEngineTemperature; }
            set { SetProperty(ref _maxCoolingRegularTargetEngineTemperature, value); }
        }

        private int _maxCoolingTargetEngineTemperature;

        public int MaxCoolingTargetEngineTemperature
        {
            get { return _maxCoolingTargetEngineTemperature; }
            set { SetProperty(ref _maxCoolingTargetEngineTemperature, value); }
        }

        private int _maxCoolingTargetIntercoolerCoolantVolumeFlow;

        public int MaxCoolingTargetIntercoolerCoolantVolumeFlow
        {
            get { return _maxCoolingTargetIntercoolerCoolantVolumeFlow; }
            set { SetProperty(ref _maxCoolingTargetIntercoolerCoolantVolumeFlow, value); }
        }

        private CustomOptionViewModel _burbleFlame;

        public CustomOptionViewModel BurbleFlame
        {
            get { return _burbleFlame; }
            set { SetProperty(ref _burbleFlame, value); }
        }

        private int _burbleFlameTiming;

        public int BurbleFlameTiming
        {
            get { return _burbleFlameTiming; }
            set { SetProperty(ref _burbleFlameTiming, value); }
        }

        private int _burbleFlameFuel;

        public int BurbleFlameFuel
        {
            get { return _burbleFlameFuel; }
            set { SetProperty(ref _burbleFlameFuel, value); }
        }

        private CustomOptionViewModel _startupRoar;

        public CustomOptionViewModel StartupRoar
        {
            get { return _startupRoar; }
            set { SetProperty(ref _startupRoar, value); }
        }

        private int _startupRoarDuration;

        public int StartupRoarDuration
        {
            get { return _startupRoarDuration; }
            set { SetProperty(ref _startupRoarDuration, value); }
        }

        private int _startupRoarAggression;

        public int StartupRoarAggression
        {
            get { return _startupRoarAggression; }
            set { SetProperty(ref _startupRoarAggression, value); }
        }

        private CustomOptionViewModel _torqueByGear;

        public CustomOptionViewModel TorqueByGear
        {
            get { return _torqueByGear; }
            set { SetProperty(ref _torqueByGear, value); }
        }

        /// <summary>
        /// Per-gear maximum torque values, each kept in 200..1001 by SetTorqueByGearDefaults, with
        /// 1001 as the fallback.
        /// </summary>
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

        public int TorqueByGear_Gear0_MaxTorque
        {
            get { return _torqueByGear_Gear0_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear0_MaxTorque, value); }
        }

        public int TorqueByGear_Gear1_MaxTorque
        {
            get { return _torqueByGear_Gear1_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear1_MaxTorque, value); }
        }

        public int TorqueByGear_Gear2_MaxTorque
        {
            get { return _torqueByGear_Gear2_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear2_MaxTorque, value); }
        }

        public int TorqueByGear_Gear3_MaxTorque
        {
            get { return _torqueByGear_Gear3_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear3_MaxTorque, value); }
        }

        public int TorqueByGear_Gear4_MaxTorque
        {
            get { return _torqueByGear_Gear4_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear4_MaxTorque, value); }
        }

        public int TorqueByGear_Gear5_MaxTorque
        {
            get { return _torqueByGear_Gear5_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear5_MaxTorque, value); }
        }

        public int TorqueByGear_Gear6_MaxTorque
        {
            get { return _torqueByGear_Gear6_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear6_MaxTorque, value); }
        }

        public int TorqueByGear_Gear7_MaxTorque
        {
            get { return _torqueByGear_Gear7_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear7_MaxTorque, value); }
        }

        public int TorqueByGear_Gear8_MaxTorque
        {
            get { return _torqueByGear_Gear8_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear8_MaxTorque, value); }
        }

        public int TorqueByGear_Gear9_MaxTorque
        {
            get { return _torqueByGear_Gear9_MaxTorque; }
            set { SetProperty(ref _torqueByGear_Gear9_MaxTorque, value); }
        }

        private CustomOptionViewModel _dtcCodeMasking;

        public CustomOptionViewModel DtcCodeMasking
        {
            get { return _dtcCodeMasking; }
            set { SetProperty(ref _dtcCodeMasking, value); }
        }

        private CustomOptionViewModel _tunerOverrideDst;

        public CustomOptionViewModel TunerOverrideDst
        {
            get { return _tunerOverrideDst; }
            set { SetProperty(ref _tunerOverrideDst, value); }
        }

        /// <summary>
        /// Bound to the restore-defaults control; it runs OnDefault.
        /// </summary>
        public ICommand DefaultCommand { get; }

        /// <summary>
        /// _selectedMapId is set only from a UniFlashStageFlashCommand and feeds
        /// GetChangesetVersionNumber. _targetCustomCodeVersion is set only from
        /// UniFlashFlashingCommandSupport and gates TCU limiter and antilag visibility.
        /// </summary>
        private int? _selectedMapId = null;
        private string _targetCustomCodeVersion = null;

        /// <summary>
        /// Scale between page units and stored gauge values. Example: a Nm slider at 8 is stored as
        /// 8 * 80 = 640, and 640 / 80 gives 8 again on the next load. The kgm scale is 40, so 3 is
        /// stored as 120.
        /// </summary>
        private const int TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10 = 80;
        private const int TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10_4 = 40;
        private const int POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10 = 80;

        /// <summary>
        /// True for stage 2 or 2.5 commands. When switchable maps is checked and no HPFP is marked
        /// on a B5X car, it triggers the first warning in Submit.
        /// </summary>
        private bool _hpfpStageRequired;

        /// <summary>
        /// True for custom-map commands. Together with a checked TunerOverrideDst it triggers a
        /// warning in Submit.
        /// </summary>
        private bool _customStage;

        /// <summary>
        /// Only stores the services and creates DefaultCommand. No option view model exists until
        /// OnNavigatedToAsync runs SetInitialCustomOptions.
        /// </summary>
        public FlashingCarOptionsPageViewModel(
            INavigationService navigationService, 
            IDCANService dCANService, 
            IDirectoryPathFactory directoryPathFactory, 
            IAppContext appContext,
            IUserDialogs userDialogs,
            ICarCompatabilityService carCompatabilityService) : base(navigationService)
        {
            _dCANService = dCANService;
            _directoryPathFactory = directoryPathFactory;
            _appContext = appContext;
            _userDialogs = userDialogs;
            _carCompatabilityService = carCompatabilityService;

            DefaultCommand = new Command(OnDefault);
        }

        /// <summary>
        /// Asks for confirmation, then swaps in a fresh DefaultCustomOptions and reruns
        /// SetInitialCustomOptions, which clamps its values and rebuilds every checkbox. Nothing is
        /// written to disk here; the saved file changes only when Submit completes. Cancelling
        /// leaves the page as it was.
        /// </summary>
        private async void OnDefault()
        {
            var ok = await _userDialogs.ConfirmAsync(AppResources.FlashingCarOptionsPage_RestoreDefaultConfirmationPrompt, null, AppResources.Ok, AppResources.Cancel);
            if (!ok)
            {
                return;
            }

            _customOptions = new DefaultCustomOptions();
            SetInitialCustomOptions();
        }

        /// <summary>
        /// Copies page state into _customOptions and shows each confirmation prompt whose condition
        /// holds. Only when every prompt is accepted does it save the options file and navigate on.
        /// A cancel returns early without saving or navigating, although the in-memory model
        /// already holds the page values.
        /// </summary>
        protected override async void Submit(IEnumerable<OptionalItemViewModel> selectedOptions, INavigationService navigationService)
        {
            // The PST and segment flags are copied like the rest, but on the next load
            // SetInitialCustomOptions resets them to fixed values instead of restoring them.
            _customOptions.PrepareFileWithoutFlashing = PrepareFileWithoutFlashing.IsChecked;
            _customOptions.FlashingSegmentOptions = FlashingSegmentOptions.IsChecked;
            _customOptions.ForceFlashPST = ForceFlashPST.IsChecked;
            _customOptions.ForceFlashPST_WithCustomCode = ForceFlashPST_WithCustomCode.IsChecked;
            _customOptions.PreventPSTFlash = PreventPSTFlash.IsChecked;
            _customOptions.SwitchableMaps = SwitchableMaps.IsChecked;
            _customOptions.HPFPInstalled = HPFPInstalled.IsChecked;
            _customOptions.B58TU_Installed = B58TU_Installed.IsChecked;
            _customOptions.SpoolPerformance_Installed = SpoolPerformance_Installed.IsChecked;
            _customOptions.Dorch_Stage1_Installed = Dorch_Stage1_Installed.IsChecked;
            _customOptions.Dorch_Stage2_Installed = Dorch_Stage2_Installed.IsChecked;
            _customOptions.OpfDelete = OpfDelete.IsChecked;
            _customOptions.T8HPNotInstalled = T8HPNotInstalled.IsChecked;
            _customOptions.TcuLimiter = TcuLimiter.IsChecked;
            _customOptions.TcuLimiterTorque = TcuLimiterTorque;
            _customOptions.TcuLimiterTorqueStock = TcuLimiterTorqueStock;
            _customOptions.ColdStartDelete = ColdStartDelete.IsChecked;
            _customOptions.Dcat = Dcat.IsChecked;
            _customOptions.Vmax = Vmax.IsChecked;
            _customOptions.ExhaustFlapAlwaysOpen = ExhautFlap.IsChecked;
            _customOptions.TorqueGauge = TorqueGauge.IsChecked;
            _customOptions.PowerGauge = PowerGauge.IsChecked;
            // Gauge values go back to stored units here, the inverse of the division in
            // SetInitialCustomOptions. Example: lbft at 6 becomes 480, kgm at 3 becomes 120, and
            // hp at 6 becomes 480.
            _customOptions.TorqueGaugeMax_Nm = TorqueGaugeMax_Nm * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            _customOptions.TorqueGaugeMax_lbft = TorqueGaugeMax_lbft * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            _customOptions.TorqueGaugeMax_kgm = TorqueGaugeMax_kgm * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10_4;
            _customOptions.PowerGaugeMax_kW = PowerGaugeMax_kW * POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            _customOptions.PowerGaugeMax_hp = PowerGaugeMax_hp * POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            _customOptions.Burble = Burble.IsChecked;
            _customOptions.BurbleSpecifyDrivingModes = BurbleSpecifyDrivingModes.IsChecked;
            _customOptions.BurbleEnableEcoDrivingMode = BurbleEnableEcoDrivingMode.IsChecked;
            _customOptions.BurbleEnableEcoPlusDrivingMode = BurbleEnableEcoPlusDrivingMode.IsChecked;
            _customOptions.BurbleEnableComfortDrivingMode = BurbleEnableComfortDrivingMode.IsChecked;
            _customOptions.BurbleEnableComfortPlusDrivingMode = BurbleEnableComfortPlusDrivingMode.IsChecked;
            _customOptions.BurbleEnableSportDrivingMode = BurbleEnableSportDrivingMode.IsChecked;
            _customOptions.BurbleEnableSportPlusDrivingMode = BurbleEnableSportPlusDrivingMode.IsChecked;
            _customOptions.BurbleUpShift = BurbleUpShift.IsChecked;
            _customOptions.BurbleDownShift = BurbleDownShift.IsChecked;
            _customOptions.Burble_CW_SOUND = Burble_CW_SOUND.IsChecked;
            _customOptions.Burble_CW_SOUND_Value = Burble_CW_SOUND_Value;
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
            _customOptions.BurbleAggressionStyleIndex_Selected = BurbleAggressionStyleIndex_Selected;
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
            _customOptions.DtcCodeMasking = DtcCodeMasking.IsChecked;
            _customOptions.TunerOverrideDst = TunerOverrideDst.IsChecked;
            // The antilag basics and both antilag mode checkboxes are always copied, before the
            // expert branch decides what happens to the remaining antilag fields.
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
            _customOptions.AntilagDevOptions = AntilagDevOptions.IsChecked;
            _customOptions.AntilagExpertOptions = AntilagExpertOptions.IsChecked;
            if (_customOptions.AntilagExpertOptions)
            {
                // Expert mode: every expert, curve and flat value is taken exactly as the page
                // holds it, so the boost values are not capped and the high-boost prompt below can
                // fire.
                _customOptions.AntilagCutTimeRoll = AntilagCutTimeRoll;
                _customOptions.AntilagCutTimeStand = AntilagCutTimeStand;
                _customOptions.AntilagRpmDiffRoll = AntilagRpmDiffRoll;
                _customOptions.AntilagRpmDiffStand = AntilagRpmDiffStand;
                _customOptions.AntilagOverBoostThreshold = AntilagOverBoostThreshold;
                _customOptions.AntilagCoolantTempMin = AntilagCoolantTempMin;
                _customOptions.AntilagCoolantTempMax = AntilagCoolantTempMax;
                _customOptions.AntilagEgtTempMax = AntilagEgtTempMax;
                _customOptions.AntilagIatTempMax = AntilagIatTempMax;
                _customOptions.AntilagTargetBoostHystRoll = AntilagTargetBoostHystRoll;
                _customOptions.AntilagTargetBoostHystStand = AntilagTargetBoostHystStand;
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
                // Runs after AntilagAggressionRoll and AntilagAggressionStand were copied, because
                // simple mode also reads them for the curve ignition values and caps the target
                // boosts at 51.
                SetAntilagSimpleMode();
            }

            // Switchmaps warning for HPFP
            if (SwitchableMaps.IsChecked && !HPFPInstalled.IsChecked && _car.IsB5X() && _hpfpStageRequired)
            {
                // Reached only with switchable maps checked, no HPFP marked, a B5X car and a stage
                // 2 or 2.5 command. A cancel stops the submit before anything is saved.
                var result = await _userDialogs.ConfirmAsync(AppResources.CO_SWITCHABLE_MAPS_Warning, AppResources.CO_SWITCHABLE_MAPS_Warning_Title, AppResources.PST_Upgrade_Confirm_Ok, AppResources.Cancel);
                    if (!result)
                    {
                        //user selected cancel
                        return;
                    }
                Logger.Info("User acknowledged the absence of a HPFP when flashing Stage 2/2.5 with switchable maps enabled");
                Logger.Info(AppResources.CO_SWITCHABLE_MAPS_Warning);
            }

            //Custom Stage warning for Tunerspace Override
            if (TunerOverrideDst.IsChecked && _customStage)
            {
                // Custom-map flashes with the tuner override checked need this acknowledgement
                // before continuing.
                var result = await _userDialogs.ConfirmAsync(AppResources.CO_TunerOverride_Warning, AppResources.CO_TunerOverride_Warning_Title, AppResources.PST_Upgrade_Confirm_Ok, AppResources.Cancel);
                    if (!result)
                    {
                        //user selected cancel
                        return;
                    }
                Logger.Info("User acknowledged the absence of Custom Code data (burbles + max cooling)");
                Logger.Info(AppResources.CO_TunerOverride_Warning);
            }

            //Warning and Acknowledgment for Antilag
            if (Antilag.IsChecked && Dcat.IsChecked)
            {
                // Antilag together with Dcat prompts here. The high-boost check below sits inside
                // this block, so it is reached only in that same combination.
                var result = await _userDialogs.ConfirmAsync(AppResources.CO_Antilag_Warning, AppResources.CO_Antilag_Warning_Title, AppResources.PST_Upgrade_Confirm_Ok, AppResources.Cancel);
                    if (!result)
                    {
                        //user selected cancel
                        return;
                    }
                Logger.Info("User acknowledged the risks of using Antilag");
                Logger.Info(AppResources.CO_Antilag_Warning_Title);

            // In simple mode both boosts were already capped at 51, so this second prompt can
            // appear only with expert options. Example: an expert roll boost of 55 asks again,
            // while 51 does not.
            if (_customOptions.AntilagTargetBoostRoll > 51 || _customOptions.AntilagTargetBoostStand > 51)
            {
                    var result2 = await _userDialogs.ConfirmAsync(AppResources.CO_Antilag_HighBoost_Warning, AppResources.CO_Antilag_HighBoost_Warning_Title, AppResources.PST_Upgrade_Confirm_Ok, AppResources.Cancel);
                        if (!result2)
                        {
                            //user selected cancel
                            return;
                        }
                    Logger.Info("User acknowledged the risks of using increased boost for Antilag");
                    Logger.Info(AppResources.CO_Antilag_Warning_Title);
                }
            }

            //Warning for Burble+Dcatectomy+Flame
            if (Burble.IsChecked && Dcat.IsChecked && BurbleFlame.IsChecked)
            {
                // Burble, Dcat and the flame map together need one more acknowledgement; any other
                // combination skips it.
                var result = await _userDialogs.ConfirmAsync(AppResources.CO_BurbleFlame_Warning, AppResources.CO_BurbleFlame_Warning_Title, AppResources.PST_Upgrade_Confirm_Ok, AppResources.Cancel);
                    if (!result)
                    {
                        //user selected cancel
                        return;
                    }
                Logger.Info("User acknowledged the risks of using a flame map");
                Logger.Info(AppResources.CO_BurbleFlame_Warning);
            }

            // Written only after every prompt has been accepted. The file name is built from
            // _car.VIN, so a connected car is required at this point.
            BaseCustomOptions.SaveToFile(GetCustomOptionsJsonFilename(), _customOptions);

            // The next page receives the same model instance that was just saved, together with
            // the continuous flasher command, which may be null.
            var args = new FlashingCarPageNavigationArgs()
            {
                ContinousCommand = _flasherCommand,
                Options = _customOptions
            };
            await navigationService.NavigateAsync(PageType.FlashingCarWarningInfo, args);
        }

        /// <summary>
        /// Order matters here. The map id, target version, argument and car must be known before
        /// SetInitialCustomOptions computes visibility and forced values. The switchable-maps alert
        /// flag is valid only after that call.
        /// </summary>
        public override async Task OnNavigatedToAsync(PageType previousPage, object arg)
        {
            _arg = arg;
            
            // The type checks are independent, so one argument can supply a map id, a target
            // custom-code version and a flasher command if its type matches more than one of them.
            if (arg is UniFlashStageFlashCommand ufsfc)
            {
                _selectedMapId = ufsfc.MapId;
            }

            if (arg is UniFlashFlashingCommandSupport uffc)
            {
                _targetCustomCodeVersion = uffc.TargetCustomCodeVersion;
            }

            // Awaited before the model is loaded, since both the file name and the car-specific
            // rules depend on it.
            _car = await _dCANService.GetConnectedCar();

            // The command's own options are passed to SetOptions from the base class before this
            // page's model is loaded.
            if (arg is IContinousFlasherCommand continousFlasherCommand)
            {
                _flasherCommand = continousFlasherCommand;
                SetOptions(_flasherCommand.GetCustomOptions());
            }

            //Load flashing options from previous session if option file has an entry for the VIN
            if (_car != null)
            {
                // Loads options saved by an earlier Submit for this VIN. Without a car a fresh
                // DefaultCustomOptions is used instead, because the file name needs the VIN.
                var filename = GetCustomOptionsJsonFilename();
                _customOptions = BaseCustomOptions.LoadFromFile<DefaultCustomOptions>(filename);
            }
            else
            {
                _customOptions = new DefaultCustomOptions();
            }

            // Clamps the loaded values and rebuilds the page. Through SetSwitchableMapsVisibility
            // it also sets NotifyUserSwitchableMapsAreAvailable, which the next check reads.
            SetInitialCustomOptions();

            // True only when the car supports switchable maps, the command is a stage flash, the
            // selected changeset is below the minimum, and the user has none of the roles that
            // bypass the check.
            if (NotifyUserSwitchableMapsAreAvailable)
            {
                await _userDialogs.AlertAsync(AppResources.SwitchableMaps_OTSminVersionWarning, AppResources.SwitchableMaps_OTSminVersionWarning_Title);
                Logger.Info(AppResources.SwitchableMaps_OTSminVersionWarning);
            }
        }

        /// <summary>
        /// Works in phases. It derives the two stage flags from _arg and clamps model values with
        /// the Set...Defaults helpers. It then creates every CustomOptionViewModel with its
        /// visibility and copies model values into IsChecked and the plain properties. Clamping
        /// must come first because the copy reads the model directly.
        /// </summary>
        private void SetInitialCustomOptions()
        {
            _hpfpStageRequired = CheckHpfpStageRequirements();
            _customStage = CheckIfCustomStage();

            SetAntilagDefaults();
            SetCoolingDefaults();
            SetGaugeDefaults();
            SetBurble_CW_Sound_Value_Defaults();
            // Rebuilt on every load so the picker items match the current car.
            SetBurbleStyleList(_car);
            SetBurbleStyle1AggressionDefaults();
            SetBurbleStyle2AggressionDefaults();
            SetBurbleStyle3AggressionDefaults();
            SetBurbleDurationSportDefaults();
            SetBurbleDurationSportPlusDefaults();
            SetBurbleRpmMaxDefaults();
            SetBurbleRpmMinDefaults();
            SetBurbleSpeedMaxDefaults();
            SetBurbleSpeedMinDefaults();
            SetBurbleAggressionStyleDefaults();
            SetTcuLimiterDefaults();
            SetBurbleFlameDefaults();
            SetStartupRoarDefaults();
            SetTorqueByGearDefaults();

            // Each option gets a label, an info text and a callback raising PropertyChanged for
            // its matching property. New instances replace the old ones on every call.
            PrepareFileWithoutFlashing = new CustomOptionViewModel(AppResources.CO_PrepareFileWithoutFlashing, AppResources.CO_PrepareFileWithoutFlashing_Info, (val) => OnPropertyChanged(nameof(PrepareFileWithoutFlashing)))
            {
                IsVisible = _appContext.IsDeveloper()
            };

            // Visible to developers or PST testers. Its IsChecked is set to false on every load
            // rather than read from the model.
            FlashingSegmentOptions = new CustomOptionViewModel(
                AppResources.CO_FlashingSegmentOptions,
                AppResources.CO_FlashingSegmentOptions_Info, 
                (val) => OnPropertyChanged(nameof(FlashingSegmentOptions)))
            {
                IsVisible = _appContext.IsDeveloper() || _appContext.IsTesterPST()
            };
            ForceFlashPST = new CustomOptionViewModel(
                AppResources.CO_FORCE_FLASH_PST, 
                AppResources.ATTENTION_FLASING_DURATION, 
                (val) => OnPropertyChanged(nameof(ForceFlashPST)));
            
            ForceFlashPST_WithCustomCode = new CustomOptionViewModel(
                AppResources.CO_FORCE_FLASH_PST_WITH_CUSTOM_CODE, 
                AppResources.CO_FORCE_FLASH_PST_WITH_CUSTOM_CODE_INFO, 
                (val) => OnPropertyChanged(nameof(ForceFlashPST_WithCustomCode)));
            
            PreventPSTFlash = new CustomOptionViewModel(
                AppResources.CO_PREVENT_PST_FLASH,
                AppResources.CO_PREVENT_PST_FLASH_INFO,
                (val) => OnPropertyChanged(nameof(PreventPSTFlash)));

            // The visibility call also decides NotifyUserSwitchableMapsAreAvailable as a side
            // effect.
            SwitchableMaps = new CustomOptionViewModel(
                AppResources.CO_SWITCHABLE_MAPS, 
                AppResources.CO_SWITCHABLE_MAPS_Info, 
                (val) => OnPropertyChanged(nameof(SwitchableMaps)))
            {
                IsVisible = SetSwitchableMapsVisibility()
            };

            // Shown only when the compatibility service reports HPFP support for this car.
            HPFPInstalled = new CustomOptionViewModel(AppResources.CO_HPFPINSTALLED, AppResources.CO_HPFPINSTALLED_Info, (val) => OnPropertyChanged(nameof(HPFPInstalled)))
            {
                IsVisible = _carCompatabilityService.IsHpfpSupportedCar(_car)
            };

            // These four options have no info text and no visibility rule set here.
            B58TU_Installed = new CustomOptionViewModel(AppResources.CO_B58TU_Installed, null, (val) => OnPropertyChanged(nameof(B58TU_Installed)));
            SpoolPerformance_Installed = new CustomOptionViewModel(AppResources.CO_SpoolPerformance_Installed, null, (val) => OnPropertyChanged(nameof(SpoolPerformance_Installed)));
            Dorch_Stage1_Installed = new CustomOptionViewModel(AppResources.CO_Dorch_Stage1_Installed, null, (val) => OnPropertyChanged(nameof(Dorch_Stage1_Installed)));
            Dorch_Stage2_Installed = new CustomOptionViewModel(AppResources.CO_Dorch_Stage2_Installed, null, (val) => OnPropertyChanged(nameof(Dorch_Stage2_Installed)));

            OpfDelete = new CustomOptionViewModel(AppResources.CO_OPF_Delete, AppResources.CO_OpfDelete_Info, (val) => OnPropertyChanged(nameof(OpfDelete)))
            {
                IsVisible = true
            };
            // Shown only when the navigation argument is a first-stage flash command.
            T8HPNotInstalled = new CustomOptionViewModel(AppResources.CO_8HP_Not_Installed, AppResources.CO_8HP_Not_Installed_Info, (val) => OnPropertyChanged(nameof(T8HPNotInstalled)))
            {
                IsVisible = _arg is IStageFirstFlashCommand
            };

            // Stock TCU torque by car type, tested in order B4X 440, B58 550, S58 650, S63 800,
            // else 950. A null car gives 950, because each ?. result compared with true is false.
            // This overwrites the file's value on every load.
            _customOptions.TcuLimiterTorqueStock = _car?.IsB4X() == true ? 440 : (_car?.IsB58() == true ? 550 : (_car?.IsS58() == true ? 650 : (_car?.IsS63() == true ? 800 : 950)));
            // Example label for a B58: the resource text, a newline, then " (550 Nm OEM)".
            TcuLimiterTorque_Name = AppResources.FlashingCarOptionsPage_TcuLimiterTorque + "\n (" + _customOptions.TcuLimiterTorqueStock.ToString() + " Nm OEM)";
            // Visibility needs a recent enough target custom-code version and a supported car,
            // unless the user is a developer.
            TcuLimiter = new CustomOptionViewModel(
                AppResources.CO_TcuLimiter,
                AppResources.CO_TcuLimiter_Info,
                (val) => OnPropertyChanged(nameof(TcuLimiter)))
            {
                IsVisible = SetTcuLimiterBypassVisibility()
            };

            ColdStartDelete = new CustomOptionViewModel(
                AppResources.CO_Cold_Start_Delete,
                AppResources.CO_ColdStartDelete_Info,
                (val) => OnPropertyChanged(nameof(ColdStartDelete)));

            Dcat = new CustomOptionViewModel(
                AppResources.CO_Dcat,
                AppResources.CO_Dcat_Info,
                (val) => OnPropertyChanged(nameof(Dcat)));

            Vmax = new CustomOptionViewModel(
                AppResources.CO_Vmax_SpeedLimit,
                AppResources.CO_Vmax_Info,
                (val) => OnPropertyChanged(nameof(Vmax)));

            ExhautFlap = new CustomOptionViewModel(
                AppResources.CO_EXHAUST_FLAPS_ALWAYS_OPEN, 
                AppResources.CO_ExhautFlap_Info, 
                (val) => OnPropertyChanged(nameof(ExhautFlap)));
            
            TorqueGauge = new CustomOptionViewModel(
                AppResources.CO_TorqueGauge,
                AppResources.CO_TorqueGauge_Info,
                (val) => OnPropertyChanged(nameof(TorqueGauge)))
            {
                IsVisible = true
            };
            
            PowerGauge = new CustomOptionViewModel(
                AppResources.CO_PowerGauge,
                AppResources.CO_PowerGauge_Info,
                (val) => OnPropertyChanged(nameof(PowerGauge)))
            {
                IsVisible = true
            };
            
            Burble = new CustomOptionViewModel(AppResources.CO_Burble, AppResources.CO_Burble_Info, (val) => OnPropertyChanged(nameof(Burble)));
            
            // Requires one of three roles. It is hidden only when the stock file's PST id, major,
            // minor and patch all equal the listed strings. With a null car every comparison
            // differs, so the role check alone decides.
            BurbleSpecifyDrivingModes = new CustomOptionViewModel(AppResources.CO_BurbleSpecifyDrivingModes,
                AppResources.CO_BurbleSpecifyDrivingModes_Info,
                (val) => OnPropertyChanged(nameof(BurbleSpecifyDrivingModes)))
            {
                // disable for selected CW configurations
                IsVisible = (_appContext.IsDeveloper() || _appContext.IsTroubleshooter() || _appContext.IsTuner())
                       && (_car?.GetPstIdFromStockFile() != "3076" // CW
                       || _car?.GetPstMajorFromStockFile() != "050"
                       || _car?.GetPstMinorFromStockFile() != "006"
                       || _car?.GetPstPatchFromStockFile() != "002")
            };

            BurbleEnableEcoDrivingMode = new CustomOptionViewModel(AppResources.CO_BurbleEnableEcoDrivingMode,
                AppResources.CO_BurbleEnableEcoDrivingMode_Info,
                (val) => OnPropertyChanged(nameof(BurbleEnableEcoDrivingMode)));

            BurbleEnableEcoPlusDrivingMode = new CustomOptionViewModel(AppResources.CO_BurbleEnableEcoPlusDrivingMode,
                AppResources.CO_BurbleEnableEcoPlusDrivingMode_Info,
                (val) => OnPropertyChanged(nameof(BurbleEnableEcoPlusDrivingMode)));

            BurbleEnableComfortDrivingMode = new CustomOptionViewModel(AppResources.CO_BurbleEnableComfortDrivingMode,
                AppResources.CO_BurbleEnableComfortDrivingMode_Info,
                (val) => OnPropertyChanged(nameof(BurbleEnableComfortDrivingMode)));

            BurbleEnableComfortPlusDrivingMode = new CustomOptionViewModel(AppResources.CO_BurbleEnableComfortPlusDrivingMode,
                AppResources.CO_BurbleEnableComfortPlusDrivingMode_Info,
                (val) => OnPropertyChanged(nameof(BurbleEnableComfortPlusDrivingMode)));
            
            BurbleEnableSportDrivingMode = new CustomOptionViewModel(AppResources.CO_BurbleEnableSportDrivingMode,
                AppResources.CO_BurbleEnableSportDrivingMode_Info,
                (val) => OnPropertyChanged(nameof(BurbleEnableSportDrivingMode)));

            BurbleEnableSportPlusDrivingMode = new CustomOptionViewModel(AppResources.CO_BurbleEnableSportPlusDrivingMode,
                AppResources.CO_BurbleEnableSportPlusDrivingMode_Info,
                (val) => OnPropertyChanged(nameof(BurbleEnableSportPlusDrivingMode)));
            
            // Up-shift and down-shift burble options are developer-only.
            BurbleUpShift = new CustomOptionViewModel(AppResources.CO_BurbleUpShift, AppResources.CO_BurbleUpShift_Info, (val) => OnPropertyChanged(nameof(BurbleUpShift)))
            {
                IsVisible = _appContext.IsDeveloper()
            };

            BurbleDownShift = new CustomOptionViewModel(AppResources.CO_BurbleDownShift, AppResources.CO_BurbleDownShift_Info, (val) => OnPropertyChanged(nameof(BurbleDownShift)))
            {
                IsVisible = _appContext.IsDeveloper()
            };

            // Shown to developers, troubleshooters and tuners; its numeric value is kept in 0..255
            // by SetBurble_CW_Sound_Value_Defaults.
            Burble_CW_SOUND = new CustomOptionViewModel(AppResources.CO_Burble_CW_SOUND, AppResources.CO_Burble_CW_SOUND_Info, (val) => OnPropertyChanged(nameof(Burble_CW_SOUND)))
            {
                IsVisible = _appContext.IsDeveloper() || _appContext.IsTroubleshooter() || _appContext.IsTuner()
            };

            // Cooling is always visible. MaxCooling, below, appears only when the car supports it.
            Cooling = new CustomOptionViewModel(AppResources.CO_Cooling, AppResources.CO_Cooling_Info, (val) => OnPropertyChanged(nameof(Cooling)))
            {
                IsVisible = true
            };

            MaxCooling = new CustomOptionViewModel(AppResources.CO_Max_Cooling_OnTheFly, AppResources.CO_Max_Cooling_Info, (val) => OnPropertyChanged(nameof(MaxCooling)))
            {
                IsVisible = _carCompatabilityService.IsMaxCoolingSupportedCar(_car)
            };

            // Flame and startup-roar options depend on per-car support from the compatibility
            // service.
            BurbleFlame = new CustomOptionViewModel(AppResources.CO_BurbleFlame, AppResources.CO_BurbleFlame_Info, (val) => OnPropertyChanged(nameof(BurbleFlame)))
            {
                IsVisible = _carCompatabilityService.IsFlameMapSupportedCar(_car)
            };

            StartupRoar = new CustomOptionViewModel(AppResources.CO_StartupRoar, AppResources.CO_StartupRoar_Info, (val) => OnPropertyChanged(nameof(StartupRoar)))
            {
                IsVisible = _carCompatabilityService.IsStartupRoarSupportedCar(_car)
            };

            TorqueByGear = new CustomOptionViewModel(AppResources.CO_TorqueByGear, AppResources.CO_TorqueByGear_Info, (val) => OnPropertyChanged(nameof(TorqueByGear)));

            // Visible to developers, troubleshooters and tuners. Its initial check state is forced
            // further down for everyone but developers.
            DtcCodeMasking = new CustomOptionViewModel(AppResources.CO_DtcCodeMasking, AppResources.CO_DtcCodeMasking_Info, (val) => OnPropertyChanged(nameof(DtcCodeMasking)))
            {
                IsVisible = _appContext.IsDeveloper() || _appContext.IsTroubleshooter() || _appContext.IsTuner()
            };

            // Visible only for custom-map commands and the three listed roles; the same helper
            // later decides whether the saved choice is kept.
            TunerOverrideDst = new CustomOptionViewModel(AppResources.CO_TunerOverrideDst, AppResources.CO_TunerOverrideDst_Info, (val) => OnPropertyChanged(nameof(TunerOverrideDst)))
            {
                IsVisible = SetTunerOverrideDstVisibility()
            };

            // Antilag and its expert checkbox share SetAntilagVisibility, which is evaluated and
            // logged separately for each.
            Antilag = new CustomOptionViewModel(
                AppResources.CO_Antilag,
                AppResources.CO_Antilag_Info,
                (val) => OnPropertyChanged(nameof(Antilag)))
                {
                    IsVisible = SetAntilagVisibility()
                };

            AntilagExpertOptions = new CustomOptionViewModel(
                AppResources.CO_AntilagExpert,
                AppResources.CO_AntilagExpert_Info,
                (val) => OnPropertyChanged(nameof(Antilag)))
                {
                    IsVisible = SetAntilagVisibility()
                };

            // Developer-only. Its check state is stored, but the flat values it relates to are
            // copied back only in expert mode.
            AntilagDevOptions = new CustomOptionViewModel(
                AppResources.CO_AntilagDevOptions,
                AppResources.CO_AntilagDevOptions_Info,
                (val) => OnPropertyChanged(nameof(Antilag)))
            {
                IsVisible = _appContext.IsDeveloper()
            };

            // From here, model values are copied into the page. The PST and segment flags use
            // fixed values instead: PreventPSTFlash starts checked and the force and segment flags
            // start unchecked on every load.
            PrepareFileWithoutFlashing.IsChecked = _customOptions.PrepareFileWithoutFlashing;
            FlashingSegmentOptions.IsChecked = false;
            ForceFlashPST.IsChecked = false;
            ForceFlashPST_WithCustomCode.IsChecked = false;
            PreventPSTFlash.IsChecked = true;
            // The conditional operator binds last. Developers, switchable-maps testers and any
            // non-custom-map command get the saved value, while a regular user on a custom-map
            // flash always starts unchecked.
            SwitchableMaps.IsChecked = _appContext.IsDeveloper() || _appContext.IsTesterSwitchableMaps() || !(_arg is ICustomMapFlashCommand) ? _customOptions.SwitchableMaps : false;
            HPFPInstalled.IsChecked = _customOptions.HPFPInstalled;

            B58TU_Installed.IsChecked = _customOptions.B58TU_Installed;
            SpoolPerformance_Installed.IsChecked = _customOptions.SpoolPerformance_Installed;
            Dorch_Stage1_Installed.IsChecked = _customOptions.Dorch_Stage1_Installed;
            Dorch_Stage2_Installed.IsChecked = _customOptions.Dorch_Stage2_Installed;

            OpfDelete.IsChecked = _customOptions.OpfDelete;
            T8HPNotInstalled.IsChecked = _customOptions.T8HPNotInstalled;

            TcuLimiter.IsChecked = _customOptions.TcuLimiter;
            TcuLimiterTorque = _customOptions.TcuLimiterTorque;
            TcuLimiterTorqueStock = _customOptions.TcuLimiterTorqueStock;

            ColdStartDelete.IsChecked = _customOptions.ColdStartDelete;
            Dcat.IsChecked = _customOptions.Dcat;
            Vmax.IsChecked = _customOptions.Vmax;
            ExhautFlap.IsChecked = _customOptions.ExhaustFlapAlwaysOpen;

            TorqueGauge.IsChecked = _customOptions.TorqueGauge;
            PowerGauge.IsChecked = _customOptions.PowerGauge;
            // Integer division back to page units. A stored 700 Nm becomes 8, which Submit writes
            // back as 640.
            TorqueGaugeMax_Nm = _customOptions.TorqueGaugeMax_Nm / TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            TorqueGaugeMax_lbft = _customOptions.TorqueGaugeMax_lbft / TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            TorqueGaugeMax_kgm = _customOptions.TorqueGaugeMax_kgm / TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10_4;
            PowerGaugeMax_kW = _customOptions.PowerGaugeMax_kW / POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            PowerGaugeMax_hp = _customOptions.PowerGaugeMax_hp / POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10;

            Burble.IsChecked = _customOptions.Burble;
            BurbleSpecifyDrivingModes.IsChecked = _customOptions.BurbleSpecifyDrivingModes;
            BurbleEnableEcoDrivingMode.IsChecked = _customOptions.BurbleEnableEcoDrivingMode;
            BurbleEnableEcoPlusDrivingMode.IsChecked = _customOptions.BurbleEnableEcoPlusDrivingMode;
            BurbleEnableComfortDrivingMode.IsChecked = _customOptions.BurbleEnableComfortDrivingMode;
            BurbleEnableComfortPlusDrivingMode.IsChecked = _customOptions.BurbleEnableComfortPlusDrivingMode;
            BurbleEnableSportDrivingMode.IsChecked = _customOptions.BurbleEnableSportDrivingMode;
            BurbleEnableSportPlusDrivingMode.IsChecked = _customOptions.BurbleEnableSportPlusDrivingMode;
            BurbleUpShift.IsChecked = _customOptions.BurbleUpShift;
            BurbleDownShift.IsChecked = _customOptions.BurbleDownShift;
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
            BurbleAggressionStyleIndex_Selected = _customOptions.BurbleAggressionStyleIndex_Selected;
            // BurbleStyleList was replaced earlier in this call, so PropertyChanged for the index
            // is raised once more after the assignment. This lets a picker bound to both read the
            // index again after its items change.
            OnPropertyChanged(nameof(BurbleAggressionStyleIndex_Selected));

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

            // Non-developers always start with masking checked; developers get their saved choice.
            DtcCodeMasking.IsChecked = _appContext.IsDeveloper() ? _customOptions.DtcCodeMasking : true;
            // The saved override is restored only when the option is visible; otherwise it starts
            // unchecked.
            TunerOverrideDst.IsChecked = SetTunerOverrideDstVisibility() ? _customOptions.TunerOverrideDst : false;

            // A saved antilag choice is dropped when the option is hidden for this car or
            // software.
            Antilag.IsChecked = Antilag.IsVisible && _customOptions.Antilag;
            AntilagTargetBoostRoll = _customOptions.AntilagTargetBoostRoll;
            AntilagTargetBoostStand = _customOptions.AntilagTargetBoostStand;
            AntilagRpmSetpoint = _customOptions.AntilagRpmSetpoint;
            AntilagRollingSpeedThreshold = _customOptions.AntilagRollingSpeedThreshold;
            AntilagRollRpmMin = _customOptions.AntilagRollRpmMin;
            AntilagRollRpmMax = _customOptions.AntilagRollRpmMax;
            AntilagPedal = _customOptions.AntilagPedal;

            // Expert values are loaded whether or not the expert checkbox is saved as checked, so
            // toggling it on shows the last clamped values.
            AntilagExpertOptions.IsChecked = _customOptions.AntilagExpertOptions;
            AntilagCutTimeRoll = _customOptions.AntilagCutTimeRoll;
            AntilagCutTimeStand = _customOptions.AntilagCutTimeStand;
            AntilagRpmDiffRoll = _customOptions.AntilagRpmDiffRoll;
            AntilagRpmDiffStand = _customOptions.AntilagRpmDiffStand;
            AntilagOverBoostThreshold = _customOptions.AntilagOverBoostThreshold;
            AntilagCoolantTempMin = _customOptions.AntilagCoolantTempMin;
            AntilagCoolantTempMax = _customOptions.AntilagCoolantTempMax;
            AntilagEgtTempMax = _customOptions.AntilagEgtTempMax;
            AntilagIatTempMax = _customOptions.AntilagIatTempMax;
            AntilagTargetBoostHystRoll = _customOptions.AntilagTargetBoostHystRoll;
            AntilagTargetBoostHystStand = _customOptions.AntilagTargetBoostHystStand;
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
        /// Visible when the target custom-code version, with every 'v' removed, parses as a Version
        /// of at least 0.2 and the car supports the bypass. Example: 'v0.3' gives 0.3 ≥ 0.2, but
        /// '1' fails TryParse because Version needs at least major and minor parts. Developers
        /// always see it, yet the log line reports the computed result.
        /// </summary>
        private bool SetTcuLimiterBypassVisibility()
        {
            var result = false;
            var targetCustomCodeVersionNumberToEnableTcuLimiter = Version.Parse("0.2");
            if (!string.IsNullOrWhiteSpace(_targetCustomCodeVersion) && Version.TryParse(_targetCustomCodeVersion.Replace("v", ""), out var customcodeVersion))
            {
                if (customcodeVersion >= targetCustomCodeVersionNumberToEnableTcuLimiter && _carCompatabilityService.IsTcuLimiterBypassSupportedCar(_car))
                {
                    result = true;
                }
            }

            if (result == true)
            {
                Logger.Info("Tcu Limiter Bypass is available for this car/software");
            }
            else
            {
                Logger.Info("Tcu Limiter Bypass unavailable for this car/software");
            }

            if (_appContext.IsDeveloper())
            {
                return true;
            }
            return result;
        }
        /// <summary>
        /// Same pattern as the TCU check, with a 6.9 threshold. Version compares parts numerically,
        /// so 'v6.10' passes (10 &gt; 9) while 'v6.8' does not. Developers and users allowed to
        /// test that custom-code version always see the option.
        /// </summary>
        private bool SetAntilagVisibility()
        {
            var result = false;
            var targetCustomCodeVersionNumberToEnableAntilag = Version.Parse("6.9");
            if (!string.IsNullOrWhiteSpace(_targetCustomCodeVersion) && Version.TryParse(_targetCustomCodeVersion.Replace("v", ""), out var customcodeVersion))
            {
                if (customcodeVersion >= targetCustomCodeVersionNumberToEnableAntilag && _carCompatabilityService.IsAntilagSupportedCar(_car))
                {
                    result = true;
                }
            }

            if (result == true)
            {
                Logger.Info("Antilag is available for this car/software");
            }
            else
            {
                Logger.Info("Antilag unavailable on cars other than Fxx B58 (no hybrids)");
            }

            if (_appContext.IsDeveloper() || _appContext.CanTestAntilagCustomCodeV69())
            {
                return true;
            }
            return result;
        }
        /// <summary>
        /// True for stage 2 and stage 2.5 commands only; it feeds the HPFP warning in Submit.
        /// </summary>
        private bool CheckHpfpStageRequirements()
        {
            if (_arg is IStageSecondFlashCommand || _arg is IStageSecondPointFiveFlashCommand)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True only for custom-map commands; it feeds the tuner-override warning in Submit.
        /// </summary>
        private bool CheckIfCustomStage()
        {
            if (_arg is ICustomMapFlashCommand)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each check keeps a saved value inside its inclusive range and replaces anything outside
        /// with a preset, one field at a time. Example: a saved roll target boost of 60 exceeds 58
        /// and becomes 44, while 58 is kept. Only the model changes; page properties are filled
        /// afterwards.
        /// </summary>
        private void SetAntilagDefaults()
        {
            if (_customOptions.AntilagTargetBoostRoll < 20 || _customOptions.AntilagTargetBoostRoll > 58)
            {
                _customOptions.AntilagTargetBoostRoll = 44;
            }
            
            if (_customOptions.AntilagTargetBoostStand < 20 || _customOptions.AntilagTargetBoostStand > 58)
            {
                _customOptions.AntilagTargetBoostStand = 40;
            }

            if (_customOptions.AntilagRpmSetpoint < 15 || _customOptions.AntilagRpmSetpoint > 70)
            {
                _customOptions.AntilagRpmSetpoint = 35;
            }

            if (_customOptions.AntilagRollingSpeedThreshold < 0 || _customOptions.AntilagRollingSpeedThreshold > 50)
            {
                _customOptions.AntilagRollingSpeedThreshold = 10;
            }

            if (_customOptions.AntilagRollRpmMin < 15 || _customOptions.AntilagRollRpmMin > 60)
            {
                _customOptions.AntilagRollRpmMin = 30;
            }

            if (_customOptions.AntilagRollRpmMax < 20 || _customOptions.AntilagRollRpmMax > 70)
            {
                _customOptions.AntilagRollRpmMax = 60;
            }
            
            // Expert fields are clamped here too, even though Submit replaces them with presets
            // when expert mode is off.
            if (_customOptions.AntilagCutTimeRoll < 1 || _customOptions.AntilagCutTimeRoll > 50)
            {
                _customOptions.AntilagCutTimeRoll = 10;
            }

            if (_customOptions.AntilagCutTimeStand < 1 || _customOptions.AntilagCutTimeStand > 50)
            {
                _customOptions.AntilagCutTimeStand = 15;
            }

            if (_customOptions.AntilagRpmDiffRoll < 150 || _customOptions.AntilagRpmDiffRoll > 450)
            {
                _customOptions.AntilagRpmDiffRoll = 200;
            }
            if (_customOptions.AntilagRpmDiffStand < 150 || _customOptions.AntilagRpmDiffStand > 450)
            {
                _customOptions.AntilagRpmDiffStand = 250;
            }

            if (_customOptions.AntilagOverBoostThreshold < 10 || _customOptions.AntilagOverBoostThreshold > 1000)
            {
                _customOptions.AntilagOverBoostThreshold = 400;
            }

            if (_customOptions.AntilagPedal < 1 || _customOptions.AntilagPedal > 95)
            {
                _customOptions.AntilagPedal = 5;
            }

            if (_customOptions.AntilagCoolantTempMin < 40 || _customOptions.AntilagCoolantTempMin > 140)
            {
                _customOptions.AntilagCoolantTempMin = 75;
            }

            if (_customOptions.AntilagCoolantTempMax < 50 || _customOptions.AntilagCoolantTempMax > 150)
            {
                _customOptions.AntilagCoolantTempMax = 125;
            }
            
            if (_customOptions.AntilagEgtTempMax < 8 || _customOptions.AntilagEgtTempMax > 60)
            {
                _customOptions.AntilagEgtTempMax = 23;
            }

            if (_customOptions.AntilagIatTempMax < 10 || _customOptions.AntilagIatTempMax > 110)
            {
                _customOptions.AntilagIatTempMax = 90;
            }
            
            if (_customOptions.AntilagTargetBoostHystRoll < 10 || _customOptions.AntilagTargetBoostHystRoll > 1000)
            {
                _customOptions.AntilagTargetBoostHystRoll = 300;
            }
            
            if (_customOptions.AntilagTargetBoostHystStand < 10 || _customOptions.AntilagTargetBoostHystStand > 1000)
            {
                _customOptions.AntilagTargetBoostHystStand = 300;
            }

            // The fallback aggression values, 15 roll and 30 stand, match the curve ignition
            // fallbacks below, which simple mode copies from these sliders.
            if (_customOptions.AntilagAggressionRoll < 0 || _customOptions.AntilagAggressionRoll > 100)
            {
                _customOptions.AntilagAggressionRoll = 15;
            }
            if (_customOptions.AntilagAggressionStand < 0 || _customOptions.AntilagAggressionStand > 100)
            {
                _customOptions.AntilagAggressionStand = 30;
            }

            // Flat values allow negatives: torque cap -200..100 and ignition -40..5. Lambda is
            // compared as a double within 0.70..1.10, with 0.90 as the fallback.
            if (_customOptions.AntilagFlatSafetyTorqueCap < -200 || _customOptions.AntilagFlatSafetyTorqueCap > 100)
            {
                _customOptions.AntilagFlatSafetyTorqueCap = -50;
            }
            if (_customOptions.AntilagFlatIgnRoll < -40 || _customOptions.AntilagFlatIgnRoll > 5)
            {
                _customOptions.AntilagFlatIgnRoll = -10;
            }
            if (_customOptions.AntilagFlatIgnStand < -40 || _customOptions.AntilagFlatIgnStand > 5)
            {
                _customOptions.AntilagFlatIgnStand = -10;
            }
            if (_customOptions.AntilagFlatLambdaRoll < 0.70 || _customOptions.AntilagFlatLambdaRoll > 1.10)
            {
                _customOptions.AntilagFlatLambdaRoll = 0.90;
            }
            if (_customOptions.AntilagFlatLambdaStand < 0.70 || _customOptions.AntilagFlatLambdaStand > 1.10)
            {
                _customOptions.AntilagFlatLambdaStand = 0.90;
            }

            // Curve values share a 0..100 range; the torque cap falls back to the top of that
            // range.
            if (_customOptions.AntilagCurveSafetyTorqueCap < 0 || _customOptions.AntilagCurveSafetyTorqueCap > 100)
            {
                _customOptions.AntilagCurveSafetyTorqueCap = 100;
            }
            if (_customOptions.AntilagCurveIgnRoll < 0 || _customOptions.AntilagCurveIgnRoll > 100)
            {
                _customOptions.AntilagCurveIgnRoll = 15;
            }
            if (_customOptions.AntilagCurveIgnStand < 0 || _customOptions.AntilagCurveIgnStand > 100)
            {
                _customOptions.AntilagCurveIgnStand = 30;
            }
            if (_customOptions.AntilagCurveLambdaRoll < 0 || _customOptions.AntilagCurveLambdaRoll > 100)
            {
                _customOptions.AntilagCurveLambdaRoll = 60;
            }
            if (_customOptions.AntilagCurveLambdaStand < 0 || _customOptions.AntilagCurveLambdaStand > 100)
            {
                _customOptions.AntilagCurveLambdaStand = 60;
            }
        }

        /// <summary>
        /// Works on the model only. It caps both target boosts at 51 and sets every expert field to
        /// the same presets SetAntilagDefaults uses as fallbacks, except the curve ignition values,
        /// which follow the aggression sliders. Example: aggression roll 20 and stand 35 give curve
        /// ignition 20 and 35, and a target boost of 55 becomes 51.
        /// </summary>
        private void SetAntilagSimpleMode()
        {
            Logger.Info("Antilag Expert Options are NOT selected, setting expert options to presets and basic aggression slider values");
            if (_customOptions.AntilagTargetBoostRoll > 51)
            {
                _customOptions.AntilagTargetBoostRoll = 51;
            }

            if (_customOptions.AntilagTargetBoostStand > 51)
            {
                _customOptions.AntilagTargetBoostStand = 51;
            }

            _customOptions.AntilagCutTimeRoll = 10;
            _customOptions.AntilagCutTimeStand = 15;
            _customOptions.AntilagRpmDiffRoll = 200;
            _customOptions.AntilagRpmDiffStand = 250;
            _customOptions.AntilagOverBoostThreshold = 400;
            _customOptions.AntilagCoolantTempMin = 75;
            _customOptions.AntilagCoolantTempMax = 125;
            _customOptions.AntilagEgtTempMax = 23;
            _customOptions.AntilagIatTempMax = 90;
            _customOptions.AntilagTargetBoostHystRoll = 300;
            _customOptions.AntilagTargetBoostHystStand = 300;
            _customOptions.AntilagCurveSafetyTorqueCap = 100;
            _customOptions.AntilagCurveIgnStand = AntilagAggressionStand;
            _customOptions.AntilagCurveIgnRoll = AntilagAggressionRoll;
            _customOptions.AntilagCurveLambdaStand = 60;
            _customOptions.AntilagCurveLambdaRoll = 60;
            _customOptions.AntilagFlatSafetyTorqueCap = -50;
            _customOptions.AntilagFlatIgnStand = -10;
            _customOptions.AntilagFlatIgnRoll = -10;
            _customOptions.AntilagFlatLambdaStand = 0.90;
            _customOptions.AntilagFlatLambdaRoll = 0.90;
        }

        /// <summary>
        /// Both engine temperatures must lie in 80..110. Out-of-range values fall back to 110 for
        /// the regular target and 80 for the max-cooling target. Intercooler flow must lie in
        /// 1500..1800 and falls back to 1800.
        /// </summary>
        private void SetCoolingDefaults()
        {
            if (_customOptions.MaxCoolingRegularTargetEngineTemperature < 80 || _customOptions.MaxCoolingRegularTargetEngineTemperature > 110)
            {
                _customOptions.MaxCoolingRegularTargetEngineTemperature = 110;
            }

            if (_customOptions.MaxCoolingTargetEngineTemperature < 80 || _customOptions.MaxCoolingTargetEngineTemperature > 110)
            {
                _customOptions.MaxCoolingTargetEngineTemperature = 80;
            }

            if (_customOptions.MaxCoolingTargetIntercoolerCoolantVolumeFlow < 1500 || _customOptions.MaxCoolingTargetIntercoolerCoolantVolumeFlow > 1800)
            {
                _customOptions.MaxCoolingTargetIntercoolerCoolantVolumeFlow = 1800;
            }
        }

        /// <summary>
        /// Ranges are in stored units. Nm 80..960 (page 1..12, default 640 = 8), lbft 80..800
        /// (default 480 = 6), kgm 40..160 (default 120 = 3), kW 80..800 (default 400 = 5), hp
        /// 80..960 (default 480 = 6).
        /// </summary>
        private void SetGaugeDefaults()
        {
            if (_customOptions.TorqueGaugeMax_Nm < TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10 || _customOptions.TorqueGaugeMax_Nm > (12 * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10))
            {
                _customOptions.TorqueGaugeMax_Nm = 8 * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            }

            if (_customOptions.TorqueGaugeMax_lbft < TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10 || _customOptions.TorqueGaugeMax_lbft > (10 * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10))
            {
                _customOptions.TorqueGaugeMax_lbft = 6 * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            }

            if (_customOptions.TorqueGaugeMax_kgm < TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10_4 || _customOptions.TorqueGaugeMax_kgm > (4 * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10_4))
            {
                _customOptions.TorqueGaugeMax_kgm = 3 * TORQUE_GAUGE_MULTIPLIER_FOR_GEARBOX_10_4;
            }

            if (_customOptions.PowerGaugeMax_kW < POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10 || _customOptions.PowerGaugeMax_kW > (10 * POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10))
            {
                _customOptions.PowerGaugeMax_kW = 5 * POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            }

            if (_customOptions.PowerGaugeMax_hp < POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10 || _customOptions.PowerGaugeMax_hp > (12 * POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10))
            {
                _customOptions.PowerGaugeMax_hp = 6 * POWER_GAUGE_MULTIPLIER_FOR_GEARBOX_10;
            }
        }

        /// <summary>
        /// Keeps the value in 0..255 and falls back to 9 outside it.
        /// </summary>
        private void SetBurble_CW_Sound_Value_Defaults()
        {
            if (_customOptions.Burble_CW_SOUND_Value < 0 || _customOptions.Burble_CW_SOUND_Value > 255)
            {
                _customOptions.Burble_CW_SOUND_Value = 9;
            }
        }

        /// <summary>
        /// When the service reports OTF burble support for the car, the list omits "Style 3". A
        /// null car is passed straight to the service.
        /// </summary>
        private void SetBurbleStyleList(Car car)
        {
            if (_carCompatabilityService.IsBurbleOTFSupportedCar(car))
            {
                BurbleStyleList = new List<string>()
                {
                    "Off",
                    "Style 1",
                    "Style 2"
                };
            }
            else
            {
                BurbleStyleList = new List<string>()
                {
                    "Off",
                    "Style 1",
                    "Style 2",
                    "Style 3",
                };
            }

        }

        /// <summary>
        /// The style 1 slider is kept in 0..10; anything outside falls back to 0.
        /// </summary>
        private void SetBurbleStyle1AggressionDefaults()
        {
            if (_customOptions.BurbleStyle1Aggressiveness < 0 || _customOptions.BurbleStyle1Aggressiveness > 10)
            {
                _customOptions.BurbleStyle1Aggressiveness = 0;
            }
        }

        /// <summary>
        /// The style 2 slider is kept in 0..30; anything outside falls back to 0.
        /// </summary>
        private void SetBurbleStyle2AggressionDefaults()
        {
            if (_customOptions.BurbleStyle2Aggressiveness < 0 || _customOptions.BurbleStyle2Aggressiveness > 30)
            {
                _customOptions.BurbleStyle2Aggressiveness = 0;
            }
        }

        /// <summary>
        /// Both style 3 sliders are kept in 0..100 independently, with 0 as the fallback.
        /// </summary>
        private void SetBurbleStyle3AggressionDefaults()
        {
            if (_customOptions.BurbleStyle3SportAggressiveness < 0 || _customOptions.BurbleStyle3SportAggressiveness > 100)
            {
                _customOptions.BurbleStyle3SportAggressiveness = 0;
            }

            if (_customOptions.BurbleStyle3NormalAggressiveness < 0 || _customOptions.BurbleStyle3NormalAggressiveness > 100)
            {
                _customOptions.BurbleStyle3NormalAggressiveness = 0;
            }
        }

        /// <summary>
        /// Sport and Sport Plus durations share the 0..41 range and the fallback of 21.
        /// </summary>
        private void SetBurbleDurationSportDefaults()
        {
            if (_customOptions.BurbleDurationSport < 0 || _customOptions.BurbleDurationSport > 41)
            {
                _customOptions.BurbleDurationSport = 21;
            }
        }

        private void SetBurbleDurationSportPlusDefaults()
        {
            if (_customOptions.BurbleDurationSportPlus < 0 || _customOptions.BurbleDurationSportPlus > 41)
            {
                _customOptions.BurbleDurationSportPlus = 21;
            }
        }

        /// <summary>
        /// The maximum is kept in 0..62 with a fallback of 42; the minimum below uses the same
        /// range with a fallback of 7.
        /// </summary>
        private void SetBurbleRpmMaxDefaults()
        {
            if (_customOptions.BurbleRpmMax < 0 || _customOptions.BurbleRpmMax > 62)
            {
                _customOptions.BurbleRpmMax = 42;
            }
        }

        private void SetBurbleRpmMinDefaults()
        {
            if (_customOptions.BurbleRpmMin < 0 || _customOptions.BurbleRpmMin > 62)
            {
                _customOptions.BurbleRpmMin = 7;
            }
        }

        /// <summary>
        /// The speed maximum is kept in 0..62 with a fallback of 25; the minimum below allows 0..61
        /// with a fallback of 1.
        /// </summary>
        private void SetBurbleSpeedMaxDefaults()
        {
            if (_customOptions.BurbleSpeedMax < 0 || _customOptions.BurbleSpeedMax > 62)
            {
                _customOptions.BurbleSpeedMax = 25;
            }
        }

        private void SetBurbleSpeedMinDefaults()
        {
            if (_customOptions.BurbleSpeedMin < 0 || _customOptions.BurbleSpeedMin > 61)
            {
                _customOptions.BurbleSpeedMin = 1;
            }
        }

        /// <summary>
        /// Normalises the saved text first, so a null or unknown style becomes "Style 1". It then
        /// maps the text to its picker index, 0 for "Off" through 3 for "Style 3". Example: a saved
        /// "Style 2" keeps its text and gets index 2.
        /// </summary>
        private void SetBurbleAggressionStyleDefaults()
        {
            //if user selected option is not even in the list, force Style 1
            if (_customOptions.BurbleAggressionStyle != "Off"
                && _customOptions.BurbleAggressionStyle != "Style 1"
                && _customOptions.BurbleAggressionStyle != "Style 2"
                && _customOptions.BurbleAggressionStyle != "Style 3")
            {
                _customOptions.BurbleAggressionStyle = "Style 1";
            }

            //Set index pickerIndex for the options list in viewmodel
            if (_customOptions.BurbleAggressionStyle == "Off")
            {
                _customOptions.BurbleAggressionStyleIndex_Selected = 0;
            }
            else if (_customOptions.BurbleAggressionStyle == "Style 1")
            {
                _customOptions.BurbleAggressionStyleIndex_Selected = 1;
            }
            else if (_customOptions.BurbleAggressionStyle == "Style 2")
            {
                _customOptions.BurbleAggressionStyleIndex_Selected = 2;
            }
            else if (_customOptions.BurbleAggressionStyle == "Style 3")
            {
                _customOptions.BurbleAggressionStyleIndex_Selected = 3;
            }
            else
            {
                _customOptions.BurbleAggressionStyleIndex_Selected = 0;
            }
        }

        /// <summary>
        /// A user TCU torque outside 250..1000 falls back to 750.
        /// </summary>
        private void SetTcuLimiterDefaults()
        {
            if (_customOptions.TcuLimiterTorque < 250 || _customOptions.TcuLimiterTorque > 1000)
            {
                _customOptions.TcuLimiterTorque = 750;
            }
        }

        /// <summary>
        /// Flame timing is kept in 1..101 with a fallback of 31; fuel is kept in 1..32 with a
        /// fallback of 21.
        /// </summary>
        private void SetBurbleFlameDefaults()
        {
            if (_customOptions.BurbleFlameTiming < 1 || _customOptions.BurbleFlameTiming > 101)
            {
                _customOptions.BurbleFlameTiming = 31;
            }

            if (_customOptions.BurbleFlameFuel < 1 || _customOptions.BurbleFlameFuel > 32)
            {
                _customOptions.BurbleFlameFuel = 21;
            }
        }

        /// <summary>
        /// Startup roar duration is kept in 1..11 with a fallback of 5; aggression is kept in
        /// 1..102 with a fallback of 47.
        /// </summary>
        private void SetStartupRoarDefaults()
        {
            if (_customOptions.StartupRoarDuration < 1 || _customOptions.StartupRoarDuration > 11)
            {
                _customOptions.StartupRoarDuration = 5;
            }

            if (_customOptions.StartupRoarAggression < 1 || _customOptions.StartupRoarAggression > 102)
            {
                _customOptions.StartupRoarAggression = 47;
            }
        }

        /// <summary>
        /// Every gear, 0 through 9, uses the same 200..1001 range, and the fallback is the top
        /// value 1001.
        /// </summary>
        private void SetTorqueByGearDefaults()
        {
            if (_customOptions.TorqueByGear_Gear0_MaxTorque < 200 || _customOptions.TorqueByGear_Gear0_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear0_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear1_MaxTorque < 200 || _customOptions.TorqueByGear_Gear1_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear1_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear2_MaxTorque < 200 || _customOptions.TorqueByGear_Gear2_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear2_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear3_MaxTorque < 200 || _customOptions.TorqueByGear_Gear3_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear3_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear4_MaxTorque < 200 || _customOptions.TorqueByGear_Gear4_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear4_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear5_MaxTorque < 200 || _customOptions.TorqueByGear_Gear5_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear5_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear6_MaxTorque < 200 || _customOptions.TorqueByGear_Gear6_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear6_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear7_MaxTorque < 200 || _customOptions.TorqueByGear_Gear7_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear7_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear8_MaxTorque < 200 || _customOptions.TorqueByGear_Gear8_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear8_MaxTorque = 1001;
            }

            if (_customOptions.TorqueByGear_Gear9_MaxTorque < 200 || _customOptions.TorqueByGear_Gear9_MaxTorque > 1001)
            {
                _customOptions.TorqueByGear_Gear9_MaxTorque = 1001;
            }
        }

        /// <summary>
        /// Builds "options_" + VIN + ".json" inside the data folder. It needs a non-null _car, and
        /// the same name is used for loading and saving.
        /// </summary>
        private string GetCustomOptionsJsonFilename()
        {
            var customOptionsFilenameTemplate = "options_" + _car.VIN + ".json";
            return Path.Combine(_directoryPathFactory.GetDataPath(), customOptionsFilenameTemplate);
        }
        /// <summary>
        /// True only for custom-map commands when the user is a developer, tuner or troubleshooter.
        /// Every other command gives false regardless of role.
        /// </summary>
        private bool SetTunerOverrideDstVisibility()
        {
            var result = false;
            
            if (_arg is ICustomMapFlashCommand)
            {
                if (_appContext.IsDeveloper() || _appContext.IsTuner() || _appContext.IsTroubleshooter())
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Written only by SetSwitchableMapsVisibility and read by OnNavigatedToAsync after
        /// SetInitialCustomOptions to decide whether to show the alert.
        /// </summary>
        private bool NotifyUserSwitchableMapsAreAvailable;

        /// <summary>
        /// Computes visibility and, as a side effect, the alert flag. For regular users it is
        /// visible only on a supported car with a stage command whose changeset version reaches the
        /// minimum. Three roles override this, always returning true with no alert.
        /// </summary>
        private bool SetSwitchableMapsVisibility()
        {
            var result = false;
            var notifyUserSwitchableMapsAreAvailable = false;
            // Fetched before the capability check, so it is requested even for cars that turn out
            // unsupported.
            var minSupportedOtsVersion = _carCompatabilityService.GetSwtichableMapMinSupportedVersion(_car, false);
            if (_carCompatabilityService.IsSwitchableMapSupportedCar(_car))
            {
                // Only stage 1, 2 and 2.5 commands are compared against the minimum; the changeset
                // lookup is skipped for any other command.
                if (_arg is IStageFirstFlashCommand || _arg is IStageSecondFlashCommand || _arg is IStageSecondPointFiveFlashCommand)
                {
                    var selectedOtsVersion = GetChangesetVersionNumber();
                    Logger.Info("Selected changeset: v{changesetVersionNumber}", selectedOtsVersion);

                    // The minimum is formatted with the invariant culture before Version.Parse, so
                    // the device locale does not change the text being parsed. A selected version
                    // of 0.0 from a failed lookup falls below any positive minimum and sets the
                    // alert flag.
                    if (selectedOtsVersion >= Version.Parse(minSupportedOtsVersion.ToString(CultureInfo.InvariantCulture)))
                    {
                        Logger.Info("Switchable Maps are available! selected v{changesetVersionNumber} >= minimum v{minChangesetVersionNumber}", selectedOtsVersion, minSupportedOtsVersion);
                        result = true;
                    }
                    else
                    {
                        Logger.Info("Target OTS map/changeset version must be a minimum of {minChangesetVersionNumber} to allow Switchable maps", minSupportedOtsVersion);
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
                Logger.Info("Switchable maps unavailable on cars other than Fxx B58 (no hybrids)");
            }

            // These roles always see the option and never get the alert, whatever the version
            // check found.
            if (_appContext.IsDeveloper() || _appContext.IsTesterSwitchableMaps() || _appContext.CanFlashCustomCodeV60WithCustomBin())
            {
                NotifyUserSwitchableMapsAreAvailable = false;
                return true;
            }

            // For regular users the flag follows the version check. It stays false when the car
            // lacks support or the command is not a stage flash.
            NotifyUserSwitchableMapsAreAvailable = notifyUserSwitchableMapsAreAvailable;
            return result;
        }

        /// <summary>
        /// The changeset version is parsed as a version, so "6.10" stays above "6.9". Any failure
        /// returns 0.0, including a null _selectedMapId, which throws on .Value and is caught. A
        /// result of 0.0 falls below the minimum, so the switchable-maps alert is shown.
        /// </summary>
        private Version GetChangesetVersionNumber()
        {
            // Version.Parse also throws on single-part text such as "7", and the catch below turns
            // that into 0.0 as well.
            try
            {
                var changeset = _car.Changesets.GetChangeset(_selectedMapId.Value);
                var vString = changeset.VersionNumber;
                if (!string.IsNullOrEmpty(vString))
                {
                    return Version.Parse(vString);
                }

                Logger.Info("Changeset version string is null or empty! Returning '0.0'");
                return new Version(0, 0);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to retrieve changeset version number");
                return new Version(0, 0);
            }
        }
    }
}

/*
 * Stores per-vehicle user choices for custom code options and loads and saves them through a
 * repository keyed by VIN and the fixed name "user". CustomOptionsUserConfiguration is a settable
 * property bag whose initializers act as first-run defaults. Each Set...Defaults method checks one
 * group of values against inclusive ranges and replaces any value outside its range with a
 * fallback. Nothing in this class calls these methods, so the ranges hold only after a caller runs
 * them. SetAntilagSimpleMode overwrites most antilag tuning values with fixed numbers.
 * CustomOptionsUserConfigurationService wraps the repository, and GetOrDefaultAsync gives back a
 * fresh instance when nothing is stored.
 */
using DortaVan.Cache;
using DortaVan.Localization.Resources;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaVan.CustomCode.Options.Configuration.User
{
    public class CustomOptionsUserConfiguration
    {
        /// <summary>
        /// SetAntilagSimpleMode uses this as the ceiling for both antilag boost targets. It lies
        /// inside the 28..58 range that SetAntilagDefaults accepts, so simple mode can lower a
        /// value the defaults check would keep: 50 passes SetAntilagDefaults but becomes 46.
        /// </summary>
        public const int AntilagTargetBoostWarningLimit = 46;
        /// <summary>
        /// The same 40 also serves as the fallback for AntilagTargetBoostStand, as the lower bound
        /// for AntilagCoolantTempMin and as the lower bound for TorqueGaugeMax_kgm.
        /// </summary>
        public const int GaugeMultiplier5 = 40;
        /// <summary>
        /// The same 80 is the lower bound for the Nm, lb-ft, kW and hp gauge maxima and for both
        /// MaxCooling temperatures. It is also the fallback for MaxCoolingTargetEngineTemperature.
        /// </summary>
        public const int GaugeMultiplier10 = 80;

        public bool DtcCodeMasking { get; set; } = true;
        public bool SkipCrcCorrection { get; set; }
        public bool PrepareFileWithoutFlashing { get; set; }
        public bool FlashingSegmentOptions { get; set; }
        public bool ForceFlashPST { get; set; }
        public bool ForceFlashPST_WithCustomCode { get; set; }
        public bool ForceFlashPST_WithoutCustomCode { get; set; }
        public bool PreventPSTFlash { get; set; }
        public bool TunerOverrideDst { get; set; }
        /// <summary>
        /// Neither DTC list has an initializer, so both are null on a new instance. Nothing in this
        /// class creates them.
        /// </summary>
        public List<string> GeneralDtcCodesToRemove { get; set; }
        public bool UserDtcCodesDeletion { get; set; }
        public List<string> UserDtcCodesToRemove { get; set; }

        public bool Antilag { get; set; }
        public int AntilagEngineSlot { get; set; }
        public bool AntilagExpertOptions { get; set; }
        /// <summary>
        /// Every antilag initializer from here down lies inside the range that SetAntilagDefaults
        /// accepts, and matches its fallback. A fresh instance therefore passes that check
        /// unchanged.
        /// </summary>
        public int AntilagTargetBoostRoll { get; set; } = 42;
        public int AntilagTargetBoostStand { get; set; } = 40;
        public int AntilagRpmSetpoint { get; set; } = 35;
        public int AntilagRollingSpeedThreshold { get; set; } = 10; // km/h
        public int AntilagRollRpmMin { get; set; } = 30;
        public int AntilagRollRpmMax { get; set; } = 60;
        public int AntilagAggressionRoll { get; set; } = 62; // percentage 0-100
        public int AntilagAggressionStand { get; set; } = 62; // percentage 0-100
        public int AntilagPedal { get; set; } = 5; // percent
        public int AntilagActivationDelay { get; set; } = 3; // seconds
        public int AntilagMaxDuration { get; set; } = 30; // seconds
        public int AntilagRpmDiffRoll { get; set; } = 180;
        public int AntilagRpmDiffStand { get; set; } = 250;
        public int AntilagOverBoostThreshold { get; set; } = 100; // mbar
        public int AntilagCoolantTempMin { get; set; } = 75; // C
        public int AntilagCoolantTempMax { get; set; } = 125; // C
        public int AntilagEgtTempMax { get; set; } = 23;
        public int AntilagIatTempMax { get; set; } = 90; // C
        public bool AntilagUseIgnitionCut { get; set; }
        public bool AntilagDevOptions { get; set; }
        // curve
        public int AntilagCurveSafetyTorqueCap { get; set; } = 100; // percent 
        public int AntilagCurveIgnRoll { get; set; } = 62; // percentage 0-100
        public int AntilagCurveIgnStand { get; set; } = 62; // percentage 0-100
        public int AntilagCurveLambdaRoll { get; set; } = 71; // percentage 0-100
        public int AntilagCurveLambdaStand { get; set; } = 71; // percentage 0-100
        // flat
        public int AntilagFlatSafetyTorqueCap { get; set; } = -50; // torque 
        /// <summary>
        /// The flat values are doubles, so their range checks in SetAntilagDefaults compare
        /// fractional bounds, for example lambda must lie in 0.7..1.1.
        /// </summary>
        public double AntilagFlatIgnStand { get; set; } = -10; // deg CA
        public double AntilagFlatIgnRoll { get; set; } = -10; // deg CA
        public double AntilagFlatLambdaStand { get; set; } = 0.9; // lambda
        public double AntilagFlatLambdaRoll { get; set; } = 0.9; // lambda

        public bool SwitchableMaps { get; set; }
        public bool IntakeInstalled { get; set; }
        public bool HPFPInstalled { get; set; }
        public bool OpfDelete { get; set; }
        public bool B58TU_Installed { get; set; } = true;
        public bool LsdInstalled { get; set; }
        public double LsdInstalledFinalDrive { get; set; } = 3.0;

        public bool EthanolSupport { get; set; }
        public bool FlexFuelBlending { get; set; }
        public bool FlexFuelSensorInstalled { get; set; }
        /// <summary>
        /// With 0.1 s per step, the default 20 means 2 seconds.
        /// </summary>
        public int FlexFuelDelayToShowOnDash { get; set; } = 20; // 0.1s per increment

        public bool FlexFuelEthanolContent { get; set; }
        public int FlexFuelEthanolContentSlot0 { get; set; }
        public int FlexFuelEthanolContentSlot1 { get; set; }
        public int FlexFuelEthanolContentSlot2 { get; set; }
        public int FlexFuelEthanolContentSlot3 { get; set; }
        public int FlexFuelEthanolContentSlot4 { get; set; }

        public bool CustomCodeMenu { get; set; } = false;
        /// <summary>
        /// 20 steps of 0.1 s is 2 seconds before entry. The timeout below is 15 steps of 1 s, which
        /// is 15 seconds.
        /// </summary>
        public int CustomCodeMenuDelayToEnter { get; set; } = 20; // 0.1s per increment
        public int CustomCodeMenuTimeout { get; set; } = 15; // 1s per increment

        public bool ExhaustFlapOnTheFly { get; set; }
        /// <summary>
        /// There is no initializer, so this is 0 on a new instance, and no method here range-checks
        /// it.
        /// </summary>
        public int ExhaustFlapOnTheFlyMaxLoad { get; set; } // percentage

        public bool ValetMode { get; set; }
        public int ValetMaxPedal { get; set; } = 10;
        public int ValetMaxEngineSpeed { get; set; } = 20; // 50*rpm 
        public int ValetMaxVehicleSpeed { get; set; } = 9; // km/h
        public int ValetRegularTorqueLevel { get; set; } = 15;
        public int ValetRestrictiveTorqueLevel { get; set; } = 5;
                
        public bool TcuLimiterStatic { get; set; }
        public bool TcuLimiterDynamic { get; set; }
        /// <summary>
        /// 420 lies inside the 250..1000 range of SetTcuLimiterStaticDefaults, so it survives that
        /// check. Values outside the range become 1000, not 420.
        /// </summary>
        public int TcuLimiterStaticTorque { get; set; } = 420;
        public int TcuLimiterTorqueStock { get; set; } = 420;
        public bool TcuTorqueLimiterPatchMethodIsDynamic { get; set; }

        /// <summary>
        /// The Obsolete marking only warns code that uses these members.
        /// SetTcuLimiterStaticDefaults still reads and writes TcuLimiterTorque, whose default of 0
        /// it turns into 1000.
        /// </summary>
        [Obsolete]
        public bool TcuLimiter { get; set; }
        [Obsolete]
        public int TcuLimiterTorque { get; set; }

        public bool ColdStartDelete { get; set; }
        public bool ColdStartDeleteIfWarm { get; set; }
        public bool ColdStartDeleteAlways { get; set; } = true;
        public bool Dcat { get; set; }
        public bool Vmax { get; set; }
        public bool ExhaustFlapAlwaysOpen { get; set; }
        public bool RadiatorFlap { get; set; }
        public bool SpoolPerformance_Installed { get; set; }
        public bool Dorch_Stage1_Installed { get; set; }
        public bool Dorch_Stage2_Installed { get; set; }

        public bool TorqueGauge { get; set; }
        /// <summary>
        /// The gauge maxima have no initializers, so all start at 0. That is below every lower
        /// bound in SetGaugeDefaults, so that method sets them to 640, 480, 120, 400 and 480.
        /// </summary>
        public int TorqueGaugeMax_Nm { get; set; }
        public int TorqueGaugeMax_lbft { get; set; }
        public int TorqueGaugeMax_kgm { get; set; }

        public bool PowerGauge { get; set; }
        public int PowerGaugeMax_kW { get; set; }
        public int PowerGaugeMax_hp { get; set; }

        public bool Burble { get; set; }

        public bool BurbleSpecifyDrivingModes { get; set; }
        public bool BurbleEnableEcoDrivingMode { get; set; }
        public bool BurbleEnableEcoPlusDrivingMode { get; set; }
        public bool BurbleEnableComfortDrivingMode { get; set; }
        public bool BurbleEnableComfortPlusDrivingMode { get; set; }
        public bool BurbleEnableSportDrivingMode { get; set; }
        public bool BurbleEnableSportPlusDrivingMode { get; set; }

        /// <summary>
        /// Both durations default to 21, which is also the fallback in their range checks (0..41).
        /// </summary>
        public int BurbleDurationSport { get; set; } = 21;
        public int BurbleDurationSportPlus { get; set; } = 21;

        public int BurbleRpmMin { get; set; } = 7;
        public int BurbleRpmMax { get; set; } = 42;
        public int BurbleSpeedMin { get; set; } = 1;
        public int BurbleSpeedMax { get; set; } = 25;

        public bool BurbleUpShift { get; set; }
        /// <summary>
        /// This holds display text, not a code. SetBurbleUpShiftAggressionDefaults compares it with
        /// localized resource strings and derives the index below from it. It is null on a new
        /// instance.
        /// </summary>
        public string BurbleUpShiftAggression { get; set; }
        public int BurbleUpShiftAggressionIndex_Selected { get; set; }

        public bool Burble_CW_SOUND { get; set; }
        public int Burble_CW_SOUND_Value { get; set; }

        /// <summary>
        /// The style aggressiveness values default to 0. That passes their checks, since each range
        /// starts at 0.
        /// </summary>
        public int BurbleStyle1Aggressiveness { get; set; }
        public int BurbleStyle2Aggressiveness { get; set; }
        public int BurbleStyle3SportAggressiveness { get; set; }
        public int BurbleStyle3NormalAggressiveness { get; set; }

        public string BurbleAggressionStyle { get; set; }
        public int BurbleAggressionStyleIndex_Selected { get; set; }

        public bool BurbleFlame { get; set; }
        /// <summary>
        /// On a fresh instance both are 0, which is outside their ranges, so SetBurbleFlameDefaults
        /// replaces them with 31 and 21.
        /// </summary>
        public int BurbleFlameTiming { get; set; }
        public int BurbleFlameFuel { get; set; }

        public bool Cooling { get; set; }
        public bool MaxCooling { get; set; }
        /// <summary>
        /// All three start at 0 and fail SetCoolingDefaults. After that call they become 110, 80
        /// and 1800.
        /// </summary>
        public int MaxCoolingRegularTargetEngineTemperature { get; set; }
        public int MaxCoolingTargetEngineTemperature { get; set; }
        public int MaxCoolingTargetIntercoolerCoolantVolumeFlow { get; set; }

        public bool StartupRoar { get; set; }
        /// <summary>
        /// Both start at 0 and fail SetStartupRoarDefaults, which sets them to 5 and 47.
        /// </summary>
        public int StartupRoarDuration { get; set; }
        public int StartupRoarAggression { get; set; }

        public bool TorqueByGear { get; set; }
        public bool TorqueByGear_AllGears { get; set; }
        public bool TorqueByGear_IndividualGears { get; set; } = true;
        /// <summary>
        /// All eleven torque caps start at 0. SetTorqueByGearDefaults turns each into 1001.
        /// </summary>
        public int TorqueByGear_GearAll_MaxTorque { get; set; }
        public int TorqueByGear_Gear0_MaxTorque { get; set; }
        public int TorqueByGear_Gear1_MaxTorque { get; set; }
        public int TorqueByGear_Gear2_MaxTorque { get; set; }
        public int TorqueByGear_Gear3_MaxTorque { get; set; }
        public int TorqueByGear_Gear4_MaxTorque { get; set; }
        public int TorqueByGear_Gear5_MaxTorque { get; set; }
        public int TorqueByGear_Gear6_MaxTorque { get; set; }
        public int TorqueByGear_Gear7_MaxTorque { get; set; }
        public int TorqueByGear_Gear8_MaxTorque { get; set; }
        public int TorqueByGear_Gear9_MaxTorque { get; set; }

        public bool IdleRpm { get; set; }
        public bool IdleRpm6mt { get; set; }
        public int IdleRpmTargetBase { get; set; } = 66;
        /// <summary>
        /// 24 tenths is 2.4 s. SetIdleRpmDefaults allows 1..30, which is 0.1..3.0 s.
        /// </summary>
        public int IdleRpmTargetClutchDelay { get; set; } = 24; // tenth of a second
        public int IdleRpmTargetClutch { get; set; } = 72;
        public bool IdleRpmTargetClutchFast { get; set; }

        /// <summary>
        /// This is set to the UTC time at construction, so the instance that GetOrDefaultAsync
        /// creates carries the time of that call.
        /// </summary>
        public DateTime CreationDate { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Each of the eleven caps is checked on its own against the inclusive range 200..1001. Any
        /// value outside it, including the initial 0, becomes 1001, the top of the range. For
        /// example, 150 becomes 1001, 1002 becomes 1001, and 600 is kept.
        /// </summary>
        public void SetTorqueByGearDefaults()
        {
            if (TorqueByGear_GearAll_MaxTorque < 200 || TorqueByGear_GearAll_MaxTorque > 1001)
            {
                TorqueByGear_GearAll_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear0_MaxTorque < 200 || TorqueByGear_Gear0_MaxTorque > 1001)
            {
                TorqueByGear_Gear0_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear1_MaxTorque < 200 || TorqueByGear_Gear1_MaxTorque > 1001)
            {
                TorqueByGear_Gear1_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear2_MaxTorque < 200 || TorqueByGear_Gear2_MaxTorque > 1001)
            {
                TorqueByGear_Gear2_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear3_MaxTorque < 200 || TorqueByGear_Gear3_MaxTorque > 1001)
            {
                TorqueByGear_Gear3_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear4_MaxTorque < 200 || TorqueByGear_Gear4_MaxTorque > 1001)
            {
                TorqueByGear_Gear4_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear5_MaxTorque < 200 || TorqueByGear_Gear5_MaxTorque > 1001)
            {
                TorqueByGear_Gear5_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear6_MaxTorque < 200 || TorqueByGear_Gear6_MaxTorque > 1001)
            {
                TorqueByGear_Gear6_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear7_MaxTorque < 200 || TorqueByGear_Gear7_MaxTorque > 1001)
            {
                TorqueByGear_Gear7_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear8_MaxTorque < 200 || TorqueByGear_Gear8_MaxTorque > 1001)
            {
                TorqueByGear_Gear8_MaxTorque = 1001;
            }
            if (TorqueByGear_Gear9_MaxTorque < 200 || TorqueByGear_Gear9_MaxTorque > 1001)
            {
                TorqueByGear_Gear9_MaxTorque = 1001;
            }
        }

        /// <summary>
        /// Both limiter values must lie in 250..1000; anything else becomes 1000. On a fresh
        /// instance, TcuLimiterTorque goes from 0 to 1000 while TcuLimiterStaticTorque keeps its
        /// 420.
        /// </summary>
        public void SetTcuLimiterStaticDefaults()
        {
            if (TcuLimiterTorque < 250 || TcuLimiterTorque > 1000)
            {
                TcuLimiterTorque = 1000;
            }
            if (TcuLimiterStaticTorque < 250 || TcuLimiterStaticTorque > 1000)
            {
                TcuLimiterStaticTorque = 1000;
            }
        }

        /// <summary>
        /// Timing must be in 1..101, else it becomes 31. Fuel must be in 1..32, else it becomes 21.
        /// </summary>
        public void SetBurbleFlameDefaults()
        {
            if (BurbleFlameTiming < 1 || BurbleFlameTiming > 101)
            {
                BurbleFlameTiming = 31;
            }
            if (BurbleFlameFuel < 1 || BurbleFlameFuel > 32)
            {
                BurbleFlameFuel = 21;
            }
        }

        /// <summary>
        /// Duration must be in 1..11, else it becomes 5. Aggression must be in 1..102, else it
        /// becomes 47.
        /// </summary>
        public void SetStartupRoarDefaults()
        {
            if (StartupRoarDuration < 1 || StartupRoarDuration > 11)
            {
                StartupRoarDuration = 5;
            }
            if (StartupRoarAggression < 1 || StartupRoarAggression > 102)
            {
                StartupRoarAggression = 47;
            }
        }

        /// <summary>
        /// Here the fallback is the lower bound. A value of 11 becomes 0, not 10.
        /// </summary>
        public void SetBurbleStyle1AggressionDefaults()
        {
            if (BurbleStyle1Aggressiveness < 0 || BurbleStyle1Aggressiveness > 10)
            {
                BurbleStyle1Aggressiveness = 0;
            }
        }

        /// <summary>
        /// The range is 0..30, and anything outside it falls back to 0 rather than being clamped.
        /// </summary>
        public void SetBurbleStyle2AggressionDefaults()
        {
            if (BurbleStyle2Aggressiveness < 0 || BurbleStyle2Aggressiveness > 30)
            {
                BurbleStyle2Aggressiveness = 0;
            }
        }

        /// <summary>
        /// Sport and normal aggressiveness are checked separately against 0..100. Each falls back
        /// to 0 on its own.
        /// </summary>
        public void SetBurbleStyle3AggressionDefaults()
        {
            if (BurbleStyle3SportAggressiveness < 0 || BurbleStyle3SportAggressiveness > 100)
            {
                BurbleStyle3SportAggressiveness = 0;
            }
            if (BurbleStyle3NormalAggressiveness < 0 || BurbleStyle3NormalAggressiveness > 100)
            {
                BurbleStyle3NormalAggressiveness = 0;
            }
        }

        /// <summary>
        /// This uses the same 0..41 range and the same fallback of 21 as the SportPlus method
        /// below.
        /// </summary>
        public void SetBurbleDurationSportDefaults()
        {
            if (BurbleDurationSport < 0 || BurbleDurationSport > 41)
            {
                BurbleDurationSport = 21;
            }
        }

        public void SetBurbleDurationSportPlusDefaults()
        {
            if (BurbleDurationSportPlus < 0 || BurbleDurationSportPlus > 41)
            {
                BurbleDurationSportPlus = 21;
            }
        }

        /// <summary>
        /// The minimum and maximum rpm are checked by separate methods, each against its own
        /// bounds. Neither method compares min with max.
        /// </summary>
        public void SetBurbleRpmMaxDefaults()
        {
            if (BurbleRpmMax < 0 || BurbleRpmMax > 62)
            {
                BurbleRpmMax = 42;
            }
        }

        public void SetBurbleRpmMinDefaults()
        {
            if (BurbleRpmMin < 0 || BurbleRpmMin > 62)
            {
                BurbleRpmMin = 7;
            }
        }

        public void SetBurbleSpeedMaxDefaults()
        {
            if (BurbleSpeedMax < 0 || BurbleSpeedMax > 62)
            {
                BurbleSpeedMax = 25;
            }
        }

        /// <summary>
        /// The upper bound here is 61, one below the 62 allowed for BurbleSpeedMax.
        /// </summary>
        public void SetBurbleSpeedMinDefaults()
        {
            if (BurbleSpeedMin < 0 || BurbleSpeedMin > 61)
            {
                BurbleSpeedMin = 1;
            }
        }

        /// <summary>
        /// This works in two steps. First, any text that is not exactly one of the three current
        /// resource strings becomes the Soft text; this includes null, or text that no longer
        /// matches the current resource strings. Then the index is set from the text: OEM is 0,
        /// Soft is 1, Hard is 2. For example, null becomes Soft with index 1.
        /// </summary>
        public void SetBurbleUpShiftAggressionDefaults()
        {
            if (BurbleUpShiftAggression != AppResources.FlashingCarOptionsPage_BurbleUpShift_OEM
                && BurbleUpShiftAggression != AppResources.FlashingCarOptionsPage_BurbleUpShift_Soft
                && BurbleUpShiftAggression != AppResources.FlashingCarOptionsPage_BurbleUpShift_Hard)
            {
                BurbleUpShiftAggression = AppResources.FlashingCarOptionsPage_BurbleUpShift_Soft;
            }

            if (BurbleUpShiftAggression == AppResources.FlashingCarOptionsPage_BurbleUpShift_OEM)
            {
                BurbleUpShiftAggressionIndex_Selected = 0;
            }
            else if (BurbleUpShiftAggression == AppResources.FlashingCarOptionsPage_BurbleUpShift_Soft)
            {
                BurbleUpShiftAggressionIndex_Selected = 1;
            }
            else if (BurbleUpShiftAggression == AppResources.FlashingCarOptionsPage_BurbleUpShift_Hard)
            {
                BurbleUpShiftAggressionIndex_Selected = 2;
            }
            else
            {
                BurbleUpShiftAggressionIndex_Selected = 0;
            }
        }

        /// <summary>
        /// This follows the same two steps as the up-shift method, with four texts. An unmatched or
        /// null style becomes Style 1. The index then maps Off to 0, Style 1 to 1, Style 2 to 2 and
        /// Style 3 to 3.
        /// </summary>
        public void SetBurbleAggressionStyleDefaults()
        {
            if (BurbleAggressionStyle != AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_Off
                && BurbleAggressionStyle != AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_1
                && BurbleAggressionStyle != AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_2
                && BurbleAggressionStyle != AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_3)
            {
                BurbleAggressionStyle = AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_1;
            }

            if (BurbleAggressionStyle == AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_Off)
            {
                BurbleAggressionStyleIndex_Selected = 0;
            }
            else if (BurbleAggressionStyle == AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_1)
            {
                BurbleAggressionStyleIndex_Selected = 1;
            }
            else if (BurbleAggressionStyle == AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_2)
            {
                BurbleAggressionStyleIndex_Selected = 2;
            }
            else if (BurbleAggressionStyle == AppResources.FlashingCarOptionsPage_BurbleAggressionStyle_3)
            {
                BurbleAggressionStyleIndex_Selected = 3;
            }
            else
            {
                BurbleAggressionStyleIndex_Selected = 0;
            }
        }

        /// <summary>
        /// Each antilag value is checked on its own against its inclusive range, and a failing
        /// value gets the same number as its initializer. For example, AntilagPedal 0 becomes 5 and
        /// 95 is kept. AntilagEngineSlot and the boolean flags are not checked. Roll rpm min and
        /// max are not compared with each other.
        /// </summary>
        public void SetAntilagDefaults()
        {
            if (AntilagTargetBoostRoll < 28 || AntilagTargetBoostRoll > 58)
            {
                AntilagTargetBoostRoll = 42;
            }

            if (AntilagTargetBoostStand < 28 || AntilagTargetBoostStand > 58)
            {
                AntilagTargetBoostStand = GaugeMultiplier5;
            }

            if (AntilagRpmSetpoint < 15 || AntilagRpmSetpoint > 70)
            {
                AntilagRpmSetpoint = 35;
            }

            if (AntilagRollingSpeedThreshold < 0 || AntilagRollingSpeedThreshold > 50)
            {
                AntilagRollingSpeedThreshold = 10;
            }

            if (AntilagRollRpmMin < 15 || AntilagRollRpmMin > 60)
            {
                AntilagRollRpmMin = 30;
            }

            if (AntilagRollRpmMax < 20 || AntilagRollRpmMax > 70)
            {
                AntilagRollRpmMax = 60;
            }

            if (AntilagRpmDiffRoll < 150 || AntilagRpmDiffRoll > 450)
            {
                AntilagRpmDiffRoll = 180;
            }

            if (AntilagRpmDiffStand < 150 || AntilagRpmDiffStand > 450)
            {
                AntilagRpmDiffStand = 250;
            }

            if (AntilagOverBoostThreshold < 10 || AntilagOverBoostThreshold > 500)
            {
                AntilagOverBoostThreshold = 100;
            }

            if (AntilagPedal < 1 || AntilagPedal > 95)
            {
                AntilagPedal = 5;
            }

            if (AntilagActivationDelay < 1 || AntilagActivationDelay > 20)
            {
                AntilagActivationDelay = 3;
            }

            if (AntilagMaxDuration < 5 || AntilagMaxDuration > 70)
            {
                AntilagMaxDuration = 30;
            }

            // The lower bound is 40, through GaugeMultiplier5.
            if (AntilagCoolantTempMin < GaugeMultiplier5 || AntilagCoolantTempMin > 140)
            {
                AntilagCoolantTempMin = 75;
            }

            if (AntilagCoolantTempMax < 50 || AntilagCoolantTempMax > 150)
            {
                AntilagCoolantTempMax = 125;
            }

            if (AntilagEgtTempMax < 8 || AntilagEgtTempMax > 60)
            {
                AntilagEgtTempMax = 23;
            }

            if (AntilagIatTempMax < 10 || AntilagIatTempMax > 110)
            {
                AntilagIatTempMax = 90;
            }

            if (AntilagAggressionRoll < 0 || AntilagAggressionRoll > 100)
            {
                AntilagAggressionRoll = 62;
            }

            if (AntilagAggressionStand < 0 || AntilagAggressionStand > 100)
            {
                AntilagAggressionStand = 62;
            }

            // Unlike the other caps, this range runs into negative numbers (-200..100), matching
            // the -50 default.
            if (AntilagFlatSafetyTorqueCap < -200 || AntilagFlatSafetyTorqueCap > 100)
            {
                AntilagFlatSafetyTorqueCap = -50;
            }

            if (AntilagFlatIgnRoll < -40 || AntilagFlatIgnRoll > 5)
            {
                AntilagFlatIgnRoll = -10;
            }

            if (AntilagFlatIgnStand < -40 || AntilagFlatIgnStand > 5)
            {
                AntilagFlatIgnStand = -10;
            }

            // Both lambda bounds are inclusive doubles, so 0.7 and 1.1 are kept and 1.11 becomes
            // 0.9.
            if (AntilagFlatLambdaRoll < 0.7 || AntilagFlatLambdaRoll > 1.1)
            {
                AntilagFlatLambdaRoll = 0.9;
            }

            if (AntilagFlatLambdaStand < 0.7 || AntilagFlatLambdaStand > 1.1)
            {
                AntilagFlatLambdaStand = 0.9;
            }

            if (AntilagCurveSafetyTorqueCap < 0 || AntilagCurveSafetyTorqueCap > 100)
            {
                AntilagCurveSafetyTorqueCap = 100;
            }

            if (AntilagCurveIgnRoll < 0 || AntilagCurveIgnRoll > 100)
            {
                AntilagCurveIgnRoll = 62;
            }

            if (AntilagCurveIgnStand < 0 || AntilagCurveIgnStand > 100)
            {
                AntilagCurveIgnStand = 62;
            }

            if (AntilagCurveLambdaRoll < 0 || AntilagCurveLambdaRoll > 100)
            {
                AntilagCurveLambdaRoll = 71;
            }

            if (AntilagCurveLambdaStand < 0 || AntilagCurveLambdaStand > 100)
            {
                AntilagCurveLambdaStand = 71;
            }
        }

        /// <summary>
        /// Simple mode turns off ignition cut and can only lower the boost targets, to at most 46.
        /// It resets the rpm differences, thresholds, temperature limits and flat values to their
        /// initializer numbers. The curve ignition values are taken from the aggression settings,
        /// so AntilagAggressionRoll 80 makes AntilagCurveIgnRoll 80. Aggression is not
        /// range-checked here.
        /// </summary>
        public void SetAntilagSimpleMode()
        {
            AntilagUseIgnitionCut = false;

            // guard to user saved range
            if (AntilagTargetBoostRoll > AntilagTargetBoostWarningLimit)
            {
                AntilagTargetBoostRoll = AntilagTargetBoostWarningLimit;
            }

            // guard to user saved range
            if (AntilagTargetBoostStand > AntilagTargetBoostWarningLimit)
            {
                AntilagTargetBoostStand = AntilagTargetBoostWarningLimit;
            }

            AntilagRpmDiffRoll = 180;
            AntilagRpmDiffStand = 250;
            AntilagOverBoostThreshold = 100;

            AntilagCoolantTempMin = 75;
            AntilagCoolantTempMax = 125;
            AntilagEgtTempMax = 23;
            AntilagIatTempMax = 90;

            // curve
            AntilagCurveSafetyTorqueCap = 100;
            // These two lines are the only values that simple mode copies from other settings
            // rather than fixing to a constant.
            AntilagCurveIgnStand = AntilagAggressionStand;
            AntilagCurveIgnRoll = AntilagAggressionRoll;
            AntilagCurveLambdaStand = 71;
            AntilagCurveLambdaRoll = 71;
            // flat
            AntilagFlatSafetyTorqueCap = -50;
            AntilagFlatIgnStand = -10;
            AntilagFlatIgnRoll = -10;
            AntilagFlatLambdaStand = 0.9;
            AntilagFlatLambdaRoll = 0.9;
        }

        /// <summary>
        /// Both temperatures must be in 80..110, but they fall back to opposite ends of it: the
        /// regular target goes to 110, and the max-cooling target goes to 80. The flow must be in
        /// 1500..1800, else it becomes 1800.
        /// </summary>
        public void SetCoolingDefaults()
        {
            if (MaxCoolingRegularTargetEngineTemperature < GaugeMultiplier10 || MaxCoolingRegularTargetEngineTemperature > 110)
            {
                MaxCoolingRegularTargetEngineTemperature = 110;
            }
            if (MaxCoolingTargetEngineTemperature < GaugeMultiplier10 || MaxCoolingTargetEngineTemperature > 110)
            {
                MaxCoolingTargetEngineTemperature = GaugeMultiplier10;
            }
            if (MaxCoolingTargetIntercoolerCoolantVolumeFlow < 1500 || MaxCoolingTargetIntercoolerCoolantVolumeFlow > 1800)
            {
                MaxCoolingTargetIntercoolerCoolantVolumeFlow = 1800;
            }
        }

        /// <summary>
        /// The ranges and fallbacks are Nm 80..960 to 640, lb-ft 80..800 to 480, kg·m 40..160 to
        /// 120, kW 80..800 to 400, and hp 80..960 to 480.
        /// </summary>
        public void SetGaugeDefaults()
        {
            if (TorqueGaugeMax_Nm < GaugeMultiplier10 || TorqueGaugeMax_Nm > 960)
            {
                TorqueGaugeMax_Nm = 640;
            }
            if (TorqueGaugeMax_lbft < GaugeMultiplier10 || TorqueGaugeMax_lbft > 800)
            {
                TorqueGaugeMax_lbft = 480;
            }
            if (TorqueGaugeMax_kgm < GaugeMultiplier5 || TorqueGaugeMax_kgm > 160)
            {
                TorqueGaugeMax_kgm = 120;
            }

            if (PowerGaugeMax_kW < GaugeMultiplier10 || PowerGaugeMax_kW > 800)
            {
                PowerGaugeMax_kW = 400;
            }
            if (PowerGaugeMax_hp < GaugeMultiplier10 || PowerGaugeMax_hp > 960)
            {
                PowerGaugeMax_hp = 480;
            }
        }

        /// <summary>
        /// 0..255 is the range of one byte. Anything outside it becomes 9.
        /// </summary>
        public void SetBurble_CW_Sound_Value_Defaults()
        {
            if (Burble_CW_SOUND_Value < 0 || Burble_CW_SOUND_Value > 255)
            {
                Burble_CW_SOUND_Value = 9;
            }
        }

        /// <summary>
        /// The base and clutch targets share the range 60..150 and both fall back to 66. This means
        /// an out-of-range clutch target gets 66 rather than its initializer 72. The delay must be
        /// in 1..30.
        /// </summary>
        public void SetIdleRpmDefaults()
        {
            if (IdleRpmTargetBase < 60 || IdleRpmTargetBase > 150)
            {
                IdleRpmTargetBase = 66;
            }
            if (IdleRpmTargetClutchDelay < 1 || IdleRpmTargetClutchDelay > 30)
            {
                IdleRpmTargetClutchDelay = 24;
            }
            if (IdleRpmTargetClutch < 60 || IdleRpmTargetClutch > 150)
            {
                IdleRpmTargetClutch = 66;
            }
        }
    }

    /// <summary>
    /// The service keeps no state of its own. Every call goes to the repository with the VIN and
    /// the fixed name "user".
    /// </summary>
    public class CustomOptionsUserConfigurationService : ICustomOptionsUserConfigurationService
    {
        private readonly IRepository<CustomOptionsUserConfiguration> _repository;

        public CustomOptionsUserConfigurationService(IRepository<CustomOptionsUserConfiguration> repository)
        {
            _repository = repository;
        }

        public async Task<CustomOptionsUserConfiguration> GetAsync(string vin)
        {
            // The result is whatever the repository returns. GetOrDefaultAsync treats a null
            // result as nothing stored.
            return await _repository.GetAsync(vin, "user");
        }

        public async Task<CustomOptionsUserConfiguration> GetOrDefaultAsync(string vin)
        {
            var configuration = await GetAsync(vin);
            // The fallback instance has only initializer values. It is neither range-checked nor
            // saved here.
            return configuration ?? new CustomOptionsUserConfiguration();
        }

        public async Task SetAsync(string vin, CustomOptionsUserConfiguration config)
        {
           // This saves under the same VIN and "user" name that GetAsync reads, so a later
           // GetAsync with this VIN reads this entry.
           await _repository.SetAsync(vin, "user", config);
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
